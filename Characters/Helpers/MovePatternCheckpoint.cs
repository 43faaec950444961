/*
 * Stores one checkpoint as public fields with no logic; FollowDirection uses the nested enum,
 * whose first member None is what an unset field holds.
 */
using System;
using Microsoft.Xna.Framework;

namespace Characters.Helpers
{
    public class MovePatternCheckpoint
    {
        public Rectangle Pos;
        public bool Visible;
        public Direction FollowDirection;
        public int ID;
        public int Row;
        public TimeSpan timestamp;
        public Vector2 delta;
        public bool IsEndOfPath;
        public bool IsStartOfPath;

        public enum Direction { None, Right, Left, Up, Down };
    }

}
