/*
 * Groups a shuffle setting for bomb wires: an integer period, a double speed and a list of
 * BombWireShuffleTurn entries. The list is never created here, so Turns stays null until a caller
 * assigns it.
 */
namespace Util.Classes
{
    using System.Collections.Generic;
    using Util.Helpers;

    public class BombWireShuffle
    {
        private int _ShufflePeriod;
        private double _ShuffleSpeed;
        private List<BombWireShuffleTurn> _Turns;

        public int ShufflePeriod
        {
            get { return this._ShufflePeriod; }
            set { this._ShufflePeriod = value; }
        }
        
        public double ShuffleSpeed
        {
            get { return this._ShuffleSpeed; }
            set { this._ShuffleSpeed = value; }
        }
        
        public List<BombWireShuffleTurn> Turns
        {
            get { return this._Turns; }
            set { this._Turns = value; }
        }
    }
}
