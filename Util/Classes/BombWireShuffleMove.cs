/*
 * Plain data holder pairing a WireShuffleType value with a string field.
 */
using Util.Helpers;

namespace Util.Classes
{
    public class BombWireShuffleMove
    {
        public PublicEnums.WireShuffleType MoveType;
        public string MoveTypeString;
    }
}
