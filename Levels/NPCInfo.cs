using Characters;
using System.IO;
using Util;
using Util.Classes;
using Util.Helpers;
using World;
using Levels;
using Microsoft.Xna.Framework;

namespace Levels
{
    /// <summary>
    /// npc path for the xml file
    /// </summary>
    public class NPCInfo
    {
        /// <summary>
        /// Path to the XML file that describes an NPC.
        /// </summary>
        public string Path;
    }
}
