/*
 * Plain record of one map's listing data: its ID, path, title and order, unlock fields, and the
 * stars and points stored for it. It has no behaviour of its own.
 */
using Characters;
using System.IO;
using Util;
using Util.Classes;
using Util.Helpers;
using World;
using Levels;
using Microsoft.Xna.Framework;

namespace Levels
{
    /// <summary>
    /// level info
    /// used to define level information
    /// </summary>
    public class MapInfo
    {
        public string ID;

        public string Path;

        public string Title;

        public bool ChosenMap;

        public int Order;

        public int StarsNeededToUnlock;

        public string PreviousMapID;

        public bool MapUnlocked;

        public int Stars;

        public int Points;
    }
}
