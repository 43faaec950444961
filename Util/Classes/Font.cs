/*
 * Pairs a SpriteFont with a name and draws text through Cache.DrawString. Any exception from
 * drawing goes to ErrorLogging.LogError instead of propagating, which switches the game to the
 * error screen.
 */
namespace Util.Classes
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    public class Font
    { 
        public SpriteFont FontFace;
        public string Name;

        public void DrawString(string text, Vector2 location, float scale, Color color)
        {
            try
            {
                Cache.DrawString(this.FontFace, text, location, scale, color);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
    }
}
