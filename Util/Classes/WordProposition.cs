/*
 * Wraps a single string value, with no other members.
 */
namespace Util.Classes
{
    public class WordProposition
    {
        public string String;
       
    }
}
