/*
 * Plain data holder for two XNA rectangles; it has no behaviour.
 */
using Microsoft.Xna.Framework;

namespace Util.Classes
{
    public class BombScannerInventory
    {
        public Rectangle Rectangle { get; set; } //help rectangle
        public Rectangle InventorySlot { get; set; }
    }
}
