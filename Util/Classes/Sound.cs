/*
 * Empty class with no members, used as TextureToDraw's step sound type.
 */
namespace Util.Classes
{
    public class Sound
    {
    }
}
