/*
 * Gathers the game's shared enumerations in one static class, with two helpers that map Direction
 * values by name. Every enum except NPCTextureType declares a None member first (none in
 * WireShuffleType), so an unassigned field of those types reads as that member. An unassigned
 * NPCTextureType reads as Walk.
 */
using Characters.Helpers;

using System;

namespace Util.Helpers
{
    public static class PublicEnums
    {
        public enum AcheivementType
        {
            None,
            AvatarHidden,
            BombDefused,
            BombFound,
            LetterFound,
            AllLettersFound
        }

        public enum ActionButtonClicked
        {
            None,
            Inventory,
            Sneak,
            Walk,
            Run,
            LayDown,
            Stand,
            Crouch,
            PowerUp
        }

        public enum AvatarPosition
        {
            None,
            Stand,
            Crouch,
            Lay,
            Dive,
            Climb
        }

        public enum CollisionDirection
        {
            None,
            Right,
            Left,
            Down,
            Up
        }

        public enum DialogType
        {
            None,
            Protagonyst,
            Antagonyst
        }
        /// <summary>
        /// Up is 1, Down 2, Left 3 and Right 4 here, while FieldOfViewDirection, CollisionDirection
        /// and ItemMoveDirection start with Right, so casting between them by number changes the
        /// direction.
        /// </summary>
        public enum Direction
        {
            None,
            Up,
            Down,
            Left,
            Right,
            DiagonalRightUp,
            DiagonalRightDown,
            DiagonalLeftUp,
            DiagonalLeftDown
        }
        /// <summary>
        /// Maps None and the four straight directions to the checkpoint member of the same name.
        /// The four diagonals have no case and fall to the default, so DiagonalRightUp yields None,
        /// just like an unmapped input.
        /// </summary>
        public static MovePatternCheckpoint.Direction ConvertDirectionToMovePatternDirection(PublicEnums.Direction dir)
        {
            try
            {
                switch (dir)
                {
                    case PublicEnums.Direction.None:
                        return MovePatternCheckpoint.Direction.None;
                    case PublicEnums.Direction.Left:
                        return MovePatternCheckpoint.Direction.Left;
                    case PublicEnums.Direction.Right:
                        return MovePatternCheckpoint.Direction.Right;
                    case PublicEnums.Direction.Up:
                        return MovePatternCheckpoint.Direction.Up;
                    case PublicEnums.Direction.Down:
                        return MovePatternCheckpoint.Direction.Down;
                    default:
                        return MovePatternCheckpoint.Direction.None;
                }
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
                return MovePatternCheckpoint.Direction.None;
            }
        }

        public enum EntityType
        {
            None,
            Bomb,
            Item,
            NPC
        }
        /// <summary>
        /// Obstacle.DoConversions converts only the strings "NONE", "onInteraction" and
        /// "onLandmineStepped" to members. Other members must be set in code.
        /// </summary>
        public enum EventType
        {
            None,
            onAvatarSpotted,
            onBombDefused,
            onDefuseStart,
            onDefuseFailed,
            OnInteraction,
            onLandmineStepped,
            onItemCollected,
            onItemUsed
        }
        /// <summary>
        /// small, medium and large are 1, 2 and 3, so their values grow with the named size.
        /// </summary>
        public enum ExplosionType
        {
            None,
            small,
            medium,
            large
        }
        public enum FieldOfViewDirection
        {
            None,
            Right,
            Left,
            Up,
            Down,
            CrossUpLeft,
            CrossUpRight,
            CrossDownRight,
            CrossDownLeft
        }
        public enum ItemAction
        {
            None,
            Active,
            Passive,
            Interaction
        }
        public enum ItemMoveDirection
        {
            None,
            Right,
            Left,
            Up,
            Down
        }
        public enum ItemType
        {
            None,
            Apply,
            Achievement,
            Required
        }
        public enum MarkerType
        {
            None,
            Green,
            Red,
            Orange
        }
        public enum NodeType
        {
            None,
            Node,
            Portal,
            Obstacle,
            Item,
            Avatar,
            Water,
            NPC,
            Bomb,
            Letter
        }
        /// <summary>
        /// Members rise from VeryCold at 1 to VeryHot at 5, so comparing underlying values follows
        /// that order; None is 0 and sits below VeryCold.
        /// </summary>
        public enum NodeWarmth
        {
            None,
            VeryCold,
            Cold,
            Warm,
            Hot,
            VeryHot
        }
        public enum NPCKind
        {
            None,
            human,
            animal
        }
        /// <summary>
        /// Member casing is mixed (CrossUpRight beside crossUpLeft), so parsing these names with
        /// Enum.Parse needs the exact case unless ignoreCase is set.
        /// </summary>
        public enum NPCMoveDirection
        {
            None,
            right,
            left,
            up,
            down,
            crossDownLeft,
            crossDownRight,
            CrossUpRight,
            crossUpLeft
        }
        public enum NPCState
        {
            None,
            Walking,
            Attacking,
            LookingFor
        }
        public enum NPCTextureType
        {
            Walk,
            Attack,
            Attack1
        }
        public enum NPCType
        {
            None,
            hostile,
            story,
            neutral
        }
        /// <summary>
        /// Both Obstacle constructors assign a type, the default one StaticNoHarm, so an Obstacle
        /// holds None only when given it explicitly.
        /// </summary>
        public enum ObstacleType
        {
            None,
            StaticNoHarm,
            StaticHarm,
            MovingHarm,
            StaticNoHarmInteractive
        }
        public enum RequirementAction
        {
            None,
            Defuse,
            DefuseDouble,
            DefuseTriple,
            DefuseFour,
            Collect,
            Knockout,
            KnockoutLow,
            KnockoutMedium,
            Time
        }
        /// <summary>
        /// Obstacle.DoConversions converts the strings "None", "Up", "Down" and "UpDown" to these
        /// members.
        /// </summary>
        public enum ShieldType
        {
            None,
            Up,
            Down,
            UpDown,
        }
        /// <summary>
        /// The first member is lowercase none, unlike the None of the other enums, which matters
        /// when names are parsed case-sensitively.
        /// </summary>
        public enum WireShuffleType
        {
            none,
            oneOne,
            twoTwo,
            threeThree,
            oneTwo,
            TwoThree,
            FourFive,
            FiveSix,
            sixSeven,
            sevenEight
        }

        /// <summary>
        /// Swaps Up with Down and Left with Right; None and every diagonal return None, so
        /// DiagonalLeftUp does not become DiagonalRightDown.
        /// </summary>
        public static PublicEnums.Direction ComputeOppositeDirection(PublicEnums.Direction dir)
        {
            try
            {
                switch (dir)
                {
                    case PublicEnums.Direction.Up:
                        return PublicEnums.Direction.Down;
                    case PublicEnums.Direction.Down:
                        return PublicEnums.Direction.Up;
                    case PublicEnums.Direction.Right:
                        return PublicEnums.Direction.Left;
                    case PublicEnums.Direction.Left:
                        return PublicEnums.Direction.Right;
                    default:
                        return PublicEnums.Direction.None;
                }
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
                return PublicEnums.Direction.None;
            }
        }
    }
}
