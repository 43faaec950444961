/*
 * Plain data holder grouping an NPC id with its field-of-view and move-pattern state values; it
 * contains no logic.
 */
using Characters.Helpers;

namespace Util.Classes
{
    public class FieldOfViewBackup
    {
        public int NPCID;
        public MasterFOV Fov;
        public int CurrentFov;
        public int CurrentMovePatternCt;
        public bool IsCurrentFovTimed;
        public MovePattern CurrentMovePattern;
        public bool IsMoving;
        public bool XReached;
        public bool YReached;
    }
}
