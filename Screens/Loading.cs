using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Util;
using World;
using Microsoft.Xna.Framework.Media;
using Characters;
using Levels;

namespace Screens
{
    /// <summary>
    /// This class has no members.
    /// </summary>
    public class Loading
    {
    }
}
