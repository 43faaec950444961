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
    /// defines mapcell info. is used when saving a mapcell configuratrion into xml
    /// </summary>
    public class MapCellInfo
    {
        string _MapCellID;
        /// <summary>
        /// ID of the map cell, written out when a cell configuration is saved to XML.
        /// </summary>
        public string MapCellID { get { return _MapCellID; } set { _MapCellID = value; } }
    }
}
