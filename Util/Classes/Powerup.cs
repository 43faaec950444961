/*
 * Holds a power-up's count, which starts at 1, with its screen rectangle, the position of its
 * count text and the font for that text.
 */
namespace Util.Classes
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class Powerup
    {
        private int _Count;

        public int Count
        {
            get { return this._Count; }
            set { this._Count = value; }
        }
        
        public Rectangle Rect;
        public Vector2 CountInfoTextPosition;
        public SpriteFont FontFace;

        public Powerup()
        {
            this.Count = 1;
        }
    }
}
