/*
 * Holds an integer ID paired with an X and Y coordinate, each a plain read/write property over its
 * backing field with no validation.
 */
namespace Util.Classes
{
    public class BombPosition
    {
        private int _ID;
        private int _X;
        private int _Y;

        public int ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }
        
        public int X
        {
            get { return this._X; }
            set { this._X = value; }
        }
        
        public int Y
        {
            get { return this._Y; }
            set { this._Y = value; }
        }
    }
}
