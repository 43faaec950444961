/*
 * Draws the pause image over the whole viewport and maps a tap, given as an X, Y int pair, to a
 * pause option. Two fixed bands share the X range 230 to 580: a Y between 114 and 176 resumes the
 * game, and a Y between 289 and 352 quits to the main menu. All bounds are exclusive, and errors,
 * including a tap array shorter than two, are logged.
 */
using System;
using Util;
using World;
using Levels;
using Characters;
using Microsoft.Xna.Framework;

namespace Screens
{
    public static class Pause
    {
        public static void Draw()
        {


            try
            {
                Cache.Draw(Cache.GetTexture("PauseScreen").Text2D, new int[] {0, 0, Cache.GraphicsDevice.Viewport.Width,
                    Cache.GraphicsDevice.Viewport.Height }, Color.White);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        public static void CheckWhichPauseOptionHasBeenChosen(int[] tap)
        {
            try
            {
                //Resume game
                if (tap[0] > 230 && tap[0] < 580 &&
                    tap[1] > 114 && tap[1] < 176)
                {
                    // Both bands are checked independently, but their Y ranges do not overlap, so
                    // at most one action runs per tap.
                    Cache.SetCurrentScreen(Cache.Screen.ResumedGame);
                    
                }

                //Quit
                if (tap[0] > 230 && tap[0] < 580 &&
                        tap[1] > 289 && tap[1] < 352)
                {
                    // Quitting drops the avatar, clears the world and reloads the configuration
                    // before going to the main menu.
                    Cache.Avatar = null;
                    WorldManager.ClearGameWorld();
                    WorldManager.LoadGameConfig();
                    Cache.SetCurrentScreen(Cache.Screen.Menu);
                }

                           

            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
    }
}
