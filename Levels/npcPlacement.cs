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
    /// used to place NPCs on the map
    /// </summary>
    public class npcPlacement
    {
        /// <summary>
        /// Number is an int beside the string IDs of the NPC, its map cell and its map.
        /// </summary>
        public string ID;

        public int Number;

        public string MapCell;

       	public string MapID;
     }
}
