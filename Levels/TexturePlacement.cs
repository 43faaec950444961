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
    /// used for placement of pickable textures on the map
    /// </summary>
    public class TexturePlacement
    {
        /// <summary>
        /// String IDs that put a pickable texture into one map cell of one map.
        /// </summary>
        public string TextureID { get; set; }

        public string MapID { get; set; }

        public string MapCellID { get; set; }
    }
}
