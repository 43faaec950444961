/*
 * Draws the first splash image stretched to the full viewport size, logging any exception instead
 * of letting it propagate.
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
    public static class SplashScreen1
    {
        public static void Draw()
        {
            try
            {
                Cache.Draw(Cache.GetTexture("splashScreen1").Text2D, new Rectangle(0, 0,
                    Cache.GraphicsDevice.Viewport.Width, Cache.GraphicsDevice.Viewport.Height), Color.White);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }

        }
    }
}
