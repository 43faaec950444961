/*
 * Declares an internal Options class with no members.
 */
using Util;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Screens
{
    class Options
    {
    }
}
