/*
 * Declares an internal LoadingMapCell class with no members.
 */
using Characters;
using World;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Util;

namespace Screens
{
    class LoadingMapCell
    {
    }
}
