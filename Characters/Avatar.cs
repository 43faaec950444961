/*
 * Holds the player avatar's state and drives it one frame at a time. It covers following a path of
 * checkpoints, switching between standing, lying and diving poses, laying out throw-direction
 * arrows, taking damage and drawing the sprite. FollowMovePattern does nothing until MovePoints is
 * non-null and IsMoving is true. It then picks a walk state from the first checkpoint through
 * DetermineAndSetWalkDirection, moves CurrentPosition by AvatarWalkStep while the map allows it,
 * and drops checkpoints from the front as they are reached, until EndFollowing resets the movement
 * fields. Throwing takes two calls: ShowThrowArrows lays out four tap rectangles and
 * PressThrowDirectionArrow turns a tap on one of them into a direction on WorldManager.ThrownItem.
 * DrawCharacter draws the sprite for CurrentState, or hands over to DrawHurtingCharacter while a
 * hit is shown, and then draws the umbrella and any pending arrows.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Levels;
using Util;
using Util.Classes;
using Util.Helpers;
using World;
using Characters.Helpers;

namespace Characters
{
    /// <summary>
    /// The avatar is not self-contained: its methods read and write static members of WorldManager,
    /// Cache, ScannerManager, StorageManager and LevelManager. For example, the constructor
    /// overwrites WorldManager.WorldConfig.EnergyBarWidth, and health changes are saved at once
    /// through StorageManager.SaveWorldInfo. Any reordering of calls here can therefore change
    /// shared game state, not just this object.
    /// </summary>
    public class Avatar
    {
        /// <summary>
        /// The draw methods switch on these values to pick a texture. FollowMovePattern moves the
        /// avatar only in GoRight1, GoLeft1, GoUp1, GoDown1 and the straight LayDown and Dive
        /// values, the set that DetermineAndSetWalkDirection and SetAvatarStateBasedOnNextMovePoint
        /// can assign. IdleRight is pinned to 0, so an unassigned States field reads as IdleRight;
        /// the constructor replaces it with IdleDown.
        /// </summary>
        public enum States
        {
            IdleRight = 0,
            IdleLeft,
            IdleUp,
            IdleDown,
            GoRight1,
            GoRight2,
            GoLeft1,
            GoLeft2,
            GoDown1,
            GoDown2,
            GoUp1,
            GoUp2,
            GoCrossUpRight1,
            GoCrossUpRight2,
            GoCrossDownRight1,
            GoCrossDownRight2,
            GoCrossLeftUp1,
            GoCrossLeftUp2,
            GoCrossLeftDown1,
            GoCrossLeftDown2,
            Hurt1,
            Hurt2,
            Death1,
            Death2,
            LayDownRight,
            LayDownLeft,
            LayDownUp,
            LayDown,
            LayDownCrossUpRight,
            LayDownCrossUpLeft,
            LayDownCrossDownRight,
            LayDownCrossDownLeft,
            DiveUp,
            DiveDown,
            DiveRight,
            DiveLeft,
            DiveCrossUpRight,
            DiveCrossUpLeft,
            DiveCrossDownRight,
            DiveCrossDownLeft,
            ThrowDown,
            ThrowUp,
            ThrowRight,
            ThrowLeft,
            RIGHTRUNNING,
            LEFTRUNNING,
            UPRUNNING,
            DOWNRUNNING
        }

        public enum CheckpointPosition
        {
            None = 0,
            LeftUp,
            LeftDown,
            RightUp,
            RightDown
        }

        public const int FramesPerSec = 2;
        /// <summary>
        /// The initializer value is overwritten: field initializers run before the constructor
        /// body, and the constructor sets this to 40, so a newly built avatar starts at 40.
        /// </summary>
        public float AnimatingInterval = 200;
        /// <summary>
        /// In this class AnimationTimer is only ever reset, never advanced. ControlWalkAnimation
        /// sets it back to 0 on every eleventh call.
        /// </summary>
        public float AnimationTimer = 0;
        /// <summary>
        /// The distance, in the same units as CurrentPosition, that one FollowMovePattern call
        /// moves the avatar along one axis. It is read from WorldConfig.AvatarWalkSpeed in the
        /// constructor. With a step of 4, covering 40 units between two checkpoints takes 10
        /// frames.
        /// </summary>
        public int AvatarWalkStep;
        /// <summary>
        /// AddLives caps Health at 100 but sets no lower bound. HurtAvatar subtracts damage and
        /// calls AvatarDies once the value is 0 or less. Both methods save the new value through
        /// StorageManager.SaveWorldInfo before returning.
        /// </summary>
        public int Health;
        public bool CanMove;
        public bool IsAlive;
        public bool DrawingMovePatternStarted;
        public bool DrawingMovePatternEnd;
        /// <summary>
        /// While this is true, DrawMovePattern draws nothing. EndFollowing clears this flag
        /// together with the two other DrawingMovePattern flags.
        /// </summary>
        public bool DrawingMovePatternCanceled;
        /// <summary>
        /// FollowMovePattern sets this to true on every frame it actually processes a step. It
        /// gates both DrawMovePattern and DrawAvatarDestination, and only EndFollowing sets it back
        /// to false.
        /// </summary>
        public bool IsFollowing;
        /// <summary>
        /// The path being followed. Index 0 is the checkpoint the avatar is leaving and index 1 is
        /// the one it is heading for. FollowMovePattern removes entries from the front as they are
        /// reached, and EndFollowing clears the list and sets it to null, so every reader must
        /// allow for null.
        /// </summary>
        public List<MovePatternCheckpoint> MovePoints;
        public bool DrawAvatarHurt;
        /// <summary>
        /// Counts checkpoints reached since the last reset and is passed to
        /// ScannerManager.TakeAwayAutoScannerBattery. It returns to 0 when that call returns true,
        /// or in EndFollowing.
        /// </summary>
        public int CheckpointsReached;
        public float DistanceToTarget;
        /// <summary>
        /// FollowMovePattern returns at once while this is false. In this class it is only cleared,
        /// by EndFollowing.
        /// </summary>
        public bool IsMoving;
        /// <summary>
        /// Variable used to temporarily store NPC's FOV circles sent to the avatar object
        /// when the avatar walks near NPC's and gets spotted.
        /// This is how avatar's umbrella knows that it stays within FOV circle (via this object),
        /// borrowed from the NPC.
        /// </summary>
        List<int[]> _NPCFOVRects;
        /// <summary>
        /// Game time, in milliseconds, of the most recent HurtAvatar call. DrawHurtingCharacter
        /// ends the hurt display once more than 500 ms have passed since this value.
        /// </summary>
        double _SetTime;
        public MovePatternCheckpoint CurrentMoveCheckpoint;
        public MovePatternCheckpoint TargetMoveCheckpoint;
        /// <summary>
        /// FollowMovePattern sets this flag and _YReached together when the avatar's top-left
        /// exactly equals MovePoints[1].Pos. It clears both after moving on to the next checkpoint.
        /// </summary>
        bool _XReached;
        bool _YReached;
        /// <summary>
        /// Every assignment in this class sets this to 0. As a result,
        /// MovePoints[_CurrentMoveCheckpointIndex] and the entry after it are always the first two
        /// points of the list.
        /// </summary>
        int _CurrentMoveCheckpointIndex;
        /// <summary>
        /// Call counter for ControlWalkAnimation, which wraps it back to 0 after it passes 10.
        /// </summary>
        int _AnimationCt = 0;
        int _MoveCheckpointIndex = 0;
        int _IndexValueHolder = 0;
        bool _AddCheckpoint = true;
        /// <summary>
        /// While false, the next FollowMovePattern call re-reads the first checkpoint and picks a
        /// walk state. DetermineAndSetWalkDirection sets it to true, and it is cleared again after
        /// each checkpoint is reached and in EndFollowing.
        /// </summary>
        bool _MoveDirectionDetermined;
        /// <summary>
        /// Set by ShowThrowArrows once the four arrow rectangles are computed, and cleared by
        /// DisposeThrowArrows. DrawCharacter draws the arrows only while this is true and no throw
        /// direction has been chosen.
        /// </summary>
        bool _DrawThrowDirectionArrows;
        /// <summary>
        /// The four arrow rectangles double as tap targets for PressThrowDirectionArrow. The value
        /// (-1,-1,-1,-1) marks an arrow as hidden: its right edge is -1 + -1 = -2, so no tap can
        /// satisfy both X &gt;= -1 and X &lt;= -2.
        /// </summary>
        Rectangle _ThrowDirectionArrowUp;
        Rectangle _ThrowDirectionArrowDown;
        Rectangle _ThrowDirectionArrowRight;
        Rectangle _ThrowDirectionArrowLeft;
        /// <summary>
        /// Becomes true the first time DrawCharacter actually draws the arrows.
        /// PressThrowDirectionArrow treats a tap that misses every arrow as a cancel only after
        /// this is true.
        /// </summary>
        public bool ThrowDirectionArrowsDrawn;

        public States CurrentState;
        public States PreviousState;
        /// <summary>
        /// Position is the pose (stand, lie or dive) and CurrentState is the sprite and direction.
        /// The SetState overloads and SetIdle keep the two in step by remapping CurrentState
        /// whenever Position changes.
        /// </summary>
        public PublicEnums.AvatarPosition Position;
        public PublicEnums.AvatarPosition PreviousPosition;
        /// <summary>
        /// Top-left corner of the avatar's Width by Height box. It is used for drawing, tap hit
        /// tests, arrow layout and checkpoint arrival checks.
        /// </summary>
        public Vector2 CurrentPosition;
        public int Width;
        public int Height;
        /// <summary>
        /// Inset applied to the box that _DrawUmbrella tests against NPC view areas. The
        /// constructor sets it to 0, which means the full sprite box is tested.
        /// </summary>
        public int Offset;
        public bool IsBeingHurt;
        /// <summary>
        /// Set by SetAvatarSpottedButHidden. _DrawUmbrella clears it once the avatar's box touches
        /// none of the stored NPC rectangles.
        /// </summary>
        public bool IsSpottedByNPCButHidden;
        public string NpcThatSpottedID;
        /// <summary>
        /// The position one step ahead, written just before LevelManager.CurrentMap.IsFreeToGo is
        /// called during path following. EndFollowing snaps it back to CurrentPosition.
        /// </summary>
        public Vector2 FuturePosition;
        public Vector2 MovementVector = new Vector2();

        /// <summary>
        /// Constructor
        /// </summary>
        public Avatar()
        {
            // Size, health and walk speed all come from WorldManager.WorldConfig. If reading it
            // throws, the catch logs the error and the fields assigned after the failing line keep
            // their zero or false defaults, while CurrentState is already IdleDown.
            try
            {
                CurrentState = States.IdleDown;
                Health = WorldManager.WorldConfig.AvatarHealth;
                AvatarWalkStep = WorldManager.WorldConfig.AvatarWalkSpeed;
                CanMove = true;
                IsAlive = true;
                DrawAvatarHurt = false;
                CurrentPosition = Vector2.Zero;
                FuturePosition = Vector2.Zero;
                Position = PublicEnums.AvatarPosition.Stand;
                Width = WorldManager.WorldConfig.AvatarWidth;
                Height = WorldManager.WorldConfig.AvatarHeight;
                Offset = 0;
                IsSpottedByNPCButHidden = false;
                // Replaces the 200 from the field initializer, because the constructor body runs
                // after field initializers.
                AnimatingInterval = 40;
                IsBeingHurt = false;

                // The energy bar is sized from the avatar: a width of 40 gives a bar 120 wide.
                // This is a shared config value, so building another Avatar rewrites it.
                WorldManager.WorldConfig.EnergyBarWidth = Width * 3;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Adds an item to the inventory
        /// </summary>
        /// <param name="item"></param>
        public void AddItemToTheInventory(Item item, int count)
        {
            try
            {
                // Builds a fresh InventoryItem from the item's Name, the given count and the item
                // itself on every call. A null item throws on item.Name, and the catch below logs
                // it.
                WorldManager.Inventory.Add(new InventoryItem(item.Name, count, item));
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Adds lives to the Avatar
        /// </summary>
        /// <param name="lives"></param>
        public void AddLives(int lives)
        {
            try
            {
                // Health is capped at 100. For example, 90 + 20 would be 110, so Health becomes
                // 100, while 50 + 20 gives 70. A negative value for lives simply lowers Health,
                // and this method does not trigger death.
                if ((Health + lives) > 100)
                {
                    Health = 100;
                }
                else
                {
                    Health += lives;
                }

                // Save avatar health 
                StorageManager.SaveWorldInfo();
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Indicates NPC's spot this Avatar and frontal FOV circles are stored to be
        /// then used by the Avatar when the Avatar goes beyond these circles, thus displaying
        /// an umbrella (because the Avatar is now considered "protected")
        /// </summary>
        /// <param name="fovCircle1"></param>
        /// <param name="fovCircle2"></param>
        /// <param name="fovCircle3"></param>
        public void SetAvatarSpottedButHidden(int[] fovCircle1, int[] fovCircle2, int[] fovCircle3)
        {
            try
            {
                // The list is created lazily and then kept. _DrawUmbrella sets it back to null
                // only while the avatar is not flagged as spotted, so each call made while spotted
                // appends three more entries. Two spotting NPCs therefore leave six rectangles for
                // _DrawUmbrella to test.
                if (_NPCFOVRects == null)
                {
                    _NPCFOVRects = new List<int[]>();
                }
                _NPCFOVRects.Add(fovCircle1);
                _NPCFOVRects.Add(fovCircle2);
                _NPCFOVRects.Add(fovCircle3);

                // Setting the flag after the rectangles are stored means _DrawUmbrella never sees
                // the flag without rectangles to test.
                IsSpottedByNPCButHidden = true;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Controls which walk animation will be drawn
        /// </summary>
        public void ControlWalkAnimation()
        {
            try
            {
                // The counter wraps after passing 10: calls 1 to 10 only count up, and the
                // eleventh call resets both the counter and AnimationTimer to 0.
                _AnimationCt++;

                if (_AnimationCt > 10)
                {
                    AnimationTimer = 0;
                    _AnimationCt = 0;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Sets state according to which way the avatar will walk
        /// </summary>
        /// <param name="state"></param>
        public void SetState(States state)
        {
            try
            {
                // Changes only the sprite state; Position is left as it was.
                // DetermineAndSetWalkDirection and SetAvatarStateBasedOnNextMovePoint use this
                // overload to start a walk.
                CurrentState = state;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Sets up state based on new avatar position
        /// </summary>
        /// <param name="pos"></param>
        public void SetState(PublicEnums.AvatarPosition pos)
        {
            try
            {
                // Sets Position, then converts CurrentState to the matching pose for the same
                // facing. Any state outside the mapped idle and lay-down sets is left as it is.
                // For example, switching to Stand while in GoRight1 keeps GoRight1, and switching
                // to Stand while in DiveLeft keeps DiveLeft.
                switch (pos)
                {
                    case PublicEnums.AvatarPosition.Stand:
                        Position = PublicEnums.AvatarPosition.Stand;

                        // Only the four straight lay-down states map back to idle: LayDownLeft
                        // becomes IdleLeft, for example. Diagonal lay-down and dive states are not
                        // converted.
                        switch (CurrentState)
                        {
                            case States.LayDown:
                                CurrentState = States.IdleDown;
                                break;
                            case States.LayDownUp:
                                CurrentState = States.IdleUp;
                                break;
                            case States.LayDownRight:
                                CurrentState = States.IdleRight;
                                break;
                            case States.LayDownLeft:
                                CurrentState = States.IdleLeft;
                                break;
                        }
                        break;
                    case PublicEnums.AvatarPosition.Lay:
                        Position = PublicEnums.AvatarPosition.Lay;

                        // Only an idle avatar changes sprite when it lies down. A walking state
                        // stays unchanged, even though Position now reads Lay.
                        switch (CurrentState)
                        {
                            case States.IdleDown:
                                CurrentState = States.LayDown;
                                break;
                            case States.IdleUp:
                                CurrentState = States.LayDownUp;
                                break;
                            case States.IdleLeft:
                                CurrentState = States.LayDownLeft;
                                break;
                            case States.IdleRight:
                                CurrentState = States.LayDownRight;
                                break;
                        }
                        break;
                    case PublicEnums.AvatarPosition.Dive:
                        Position = PublicEnums.AvatarPosition.Dive;

                        // Both idle and lying states map to the dive sprite with the same facing,
                        // so IdleUp and LayDownUp both become DiveUp.
                        switch (CurrentState)
                        {
                            case States.IdleDown:
                                CurrentState = States.DiveDown;
                                break;
                            case States.IdleUp:
                                CurrentState = States.DiveUp;
                                break;
                            case States.IdleLeft:
                                CurrentState = States.DiveLeft;
                                break;
                            case States.IdleRight:
                                CurrentState = States.DiveRight;
                                break;
                            case States.LayDown:
                                CurrentState = States.DiveDown;
                                break;
                            case States.LayDownUp:
                                CurrentState = States.DiveUp;
                                break;
                            case States.LayDownRight:
                                CurrentState = States.DiveRight;
                                break;
                            case States.LayDownLeft:
                                CurrentState = States.DiveLeft;
                                break;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Used to set avatar to idle status hence stop walking and/or stop diving
        /// </summary>
        /// <param name="pos"></param>
        public void SetIdle(PublicEnums.AvatarPosition pos)
        {
            // EndFollowing calls this with the current Position. A walk on foot therefore ends on
            // the matching idle sprite, while a walk made lying down or diving keeps its LayDown
            // or Dive movement state, because those branches remap only idle and lay-down states.
            try
            {
                // Unlike SetState, the Stand branch does not assign Position. It only stops the
                // first walk frame of each straight direction; other frames are left unchanged.
                switch (pos)
                {
                    case PublicEnums.AvatarPosition.Stand:
                        switch (CurrentState)
                        {
                            case States.GoDown1:
                                CurrentState = States.IdleDown;
                                break;
                            case States.GoUp1:
                                CurrentState = States.IdleUp;
                                break;
                            case States.GoRight1:
                                CurrentState = States.IdleRight;
                                break;
                            case States.GoLeft1:
                                CurrentState = States.IdleLeft;
                                break;
                        }
                        break;
                    // This and the Dive branch copy SetState's mapping, so both must be changed
                    // together.
                    case PublicEnums.AvatarPosition.Lay:
                        Position = PublicEnums.AvatarPosition.Lay;

                        switch (CurrentState)
                        {
                            case States.IdleDown:
                                CurrentState = States.LayDown;
                                break;
                            case States.IdleUp:
                                CurrentState = States.LayDownUp;
                                break;
                            case States.IdleLeft:
                                CurrentState = States.LayDownLeft;
                                break;
                            case States.IdleRight:
                                CurrentState = States.LayDownRight;
                                break;
                        }
                        break;
                    case PublicEnums.AvatarPosition.Dive:
                        Position = PublicEnums.AvatarPosition.Dive;

                        switch (CurrentState)
                        {
                            case States.IdleDown:
                                CurrentState = States.DiveDown;
                                break;
                            case States.IdleUp:
                                CurrentState = States.DiveUp;
                                break;
                            case States.IdleLeft:
                                CurrentState = States.DiveLeft;
                                break;
                            case States.IdleRight:
                                CurrentState = States.DiveRight;
                                break;
                            case States.LayDown:
                                CurrentState = States.DiveDown;
                                break;
                            case States.LayDownUp:
                                CurrentState = States.DiveUp;
                                break;
                            case States.LayDownRight:
                                CurrentState = States.DiveRight;
                                break;
                            case States.LayDownLeft:
                                CurrentState = States.DiveLeft;
                                break;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Stores previous position and state
        /// </summary>
        public void SetPreviousState()
        {
            try
            {
                // Both values are copied in one call, so PreviousState and PreviousPosition always
                // describe the same moment.
                PreviousState = CurrentState;
                PreviousPosition = Position;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Used to show arrows around the character that indicate where will
        /// the item be thrown, if thrown
        /// </summary>
        public void ShowThrowArrows()
        {
            // The four rectangles are each one full viewport in size and lie just outside the
            // screen: above, below, to the right and to the left. Any arrow that would reach past
            // a screen edge overlaps its band and is hidden instead of being drawn partly off
            // screen.
            try
            {
                // Set inner rectangles that node drawing and throw arrows rects cannot overlap
                Rectangle top = new Rectangle
                (
                    0,
                    -Cache.GraphicsDevice.Viewport.Height,
                    Cache.GraphicsDevice.Viewport.Width,
                    Cache.GraphicsDevice.Viewport.Height
                );

                // The bottom band starts at y = Viewport.Height and extends one screen height
                // further down. The right band below starts at x = Viewport.Width, and the left
                // band ends at x = 0.
                Rectangle bottom = new Rectangle
                (
                    0,
                    Cache.GraphicsDevice.Viewport.Height,
                    Cache.GraphicsDevice.Viewport.Width,
                    Cache.GraphicsDevice.Viewport.Height
                );

                Rectangle right = new Rectangle
                (
                    Cache.GraphicsDevice.Viewport.Width,
                    0,
                    Cache.GraphicsDevice.Viewport.Width,
                    Cache.GraphicsDevice.Viewport.Height
                );

                Rectangle left = new Rectangle
                (
                   -Cache.GraphicsDevice.Viewport.Width,
                    0,
                    Cache.GraphicsDevice.Viewport.Width,
                    Cache.GraphicsDevice.Viewport.Height
                );

                // The up arrow sits 15 above the avatar and is as wide as the avatar and Height +
                // 10 tall. With the avatar at (100,200), Width 40 and Height 60, it becomes (100,
                // 200 - 70 - 15 = 115, 40, 70). At Y = 50 its top would be at -35, which overlaps
                // the top band, so the arrow is hidden.
                _ThrowDirectionArrowUp = new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y - (Height + 10) - 15, Width, Height + 10);

                // Ensure that _ThrowDirectionArrowUp doesn't get drawn in the top
                // inner rectangle
                if (top.Intersects(_ThrowDirectionArrowUp))
                {
                    _ThrowDirectionArrowUp = new Rectangle(-1, -1, -1, -1); // Display off screen
                }

                // The down arrow starts 15 below the avatar's bottom edge. In the same example it
                // is (100, 200 + 60 + 15 = 275, 40, 70).
                _ThrowDirectionArrowDown = new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y + Height + 15, Width, Height + 10);

                // Ensure that _ThrowDirectionArrowDown doesn't get drawn in the bottom
                // inner rectangle
                if (bottom.Intersects(_ThrowDirectionArrowDown))
                {
                    _ThrowDirectionArrowDown = new Rectangle(-1, -1, -1, -1);
                }

                // The side arrows are laid out on their side, using Height + 15 as their width and
                // Width + 10 as their height. In the same example the left arrow is (100 - 75 - 15
                // = 10, 200, 75, 50), and a left edge below 0 would hit the left band and hide it.
                _ThrowDirectionArrowLeft = new Rectangle((int)CurrentPosition.X - (Height + 15) - 15, (int)CurrentPosition.Y, Height + 15, Width + 10);

                // Ensure that _ThrowDirectionArrowLeft doesn't get drawn in the left
                // inner rectangle
                if (left.Intersects(_ThrowDirectionArrowLeft))
                {
                    _ThrowDirectionArrowLeft = new Rectangle(-1, -1, -1, -1);
                }

                // The right arrow starts 15 past the avatar's right edge: (100 + 40 + 15 = 155,
                // 200, 75, 50) in the same example.
                _ThrowDirectionArrowRight = new Rectangle((int)CurrentPosition.X + Width + 15, (int)CurrentPosition.Y, Height + 15, Width + 10);

                // Ensure that _ThrowDirectionArrowRight doesn't get drawn in the right
                // inner rectangle
                if (right.Intersects(_ThrowDirectionArrowRight))
                {
                    _ThrowDirectionArrowRight = new Rectangle(-1, -1, -1, -1);
                }

                #region Dispose
                top = new Rectangle(-1, -1, -1, -1);
                bottom = new Rectangle(-1, -1, -1, -1);
                right = new Rectangle(-1, -1, -1, -1);
                left = new Rectangle(-1, -1, -1, -1);
                #endregion Dispose

                // Draw the arrows after calculations are done
                _DrawThrowDirectionArrows = true;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Called when user presses on any of the 4 arrows to determine direction of throw
        /// </summary>
        public void PressThrowDirectionArrow(Vector2 tapPos)
        {
            try
            {
                // Ignores taps once a throw is under way, that is, when a direction is recorded,
                // the item has a direction and the arrows have been cleared. Without this check, a
                // later tap on old arrow areas would throw again.
                if (WorldManager.ThrowDirectionChosen && !ThrowDirectionArrowsDrawn && WorldManager.ThrownItem.ThrowDirection != PublicEnums.ItemMoveDirection.None)
                {
                    return;
                }

                // The bounds are inclusive on all four sides, so a tap exactly on an arrow's right
                // or bottom edge counts. The arrows are tested in the order up, down, left, right,
                // and the first match wins.
                if (tapPos.X >= _ThrowDirectionArrowUp.X && tapPos.X <= _ThrowDirectionArrowUp.X + _ThrowDirectionArrowUp.Width &&
                    tapPos.Y >= _ThrowDirectionArrowUp.Y && tapPos.Y <= _ThrowDirectionArrowUp.Y + _ThrowDirectionArrowUp.Height)
                {
                    // The direction and the chosen flag are both written before ThrowItem is
                    // called. Setting the flag also stops DrawCharacter drawing the arrows from
                    // the next frame on.
                    WorldManager.ThrownItem.ThrowDirection = PublicEnums.ItemMoveDirection.Up;
                    WorldManager.ThrowDirectionChosen = true;
                    WorldManager.ThrownItem.ThrowItem();
                    return;
                }

                if (tapPos.X >= _ThrowDirectionArrowDown.X && tapPos.X <= _ThrowDirectionArrowDown.X + _ThrowDirectionArrowDown.Width &&
                    tapPos.Y >= _ThrowDirectionArrowDown.Y && tapPos.Y <= _ThrowDirectionArrowDown.Y + _ThrowDirectionArrowDown.Height)
                {
                    WorldManager.ThrownItem.ThrowDirection = PublicEnums.ItemMoveDirection.Down;
                    WorldManager.ThrowDirectionChosen = true;
                    WorldManager.ThrownItem.ThrowItem();
                    return;
                }

                if (tapPos.X >= _ThrowDirectionArrowLeft.X && tapPos.X <= _ThrowDirectionArrowLeft.X + _ThrowDirectionArrowLeft.Width &&
                    tapPos.Y >= _ThrowDirectionArrowLeft.Y && tapPos.Y <= _ThrowDirectionArrowLeft.Y + _ThrowDirectionArrowLeft.Height)
                {
                    WorldManager.ThrownItem.ThrowDirection = PublicEnums.ItemMoveDirection.Left;
                    WorldManager.ThrowDirectionChosen = true;
                    WorldManager.ThrownItem.ThrowItem();
                    return;
                }

                if (tapPos.X >= _ThrowDirectionArrowRight.X && tapPos.X <= _ThrowDirectionArrowRight.X + _ThrowDirectionArrowRight.Width &&
                    tapPos.Y >= _ThrowDirectionArrowRight.Y && tapPos.Y <= _ThrowDirectionArrowRight.Y + _ThrowDirectionArrowRight.Height)
                {
                    WorldManager.ThrownItem.ThrowDirection = PublicEnums.ItemMoveDirection.Right;
                    WorldManager.ThrowDirectionChosen = true;
                    WorldManager.ThrownItem.ThrowItem();
                    return;
                }

                // Exit throwing mode if no arrow has been pressed.
                if (!WorldManager.ThrowDirectionChosen && ThrowDirectionArrowsDrawn)
                {
                    // A tap that misses every arrow cancels throwing, but only after the arrows
                    // have been drawn at least once and while no direction is chosen. A tap that
                    // arrives before the first arrow frame is ignored instead of closing the mode.
                    DisposeThrowArrows();
                    WorldManager.ExitThrowingMode();
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Disposes and resets throwing arrows
        /// </summary>
        public void DisposeThrowArrows()
        {
            try
            {
                // Resets all four arrows to the hidden value, so later taps cannot match them, and
                // clears both drawing flags. After this call, ShowThrowArrows must run again
                // before arrows can reappear.
                _ThrowDirectionArrowUp = new Rectangle(-1, -1, -1, -1);
                _ThrowDirectionArrowDown = new Rectangle(-1, -1, -1, -1);
                _ThrowDirectionArrowRight = new Rectangle(-1, -1, -1, -1);
                _ThrowDirectionArrowLeft = new Rectangle(-1, -1, -1, -1);
                _DrawThrowDirectionArrows = false;
                ThrowDirectionArrowsDrawn = false;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Checks if collision occurred between CurrentPosition and touch gesture
        /// </summary>
        /// <param name="tap"></param>
        /// <returns></returns>
        public bool IsTapOnMe(int[] tap)
        {
            try
            {
                // Hit test against the avatar box with inclusive edges. With the avatar at
                // (100,200) and size 40 by 60, the tap (140,260) hits and (141,260) misses. A tap
                // array shorter than two entries throws, and the catch returns false.
                if (tap[0] >= CurrentPosition.X && 
                    tap[0] <= CurrentPosition.X + Width && 
                    tap[1] >= CurrentPosition.Y && 
                    tap[1] <= CurrentPosition.Y + Height)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Hurts the avatar by a given damage
        /// </summary>
        /// <param name="damage"></param>
        public void HurtAvatar(int damage)
        {
            try
            {
                // Health can drop below zero. For example, 10 minus 15 gives -5, which then
                // triggers AvatarDies below.
                Health -= damage;
                IsBeingHurt = true;
                // This timestamp starts the 500 ms hurt window that DrawHurtingCharacter measures
                // from.
                _SetTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                DrawAvatarHurt = true;

                // Save data to phone storage
                StorageManager.SaveWorldInfo();

                // The save runs before the death check, so the stored health already holds the
                // fatal value when the game-over screen is shown.
                if (Health <= 0)
                {
                    AvatarDies();
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Handles start of the avatar death process
        /// </summary>
        public void AvatarDies()
        {
            // Dying only switches Cache.CurrentScreen to the game-over screen. IsAlive and the
            // avatar's other fields are left unchanged here.
            try
            {
                // Go to the death screen
                Cache.CurrentScreen = Cache.Screen.GameOver;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Adds a checkpoint to the avatar
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="T"></param>
        /// <param name="D"></param>
        public void AddCheckpoint(Vector2 pos, TimeSpan T, Vector2 D)
        {
        }

        /// <summary>
        /// Draws all available substeps within selected contour to move within
        /// </summary>
        public void DrawMovePattern()
        {
            try
            {
                // Cancelling hides the path dots even while the avatar keeps following its
                // checkpoints.
                if (DrawingMovePatternCanceled)
                {
                    return;
                }

                if (IsFollowing)
                {
                    // The null check uses the shared Cache.Avatar instance, while the loop
                    // iterates this object's MovePoints list.
                    if (Cache.Avatar.MovePoints != null)
                    {
                        for (int i = 0; i < MovePoints.Count; i++)
                        {
                            // Points that have been passed are hidden by setting Visible to false
                            // in FollowMovePattern, so only the path still ahead is drawn.
                            if (MovePoints[i].Visible)
                            {
                                // Each dot's top-left corner is placed at the centre of its
                                // checkpoint rectangle. A checkpoint at (100,200) of size 20 by 20
                                // puts the dot at (110,210), with the configured checkpoint size.
                                Cache.Draw
                                (
                                    Cache.GetTexture("Dot").Text2D,
                                    new Rectangle
                                    (
                                        MovePoints[i].Pos.X + (MovePoints[i].Pos.Width / 2),
                                        MovePoints[i].Pos.Y + (MovePoints[i].Pos.Height / 2),
                                        WorldManager.WorldConfig.CheckpointWidth,
                                        WorldManager.WorldConfig.CheckpointHeight
                                    ),
                                    Color.White
                                );
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Draws destination for Avatar move
        /// </summary>
        public void DrawAvatarDestination()
        {
            try
            {
                // Draws the X mark at the last checkpoint's top-left corner, at three times the
                // configured checkpoint size: an 8 by 8 checkpoint gives a 24 by 24 mark. This
                // depends on IsFollowing being true only while MovePoints holds at least one
                // point.
                if (IsFollowing)
                {
                    // Move point is a X mark
                    // At the end of the move
                    Cache.Draw
                    (
                        Cache.GetTexture("XMark").Text2D,
                        new Rectangle
                        (
                            MovePoints[MovePoints.Count - 1].Pos.X,
                            MovePoints[MovePoints.Count - 1].Pos.Y,
                            WorldManager.WorldConfig.CheckpointWidth * 3,
                            WorldManager.WorldConfig.CheckpointHeight * 3
                        ),
                        Color.White
                    );
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Terminates movement
        /// </summary>
        public void EndFollowing()
        {
            try
            {
                // Snapping FuturePosition back means no leftover look-ahead step is kept after the
                // move ends.
                FuturePosition = CurrentPosition;
                // SetIdle is called while Position still holds the pose used during the walk, so
                // the idle sprite matches the way the avatar was moving.
                SetIdle(Position);
                DrawingMovePatternEnd = false;
                DrawingMovePatternStarted = false;
                DrawingMovePatternCanceled = false;
                // The list is emptied and then set to null. FollowMovePattern and
                // SetAvatarStateBasedOnNextMovePoint both return early on null, which is what
                // stops the movement on the following frames.
                MovePoints.Clear();
                MovePoints = null;
                _MoveCheckpointIndex = 0;
                _IndexValueHolder = 0;
                CurrentMoveCheckpoint = null;
                _XReached = false;
                _YReached = false;
                _AddCheckpoint = true;
                _CurrentMoveCheckpointIndex = 0;
                _MoveDirectionDetermined = false;
                IsFollowing = false;
                CheckpointsReached = 0;
                IsMoving = false;

                // Return previous battery level and hide nodes that were drawn  
                if (ScannerManager.AutoScannerON)
                {
                    // With the auto scanner on, ending a walk also closes node selection and the
                    // scan that the walk was driving.
                    ScannerManager.ExitChooseNodesMode();
                    ScannerManager.EndScanningProcess();
                }
                else
                {
                    // If not in Normal Scan Mode BUT the user wanted to switch
                    // modes, handle this here
                    if (ScannerManager.ChoosingNodesModePending)
                    {
                        // With the auto scanner off, a mode switch the user requested during the
                        // walk is started only now, once the walk has ended.
                        ScannerManager.ChooseNodesToBeScanned();
                    }
                }

                // Needed to start refilling time after avatar walk
                ScannerManager.BatteryLevelRefillTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Called by esential layer in order to make the character follow its move pattern.
        /// </summary>
        public void FollowMovePattern()
        {
            // Runs once per frame. It ends the walk if the only point left is the end of the path,
            // picks a walk state when none is set, moves one step if the map allows, lets the auto
            // scanner choose nodes, and then checks whether MovePoints[1] has been reached.
            // Reaching it either ends the walk at the end of the path or shifts the list by one.
            try
            {
                Rectangle rect;
                Rectangle nextRect = new Rectangle(-1, -1, -1, -1);

                // Both conditions must hold before any step is taken: the path must exist and
                // movement must have been started.
                if (MovePoints == null || !IsMoving)
                {
                    return;
                }

                // A lone checkpoint marked as the end of the path means there is nowhere left to
                // go, so the walk ends without taking a step.
                if (MovePoints.Count == 1 && MovePoints[0].IsEndOfPath)
                {
                    EndFollowing();
                    return;
                }
                else if (!_MoveDirectionDetermined)
                {
                    // A direction is picked only when none is set: on the first frame of a walk
                    // and after each checkpoint is reached. Between those moments the state set
                    // here stays fixed, so the avatar moves in a straight line.
                    CurrentMoveCheckpoint = MovePoints[0];

                    // With only one point, TargetMoveCheckpoint keeps whatever value it had
                    // before.
                    if (MovePoints.Count > 1)
                    {
                        TargetMoveCheckpoint = MovePoints[1];
                    }

                    _CurrentMoveCheckpointIndex = 0;
                    DetermineAndSetWalkDirection();
                }

                IsFollowing = true;
                // FuturePosition is reset to the current position every frame, so the value
                // checked by IsFreeToGo is always exactly one step ahead, never several steps
                // added up.
                FuturePosition = CurrentPosition;

                // Each straight state adds one step to FuturePosition and asks the map whether
                // that spot is free. Only then is the same step applied to CurrentPosition, and a
                // blocked step ends the walk. Walking, lying and diving all move at the same
                // AvatarWalkStep.
                switch (CurrentState)
                {
                    case States.GoRight1:
                        // Moving right increases X. For example, with a step of 4 and X at 100,
                        // the look-ahead X becomes 104, and CurrentPosition.X becomes 104 only if
                        // the map reports the way as free.
                        FuturePosition.X += AvatarWalkStep;

                        if (LevelManager.CurrentMap.IsFreeToGo())
                        {
                            CurrentPosition.X += AvatarWalkStep;
                        }
                        else
                        {
                            EndFollowing();
                            return;
                        }
                        break;
                    case States.DiveRight:
                        FuturePosition.X += AvatarWalkStep;

                        if (LevelManager.CurrentMap.IsFreeToGo())
                        {
                            CurrentPosition.X += AvatarWalkStep;
                        }
                        else
                        {
                            EndFollowing();
                            return;
                        }
                        break;
                    case States.LayDownRight:
                        FuturePosition.X += AvatarWalkStep;

                        if (LevelManager.CurrentMap.IsFreeToGo())
                        {
                            CurrentPosition.X += AvatarWalkStep;
                        }
                        else
                        {
                            EndFollowing();
                            return;
                        }
                        break;
                    case States.GoLeft1:
                        FuturePosition.X -= AvatarWalkStep;

                        if (LevelManager.CurrentMap.IsFreeToGo())
                        {
                            CurrentPosition.X -= AvatarWalkStep;
                        }
                        else
                        {
                            EndFollowing();
                            return;
                        }
                        break;
                    case States.DiveLeft:
                        FuturePosition.X -= AvatarWalkStep;

                        if (LevelManager.CurrentMap.IsFreeToGo())
                        {
                            CurrentPosition.X -= AvatarWalkStep;
                        }
                        else
                        {
                            EndFollowing();
                            return;
                        }
                        break;
                    case States.LayDownLeft:
                        FuturePosition.X -= AvatarWalkStep;

                        if (LevelManager.CurrentMap.IsFreeToGo())
                        {
                            CurrentPosition.X -= AvatarWalkStep;
                        }
                        else
                        {
                            EndFollowing();
                            return;
                        }
                        break;
                    case States.GoUp1:
                        FuturePosition.Y -= AvatarWalkStep;

                        if (LevelManager.CurrentMap.IsFreeToGo())
                        {
                            CurrentPosition.Y -= AvatarWalkStep;
                        }
                        else
                        {
                            EndFollowing();
                            return;
                        }
                        break;
                    case States.DiveUp:
                        FuturePosition.Y -= AvatarWalkStep;

                        if (LevelManager.CurrentMap.IsFreeToGo())
                        {
                            CurrentPosition.Y -= AvatarWalkStep;
                        }
                        else
                        {
                            EndFollowing();
                            return;
                        }
                        break;
                    case States.LayDownUp:
                        FuturePosition.Y -= AvatarWalkStep;

                        if (LevelManager.CurrentMap.IsFreeToGo())
                        {
                            CurrentPosition.Y -= AvatarWalkStep;
                        }
                        else
                        {
                            EndFollowing();
                            return;
                        }
                        break;
                    case States.GoDown1:
                        FuturePosition.Y += AvatarWalkStep;

                        if (LevelManager.CurrentMap.IsFreeToGo())
                        {
                            CurrentPosition.Y += AvatarWalkStep;
                        }
                        else
                        {
                            EndFollowing();
                            return;
                        }
                        break;
                    case States.DiveDown:
                        FuturePosition.Y += AvatarWalkStep;

                        if (LevelManager.CurrentMap.IsFreeToGo())
                        {
                            CurrentPosition.Y += AvatarWalkStep;
                        }
                        else
                        {
                            EndFollowing();
                            return;
                        }
                        break;
                    case States.LayDown:
                        FuturePosition.Y += AvatarWalkStep;

                        if (LevelManager.CurrentMap.IsFreeToGo())
                        {
                            CurrentPosition.Y += AvatarWalkStep;
                        }
                        else
                        {
                            EndFollowing();
                            return;
                        }
                        break;
                    // Second walk frames, diagonal lay-down states and every other state take no
                    // step. A frame spent in one of these states leaves the avatar where it is.
                    case States.GoRight2:
                        break;
                    case States.GoLeft2:
                        break;
                    case States.GoDown2:
                        break;
                    case States.LayDownCrossUpRight:
                        break;
                    case States.LayDownCrossUpLeft:
                        break;
                    case States.LayDownCrossDownRight:
                        break;
                    case States.LayDownCrossDownLeft:
                        break;
                    default:
                        break;
                }

                // Node choosing runs every frame of the walk while the auto scanner is on and has
                // battery left, so the scan follows the avatar's new position.
                if (ScannerManager.AutoScannerON)
                {
                    if (ScannerManager.BatteryLevel > 0)
                    {
                        ScannerManager.ChooseNodesToBeScanned();
                    }
                }

                // Avatar rectangle was reached but avatar has not covered whole move pattern 
                // (all of the checkpoints had not been reached yet)
                rect = new Rectangle
                (
                    (int)CurrentPosition.X,
                    (int)CurrentPosition.Y,
                    Width,
                    Height
                );

                // Arrival needs the top-left corner to equal MovePoints[1].Pos exactly. Progress
                // therefore depends on the checkpoint being a whole number of AvatarWalkStep steps
                // away along the axis of travel: from X 100 with a step of 4, X 120 is reached
                // after 5 steps.
                if (rect.X == MovePoints[1].Pos.X && rect.Y == MovePoints[1].Pos.Y)
                {
                    _XReached = true;
                    _YReached = true;
                }

                if (_XReached && _YReached)
                {
                    // Each reached checkpoint raises the count handed to the scanner. When
                    // TakeAwayAutoScannerBattery returns true, counting starts again from 0.
                    CheckpointsReached++;

                    if (ScannerManager.AutoScannerON)
                    {
                        if (ScannerManager.TakeAwayAutoScannerBattery(CheckpointsReached))
                        {
                            CheckpointsReached = 0;
                        }
                    }

                    // When the checkpoint just reached ends the path, the walk stops here and the
                    // list is not shifted.
                    if (MovePoints[1].IsEndOfPath)
                    {
                        EndFollowing();
                        return;
                    }

                    // Proceed with the move pattern
                    if (_CurrentMoveCheckpointIndex < MovePoints.Count)
                    {
                        // The checkpoint being left is hidden and then removed, so the one just
                        // reached becomes MovePoints[0] and the next one becomes the target.
                        MovePoints[_CurrentMoveCheckpointIndex].Visible = false;
                        MovePoints.RemoveAt(0);
                        CurrentMoveCheckpoint = MovePoints[0];

                        if (MovePoints.Count > 1)
                        {
                            TargetMoveCheckpoint = MovePoints[1];
                        }

                        // Handling collision for "start of path" point that was not detected due to
                        // point being added to the path AFTER move is over
                        if (TargetMoveCheckpoint.IsStartOfPath)
                        {
                            // One more entry is dropped. For example, with the list [B, S, C],
                            // where S is a start-of-path point, the avatar goes from B straight
                            // towards C.
                            MovePoints.RemoveAt(0);
                            CurrentMoveCheckpoint = MovePoints[0];

                            if (MovePoints.Count > 1)
                            {
                                TargetMoveCheckpoint = MovePoints[1];
                            }
                        }

                        // The scan started for the previous stretch is closed at every checkpoint,
                        // and the next frame's ChooseNodesToBeScanned call starts a new one.
                        if (ScannerManager.AutoScannerON)
                        {
                            ScannerManager.ExitChooseNodesMode();
                            ScannerManager.EndScanningProcess();
                        }
                        // Clearing these flags makes the next frame compare against the new
                        // MovePoints[1] and pick a new walk state from the new first checkpoint.
                        _XReached = false;
                        _YReached = false;
                        _MoveDirectionDetermined = false;
                    }
                    else
                    {
                        EndFollowing();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Used to resolve potential issue where non-continous touch occurs wthile avatar
        /// is being moved. Results in multiple points in same position in MovePoints list
        /// upon which the move pattern cannot get completed hence avatar gets hanged.
        /// Should be calculated AFTER move has been ended!
        /// </summary>
        public void RemoveDuplicatesFromMovePointsList()
        {
            // For each point, the inner loop counts points with the same Pos X and Y. The first
            // match is the point itself or an earlier copy, and the second match is removed before
            // the inner loop exits. Only one copy is removed per outer step, and rectangle sizes
            // are not compared.
            int counter = 0;

            try
            {
                if (MovePoints != null)
                {
                    // Worked example with positions [P, Q, P, P]. At i = 0, matches are found at k
                    // = 0 and k = 2, so index 2 is removed, giving [P, Q, P]. At i = 1 there is no
                    // copy of Q. At i = 2, matches are at k = 0 and k = 2, so index 2 is removed
                    // again, leaving [P, Q].
                    for (int i = 0; i < MovePoints.Count; i++)
                    {
                        counter = 0;

                        for (int k = 0; k < MovePoints.Count; k++)
                        {
                            if (MovePoints[i].Pos.X == MovePoints[k].Pos.X && MovePoints[i].Pos.Y == MovePoints[k].Pos.Y)
                            {
                                counter++;

                                if (counter >= 2)
                                {
                                    MovePoints.RemoveAt(k);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// First checks avatar position, then the TargetDirection value in order to determine
        /// avatar state in relation to the path follow direction and sets up the state of the avatar
        /// board.
        /// </summary>
        public void DetermineAndSetWalkDirection()
        {
            try
            {
                // The pose decides the family of states (walk, lie or dive) and the current
                // checkpoint's FollowDirection decides the facing. For example, Stand with Left
                // gives GoLeft1, and Dive with Left gives DiveLeft.
                switch (Position)
                {
                    case PublicEnums.AvatarPosition.Stand:
                        switch (CurrentMoveCheckpoint.FollowDirection)
                        {
                            // A checkpoint with no direction borrows the direction of the point
                            // after it. If that point also has none, the state is left unchanged.
                            case MovePatternCheckpoint.Direction.None:
                                // Just take over the next direction instead
                                SetAvatarStateBasedOnNextMovePoint();
                                break;
                            case MovePatternCheckpoint.Direction.Up:
                                SetState(States.GoUp1);
                                break;
                            case MovePatternCheckpoint.Direction.Down:
                                SetState(States.GoDown1);
                                break;
                            case MovePatternCheckpoint.Direction.Left:
                                SetState(States.GoLeft1);
                                break;
                            case MovePatternCheckpoint.Direction.Right:
                                SetState(States.GoRight1);
                                break;
                            default:
                                break;
                        }
                        break;
                    case PublicEnums.AvatarPosition.Lay:
                        // The lying branch has no case for Direction.None, so such a checkpoint
                        // keeps the previous lying state.
                        switch (CurrentMoveCheckpoint.FollowDirection)
                        {
                            case MovePatternCheckpoint.Direction.Up:
                                SetState(States.LayDownUp);
                                break;
                            case MovePatternCheckpoint.Direction.Down:
                                SetState(States.LayDown);
                                break;
                            case MovePatternCheckpoint.Direction.Left:
                                SetState(States.LayDownLeft);
                                break;
                            case MovePatternCheckpoint.Direction.Right:
                                SetState(States.LayDownRight);
                                break;
                            default:
                                break;
                        }
                        break;
                    case PublicEnums.AvatarPosition.Dive:
                        switch (CurrentMoveCheckpoint.FollowDirection)
                        {
                            case MovePatternCheckpoint.Direction.None:
                                // Just take over the next direction instead
                                SetAvatarStateBasedOnNextMovePoint();
                                break;
                            case MovePatternCheckpoint.Direction.Up:
                                SetState(States.DiveUp);
                                break;
                            case MovePatternCheckpoint.Direction.Down:
                                SetState(States.DiveDown);
                                break;
                            case MovePatternCheckpoint.Direction.Left:
                                SetState(States.DiveLeft);
                                break;
                            case MovePatternCheckpoint.Direction.Right:
                                SetState(States.DiveRight);
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }

                // The flag is set even when no case matched. The state chosen here, or the one
                // kept, stays in use until the next checkpoint is reached.
                _MoveDirectionDetermined = true;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Validates path follow directions by removing irregular result (i.e.
        /// right, left, right, right) where POINT B isn't following point A's
        /// next checkpoint
        /// </summary>
        public void ValidateCheckpointFollowDirections()
        {
            try
            {
                // Smooths the direction sequence in place, from front to back. Because later steps
                // read entries that earlier steps already changed, corrections can carry forward
                // along the list. The first entry is never changed.
                for (int i = 0; i < MovePoints.Count; i++)
                {
                    if ((i - 1) >= 0)
                    {
                        // At the end of a run of equal directions, the last entry takes the next
                        // entry's direction. For example, R, R, L becomes R, L, L, so the turn
                        // happens one checkpoint earlier.
                        if (MovePoints[i].FollowDirection == MovePoints[i - 1].FollowDirection)
                        {
                            if ((i + 1) <= (MovePoints.Count - 1))
                            {
                                if (MovePoints[i].FollowDirection != MovePoints[i + 1].FollowDirection)
                                {
                                    MovePoints[i].FollowDirection = MovePoints[i + 1].FollowDirection;
                                }
                            }
                        }
                        else
                        {
                            // A single entry that differs from both neighbours and from the entry
                            // two ahead takes the next entry's direction. For example, R, L, R, R:
                            // at i = 1, L differs from R, R and R, so it becomes R and the result
                            // is R, R, R, R.
                            if ((i + 1) <= (MovePoints.Count - 1))
                            {
                                if (MovePoints[i].FollowDirection != MovePoints[i + 1].FollowDirection)
                                {
                                    if ((i + 2) <= (MovePoints.Count - 1))
                                    {
                                        if (MovePoints[i].FollowDirection != MovePoints[i + 2].FollowDirection)
                                        {
                                            MovePoints[i].FollowDirection = MovePoints[i + 1].FollowDirection;
                                        }
                                    }
                                }
                                else
                                {
                                    if ((i + 2) <= (MovePoints.Count - 1))
                                    {
                                        if (MovePoints[i].FollowDirection != MovePoints[i + 2].FollowDirection)
                                        {
                                            MovePoints[i].FollowDirection = MovePoints[i + 1].FollowDirection;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Uses next move point to set avatar state used when avatar post move point
        /// has only one member.
        /// </summary>
        public void SetAvatarStateBasedOnNextMovePoint()
        {
            try
            {
                // A missing list, or a list with only one point, has no next point to read, so the
                // method leaves the state as it is.
                if (MovePoints == null || MovePoints.Count == 1)
                {
                    return;
                }

                // This guards against a null entry in the list. It does not guard against the
                // index being past the end of the list.
                if (MovePoints[_CurrentMoveCheckpointIndex + 1] == null)
                {
                    return;
                }

                switch (Position)
                {
                    case PublicEnums.AvatarPosition.Stand:
                        // Stand picks the GoX1 walk frames, the only walk states that
                        // FollowMovePattern moves. Direction.None leaves the state unchanged.
                        switch (MovePoints[_CurrentMoveCheckpointIndex + 1].FollowDirection)
                        {
                            case MovePatternCheckpoint.Direction.None:
                                break;
                            case MovePatternCheckpoint.Direction.Right:
                                SetState(States.GoRight1);
                                break;
                            case MovePatternCheckpoint.Direction.Left:
                                SetState(States.GoLeft1);
                                break;
                            case MovePatternCheckpoint.Direction.Down:
                                SetState(States.GoDown1);
                                break;
                            case MovePatternCheckpoint.Direction.Up:
                                SetState(States.GoUp1);
                                break;
                            default:
                                break;
                        }
                        break;
                    case PublicEnums.AvatarPosition.Dive:
                        // In water this also reads the next point's direction. Lying down sets
                        // nothing here.
                        switch (MovePoints[_CurrentMoveCheckpointIndex + 1].FollowDirection)
                        {
                            case MovePatternCheckpoint.Direction.Right:
                                SetState(States.DiveRight);
                                break;
                            case MovePatternCheckpoint.Direction.Left:
                                SetState(States.DiveLeft);
                                break;
                            case MovePatternCheckpoint.Direction.Down:
                                SetState(States.DiveDown);
                                break;
                            case MovePatternCheckpoint.Direction.Up:
                                SetState(States.DiveUp);
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Draws character
        /// </summary>
        public void DrawCharacter()
        {
            try
            {
                // While a hit is being shown, the hurt sprite replaces the normal one. The early
                // return also skips the umbrella and the throw arrows for those frames.
                if (IsBeingHurt)
                {
                    DrawHurtingCharacter();
                    return;
                }

                // Every case draws at CurrentPosition with the avatar's Width and Height, so only
                // the texture differs between states. A state with no case draws nothing at all
                // that frame.
                switch (CurrentState)
                {
                    case States.IdleRight:
                        Cache.Draw
                        (
                            Cache.GetTexture("charIdleRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.IdleLeft:
                        Cache.Draw
                        (
                            Cache.GetTexture("charIdleLeft").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.IdleUp:
                        Cache.Draw
                        (
                            Cache.GetTexture("charIdleUp").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.IdleDown:
                        Cache.Draw
                        (
                            Cache.GetTexture("charIdleFront").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.GoDown1:
                        Cache.Draw
                        (
                            Cache.GetTexture("charWalkDown1").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.GoDown2:
                        Cache.Draw
                        (
                            Cache.GetTexture("charWalkDown2").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.GoUp1:
                        Cache.Draw
                        (
                            Cache.GetTexture("charWalkUp1").Text2D,
                            new Rectangle
                            (
                                (int)CurrentPosition.X, 
                                (int)CurrentPosition.Y, 
                                Width, 
                                Height
                            ),
                            Color.White
                        );
                        break;
                    case States.GoUp2:
                        Cache.Draw
                        (
                            Cache.GetTexture("charWalkUp2").Text2D,
                            new Rectangle
                            (
                                (int)CurrentPosition.X, 
                                (int)CurrentPosition.Y, 
                                Width,
                                Height
                            ),
                            Color.White
                        );
                        break;
                    case States.GoLeft1:
                        Cache.Draw
                        (
                            Cache.GetTexture("charGoLeft1").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.GoLeft2:
                        Cache.Draw
                        (
                            Cache.GetTexture("charGoLeft2").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.GoRight1:
                        Cache.Draw
                        (
                            Cache.GetTexture("charGoRight1").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.GoRight2:
                        Cache.Draw
                        (
                            Cache.GetTexture("charGoRight2").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.GoCrossDownRight1:
                        Cache.Draw
                        (
                            Cache.GetTexture("charWalkCrossDownRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.GoCrossDownRight2:
                        Cache.Draw
                        (
                            Cache.GetTexture("charGoRight1").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.GoCrossLeftDown1:
                        Cache.Draw
                        (
                            Cache.GetTexture("charWalkCrossDownLeft").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.GoCrossLeftDown2:
                        Cache.Draw
                        (
                            Cache.GetTexture("charGoRight1").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.GoCrossUpRight1:
                        Cache.Draw
                        (
                            Cache.GetTexture("charWalkCrossUpRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.GoCrossUpRight2:
                        Cache.Draw
                        (
                            Cache.GetTexture("charGoRight1").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.GoCrossLeftUp1:
                        Cache.Draw
                        (
                            Cache.GetTexture("charWalkCrossUpLeft").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.GoCrossLeftUp2:
                        Cache.Draw
                        (
                            Cache.GetTexture("charGoRight1").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.Hurt1:
                        Cache.Draw
                        (
                            Cache.GetTexture("avatarHurt1").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.Hurt2:
                        Cache.Draw
                        (
                            Cache.GetTexture("charGoRight2").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.Death1:
                        Cache.Draw
                        (
                            Cache.GetTexture("charGoRight2").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.Death2:
                        Cache.Draw
                        (
                            Cache.GetTexture("charGoRight2").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.LayDown:
                        Cache.Draw
                        (
                            Cache.GetTexture("charLayDown").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.LayDownRight:
                        Cache.Draw
                        (
                            Cache.GetTexture("charLayDownRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.LayDownLeft:
                        Cache.Draw
                        (
                            Cache.GetTexture("charLayDownLeft").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    // All four diagonal lay-down states reuse the right-facing lay-down texture.
                    case States.LayDownCrossDownRight:
                        Cache.Draw
                        (
                            Cache.GetTexture("charLayDownRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.LayDownCrossDownLeft:
                        Cache.Draw
                        (
                            Cache.GetTexture("charLayDownRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.LayDownCrossUpRight:
                        Cache.Draw
                        (
                            Cache.GetTexture("charLayDownRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.LayDownCrossUpLeft:
                        Cache.Draw
                        (
                            Cache.GetTexture("charLayDownRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.LayDownUp:
                        Cache.Draw
                        (
                            Cache.GetTexture("CharLayDownUp").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.DiveUp:
                        Cache.Draw
                        (
                            Cache.GetTexture("diveUp").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.DiveDown:
                        Cache.Draw
                        (
                            Cache.GetTexture("diveDown").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.DiveRight:
                        Cache.Draw
                        (
                            Cache.GetTexture("diveRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.DiveLeft:
                        Cache.Draw
                        (
                            Cache.GetTexture("diveLeft").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    // Diagonal dive states reuse the straight dive texture for their horizontal
                    // direction: the left-leaning diagonals use diveLeft and the right-leaning
                    // ones use diveRight.
                    case States.DiveCrossUpLeft:
                        Cache.Draw
                        (
                            Cache.GetTexture("diveLeft").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.DiveCrossUpRight:
                        Cache.Draw
                        (
                            Cache.GetTexture("diveRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.DiveCrossDownLeft:
                        Cache.Draw
                        (
                            Cache.GetTexture("diveLeft").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.DiveCrossDownRight:
                        Cache.Draw
                        (
                            Cache.GetTexture("diveRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.ThrowDown:
                        Cache.Draw
                        (
                            Cache.GetTexture("diveRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.ThrowUp:
                        Cache.Draw
                        (
                            Cache.GetTexture("diveRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.ThrowRight:
                        Cache.Draw
                        (
                            Cache.GetTexture("diveRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    case States.ThrowLeft:
                        Cache.Draw
                        (
                            Cache.GetTexture("diveRight").Text2D,
                            new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                            Color.White
                        );
                        break;
                    default:
                        break;
                }

                // Draw umbrella upon detecting state
                _DrawUmbrella();

                // Draw throw direction arrows
                if (_DrawThrowDirectionArrows
                    && !WorldManager.ThrowDirectionChosen)
                {
                    // All four arrows are drawn every frame, using whatever rectangles
                    // ShowThrowArrows left, including the (-1,-1,-1,-1) values of hidden arrows.
                    // Once a direction is chosen, the condition above stops the drawing.
                    Cache.Draw
                    (
                        Cache.GetTexture("ArrowUp").Text2D,
                         _ThrowDirectionArrowUp,
                         Color.White
                    );

                    Cache.Draw
                    (
                        Cache.GetTexture("ArrowDown").Text2D, 
                         _ThrowDirectionArrowDown, 
                         Color.White
                    );

                    Cache.Draw
                    (
                        Cache.GetTexture("ArrowLeft").Text2D, 
                        _ThrowDirectionArrowLeft,
                        Color.White
                    );

                    Cache.Draw
                    (
                        Cache.GetTexture("ArrowRight").Text2D, 
                        _ThrowDirectionArrowRight,
                        Color.White
                    );

                    // Repeat each cycle until throw dirction has been chosen
                    ThrowDirectionArrowsDrawn = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Draws the avatar with "Hurt" texture
        /// </summary>
        public void DrawHurtingCharacter()
        {
            try
            {
                // The body runs only while DrawAvatarHurt is set. HurtAvatar sets it together with
                // IsBeingHurt, and both are cleared at the end of the 500 ms window below.
                if (DrawAvatarHurt)
                {
                    switch (CurrentState)
                    {
                        case States.IdleRight:
                            Cache.Draw
                            (
                                Cache.GetTexture("avatarHurt1").Text2D,
                                new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                Color.White
                            );
                            break;
                        case States.IdleLeft:
                            Cache.Draw
                            (
                                Cache.GetTexture("avatarHurt1").Text2D,
                                new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                Color.White
                            );
                            break;
                        case States.IdleUp:
                            Cache.Draw
                            (
                                Cache.GetTexture("avatarHurt1").Text2D,
                                new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                Color.White
                            );
                            break;
                        case States.IdleDown:
                            Cache.Draw
                            (
                                Cache.GetTexture("avatarHurt1").Text2D,
                                new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                Color.White
                            );
                            break;
                        case States.GoDown1:
                            Cache.Draw
                            (
                                Cache.GetTexture("avatarHurt1").Text2D,
                                new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                Color.White
                            );
                            break;
                        case States.GoDown2:
                            Cache.Draw
                            (
                                Cache.GetTexture("avatarHurt1").Text2D,
                                new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                Color.White
                            );
                            break;
                        case States.GoUp1:
                            Cache.Draw
                            (
                                Cache.GetTexture("avatarHurt1").Text2D,
                                new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                Color.White
                            );
                            break;
                        case States.GoUp2:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.GoLeft1:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.GoLeft2:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.GoRight1:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.GoRight2:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.GoCrossDownRight1:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.GoCrossDownRight2:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.GoCrossLeftDown1:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.GoCrossLeftDown2:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.GoCrossUpRight1:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.GoCrossUpRight2:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.GoCrossLeftUp1:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.GoCrossLeftUp2:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.Death1:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.Death2:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.LayDown:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.LayDownRight:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.LayDownLeft:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.LayDownCrossDownRight:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.LayDownCrossDownLeft:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.LayDownCrossUpRight:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.LayDownCrossUpLeft:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.LayDownUp:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        // The dive states use their own hurt texture. Standing, walking, lying,
                        // dying and throwing states all use avatarHurt1.
                        case States.DiveUp:
                            Cache.Draw
                                (
                                    Cache.GetTexture("diveHurt").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.DiveDown:
                            Cache.Draw
                            (
                                Cache.GetTexture("diveHurt").Text2D,
                                new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                Color.White
                            );
                            break;
                        case States.DiveRight:
                            Cache.Draw
                                (
                                    Cache.GetTexture("diveHurt").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.DiveLeft:
                            Cache.Draw
                                (
                                    Cache.GetTexture("diveHurt").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.DiveCrossUpLeft:
                            Cache.Draw
                                (
                                    Cache.GetTexture("diveHurt").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.DiveCrossUpRight:
                            Cache.Draw
                                (
                                    Cache.GetTexture("diveHurt").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.DiveCrossDownLeft:
                            Cache.Draw
                                (
                                    Cache.GetTexture("diveHurt").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.DiveCrossDownRight:
                            Cache.Draw
                                (
                                    Cache.GetTexture("diveHurt").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.ThrowDown:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.ThrowUp:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.ThrowRight:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        case States.ThrowLeft:
                            Cache.Draw
                                (
                                    Cache.GetTexture("avatarHurt1").Text2D,
                                    new Rectangle((int)CurrentPosition.X, (int)CurrentPosition.Y, Width, Height),
                                    Color.White
                                );
                            break;
                        default:
                            break;
                    }
                    // The window is measured from _SetTime. With a hit at 10000 ms, the hurt
                    // sprite shows on each frame until game time passes 10500 ms; on the first
                    // frame past that, the text is drawn once and the flags are cleared.
                    if (Cache.GameTime.TotalGameTime.TotalMilliseconds - _SetTime > 500)
                    {
                        Cache.DrawString
                        (
                            Cache.GetFont("default").FontFace,
                            "HURT",
                            new Vector2(200, 200),
                            20,
                            Color.Red
                        );
                        // Clearing both flags sends the next DrawCharacter call back to the normal
                        // sprite for CurrentState.
                        IsBeingHurt = false;
                        DrawAvatarHurt = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Draws an umbrella while the avatar stays within the FOV circles of an NPC that spotted it
        /// </summary>
        private void _DrawUmbrella()
        {
            try
            {
                if (IsSpottedByNPCButHidden)
                {
                    // The tested box is inset by Offset on the left and shrunk by twice Offset,
                    // but its top is not moved. With Offset 5, the avatar at (100,200) and size 40
                    // by 60, the box is [105, 200, 30, 50], in x, y, width, height order.
                    int[] actorRect = new int[4]
                    {
                        (int)CurrentPosition.X + Offset,
                        (int)CurrentPosition.Y, 
                        Width - (Offset * 2),
                        Height - (Offset * 2)
                    };

                    bool isObstacleTouched = false;

                    // One touching rectangle is enough to keep the umbrella, so the avatar stays
                    // covered while it is inside any stored NPC area.
                    for (int i = 0; i < _NPCFOVRects.Count; i++)
                    {
                        if (WorldManager.IsObstacleTouched(_NPCFOVRects[i], actorRect))
                        {
                            isObstacleTouched = true;
                            break;
                        }
                    }

                    if (isObstacleTouched)
                    {
                        // The umbrella sits half a sprite above and to the left of the avatar, is
                        // one and a half sprites wide and half a sprite tall. With the avatar at
                        // (100,200) and size 40 by 60 it is (80, 170, 60, 30).
                        Cache.Draw
                        (
                            Cache.GetTexture("HUDprotectionUmbrella").Text2D,
                            new Rectangle
                            (
                                (int)CurrentPosition.X - (Width / 2),
                                (int)CurrentPosition.Y - (Height / 2),
                                Width + (Width / 2),
                                Height / 2
                            ),
                            Color.White
                        );
                    }
                    else
                    {
                        // Leaving every stored area ends the hidden status and sets
                        // WorldManager.AddingPoints to false in the same frame.
                        IsSpottedByNPCButHidden = false;
                        WorldManager.AddingPoints = false;
                    }
                }
                else
                {
                    // While not spotted, the stored rectangles are dropped, so the next
                    // SetAvatarSpottedButHidden call starts with a fresh list.
                    _NPCFOVRects = null;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
    }
}
