/*
 * Holds one level tile for the level selector: the ID of the map cell it stands for and the
 * rectangle used to test taps.
 */
using Microsoft.Xna.Framework;

namespace Screens.Classes
{
    public class LevelSelectorItem
    {
        string _MapCellID;
        Rectangle _Rectangle;

        public string MapCellID
        {
            get { return _MapCellID; }
            set { _MapCellID = value; }
        }

        public Rectangle Rectangle
        {
            get { return _Rectangle; }
            set { _Rectangle = value; }
        }
    }
}
