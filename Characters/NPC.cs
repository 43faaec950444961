/*
 * Drives one map character through patrol, sighting, attack, cooldown and distraction. Each frame
 * MoveNPC walks the current move pattern and rebuilds three sight rectangles. Draw then renders
 * the NPC and, through _DrawFieldOfView, runs _DetectAvatar, which stops the NPC and raises its
 * onAvatarSpotted event. In the Attacking state _DrawHeat sets the heat rectangle shared through
 * WorldManager, MoveNPC hurts the avatar while it stays inside, and an escape starts a cooldown
 * that brings the circles back one by one. Distract saves the pattern to WorldManager.StoredFOVs
 * and ExitDistractingMode restores it. DoConversions must run after loading so that events and
 * textures resolve by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Util.Helpers;
using Characters.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Util;
using World;
using Levels;
using Util.Classes;


namespace Characters {
    /// <summary>
    /// One enemy or neutral character. MoveNPC advances its state once per update and Draw renders
    /// it; field-of-view rectangles are rebuilt in MoveNPC and read by Draw, so MoveNPC must run
    /// before Draw in a frame for the drawn circles and spotting test to match the current
    /// position.
    /// </summary>
    public class NPC {
        #region Fields
        /// <summary>
        /// Matched against entries in WorldManager.NPCToDistract and WorldManager.StoredFOVs, so it
        /// must differ between NPCs that share those lists.
        /// </summary>
        public int UniqueID;
        /// <summary>
        /// Written to Cache.Avatar.NpcThatSpottedID on a sighting and compared with it later, so
        /// only the NPC that recorded a sighting clears the avatar's hidden state.
        /// </summary>
        public string ID;
        public PublicEnums.NPCType NPCType;
        /// <summary>
        /// Searched in order by TextureType; the first entry of a type supplies the texture ID
        /// passed to Cache.GetTexture.
        /// </summary>
        public List<NPCTexture> Textures;
        public int Width;
        public int Height;
        /// <summary>
        /// Pixels added per MoveNPC call on each moving axis; a diagonal move applies it to both X
        /// and Y. It is zeroed on a sighting and restored from _stepBeforeStop after the cooldown.
        /// </summary>
        public int Step;
        /// <summary>
        /// Indexed by MovePatternCt without a bounds check in MoveNPC, so it must hold at least one
        /// pattern. Each field of view in a pattern needs at least three Circles, because the sight
        /// rectangles read indexes 0 to 2.
        /// </summary>
        public List<MovePattern> MovePatterns;
        public string WeaponID;
        public string Map;
        public List<Event> Events;
        /// <summary>
        /// Damage passed to HurtAvatar on each completed 1000 ms attack cycle.
        /// </summary>
        public int Strength;
        /// <summary>
        /// Widens the distraction target area by Perception*10 pixels in total on each axis, half
        /// on each side.
        /// </summary>
        public int Perception;
        public int Luck;
        /// <summary>
        /// Seconds an NPC stays distracted; DetermineWaitTimeBasedOnIQ turns it into milliseconds
        /// for both the wait and the view time.
        /// </summary>
        public int IQ;
        public string SpecialAbilityID;
        public int Health;
        /// <summary>
        /// Selects the branch in both MoveNPC and Draw; only Walking and Attacking are handled, so
        /// any other state does nothing in either method.
        /// </summary>
        public PublicEnums.NPCState CurrentState;
        /// <summary>
        /// Top-left corner of the NPC in screen pixels, used directly as the x and y of its draw
        /// rectangle and as the anchor for the sight circles.
        /// </summary>
        public int CurrentPosX;
        public int CurrentPosY;
        /// <summary>
        /// Raw type text from loading; DoConversions maps it to NPCType and then sets it to null.
        /// </summary>
        public string NPCTypeString;
        /// <summary>
        /// Index into MovePatterns, advanced by _UpdateMovePattern and wrapped to 0 after the last
        /// pattern.
        /// </summary>
        public int MovePatternCt;


        /// <summary>
        /// Set by _DrawHeat once the heat rectangle exists, which unblocks the attack logic in
        /// MoveNPC; cleared in the Walking branch and on escape.
        /// </summary>
        public bool HeatDrawn;
        /// <summary>
        /// Set by Distract and cleared by ExitDistractingMode; while true, movement stops and a
        /// timed field of view does not expire.
        /// </summary>
        public bool IsDistracting;

        private bool _MovePatternBeingUpdated;
        /// <summary>
        /// Chosen by MoveNPC and drawn by Draw; when it is null, the Walking draw is skipped,
        /// including the field of view and detection.
        /// </summary>
        private Texture2D _CurrentTexture;
        /// <summary>
        /// Latches a sighting; while true, _DetectAvatar returns at once. MoveNPC's escape branch
        /// is what clears it.
        /// </summary>
        private bool _AvatarSpotted;
        /// <summary>
        /// -1 when no rectangle saw the avatar, otherwise the index 0 to 2 of the circle that did.
        /// </summary>
        private int _WhichFOVRectSpottedAvatar;
        /// <summary>
        /// Latched true once the matching coordinate equals the pattern end. It is reset only by
        /// _UpdateMovePattern or by a restore in ExitDistractingMode.
        /// </summary>
        private bool _XReached;
        private bool _YReached;
        private Texture2D _CircleTexture;
        private bool _CircleTextureSet = false;
        /// <summary>
        /// Target area as x, y, width and height; null while no area is set.
        /// </summary>
        private int[] _DistractionControlRect;
        /// <summary>
        /// Sight rectangles as x, y, width and height, with rectangle 1 nearest the NPC. Sizes come
        /// from _PrepareFieldOfView and positions from _CreateFOVCircles.
        /// </summary>
        private int[] _FieldOfViewRect1;
        private int[] _FieldOfViewRect2;
        private int[] _FieldOfViewRect3;
        /// <summary>
        /// Current field of view. _PrepareFieldOfView and the backup code match it against
        /// OrderNumber, while other code uses it as a list index. The two agree only when each
        /// OrderNumber equals its position in the list.
        /// </summary>
        private int _FieldOfViewCT;
        /// <summary>
        /// Game-time milliseconds when the current timed field of view started.
        /// </summary>
        private double _FieldOfViewStartTime;
        /// <summary>
        /// Game-time milliseconds when the wait at an end point started.
        /// </summary>
        private double _WaitStartTime;
        /// <summary>
        /// Game-time milliseconds when the current attack cycle started charging.
        /// </summary>
        private double _ShootingStartTime;
        /// <summary>
        /// Game-time milliseconds of the last cooldown step; each circle is requested more than
        /// 1000 ms after it.
        /// </summary>
        private double _CircleShownTime;
        private bool _IsWaiting;
        /// <summary>
        /// True while a field of view with Time &gt; 0 is being held; while true,
        /// _PrepareFieldOfView does not rebuild the rectangle sizes.
        /// </summary>
        private bool _IsFieldOfViewTimed;
        private int _CurrentFieldOfViewTime;
        private bool _InTheMiddleOfShooting;
        /// <summary>
        /// Step saved at a sighting so that the cooldown can restore it.
        /// </summary>
        private int _stepBeforeStop;
        /// <summary>
        /// True from an escape until all three circles have been redrawn, or until a distraction
        /// cuts the cooldown short.
        /// </summary>
        private bool _IsHeatCooling;
        /// <summary>
        /// Requests set by MoveNPC during cooldown, telling _DrawFieldOfView to draw each circle.
        /// </summary>
        private bool _DrawCircle1;
        private bool _DrawCircle2;
        private bool _DrawCircle3;
        /// <summary>
        /// Confirmations set by _DrawFieldOfView on the first draw of each circle; MoveNPC waits
        /// for them before requesting the next circle.
        /// </summary>
        private bool _Circle1Drawn;
        private bool _Circle2Drawn;
        private bool _Circle3Drawn;
        #endregion

        #region Constructors
        /// <summary>
        /// Gives every list an empty instance and every number zero, so a loader can fill the NPC
        /// before DoConversions runs. NPCTypeString stays null until loaded.
        /// </summary>
        public NPC() {
            try {
                ID = string.Empty;
                NPCType = PublicEnums.NPCType.neutral;
                Textures = new List<NPCTexture>();
                CurrentPosX = 0;
                CurrentPosY = 0;
                Width = 0;
                Height = 0;
                Step = 0;
                MovePatterns = new List<MovePattern>();
                WeaponID = string.Empty;
                Strength = 0;
                Perception = 0;
                Luck = 0;
                IQ = 0;
                SpecialAbilityID = string.Empty;
                Health = 0;
                Events = new List<Event>();
                _WhichFOVRectSpottedAvatar = 0;
                IsDistracting = false;
                MovePatternCt = 0;
                _FieldOfViewCT = 0;
                _AvatarSpotted = false;
                // The sight rectangles start null; _ObstacleAndFOVRectsIntersect and _DetectAvatar
                // check for null, and _PrepareFieldOfView first creates them.
                _FieldOfViewRect1 = null;
                _FieldOfViewRect2 = null;
                _FieldOfViewRect3 = null;
                // A new NPC starts in patrol, so MoveNPC and Draw take the Walking branch first.
                CurrentState = PublicEnums.NPCState.Walking;
                _IsWaiting = false;
                _DistractionControlRect = null;
            } catch (Exception e) {
                ErrorLogging.LogError(e);
            }
        }
        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Converts loaded string values of NPC to enums
        /// </summary>
        public void DoConversions() {
            // Unknown or missing type text leaves NPCType unchanged, which keeps the neutral
            // default from the constructor.
            try {
                switch (NPCTypeString) {
                    case "Hostile":
                        NPCType = PublicEnums.NPCType.hostile;
                        break;
                    case "Story":
                        NPCType = PublicEnums.NPCType.story;
                        break;
                    case "Neutral":
                        NPCType = PublicEnums.NPCType.neutral;
                        break;
                }

                // Only the onAvatarSpotted text is recognised and cleared after mapping; any other
                // event text stays in place.
                for (int i = 0; i < Events.Count; i++) {
                    switch (Events[i].EventTypeString) {
                        case "onAvatarSpotted":
                            Events[i].EventType = PublicEnums.EventType.onAvatarSpotted;
                            Events[i].EventTypeString = null;
                            break;
                    }

                    // A parameter given as "this" is replaced by this NPC instance, so the event
                    // handler receives the NPC object itself.
                    for (int j = 0; j < Events[i].Parameters.Count; j++) {
                        switch (Events[i].Parameters[j].ParameterString) {
                            case "this":
                                Events[i].Parameters[j].Parameter = this;
                                break;
                        }
                    }
                }

                // A second call finds null here, matches no case and keeps the type already set.
                NPCTypeString = null;

                // Texture text maps to NPCTextureType, with Walk1 mapping to Walk. The text is
                // cleared whether or not it matched, so a texture with unknown text keeps whatever
                // TextureType it had.
                for (int i = 0; i < Textures.Count; i++) {
                    switch (Textures[i].TextureTypeString) {
                        case "Walk1":
                            Textures[i].TextureType = PublicEnums.NPCTextureType.Walk;
                            break;
                        case "Attack":
                            Textures[i].TextureType = PublicEnums.NPCTextureType.Attack;
                            break;
                        case "Attack1":
                            Textures[i].TextureType = PublicEnums.NPCTextureType.Attack1;
                            break;
                    }

                    Textures[i].TextureTypeString = null;
                }
                
            } catch (Exception e) {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Moves NPC
        /// </summary>
        public void MoveNPC() {
            // Advances the NPC by one update. Walking handles cooldown, movement, end-point
            // waiting and pattern changes; Attacking handles hits and escape. All timing uses
            // Cache.GameTime total milliseconds, so waits are measured in game time.
            try {
                if (CurrentState == PublicEnums.NPCState.Walking) {
                    // Cooldown after the avatar escapes: the three sight circles reappear one by
                    // one, each at least 1000 ms after the previous one was first drawn
                    // (_CircleShownTime is reset in _DrawFieldOfView). The early returns keep the NPC
                    // still until all three are shown.
                    if (_IsHeatCooling) {
                        // A distraction during cooldown takes the else branch below, which ends
                        // the cooldown at once and restores Step without redrawing the circles.
                        if (!IsDistracting) {
                            if (!_Circle1Drawn) {
                                // Example: escape at 5000 ms, so circle 1 is requested once time
                                // passes 6000 ms. Draw shows it at, say, 6016 ms and resets the
                                // clock, so circle 2 is requested after 7016 ms. On frames where
                                // nothing is due, control falls through to the code below, where a
                                // Step zeroed at the sighting adds nothing to the position.
                                if (Cache.GameTime.TotalGameTime.TotalMilliseconds - _CircleShownTime > 1000) {
                                    _DrawCircle1 = true;
                                    return;
                                }
                            }

                            if (!_Circle2Drawn) {
                                if (Cache.GameTime.TotalGameTime.TotalMilliseconds - _CircleShownTime > 1000) {
                                    _DrawCircle2 = true;
                                    return;
                                }
                            }

                            if (!_Circle3Drawn) {
                                if (Cache.GameTime.TotalGameTime.TotalMilliseconds - _CircleShownTime > 1000) {
                                    _DrawCircle3 = true;
                                    return;
                                }
                            }

                            // All three circles are back, so movement resumes with the step saved
                            // when the avatar was spotted and the circle flags are reset for the
                            // next cooldown.
                            if (_Circle1Drawn && _Circle2Drawn && _Circle3Drawn) {
                                // Clearing both the request and drawn flags lets the next cooldown
                                // start again from circle 1.
                                _IsHeatCooling = false;
                                Step = _stepBeforeStop;
                                _stepBeforeStop = 0;
                                _DrawCircle1 = false;
                                _DrawCircle2 = false;
                                _DrawCircle3 = false;
                                _Circle1Drawn = false;
                                _Circle2Drawn = false;
                                _Circle3Drawn = false;
                            }
                        } else {
                            // Same reset as above, reached when a distraction is active during
                            // cooldown.
                            _IsHeatCooling = false;
                            Step = _stepBeforeStop;
                            _stepBeforeStop = 0;
                            _DrawCircle1 = false;
                            _DrawCircle2 = false;
                            _DrawCircle3 = false;
                            _Circle1Drawn = false;
                            _Circle2Drawn = false;
                            _Circle3Drawn = false;
                        }
                    } 
                    // In patrol this NPC draws no heat; clearing the shared flag here also clears
                    // it for every other NPC that reads it.
                    HeatDrawn = false;
                    WorldManager.IsHeatActive = false;
                    
                    // Movement is suppressed while waiting at an end point or while distracted,
                    // but the field of view is still rebuilt every frame so sweeping and detection
                    // go on.
                    if (MovePatterns[MovePatternCt].IsMoving) {

                        // Y grows downward, so up subtracts Step and down adds it. Each case
                        // rebuilds the field of view after moving, so the rectangles follow the
                        // new position.
                        switch (MovePatterns[MovePatternCt].MoveDirection) {
                            // None keeps the NPC in place while still sweeping its field of view.
                            case PublicEnums.NPCMoveDirection.None:
                                _PrepareFieldOfView();
                                break;
                            case PublicEnums.NPCMoveDirection.right:
                                if (!_IsWaiting && !IsDistracting) {
                                    CurrentPosX += Step;
                                }

                                _PrepareFieldOfView();
                                break;
                            case PublicEnums.NPCMoveDirection.left:
                                if (!_IsWaiting && !IsDistracting) {
                                    CurrentPosX -= Step;
                                }

                                _PrepareFieldOfView();
                                break;
                            case PublicEnums.NPCMoveDirection.up:
                                if (!_IsWaiting && !IsDistracting) {
                                    CurrentPosY -= Step;
                                }

                                _PrepareFieldOfView();
                                break;
                            case PublicEnums.NPCMoveDirection.down:
                                if (!_IsWaiting && !IsDistracting) {
                                    CurrentPosY += Step;
                                }

                                _PrepareFieldOfView();
                                break;
                            // Diagonals move Step on both axes, so Step 2 shifts the NPC 2 pixels
                            // left and 2 up.
                            case PublicEnums.NPCMoveDirection.crossUpLeft:
                                if (!_IsWaiting && !IsDistracting) {
                                    CurrentPosY -= Step;
                                    CurrentPosX -= Step;
                                }

                                _PrepareFieldOfView();
                                break;
                            case PublicEnums.NPCMoveDirection.CrossUpRight:
                                if (!_IsWaiting && !IsDistracting) {
                                    CurrentPosY -= Step;
                                    CurrentPosX += Step;
                                }

                                _PrepareFieldOfView();
                                break;
                            case PublicEnums.NPCMoveDirection.crossDownRight:
                                if (!_IsWaiting && !IsDistracting) {
                                    CurrentPosY += Step;
                                    CurrentPosX += Step;
                                }

                                _PrepareFieldOfView();
                                break;
                            case PublicEnums.NPCMoveDirection.crossDownLeft:
                                if (!_IsWaiting && !IsDistracting) {
                                    CurrentPosY += Step;
                                    CurrentPosX -= Step;
                                }

                                _PrepareFieldOfView();
                                break;
                        }

                        // The walk texture is looked up on every frame from Textures; an NPC with
                        // no Walk entry gets null, and Draw then skips it.
                        _CurrentTexture = _GetTextureInstanceByType(PublicEnums.NPCTextureType.Walk);
                    } else {
                        // A stationary pattern counts as already at its end point, so only its
                        // wait time and field-of-view timers decide when to move on.
                        _XReached = true;
                        _YReached = true;

                        _CurrentTexture = _GetTextureInstanceByType(PublicEnums.NPCTextureType.Walk);
                        _PrepareFieldOfView();
                    }

                    // X and Y are compared for exact equality, so EndX and EndY must be reachable
                    // from the start in whole multiples of Step; otherwise the point is never
                    // reached.
                    if (!_XReached) {
                        if (CurrentPosX == MovePatterns[MovePatternCt].EndX) {
                            _XReached = true;
                        }
                    }

                    if (!_YReached) {
                        if (CurrentPosY == MovePatterns[MovePatternCt].EndY) {
                            _YReached = true;
                        }
                    }

                    // At the end point the NPC waits WaitTime milliseconds, then either advances
                    // to the next pattern or, when distracted, restores the pattern stored before
                    // the distraction.
                    if (_XReached && _YReached) {
                        // Example: WaitTime 2000 and the end point reached at 10000 ms. This frame
                        // starts the wait; from 12000 ms on, the else branch clears it and the
                        // check below advances in that same frame. With WaitTime 0 no wait starts,
                        // and the pattern changes at once.
                        if (!_IsWaiting) {
                            if (MovePatterns[MovePatternCt].WaitTime > 0) {
                                _WaitStartTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                _IsWaiting = true;
                            }
                        } else {
                            if (Cache.GameTime.TotalGameTime.TotalMilliseconds - _WaitStartTime >= MovePatterns[MovePatternCt].WaitTime) {
                                _IsWaiting = false;
                                _WaitStartTime = 0;
                            }
                        }

                        // For a distracted NPC, Distract cleared IsMoving and forced _IsWaiting.
                        // This point is therefore reached once the IQ-based wait ends, and the
                        // saved pattern is restored instead of advanced.
                        if (!_IsWaiting) {
                            if (!IsDistracting) {
                                _UpdateMovePattern();
                            } else {
                                ExitDistractingMode();
                            }
                        }
                    }
                } else if (CurrentState == PublicEnums.NPCState.Attacking) {
                    // Attack logic waits until Draw has laid down the heat rectangle, since the
                    // avoidance checks below test against it.
                    if (!HeatDrawn) {
                        return;
                    }

                    // While the avatar stays inside the heat area and is not behind cover, a hit
                    // of Strength lands every 1000 ms; the Attack texture shows while charging and
                    // Attack1 on the hit.
                    if (!_IsAvatarAwayFromHeat() && !_IsAvatarHiddenBehindObstacle()) {
                        // An unfinished throw is cancelled once the avatar is under attack.
                        if (!WorldManager.ThrowComplete) {
                            WorldManager.ExitThrowingMode();
                        }

                        // The charge start is taken once per cycle; after a hit the flag clears,
                        // so the next frame starts a new 1000 ms cycle.
                        if (!_InTheMiddleOfShooting) {
                            _ShootingStartTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                            _InTheMiddleOfShooting = true;
                        }

                        _CurrentTexture = _GetTextureInstanceByType(PublicEnums.NPCTextureType.Attack);

                        // Example: charging starts at 3000 ms; the first update at or after 4000
                        // ms hurts the avatar by Strength and shows Attack1.
                        if (Cache.GameTime.TotalGameTime.TotalMilliseconds - _ShootingStartTime >= 1000) {
                            Cache.Avatar.HurtAvatar(Strength);
                            _InTheMiddleOfShooting = false;
                            _CurrentTexture = _GetTextureInstanceByType(PublicEnums.NPCTextureType.Attack1);
                        }
                    } else {
                        // Avatar escaped: start the cooldown clock, drop the heat and go back to
                        // patrol. An active distraction is ended too so the stored pattern is
                        // restored.
                        _IsHeatCooling = true;
                        HeatDrawn = false;
                        WorldManager.IsHeatActive = false;
                        // Starting the clock now makes circle 1 reappear just over 1000 ms after
                        // the escape.
                        _CircleShownTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                        
                        // Clearing the latch lets _DetectAvatar spot the avatar again once the
                        // cooldown ends.
                        _AvatarSpotted = false;
                        CurrentState = PublicEnums.NPCState.Walking;

                        if (IsDistracting) {
                            ExitDistractingMode();
                        }
                    }
                }
            } catch (Exception e) {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Draws NPC
        /// </summary>
        public void Draw() {
            // Renders the NPC for the state set by MoveNPC. In Walking it also draws the target
            // area or distraction icon and calls _DrawFieldOfView, which runs detection. In
            // Attacking it draws the heat instead, so no detection runs while attacking.
            try {
                // While another NPC's heat is active, an NPC whose rectangle touches the heat area
                // is not drawn at all this frame.
                if (WorldManager.IsHeatActive && !HeatDrawn) {
                    // The NPC's own rectangle, tested against the heat area.
                    int[] currentRect = new int[] {
                        CurrentPosX, CurrentPosY, Width, Height
                    };

                    if (WorldManager.HeatRectangle != null) {
                        if (WorldManager.IsObstacleTouched(WorldManager.HeatRectangle, currentRect)) {
                            return;
                        }
                    }

                }

                // Detection runs only through _DrawFieldOfView, so it happens only on frames when
                // a walk texture was found.
                if (CurrentState == PublicEnums.NPCState.Walking) {
                    if (_CurrentTexture != null) {

                        // A distracted NPC shows an icon above it (half its height higher);
                        // otherwise the throw target area is outlined while it is set.
                        if (IsDistracting) {
                            // The icon rectangle starts Height/2 above the NPC; for Height 48 that
                            // is 24 px up, overlapping the NPC's top half.
                            Cache.Draw(Cache.GetTexture("NpcDistractedIcon").Text2D, new Rectangle(CurrentPosX, CurrentPosY - Height/2, Width, Height), Color.White);
                        } else {
                            if (_DistractionControlRect != null) {
                                // The outline stretches the inventory slot texture over the target
                                // area built by PrepareDistractionControl.
                                Cache.Draw(Cache.GetTexture("inventorySlot").Text2D, _DistractionControlRect, Color.White);
                            }
                        }

                        Cache.Draw(_CurrentTexture, new int[] {
                            CurrentPosX,
                            CurrentPosY,
                            Width,
                            Height
                        }, Color.White);

                        _DrawFieldOfView();
                    }
                } else if (CurrentState == PublicEnums.NPCState.Attacking) {
                    // Until _DrawHeat has set HeatDrawn, MoveNPC's attack branch returns before
                    // choosing a texture, so the last walk texture is shown. After that the
                    // texture is Attack or Attack1.
                    Cache.Draw(_CurrentTexture, new int[] {
                        CurrentPosX,
                        CurrentPosY,
                        Width,
                        Height
                    }, Color.White);

                    // During cooldown the NPC is still drawn in attack pose, but no new heat is
                    // drawn.
                    if (!_IsHeatCooling) {
                        // Heat is drawn on each Attacking frame outside cooldown; the rectangle
                        // itself is only computed while HeatDrawn is false.
                        _DrawHeat();
                    }  
                }
            } catch (Exception e) {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Prepares rectangle for distraction control for avatar to throw rocks at it
        /// </summary>
        public void PrepareDistractionControl() {
            // Builds the target area for an NPC inside the throw reach and registers the NPC as a
            // throw target. An NPC outside reach is removed from the target list. While the reach
            // flag is off, nothing changes.
            try {
                // Only while throw range is shown: an NPC inside the reach rectangle gets a target
                // area widened by Perception*10 pixels, split evenly on each side. With Perception
                // 4 and Width 32 the area starts 20 px left of the NPC and is 72 px wide.
                if (WorldManager.DrawThrowFieldOfReachFlag) {
                    // XNA Rectangle.Intersects needs a real overlap, so an NPC that only touches
                    // the reach edge is not counted.
                    if (new Rectangle(CurrentPosX, CurrentPosY, Width, Height).Intersects(WorldManager.FieldOfThrowReachRect)) {
                        _DistractionControlRect = new int[] {
                            CurrentPosX - (Perception * 10)/2,
                            CurrentPosY - (Perception * 10)/2,
                            (Perception * 10) + Width,
                            (Perception * 10) + Height
                        };

                        // This runs each frame while the NPC is in reach, so the NPC can be added
                        // to NPCToDistract more than once; removal below takes out only the first
                        // match by UniqueID.
                        WorldManager.NPCToDistract.Add(this);
                    } else {
                        // Leaving reach removes the NPC from the list but keeps
                        // _DistractionControlRect; ClearDistractionControl is what hides the
                        // outline.
                        for (int i = 0; i < WorldManager.NPCToDistract.Count; i++) {
                            if (WorldManager.NPCToDistract[i].UniqueID == UniqueID) {
                                WorldManager.NPCToDistract.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }
            } catch (Exception e) {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Clears distraction control
        /// </summary>
        public void ClearDistractionControl() {
            // Nulling the target area stops Draw from outlining it. Distract calls this once the
            // NPC has been turned toward a throw.
            try {
                _DistractionControlRect = null;
            } catch (Exception e) {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Exits distracting mode
        /// </summary>
        public void ExitDistractingMode() {
            // WorldManager.StoredFOVs must be non-null on entry; if it is null, the exception is
            // caught and logged before IsDistracting is cleared.
            try {
                // Restores the move pattern, field of view and reach flags saved by Distract,
                // matched by UniqueID, then steps on to the next pattern.
                for (int i = 0; i < WorldManager.StoredFOVs.Count; i++) {
                    if (WorldManager.StoredFOVs[i].NPCID == UniqueID) {
                        
                        // The saved index is restored first, so the writes below go to the pattern
                        // that was active when the throw hit.
                        MovePatternCt = WorldManager.StoredFOVs[i].CurrentMovePatternCt;
                        // Every pattern field is copied back from the saved copy, undoing the
                        // direction, wait time and IsMoving that Distract changed.
                        MovePatterns[MovePatternCt].EndX = WorldManager.StoredFOVs[i].CurrentMovePattern.EndX;
                        MovePatterns[MovePatternCt].EndY = WorldManager.StoredFOVs[i].CurrentMovePattern.EndY;
                        MovePatterns[MovePatternCt].FieldsOfView = WorldManager.StoredFOVs[i].CurrentMovePattern.FieldsOfView;
                        MovePatterns[MovePatternCt].MoveDirection = WorldManager.StoredFOVs[i].CurrentMovePattern.MoveDirection;
                        MovePatterns[MovePatternCt].NPCCT = WorldManager.StoredFOVs[i].CurrentMovePattern.NPCCT;
                        MovePatterns[MovePatternCt].NPCID = WorldManager.StoredFOVs[i].CurrentMovePattern.NPCID;
                        MovePatterns[MovePatternCt].StartX = WorldManager.StoredFOVs[i].CurrentMovePattern.StartX;
                        MovePatterns[MovePatternCt].StartY = WorldManager.StoredFOVs[i].CurrentMovePattern.StartY;
                        MovePatterns[MovePatternCt].WaitTime = WorldManager.StoredFOVs[i].CurrentMovePattern.WaitTime;
                        // IsMoving comes from the backup's own copy, putting back the value that
                        // Distract cleared.
                        MovePatterns[MovePatternCt].IsMoving = WorldManager.StoredFOVs[i].IsMoving;

                        // The reached flags return to their state at the hit, and that state
                        // decides what _UpdateMovePattern does below.
                        _FieldOfViewCT = WorldManager.StoredFOVs[i].CurrentFov;
                        _IsFieldOfViewTimed = WorldManager.StoredFOVs[i].IsCurrentFovTimed;
                        _YReached = WorldManager.StoredFOVs[i].YReached;
                        _XReached = WorldManager.StoredFOVs[i].XReached;

                        // Distract changed Direction and Time on this field of view; the saved
                        // values are written back to the entry with the current OrderNumber.
                        for (int j = 0; j < MovePatterns[MovePatternCt].FieldsOfView.Count; j++) {
                            if (MovePatterns[MovePatternCt].FieldsOfView[j].OrderNumber == _FieldOfViewCT) {
                                MovePatterns[MovePatternCt].FieldsOfView[j].Circles = WorldManager.StoredFOVs[i].Fov.Circles;
                                MovePatterns[MovePatternCt].FieldsOfView[j].Direction = WorldManager.StoredFOVs[i].Fov.Direction;
                                MovePatterns[MovePatternCt].FieldsOfView[j].OrderNumber = WorldManager.StoredFOVs[i].Fov.OrderNumber;
                                MovePatterns[MovePatternCt].FieldsOfView[j].Time = WorldManager.StoredFOVs[i].Fov.Time;
                                break;
                            }
                        }

                        // A timed field of view restarts its timer from now instead of the moment
                        // it was saved.
                        if (_IsFieldOfViewTimed) {
                            _FieldOfViewStartTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                        }

                        // The wait is cleared so that MoveNPC stops holding the NPC.
                        _IsWaiting = false;
                        _WaitStartTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;

                        // _UpdateMovePattern returns at once unless both restored reached flags
                        // are true. An NPC hit mid-walk therefore resumes the same pattern, while
                        // one hit at an end point advances to the next.
                        _UpdateMovePattern();
                        // The entry is removed after use, so a later distraction saves a fresh
                        // copy.
                        WorldManager.StoredFOVs.RemoveAt(i);
                    }
                }

                IsDistracting = false;
                // The shared backup list is set to null when empty; Distract recreates it on
                // demand, so callers must check for null.
                if (WorldManager.StoredFOVs.Count == 0) {
                    WorldManager.StoredFOVs = null;
                }
            } catch (Exception e) {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Distracts NPC
        /// </summary>
        public void Distract() {
            // A hit inside the target area turns the NPC toward the impact. The current pattern
            // and field of view are saved first so ExitDistractingMode can restore them.
            FieldOfViewBackup backup = null;
            List<DirectionSector> sectorList = null;
            DirectionSector sector = null;
            try {
                // The thrown item's box is ThrowPosition with ThrownItem's width and height, the
                // same box the sector test uses below.
                if (WorldManager.IsObstacleTouched(_DistractionControlRect, new int[] { (int)WorldManager.ThrowPosition.X, (int)WorldManager.ThrowPosition.Y, (int)WorldManager.ThrownItem.Width, (int)WorldManager.ThrownItem.Height })) {
                    
                    // Only the view matching the current OrderNumber is saved and turned; an NPC
                    // whose current view is missing gets no backup and is not distracted.
                    for (int i = 0; i < MovePatterns[MovePatternCt].FieldsOfView.Count; i++) {
                        if (MovePatterns[MovePatternCt].FieldsOfView[i].OrderNumber == _FieldOfViewCT) {
                            // The backup copies each pattern field into a new MovePattern and
                            // MasterFOV, so changing MoveDirection, WaitTime or IsMoving on the
                            // live pattern below leaves the saved values intact.
                            backup = new FieldOfViewBackup();
                            backup.NPCID = UniqueID;
                            backup.Fov = new MasterFOV();
                            backup.Fov.Circles = MovePatterns[MovePatternCt].FieldsOfView[i].Circles;
                            backup.Fov.Direction = MovePatterns[MovePatternCt].FieldsOfView[i].Direction;
                            backup.Fov.OrderNumber = MovePatterns[MovePatternCt].FieldsOfView[i].OrderNumber;
                            backup.Fov.Time = MovePatterns[MovePatternCt].FieldsOfView[i].Time;

                            backup.CurrentMovePattern = new MovePattern();
                            backup.CurrentMovePattern.EndX = MovePatterns[MovePatternCt].EndX;
                            backup.CurrentMovePattern.EndY = MovePatterns[MovePatternCt].EndY;
                            backup.CurrentMovePattern.FieldsOfView = MovePatterns[MovePatternCt].FieldsOfView;
                            backup.CurrentMovePattern.MoveDirection = MovePatterns[MovePatternCt].MoveDirection;
                            backup.CurrentMovePattern.NPCCT = MovePatterns[MovePatternCt].NPCCT;
                            backup.CurrentMovePattern.NPCID = MovePatterns[MovePatternCt].NPCID;
                            backup.CurrentMovePattern.StartX = MovePatterns[MovePatternCt].StartX;
                            backup.CurrentMovePattern.StartY = MovePatterns[MovePatternCt].StartY;
                            backup.CurrentMovePattern.WaitTime = MovePatterns[MovePatternCt].WaitTime;
                            backup.CurrentMovePattern.IsMoving = MovePatterns[MovePatternCt].IsMoving;

                            backup.IsMoving = MovePatterns[MovePatternCt].IsMoving;

                            backup.YReached = _YReached;
                            backup.XReached = _XReached;

                            // MovePatternCt is saved too, so ExitDistractingMode returns to this
                            // pattern's index.
                            backup.CurrentMovePatternCt = MovePatternCt;

                            if (sectorList == null) {
                                sectorList = new List<DirectionSector>();
                            }

                            // Eight sectors around the NPC inside the target area, in the order
                            // up-left, up, up-right, left, right, down-left, down, down-right; the
                            // first sector the thrown item touches sets the look and move
                            // direction.
                            sector = new DirectionSector(new Rectangle(_DistractionControlRect[0], _DistractionControlRect[1], CurrentPosX - _DistractionControlRect[0], CurrentPosY - _DistractionControlRect[1]), PublicEnums.NPCMoveDirection.crossUpLeft, "CrossUpLeft", "A1");
                            sectorList.Add(sector);
                            sector = new DirectionSector(new Rectangle(CurrentPosX, _DistractionControlRect[1], Width, CurrentPosY - _DistractionControlRect[1]), PublicEnums.NPCMoveDirection.up, "Up", "A2");
                            sectorList.Add(sector);
                            sector = new DirectionSector(new Rectangle(CurrentPosX + Width, _DistractionControlRect[1], (_DistractionControlRect[2] - Width) - (CurrentPosX - _DistractionControlRect[0]), CurrentPosY - _DistractionControlRect[1]), PublicEnums.NPCMoveDirection.CrossUpRight, "CrossUpRight", "A3");
                            sectorList.Add(sector);
                            sector = new DirectionSector(new Rectangle(_DistractionControlRect[0], CurrentPosY, CurrentPosX - _DistractionControlRect[0], Height), PublicEnums.NPCMoveDirection.left, "Left", "A4");
                            sectorList.Add(sector);
                            sector = new DirectionSector(new Rectangle(CurrentPosX + Width, CurrentPosY, (_DistractionControlRect[2] - Width) - (CurrentPosX - _DistractionControlRect[0]), Height), PublicEnums.NPCMoveDirection.right, "Right", "A5");
                            sectorList.Add(sector);
                            sector = new DirectionSector(new Rectangle(_DistractionControlRect[0], CurrentPosY + Height, CurrentPosX - _DistractionControlRect[0], CurrentPosY - _DistractionControlRect[1]), PublicEnums.NPCMoveDirection.crossDownLeft, "CrossDownLeft", "A6");
                            sectorList.Add(sector);
                            sector = new DirectionSector(new Rectangle(CurrentPosX, CurrentPosY + Height, Width, CurrentPosY - _DistractionControlRect[1]), PublicEnums.NPCMoveDirection.down, "Down", "A7");
                            sectorList.Add(sector);
                            sector = new DirectionSector(new Rectangle(CurrentPosX + Width, CurrentPosY + Height, (_DistractionControlRect[2] - Width) - (CurrentPosX - _DistractionControlRect[0]), CurrentPosY - _DistractionControlRect[1]), PublicEnums.NPCMoveDirection.crossDownRight, "CrossDownRight", "A8");
                            sectorList.Add(sector);

                            // Sectors are tried in list order and the first one the item overlaps
                            // wins, so an item straddling up and up-right turns the NPC up.
                            for (int j = 0; j < sectorList.Count; j++) {
                                if (sectorList[j].Rect.Intersects(new Rectangle((int)WorldManager.ThrowPosition.X, (int)WorldManager.ThrowPosition.Y, (int)WorldManager.ThrownItem.Width, (int)WorldManager.ThrownItem.Height))) {
                                    // Direction2 goes to the field of view and Direction to the
                                    // pattern, so both the look and the move direction point at
                                    // the throw.
                                    MovePatterns[MovePatternCt].FieldsOfView[i].Direction = sectorList[j].Direction2;
                                    MovePatterns[MovePatternCt].MoveDirection = sectorList[j].Direction;
                                    // The NPC looks toward the throw for IQ*1000 ms; IQ 3 means it
                                    // stays distracted 3000 ms. It does not walk there because
                                    // IsMoving is cleared.
                                    MovePatterns[MovePatternCt].WaitTime = DetermineWaitTimeBasedOnIQ();
                                    // The view time gets the same value, so _PrepareFieldOfView
                                    // holds this view for as long as the wait lasts.
                                    MovePatterns[MovePatternCt].FieldsOfView[i].Time = DetermineWaitTimeBasedOnIQ();
                                    // With IsMoving false, MoveNPC marks both axes reached, so the
                                    // forced wait below decides when the distraction ends.
                                    MovePatterns[MovePatternCt].IsMoving = false;
                                    // Both clocks start now, so the wait and the view time both
                                    // end IQ*1000 ms later.
                                    _WaitStartTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    _FieldOfViewStartTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    IsDistracting = true;
                                    // Clearing the target area removes this NPC's outline, so Draw
                                    // shows the distraction icon instead.
                                    ClearDistractionControl();
                                    break;
                                }
                            }
                        }
                    }
                }

                // Waiting and a timed field of view are forced on so the NPC holds still until the
                // distraction wait runs out.
                if (backup != null) {
                    // The timed flag is saved before being forced on, so ExitDistractingMode can
                    // put back its real value.
                    backup.CurrentFov = _FieldOfViewCT;
                    backup.IsCurrentFovTimed = _IsFieldOfViewTimed;
                    // Forcing timed on keeps _PrepareFieldOfView from rebuilding sizes or
                    // advancing the view, and while IsDistracting is true the timer never releases
                    // it.
                    _IsFieldOfViewTimed = true;
                    // Forcing the wait makes MoveNPC hold the NPC until WaitTime, now IQ*1000 ms,
                    // has passed since _WaitStartTime.
                    _IsWaiting = true;
                    // The shared list may be null after ExitDistractingMode emptied it, so it is
                    // created on demand.
                    if (WorldManager.StoredFOVs == null) {
                        WorldManager.StoredFOVs = new List<FieldOfViewBackup>();
                    }
                    WorldManager.StoredFOVs.Add(backup);
                }

                sector = null;
                sectorList = null;
                backup = null;

            } catch (Exception e) {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Determines wait time based on IQ
        /// </summary>
        /// <returns>Wait time</returns>
        public int DetermineWaitTimeBasedOnIQ() {
            try {
                // IQ is in seconds; the result is milliseconds. IQ 0 gives 0, so the wait ends on
                // the next update.
                return IQ*1000;
            } catch (Exception e) {
                ErrorLogging.LogError(e);
                // On an exception, the wait falls back to 1 ms.
                return 1;
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Prepares field of view
        /// </summary>
        private void _PrepareFieldOfView() {
            // Called from MoveNPC on each Walking frame and from _UpdateMovePattern after a
            // pattern change; it ends by positioning the rectangles with _CreateFOVCircles.
            try {
                // Untimed: three circle rectangles are built at their sizes, with position filled
                // in by _CreateFOVCircles. A field of view with Time > 0 holds for that many
                // milliseconds before the next one; with Time 0 it advances every frame.
                if (!_IsFieldOfViewTimed) {
                    // If no entry has the current OrderNumber, the rectangles keep their previous
                    // arrays and only their positions are updated.
                    for (int i = 0; i < MovePatterns[MovePatternCt].FieldsOfView.Count; i++) {
                        if (MovePatterns[MovePatternCt].FieldsOfView[i].OrderNumber == _FieldOfViewCT) {
                            // New arrays are created on each untimed call, with x and y left at 0
                            // for _CreateFOVCircles to fill in.
                            _FieldOfViewRect1 = new int[] {
                                0,
                                0,
                                MovePatterns[MovePatternCt].FieldsOfView[i].Circles[0].Width,
                                MovePatterns[MovePatternCt].FieldsOfView[i].Circles[0].Height
                            };

                            _FieldOfViewRect2 = new int[] {
                                0,
                                0,
                                MovePatterns[MovePatternCt].FieldsOfView[i].Circles[1].Width,
                                MovePatterns[MovePatternCt].FieldsOfView[i].Circles[1].Height
                            };

                            _FieldOfViewRect3 = new int[] {
                                0,
                                0,
                                MovePatterns[MovePatternCt].FieldsOfView[i].Circles[2].Width,
                                MovePatterns[MovePatternCt].FieldsOfView[i].Circles[2].Height
                            };

                            // Example: Time 1500 at 4000 ms holds this view; the timed branch
                            // advances it on the first call at or after 5500 ms.
                            if (MovePatterns[MovePatternCt].FieldsOfView[i].Time > 0) {
                                _FieldOfViewStartTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                _IsFieldOfViewTimed = true;
                                _CurrentFieldOfViewTime = MovePatterns[MovePatternCt].FieldsOfView[i].Time;
                            } else {
                                // The sweep steps through fields of view by OrderNumber; at the
                                // last one a stationary pattern loops back to 0, while a moving
                                // one holds the last until _UpdateMovePattern resets it.
                                if ((_FieldOfViewCT + 1) < MovePatterns[MovePatternCt].FieldsOfView.Count) {
                                    _FieldOfViewCT++;
                                } else {
                                    if (!MovePatterns[MovePatternCt].IsMoving) {
                                        _FieldOfViewCT = 0;
                                    }
                                }
                            }

                            break;
                        }
                    }
                } else {
                    // While a view is timed, sizes are not rebuilt, but _CreateFOVCircles still
                    // moves the rectangles with the NPC.
                    if (Cache.GameTime.TotalGameTime.TotalMilliseconds - _FieldOfViewStartTime >= _CurrentFieldOfViewTime) {
                        // While distracted the field of view stays on the throw direction even
                        // after its time is up.
                        if (!IsDistracting) {
                            _IsFieldOfViewTimed = false;
                            _CurrentFieldOfViewTime = 0;
                            _FieldOfViewStartTime = 0;

                            // On the frame a timed view expires, the index already points at the
                            // next view while the arrays keep the old sizes; the sizes catch up on
                            // the next call.
                            if ((_FieldOfViewCT + 1) < MovePatterns[MovePatternCt].FieldsOfView.Count) {
                                _FieldOfViewCT++;
                            } else {
                                if (!MovePatterns[MovePatternCt].IsMoving) {
                                    _FieldOfViewCT = 0;
                                }
                            }
                        }
                    }

                }
                _CreateFOVCircles();
            } catch (Exception e) {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Returns whether avavatr is away from heat
        /// </summary>
        /// <returns>Is avatar away from heat</returns>
        private bool _IsAvatarAwayFromHeat() {
            // Example: avatar at (200,300), Offset 4 and NPC size 32x48 give the box
            // (204,300,24,40). The avatar is away when that box does not touch
            // WorldManager.HeatRectangle.
            try {
                // The avatar test box is inset by Offset on the sides but uses the NPC's Width and
                // Height, not the avatar's.
                if (!WorldManager.IsObstacleTouched(WorldManager.HeatRectangle, new int[] { (int)Cache.Avatar.CurrentPosition.X + Cache.Avatar.Offset, (int)Cache.Avatar.CurrentPosition.Y, Width - Cache.Avatar.Offset * 2, Height - Cache.Avatar.Offset * 2 })) {
                    return true;
                } else {
                    return false;
                }
            } catch (Exception e) {
                ErrorLogging.LogError(e);
                // On error the avatar counts as away, which ends the attack instead of leaving it
                // running.
                return true;
            }
        }

        /// <summary>
        /// Returns whether is avatar hidden behind obstacles
        /// </summary>
        /// <returns>Is avatar hidden</returns>
        private bool _IsAvatarHiddenBehindObstacle() {
            // Looks for a shielding obstacle in the current map cell that stands between this NPC
            // and the avatar in the current look direction; the first one found returns true.
            try {
                // A climbing avatar always counts as hidden.
                if (Cache.Avatar.Position == PublicEnums.AvatarPosition.Climb) {
                    return true;
                }

                int[] rect;
                // Only obstacles of the current map cell are checked.
                for (int i = 0; i < LevelManager.CurrentMap.CurrentMapCell.Obstacles.Count; i++) {
                    // Each obstacle's shield type is looked up once and cached on it.
                    if (!LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].ObstacleShieldTypeSet) {
                        LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Shield = LevelManager.GetObstacleIsShieldType(LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].ObstacleID);
                        LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].ObstacleShieldTypeSet = true;
                    }

                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Shield == PublicEnums.ShieldType.None) {
                        continue;
                    }

                    // Obstacle box built from its position, with Dimensions[0] as width and
                    // Dimensions[1] as height.
                    rect = new int[] {
                            (int)LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X, 
                            (int)LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y,
                            LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Dimensions[0],
                            LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Dimensions[1]
                        };

                    // Cover counts only for the look directions listed under each move direction.
                    // The obstacle must lie between the NPC and avatar on the look axis, span the
                    // avatar across the other axis, and touch a sight circle. Any direction not
                    // listed is never cover.
                    switch (MovePatterns[MovePatternCt].MoveDirection) {
                        // Example, facing Right: with the NPC at x 100 and the avatar at x 300, an
                        // obstacle at x 200 passes the between test. With obstacle y 90 and height
                        // 80, and the avatar at y 100 with height 48, 90 <= 100 and 170 >= 148, so
                        // the obstacle spans the avatar. It is cover if it also touches a sight
                        // circle.
                        case PublicEnums.NPCMoveDirection.right:
                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.Right) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X < Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X > CurrentPosX) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y <= Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y + rect[3] >= Cache.Avatar.CurrentPosition.Y + Cache.Avatar.Height) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }

                            // For diagonal looks while moving right or left, the between test is
                            // on Y and the span test on X, the same as for Up and Down looks.
                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.CrossUpRight) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y > Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y < CurrentPosY) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X <= Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X + rect[2] >= Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }

                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.CrossDownRight) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y < Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y > CurrentPosY) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X <= Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X + rect[2] >= Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }

                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.Down) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y < Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y > CurrentPosY) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X <= Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X + rect[2] >= Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }

                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.Up) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y > Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y < CurrentPosY) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X <= Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X + rect[2] >= Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }
                            break;
                        case PublicEnums.NPCMoveDirection.left:
                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.Left) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X > Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X < CurrentPosX) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y <= Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y + rect[3] >= Cache.Avatar.CurrentPosition.Y + Cache.Avatar.Height) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }

                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.CrossDownLeft) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y < Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y > CurrentPosY) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X <= Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X + rect[2] >= Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }

                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.CrossUpLeft) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y > Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y < CurrentPosY) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X <= Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X + rect[2] >= Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }

                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.Down) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y < Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y > CurrentPosY) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X <= Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X + rect[2] >= Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }

                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.Up) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y > Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y < CurrentPosY) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X <= Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X + rect[2] >= Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }
                            break;
                        // For down and up moves, diagonal looks test X for between and Y for span,
                        // the reverse of the right and left cases.
                        case PublicEnums.NPCMoveDirection.down:
                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.Down) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y < Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y > CurrentPosY) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X <= Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X + rect[2] >= Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }

                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.CrossDownLeft) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X > Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X < CurrentPosX) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y <= Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y + rect[3] >= Cache.Avatar.CurrentPosition.Y + Cache.Avatar.Height) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }

                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.CrossDownRight) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X < Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X > CurrentPosX) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y <= Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y + rect[3] >= Cache.Avatar.CurrentPosition.Y + Cache.Avatar.Height) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }
                            break;
                        // An Up look needs the obstacle's top to lie below the avatar's top and
                        // above the NPC's top.
                        case PublicEnums.NPCMoveDirection.up:
                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.Up) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y > Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y < CurrentPosY) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X <= Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X + rect[2] >= Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }

                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.CrossUpLeft) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X > Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X < CurrentPosX) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y <= Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y + rect[3] >= Cache.Avatar.CurrentPosition.Y + Cache.Avatar.Height) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }

                            if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.CrossUpRight) {
                                if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X < Cache.Avatar.CurrentPosition.X && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.X > CurrentPosX) {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y <= Cache.Avatar.CurrentPosition.Y && LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Position.Y + rect[3] >= Cache.Avatar.CurrentPosition.Y + Cache.Avatar.Height) {
                                        if (_ObstacleAndFOVRectsIntersect(rect)) {
                                            return true;
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }

                return false;
            } catch (Exception e) {
                ErrorLogging.LogError(e);
                // On an exception, the avatar counts as not hidden.
                return false;
            }
        }

        /// <summary>
        /// Returns whether obstacle and field of view rectangle intersect
        /// </summary>
        /// <param name="obstacleRect">Obstacle rectangle</param>
        /// <returns>Do they intersect</returns>
        private bool _ObstacleAndFOVRectsIntersect(int[] obstacleRect) {
            // Rectangles are tested nearest first, and the first touch returns true.
            try {
                // All three rectangles must exist; before the first _PrepareFieldOfView they are
                // null and nothing intersects.
                if (_FieldOfViewRect1 != null && _FieldOfViewRect2 != null && _FieldOfViewRect3 != null) {
                    if (WorldManager.IsObstacleTouched(_FieldOfViewRect1, obstacleRect)) {
                        return true;
                    }

                    if (WorldManager.IsObstacleTouched(_FieldOfViewRect2, obstacleRect)) {
                        return true;
                    }

                    if (WorldManager.IsObstacleTouched(_FieldOfViewRect3, obstacleRect)) {
                        return true;
                    }
                }
                return false;
            } catch (Exception e) {
                ErrorLogging.LogError(e);
                return false;
            }
        }

        /// <summary>
        /// Returns name of texture by type
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>Name</returns>
        private string _GetTextureNameByType(PublicEnums.NPCTextureType type) {
            // Returns the ID of the first texture of the given type, or an empty string when none
            // matches or the lookup fails.
            try {
                for (int i = 0; i < Textures.Count; i++) {
                    if (Textures[i].TextureType == type) {
                        return Textures[i].ID;
                    }
                }

                return string.Empty;
            } catch (Exception e) {
                ErrorLogging.LogError(e);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns texture instance by type
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>Texture instance</returns>
        private Texture2D _GetTextureInstanceByType(PublicEnums.NPCTextureType type) {
            // Resolves the first texture of the type through Cache.GetTexture; returns null when
            // none matches, which Draw treats as nothing to draw in Walking.
            try {
                for (int i = 0; i < Textures.Count; i++) {
                    if (Textures[i].TextureType == type) {
                        return Cache.GetTexture(Textures[i].ID).Text2D;
                    }
                }

                return null;
            } catch (Exception e) {
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// Detects avatar
        /// </summary>
        private void _DetectAvatar() {
            // Called from _DrawFieldOfView. It tests the three rectangles and bodily contact, then
            // either stops the NPC and raises onAvatarSpotted or, when the avatar is behind cover,
            // reports a hidden sighting to the avatar.
            try {
                // Spotting is skipped while the avatar is already spotted, while the cooldown
                // circles are being redrawn, and while paused, so one sighting raises the event
                // once rather than every frame.
                if (_AvatarSpotted || MovePatterns[MovePatternCt].FieldsOfView.Count == 0 || _IsHeatCooling || WorldManager.PauseON) {
                    return;
                }

                if (_FieldOfViewRect1 != null && _FieldOfViewRect2 != null && _FieldOfViewRect3 != null) {
                    // As in the heat test, the avatar box uses the NPC's Width and Height, inset
                    // by Offset on the left and right, while the height loses 2*Offset from the
                    // bottom only.
                    int[] avatarRect = new int[] {
                        (int)Cache.Avatar.CurrentPosition.X + Cache.Avatar.Offset, (int)Cache.Avatar.CurrentPosition.Y, Width - Cache.Avatar.Offset * 2, Height - Cache.Avatar.Offset * 2
                    };

                    // -1 means "not seen"; 0, 1 and 2 name which of the three circles touched the
                    // avatar, checked nearest first.
                    _WhichFOVRectSpottedAvatar = -1;
                    if (WorldManager.IsObstacleTouched(_FieldOfViewRect1, avatarRect)) {
                        _WhichFOVRectSpottedAvatar = 0;
                    } else if (WorldManager.IsObstacleTouched(_FieldOfViewRect2, avatarRect)) {
                        _WhichFOVRectSpottedAvatar = 1;
                    } else if (WorldManager.IsObstacleTouched(_FieldOfViewRect3, avatarRect)) {
                        _WhichFOVRectSpottedAvatar = 2;
                    }

                    int[] npcRect = new int[] {
                        CurrentPosX, CurrentPosY, Width, Height
                    };

                    // Contact uses the avatar's real size, unlike the sight box above.
                    int[] fullAvatarRect = new int[] {
                        (int)Cache.Avatar.CurrentPosition.X, (int)Cache.Avatar.CurrentPosition.Y, Cache.Avatar.Width, Cache.Avatar.Height
                    };

                    // Bodily contact with the NPC counts as a sighting even outside every circle,
                    // so standing on top of an NPC cannot avoid detection.
                    if (WorldManager.IsObstacleTouched(npcRect, fullAvatarRect)) {
                        // Contact is recorded as index 1, the middle circle.
                        _WhichFOVRectSpottedAvatar = 1;
                    }

                    if (_WhichFOVRectSpottedAvatar > -1) {
                        // The spotting NPC's ID is stored even for a hidden sighting, which lets
                        // this NPC clear the hidden state in the else branch later.
                        Cache.Avatar.NpcThatSpottedID = ID;
                        // Any charge in progress is dropped, so a later attack starts a fresh 1000
                        // ms cycle.
                        _InTheMiddleOfShooting = false;

                        // A sighting through a shielding obstacle only marks the avatar as
                        // spotted-but-hidden; the step is not zeroed and no event fires.
                        if (!_IsAvatarHiddenBehindObstacle()) {
                            // Clearing the hidden flag tells the avatar that this sighting is in
                            // the open.
                            _AvatarSpotted = true;
                            Cache.Avatar.IsSpottedByNPCButHidden = false;
                            // Step is saved and zeroed so the NPC stops; the cooldown in MoveNPC
                            // restores it from _stepBeforeStop when the player escapes.
                            _stepBeforeStop = Step;
                            Step = 0;

                            // Being spotted ends any scanning or node choosing in progress.
                            if (ScannerManager.ChoosingNodes || ScannerManager.IsScanning) {
                                ScannerManager.EndScanning = true;
                                ScannerManager.ExitChooseNodesMode();
                            }

                            // All three indexes raise the same event, found in Events by the
                            // EventType that DoConversions set.
                            switch (_WhichFOVRectSpottedAvatar) {
                                case 0:
                                    World.EventHandler.RaiseEvent(World.EventHandler.GetEventByType(PublicEnums.EventType.onAvatarSpotted, Events));
                                    break;
                                case 1:
                                    World.EventHandler.RaiseEvent(World.EventHandler.GetEventByType(PublicEnums.EventType.onAvatarSpotted, Events));
                                    break;
                                case 2:
                                    World.EventHandler.RaiseEvent(World.EventHandler.GetEventByType(PublicEnums.EventType.onAvatarSpotted, Events));
                                    break;
                            }

                            // _WaitStartTime is reset here so the wait timer in MoveNPC starts from
                            // the moment of spotting.
                            _WaitStartTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                        } else {
                            // The avatar receives the three rectangles and handles the hidden
                            // state itself; _AvatarSpotted stays false, so detection repeats on
                            // the next frame.
                            Cache.Avatar.SetAvatarSpottedButHidden(_FieldOfViewRect1, _FieldOfViewRect2, _FieldOfViewRect3);
                        }
                    } else {
                        // Only the NPC that recorded the sighting may clear it, so one NPC losing
                        // sight does not cancel another's.
                        if (Cache.Avatar.NpcThatSpottedID == ID) {
                            _AvatarSpotted = false;
                            Cache.Avatar.IsSpottedByNPCButHidden = false;
                            _InTheMiddleOfShooting = false;
                        }
                    }
                }
            } catch (Exception e) {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Draws heat
        /// </summary>
        private void _DrawHeat() {
            // Every case reads the sight rectangle sizes, so _PrepareFieldOfView must have created
            // the rectangles before the first attack.
            try {
                // The heat rectangle grows from the NPC or the avatar depending on look direction
                // and spans the three sight circles. It is computed once per attack because
                // HeatDrawn stays true until the avatar escapes.
                if (!HeatDrawn) {
                    // A view whose direction was never determined is resolved first, so the switch
                    // has a direction to act on.
                    if (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection == PublicEnums.FieldOfViewDirection.None) {
                        MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].DetermineFOVDirection();
                    }

                    switch (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection) {
                        case PublicEnums.FieldOfViewDirection.Right:
                            // Example, Right: NPC at (100,200), size 32x48, circle widths 40, 50
                            // and 60, avatar 24x48. The rectangle is x 70, y 152, width 64+150+48
                            // = 262 and height 144+48 = 192.
                            WorldManager.HeatRectangle = new int[] { CurrentPosX - 30, CurrentPosY - Height, Width * 2 + _FieldOfViewRect1[2] + _FieldOfViewRect2[2] + _FieldOfViewRect3[2] + Cache.Avatar.Width * 2, Height * 3 + Cache.Avatar.Height};
                            break;
                        case PublicEnums.FieldOfViewDirection.Left:
                            // Left, CrossDownLeft, CrossUpLeft and Up anchor the rectangle at the
                            // avatar's position instead of the NPC's.
                            WorldManager.HeatRectangle = new int[] { (int)Cache.Avatar.CurrentPosition.X - 30, (int)Cache.Avatar.CurrentPosition.Y - Cache.Avatar.Height, Width * 2 + _FieldOfViewRect1[2] + _FieldOfViewRect2[2] + _FieldOfViewRect3[2] + Cache.Avatar.Width * 2, Height * 3 + Cache.Avatar.Height};
                            break;
                        case PublicEnums.FieldOfViewDirection.CrossDownRight:
                            WorldManager.HeatRectangle = new int[] { CurrentPosX - 30, CurrentPosY - Height, Width * 2 + _FieldOfViewRect1[2] + _FieldOfViewRect2[2] + _FieldOfViewRect3[2], _FieldOfViewRect1[3] + _FieldOfViewRect2[3] + _FieldOfViewRect3[3] + Height};
                            break;
                        case PublicEnums.FieldOfViewDirection.CrossDownLeft:
                            WorldManager.HeatRectangle = new int[] { (int) Cache.Avatar.CurrentPosition.X - 30, (int)Cache.Avatar.CurrentPosition.Y - Height, Width * 2 + _FieldOfViewRect1[2] + _FieldOfViewRect2[2] + _FieldOfViewRect3[2] + Cache.Avatar.Width * 2, Height * 3 + Cache.Avatar.Height};
                            break;
                        case PublicEnums.FieldOfViewDirection.CrossUpRight:
                            WorldManager.HeatRectangle = new int[] { CurrentPosX - (_FieldOfViewRect1[3] + _FieldOfViewRect2[3] + _FieldOfViewRect3[3] + Height), CurrentPosY - Height, Width * 2 + _FieldOfViewRect1[2] + _FieldOfViewRect2[2] + _FieldOfViewRect3[2], _FieldOfViewRect1[3] + _FieldOfViewRect2[3] + _FieldOfViewRect3[3] + Height};
                            break;
                        case PublicEnums.FieldOfViewDirection.CrossUpLeft:
                            WorldManager.HeatRectangle = new int[] { (int)Cache.Avatar.CurrentPosition.X - (_FieldOfViewRect1[3] + _FieldOfViewRect2[3] + _FieldOfViewRect3[3] + Height), (int)Cache.Avatar.CurrentPosition.Y - Height, Width * 2 + _FieldOfViewRect1[2] + _FieldOfViewRect2[2] + _FieldOfViewRect3[2] + Cache.Avatar.Width * 2, _FieldOfViewRect1[3] + _FieldOfViewRect2[3] + _FieldOfViewRect3[3] + Cache.Avatar.Height};
                            break;
                        case PublicEnums.FieldOfViewDirection.Up:
                            // Up and Down are three NPC widths wide and start half a width left of
                            // their anchor; their height adds the three circle heights to twice
                            // the NPC height.
                            WorldManager.HeatRectangle = new int[] { (int)Cache.Avatar.CurrentPosition.X - Width / 2, (int)Cache.Avatar.CurrentPosition.Y - Height / 2, Width * 3, Height * 2 + _FieldOfViewRect1[3] + _FieldOfViewRect2[3] + _FieldOfViewRect3[3] + Cache.Avatar.Height};
                            break;
                        case PublicEnums.FieldOfViewDirection.Down:
                            WorldManager.HeatRectangle = new int[] { CurrentPosX - Width / 2, CurrentPosY - Height / 2, Width * 3, Height * 2 + _FieldOfViewRect1[3] + _FieldOfViewRect2[3] + _FieldOfViewRect3[3]};
                            break;
                    }
                }

                // If no case matched, the previous shared rectangle is kept. If there is none,
                // nothing is drawn and HeatDrawn stays false, so the attack logic keeps waiting.
                if (WorldManager.HeatRectangle == null) {
                    return;
                }

                Cache.Draw(Cache.GetTexture("heat1").Text2D, WorldManager.HeatRectangle, Color.White);

                // Four strips shade the screen outside the heat rectangle: left, top, right and
                // bottom. A strip is skipped when its size would be zero or negative.
                if (WorldManager.HeatRectangle[0] > 0) {
                    Cache.Draw(Cache.GetTexture("heat").Text2D, new int[] {
                        0, 0, WorldManager.HeatRectangle[0], Cache.GraphicsDevice.Viewport.Height
                    }, Color.White);
                }

                if (WorldManager.HeatRectangle[1] > 0) {
                    Cache.Draw(Cache.GetTexture("heat").Text2D, new int[] {
                            WorldManager.HeatRectangle[0], 0, WorldManager.HeatRectangle[2], WorldManager.HeatRectangle[1]
                        }, Color.White);
                }

                if (Cache.GraphicsDevice.Viewport.Width - (WorldManager.HeatRectangle[0] + WorldManager.HeatRectangle[2]) > 0) {
                    Cache.Draw(Cache.GetTexture("heat").Text2D, new int[] {
                            WorldManager.HeatRectangle[0] + WorldManager.HeatRectangle[2], 0, Cache.GraphicsDevice.Viewport.Width - (WorldManager.HeatRectangle[0] + WorldManager.HeatRectangle[2]), Cache.GraphicsDevice.Viewport.Height
                        }, Color.White);
                }

                if (Cache.GraphicsDevice.Viewport.Height - (WorldManager.HeatRectangle[1] + WorldManager.HeatRectangle[3]) > 0) {
                    Cache.Draw(Cache.GetTexture("heat").Text2D, new int[] {
                            WorldManager.HeatRectangle[0], WorldManager.HeatRectangle[1] + WorldManager.HeatRectangle[3], WorldManager.HeatRectangle[2], Cache.GraphicsDevice.Viewport.Height - (WorldManager.HeatRectangle[1] + WorldManager.HeatRectangle[3])
                        }, Color.White);
                }

                // Setting HeatDrawn here is what lets MoveNPC's attack logic run.
                HeatDrawn = true;
                // IsHeatActive makes Draw skip other NPCs that touch the heat; MoveNPC's Walking
                // branch clears it again.
                WorldManager.IsHeatActive = true;
            } catch (Exception e) {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Creates FOV circles
        /// </summary>
        private void _CreateFOVCircles() {
            try {
                // Circles chain outward from the NPC edge facing the look direction, each next to
                // the previous one shifted by its own offsets. For example, facing Right with the
                // NPC at x 100, Width 32, circle 1 OffsetX 4 and width 40, circle 1 starts at 128
                // and circle 2 at 168 minus its OffsetX.
                MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].DetermineFOVDirection();
                switch (MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].FOVDirection) {
                    case PublicEnums.FieldOfViewDirection.Right:
                        _FieldOfViewRect1[0] = CurrentPosX + Width - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetX;
                        _FieldOfViewRect1[1] = CurrentPosY - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetY;

                        _FieldOfViewRect2[0] = _FieldOfViewRect1[0] + _FieldOfViewRect1[2] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetX;
                        _FieldOfViewRect2[1] = _FieldOfViewRect1[1] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetY;

                        _FieldOfViewRect3[0] = _FieldOfViewRect2[0] + _FieldOfViewRect2[2] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetX;
                        _FieldOfViewRect3[1] = _FieldOfViewRect2[1] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetY;
                        break;
                    // Left places each circle its own width to the left of the previous one and
                    // adds OffsetX where Right subtracts it.
                    case PublicEnums.FieldOfViewDirection.Left:
                        _FieldOfViewRect1[0] = CurrentPosX - _FieldOfViewRect1[2] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetX;
                        _FieldOfViewRect1[1] = CurrentPosY - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetY;

                        _FieldOfViewRect2[0] = _FieldOfViewRect1[0] - _FieldOfViewRect2[2] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetX;
                        _FieldOfViewRect2[1] = _FieldOfViewRect1[1] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetY;

                        _FieldOfViewRect3[0] = _FieldOfViewRect2[0] - _FieldOfViewRect3[2] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetX;
                        _FieldOfViewRect3[1] = _FieldOfViewRect2[1] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetY;
                        break;
                    // Diagonals chain from a corner of the previous circle on both axes, so each
                    // circle sits one circle further out along the diagonal.
                    case PublicEnums.FieldOfViewDirection.CrossDownRight:
                        _FieldOfViewRect1[0] = CurrentPosX + Width - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetX;
                        _FieldOfViewRect1[1] = CurrentPosY + Height - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetY;

                        _FieldOfViewRect2[0] = _FieldOfViewRect1[0] + _FieldOfViewRect1[2] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetX;
                        _FieldOfViewRect2[1] = _FieldOfViewRect1[1] + _FieldOfViewRect1[3] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetY;

                        _FieldOfViewRect3[0] = _FieldOfViewRect2[0] + _FieldOfViewRect2[2] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetX;
                        _FieldOfViewRect3[1] = _FieldOfViewRect2[1] + _FieldOfViewRect2[3] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetY;
                        break;
                    case PublicEnums.FieldOfViewDirection.CrossDownLeft:
                        _FieldOfViewRect1[0] = CurrentPosX - _FieldOfViewRect1[2] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetX;
                        _FieldOfViewRect1[1] = CurrentPosY + Height - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetY;

                        _FieldOfViewRect2[0] = _FieldOfViewRect1[0] - _FieldOfViewRect2[2] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetX;
                        _FieldOfViewRect2[1] = _FieldOfViewRect1[1] + _FieldOfViewRect1[3] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetY;

                        _FieldOfViewRect3[0] = _FieldOfViewRect2[0] - _FieldOfViewRect3[2] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetX;
                        _FieldOfViewRect3[1] = _FieldOfViewRect2[1] + _FieldOfViewRect2[3] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetY;
                        break;
                    // CrossUpRight adds circle 1's OffsetX where Right subtracts it; up-facing
                    // cases place each circle its own height above the previous one.
                    case PublicEnums.FieldOfViewDirection.CrossUpRight:
                        _FieldOfViewRect1[0] = CurrentPosX + Width + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetX;
                        _FieldOfViewRect1[1] = CurrentPosY - _FieldOfViewRect1[3] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetY;

                        _FieldOfViewRect2[0] = _FieldOfViewRect1[0] + _FieldOfViewRect1[2] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetX;
                        _FieldOfViewRect2[1] = _FieldOfViewRect1[1] - _FieldOfViewRect2[3] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetY;

                        _FieldOfViewRect3[0] = _FieldOfViewRect2[0] + _FieldOfViewRect2[2] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetX;
                        _FieldOfViewRect3[1] = _FieldOfViewRect2[1] - _FieldOfViewRect3[3] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetY;
                        break;
                    case PublicEnums.FieldOfViewDirection.CrossUpLeft:
                        _FieldOfViewRect1[0] = CurrentPosX - _FieldOfViewRect1[2] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetX;
                        _FieldOfViewRect1[1] = CurrentPosY - _FieldOfViewRect1[3] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetY;

                        _FieldOfViewRect2[0] = _FieldOfViewRect1[0] - _FieldOfViewRect2[2] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetX;
                        _FieldOfViewRect2[1] = _FieldOfViewRect1[1] - _FieldOfViewRect2[3] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetY;

                        _FieldOfViewRect3[0] = _FieldOfViewRect2[0] - _FieldOfViewRect3[2] + MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetX;
                        _FieldOfViewRect3[1] = _FieldOfViewRect2[1] - _FieldOfViewRect3[3] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetY;
                        break;
                    // Example, Up: NPC at x 100, Width 32, circle 1 width 40, zero offsets. Circle
                    // 1 starts at x 84 and circle 2 at x 104, so each later circle shifts right by
                    // half the previous circle's width.
                    case PublicEnums.FieldOfViewDirection.Up:
                        _FieldOfViewRect1[0] = CurrentPosX - Width / 2 - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetX;
                        _FieldOfViewRect1[1] = CurrentPosY - _FieldOfViewRect1[3] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetY;

                        _FieldOfViewRect2[0] = _FieldOfViewRect1[0] + _FieldOfViewRect1[2] / 2 - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetX;
                        _FieldOfViewRect2[1] = _FieldOfViewRect1[1] - _FieldOfViewRect2[3] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetY;

                        _FieldOfViewRect3[0] = _FieldOfViewRect2[0] + _FieldOfViewRect2[2] / 2 - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetX;
                        _FieldOfViewRect3[1] = _FieldOfViewRect2[1] - _FieldOfViewRect3[3] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetY;
                        break;
                    case PublicEnums.FieldOfViewDirection.Down:
                        _FieldOfViewRect1[0] = CurrentPosX - Width / 2 - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetX;
                        _FieldOfViewRect1[1] = CurrentPosY + Height - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[0].OffsetY;

                        _FieldOfViewRect2[0] = _FieldOfViewRect1[0] + _FieldOfViewRect1[2] / 2 - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetX;
                        _FieldOfViewRect2[1] = _FieldOfViewRect1[1] + _FieldOfViewRect1[3] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[1].OffsetY;

                        _FieldOfViewRect3[0] = _FieldOfViewRect2[0] + _FieldOfViewRect2[2] / 2 - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetX;
                        _FieldOfViewRect3[1] = _FieldOfViewRect2[1] + _FieldOfViewRect2[3] - MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].Circles[2].OffsetY;
                        break;
                }
            } catch (Exception e) {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Draws field of view
        /// </summary>
        private void _DrawFieldOfView() {
            // Draws the sight circles for Walking and then runs _DetectAvatar. Outside cooldown
            // all three circles are drawn; during cooldown, only those MoveNPC has requested.
            try {
                // With no fields of view or an avatar already spotted, no circles are drawn but
                // detection still runs so a lost sighting can be cleared.
                if (_AvatarSpotted || MovePatterns[MovePatternCt].FieldsOfView.Count == 0) {
                    _DetectAvatar();
                    return;
                }

                if (MovePatternCt > MovePatterns.Count - 1) {
                    return;
                }

                if (!_IsHeatCooling) {
                    // Circles are not drawn in Attacking, where the heat takes their place.
                    if (CurrentState != PublicEnums.NPCState.Attacking) {
                        // _CircleTextureSet is never set, so the texture is fetched every frame;
                        // during cooldown this relies on it having been fetched earlier.
                        if (!_CircleTextureSet) {
                            _CircleTexture = Cache.GetTexture("circleView").Text2D;
                        }

                        Cache.Draw(_CircleTexture, _FieldOfViewRect1, Color.White);
                        Cache.Draw(_CircleTexture, _FieldOfViewRect2, Color.White);
                        Cache.Draw(_CircleTexture, _FieldOfViewRect3, Color.White);
                    }
                } else {
                    // Each circle flagged by MoveNPC is drawn, and its first draw restarts the
                    // 1000 ms timer for the next one.
                    if (_DrawCircle1) {
                        Cache.Draw(_CircleTexture, _FieldOfViewRect1, Color.White);
                        if (!_Circle1Drawn) {
                            _Circle1Drawn = true;
                            _CircleShownTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                        }

                    }

                    if (_DrawCircle2) {
                        Cache.Draw(_CircleTexture, _FieldOfViewRect2, Color.White);
                        if (!_Circle2Drawn) {
                            _Circle2Drawn = true;
                            _CircleShownTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                        }
                    }

                    if (_DrawCircle3) {
                        Cache.Draw(_CircleTexture, _FieldOfViewRect3, Color.White);
                        if (!_Circle3Drawn) {
                            _Circle3Drawn = true;
                            _CircleShownTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                        }
                    }
                }

                // Detection runs after drawing, on the rectangles positioned by this frame's
                // MoveNPC.
                _DetectAvatar();
            } catch (Exception e) {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Advances to the next pattern once both X and Y are reached. After the last one it wraps
        /// to the first and jumps the NPC to its start point, so a route need not end where it
        /// began.
        /// </summary>
        private void _UpdateMovePattern() {
            try {
                if (!_XReached || !_YReached) {
                    return;
                }

                // Example with three patterns: from index 1 the test sees 2 <= 2 and moves to 2;
                // from index 2 it sees 3 > 2 and wraps to 0.
                if (!((MovePatternCt + 1) > MovePatterns.Count - 1)) {
                    MovePatternCt++;

                    // The field of view resets only for moving patterns; a stationary one
                    // continues its sweep index, which must then be valid for that pattern.
                    if (MovePatterns[MovePatternCt].IsMoving) {
                        _FieldOfViewCT = 0;
                    }

                    // Advancing keeps the current position, so each pattern begins where the NPC
                    // stands; only the wrap below moves it to StartX and StartY.
                    _XReached = false;
                    _YReached = false;
                } else {
                    MovePatternCt = 0;

                    if (MovePatterns[MovePatternCt].IsMoving) {
                        _FieldOfViewCT = 0;
                    }

                    CurrentPosX = MovePatterns[MovePatternCt].StartX;
                    CurrentPosY = MovePatterns[MovePatternCt].StartY;
                    _XReached = false;
                    _YReached = false;
                }

                // _FieldOfViewCT is used as a list index here, so after the advance or wrap it
                // must be within the new pattern's FieldsOfView.
                MovePatterns[MovePatternCt].FieldsOfView[_FieldOfViewCT].DetermineFOVDirection();

                // The field of view is rebuilt at once, so the rectangles match the new pattern
                // before Draw.
                _PrepareFieldOfView();
            } catch (Exception e) {
                ErrorLogging.LogError(e);
            }
        }
        #endregion

        #endregion
    }
}
