/*
 * Plain data holder carrying a single XNA Rectangle field and nothing else.
 */
using Microsoft.Xna.Framework;
namespace Util.Classes
{
    public class AutoScannerInventory
    {
        public Rectangle Rectangle;
    }
}
