/*
 * Draws the store image over the viewport and handles taps on it by fixed pixel areas with
 * exclusive bounds. A tap inside x 10 to 343 and y 436 to 459 returns to the menu. A tap inside x
 * 460 to 515 and y 105 to 135 sets both scanner difficulties in the world config to 8.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Util;
using World;
using Microsoft.Xna.Framework.Media;
using Characters;
using Levels;

namespace Screens
{
    public static class Store
    {
        public static void Draw()
        {
            try
            {
                Cache.Draw(Cache.GetTexture("StoreMockup").Text2D, new int[] { 0, 0, Cache.GraphicsDevice.Viewport.Width,
                    Cache.GraphicsDevice.Viewport.Height }, Color.White);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        public static void PressButton(int[] tap)
        {
            try
            {
                //BACK
                if (tap[0] > 10 && tap[0] < 343 &&
                    tap[1] > 436 && tap[1] < 459)
                {
                    Cache.SetCurrentScreen(Cache.Screen.Menu);
                }

                //AQUIRE
                if (tap[0] > 460 && tap[0] < 515 &&
                    tap[1] > 105 && tap[1] < 135)
                {
                    // Both difficulty fields get the same value, so tapping again only writes 8
                    // again.
                    WorldManager.WorldConfig.ScannerDifficulty = 8;
                    WorldManager.WorldConfig.AutoScannerDifficulty = 8;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
    }
}
