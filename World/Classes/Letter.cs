/*
 * Holds one letter of a word together with its index, colour, uncovered flag, screen position and
 * map cell, and draws it through the shared Cache. Font face and size come from the world config.
 * Draw uses the letter's own colour and DrawUncovered always uses DarkViolet. Any failure is
 * logged instead of thrown.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Util;

namespace World.Classes
{
    public class Letter
    {
        public string LetterString;
        public int IndexInWord = 0;
        public Color Color;
        public bool Uncovered;
        /// <summary>
        /// Index 0 is x and index 1 is y. Pos starts null, so drawing before it is set throws, and
        /// that error is only logged.
        /// </summary>
        public int[] Pos;
        public string MapCellID;

        public Letter()
        {
            try
            {
                LetterString = null;
                Color = Color.Red;
                Uncovered = false;
                Pos = null;
                MapCellID = null;
                IndexInWord = 0;
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }

        public void Draw()
        {
            try
            {
                Cache.DrawString(Cache.GetFont(WorldManager.WorldConfig.LetterFontFace).FontFace, LetterString, new Vector2(Pos[0], Pos[1]), WorldManager.WorldConfig.SecretWordInventoryFontSize, Color);
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }

        public void DrawUncovered()
        {
            try
            {
                Cache.DrawString(Cache.GetFont(WorldManager.WorldConfig.LetterFontFace).FontFace, LetterString, new Vector2(Pos[0], Pos[1]), WorldManager.WorldConfig.SecretWordInventoryFontSize, Color.DarkViolet);
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }
    }
}
