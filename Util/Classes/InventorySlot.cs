/*
 * Describes one inventory slot on screen: its position, whether it is visible, and two flags
 * marking it as the last slot on the right or on the left. All four are plain properties without
 * validation, so both edge flags can be true at once.
 */
namespace Util.Classes
{
    using Microsoft.Xna.Framework;

    public class InventorySlot
    {
        private Vector2 _Position;
        private bool _IsVisible;
        private bool _IsLastRight;
        private bool _IsLastLeft;
        
        public Vector2 Position
        {
            get { return this._Position; }
            set { this._Position = value; }
        }
        
        public bool IsVisible
        {
            get { return this._IsVisible; }
            set { this._IsVisible = value; }
        }

        public bool IsLastRight
        {
            get { return this._IsLastRight; }
            set { this._IsLastRight = value; }
        }

        public bool IsLastLeft
        {
            get { return this._IsLastLeft; }
            set { this._IsLastLeft = value; }
        }
    }
}
