/*
 * Draws the level selection screen for the current map and turns a tap into a chosen map cell.
 * Draw paints the background. Then, for each cell of LevelManager.CurrentMap, it draws a frame and
 * the cell's "_Icon" texture and records a LevelSelectorItem with the hit rectangle and cell ID in
 * the shared Items list. IsLevelChosen walks that list, so it only sees the tiles from the latest
 * Draw. On a hit it looks the cell up again by ID and makes it CurrentMapCell. Errors in either
 * method are logged and swallowed, and IsLevelChosen then returns false.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Screens.Classes;
using Util;
using World;
using Microsoft.Xna.Framework.Media;
using Levels;

namespace Screens
{
    public static class LevelSelector
    {
        /// <summary>
        /// Backing list for Items; nothing in this class creates it.
        /// </summary>
        private static List<LevelSelectorItem> _Items;

        public static List<LevelSelectorItem> Items
        {
            get
            {
                return _Items;
            }

            set
            {
                _Items = value;
            }
        }
        
        /// <summary>
        /// Every level is drawn at the same fixed position, so the icons stack and the last one
        /// drawn is on top. Items must be set to a list before this runs; each run rebuilds it.
        /// </summary>
        public static void Draw()
        {
            try
            {
                Items.Clear();
                Cache.Draw(Cache.GetTexture("LevelSelectorBackground").Text2D, new Rectangle(0, 0, Cache.GraphicsDevice.Viewport.Width, Cache.GraphicsDevice.Viewport.Height), Color.White);

                for (int i = 0; i < LevelManager.CurrentMap.MapCells.Count; i++)
                {
                    LevelSelectorItem levelSelectorItem = new LevelSelectorItem();
                    
                    // The hit rectangle sits 2 pixels inside the 120x120 frame drawn next, so a
                    // tap counts only between 72 and 187 on each axis.
                    levelSelectorItem.Rectangle = new Rectangle(72, 72, 115, 115);

                    Cache.Draw(Cache.GetTexture("LevelSelectorFrame").Text2D,
                        new Rectangle(70, 70, 120, 120),
                        Color.White);
                    

                    Cache.Draw(Cache.GetTexture(LevelManager.CurrentMap.MapCells[i].ID + "_Icon").Text2D, 
                        levelSelectorItem.Rectangle, Color.White);

                    levelSelectorItem.MapCellID = LevelManager.CurrentMap.MapCells[i].ID;
                    Items.Add(levelSelectorItem);
                    
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        public static bool IsLevelChosen(Vector2 tapPos)
        {
            try
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    // Bounds are exclusive: a tap exactly on an edge, such as X = 72 for a tile
                    // whose Left is 72, is not a hit.
                    if (tapPos.X > Items[i].Rectangle.Left && tapPos.X < Items[i].Rectangle.Left + Items[i].Rectangle.Width)
                    {
                        if (tapPos.Y > Items[i].Rectangle.Top && tapPos.Y < Items[i].Rectangle.Top + Items[i].Rectangle.Height)
                        {
                            // The item stores only the cell ID, so the matching MapCell object is
                            // found again by comparing IDs.
                            for (int j = 0; j < LevelManager.CurrentMap.MapCells.Count; j++)
                            {
                                if (LevelManager.CurrentMap.MapCells[j].ID == Items[i].MapCellID)
                                {
                                    LevelManager.CurrentMap.CurrentMapCell = LevelManager.CurrentMap.MapCells[j];

                                    return true;
                                }
                            }

                            // A hit tile whose ID matches no cell ends the search with false
                            // instead of trying later items.
                            return false;
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return false;
            }
        }
    }
}
