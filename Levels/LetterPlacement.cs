using Characters;
using System;
using Util;
using Util.Classes;
using Util.Helpers;
using World;
using Levels;
using Microsoft.Xna.Framework;

namespace Levels
{
    /// <summary>
    /// object used to place letters of the secret word on the map,
    /// </summary>
    public class LetterPlacement
    {
        /// <summary>
        /// One letter of the secret word Word, placed at X, Y in a map cell; Index is its position
        /// in the word.
        /// </summary>
        public string MapCellID;

        public string Word;

        public string Letter;

        public int X;

        public int Y;

        public int Index;
    }
}
