/*
 * Declares a GameOver class with no members.
 */
using Util;
using World;

namespace Screens
{
    public class GameOver
    {
        
    }
}
