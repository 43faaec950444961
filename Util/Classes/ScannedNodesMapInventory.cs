/*
 * Plain data holder for two XNA Rectangle values, with public fields and no behavior of its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Util.Classes
{
    public class ScannedNodesMapInventory
    {
        #region Fields
        /// <summary>
        /// Rectangle is a struct, so both fields start as all-zero rectangles until assigned.
        /// </summary>
        public Rectangle Rectangle;
        public Rectangle InventorySlot;
        #endregion
    }
}
