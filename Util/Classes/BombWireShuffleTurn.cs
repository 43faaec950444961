/*
 * Wraps a list of BombWireShuffleMove entries; the list starts out null.
 */
using System.Collections.Generic;

namespace Util.Classes
{
    public class BombWireShuffleTurn
    {
        public List<BombWireShuffleMove> Moves;
    }
}
