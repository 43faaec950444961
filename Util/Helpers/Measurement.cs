/*
 * Holds a mutable rectangle as four integers (x, y, width, height), each starting at zero, with
 * plain getters and setters and no validation, so negative sizes are accepted.
 */
namespace Util.Helpers
{
    public class Measurement
    {
        private int x;
        public int X
        {
            get { return x; }
            set { x = value; }
        }

        private int y;
        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        private int width;
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        private int height;
        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public Measurement() 
        {
            this.X = 0;
            this.Y = 0;
            this.Width = 0;
            this.Height = 0;
        }
    }
}
