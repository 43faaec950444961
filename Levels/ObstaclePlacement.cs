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
    /// used to place obstacles on the map
    /// </summary>
    public class ObstaclePlacement
    {
        /// <summary>
        /// Each field holds an ID as a string; ObstacleID names the obstacle, MapID and MapCellID
        /// say where it goes.
        /// </summary>
        public string ObstacleID;

        public string MapID;

        public string MapCellID;
      
        
    }
}
