using Characters;
using Util;
using Util.Classes;
using Util.Helpers;
using World;
using Levels;
using Microsoft.Xna.Framework;

namespace Levels
{
    /// <summary>
    /// object used to place items on the map
    /// </summary>
    public class ItemPlacement
    {
        /// <summary>
        /// String IDs that place an item in one cell of one map.
        /// </summary>
        public string ItemID;

        public string MapID;

        public string MapCellID;
       
    }
}
