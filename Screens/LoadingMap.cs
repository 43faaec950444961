/*
 * Shows the loading screen and loads the chosen map. LoadMap loads the map and its cells through
 * LevelManager, makes the first cell current, switches to the Game screen and drops the map
 * selector's items. If any step fails, the error is logged and the remaining steps are skipped.
 */
using System;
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
    public static class LoadingMap
    {
        public static void Draw()
        {
            try
            {
                Cache.Draw(Cache.GetTexture("LoadingScreen").Text2D, new int[] { 0, 0, Cache.GraphicsDevice.Viewport.Width, 
                    Cache.GraphicsDevice.Viewport.Height }, Color.White);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
            
        }

        public static void LoadMap()
        {
            try
            {
                LevelManager.LoadMap();
                LevelManager.LoadMapCells();
                // Assumes at least one cell was loaded; an empty list throws here, and the error
                // is logged before the screen switch.
                LevelManager.CurrentMap.CurrentMapCell = LevelManager.CurrentMap.MapCells[0];
                Cache.SetCurrentScreen(Cache.Screen.Game);
                MapSelector.MapSelectorItems = null;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
    }
}
