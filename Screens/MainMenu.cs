/*
 * Draws the main menu image stretched over the whole viewport. A null texture draws nothing, and
 * any exception is logged rather than thrown.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Util;

namespace Screens
{
    public static class MainMenu
    {
        public static void DrawMainMenu()
        {
            try
            {
                Texture2D text2D = Cache.GetTexture("MainMenuScreen").Text2D;
                if (text2D != null)
                {
                    Cache.Draw(text2D, new Rectangle(0, 0, Cache.GraphicsDevice.Viewport.Width, 
                        Cache.GraphicsDevice.Viewport.Height), Color.White);
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
    }
}
