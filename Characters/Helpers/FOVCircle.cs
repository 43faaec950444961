/*
 * Groups seven public integer fields: width, height, time, two numbers and an X/Y offset, with no
 * logic.
 */
using Microsoft.Xna.Framework;

namespace Characters.Helpers
{
    public class FOVCircle
    {
        public int Width;
        public int Height;
        public int Time;
        public int CircleNumber;
        public int OrderNumber;
        public int OffsetX;
        public int OffsetY;
    }
}
