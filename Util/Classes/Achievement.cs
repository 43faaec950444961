/*
 * Declares an empty Achievement class that holds no data and defines no behavior.
 */
using Util.Helpers;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Util.Classes
{
   public class Achievement
    {
   }
}
