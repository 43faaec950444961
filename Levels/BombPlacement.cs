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
    /// used for bombs placement on the map
    /// </summary>
    public class BombPlacement
    {
        /// <summary>
        /// Links a bomb to a map and a map cell by their string IDs.
        /// </summary>
        public string BombID;

        public string MapID;

        public string MapCellID;
      
    }
}
