/*
 * Holds one map tile for the map selector: the ID of the map it stands for and the rectangle used
 * to test taps.
 */
using Microsoft.Xna.Framework;

namespace Screens.Classes
{
    public class MapSelectorItem
    {
        Rectangle _Rectangle;
        string _MapID;

        public Rectangle Rectangle
        {
            get { return _Rectangle; }
            set { _Rectangle = value; }
        }

        public string MapID
        {
            get { return _MapID; }
            set { _MapID = value; }
        }
    }
}
