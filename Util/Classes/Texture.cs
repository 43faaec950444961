/*
 * Pairs a Texture2D with a name string; it holds no logic.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Util.Classes
{
    public class Texture
    {
         public Texture2D Text2D;
         public string Name;
    }
}
