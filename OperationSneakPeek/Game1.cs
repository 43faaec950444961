/*
 * Runs the game's frame loop. Update reads gamepad and touch input and advances whichever screen
 * Cache.CurrentScreen names, and Draw renders that same screen inside one SpriteBatch Begin/End
 * pair. The two methods share no parameters; they pass state through static holders such as Cache,
 * WorldManager, ScannerManager, BombHandler and MapScanner. A screen change is made by setting
 * Cache's current screen, so the next Update and Draw take a different switch case. Initialize
 * sets the starting screen and globals before base.Initialize leads to LoadContent, which hands
 * the sprite batch, graphics objects and content manager to Cache before global content loads.
 * Draw counts frames, Update turns that count into the FPS figure, and exceptions in the
 * constructor, Initialize, LoadContent, Update and Draw go to ErrorLogging instead of propagating.
 */
namespace OperationSneakPeek
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Input.Touch;
    using Util;
    using Util.Classes;
    using Util.Helpers;
    using World;
    using MessageBox = Util.MessageBox;

    /// <summary>
    /// Main game class
    /// </summary>
    public class Game1 : Game
    {
        /// <summary>
        /// graphics manager
        /// </summary>
        private GraphicsDeviceManager graphics;

        /// <summary>
        /// spriteBatch object that will be used to draw
        /// </summary>
        private SpriteBatch spriteBatch;

        /// <summary>
        /// last gesture read from the touch panel
        /// </summary>
        private GestureSample gesture;

        /// <summary>
        /// position of the last gesture
        /// </summary>
        private Vector2 tapPos;

        /// <summary>
        /// time in ms when the screen was last pressed
        /// </summary>
        private double _SavedTime;

        /// <summary>
        /// time in ms when the splash screen was first shown
        /// </summary>
        private double _SplashScreenTimeStart;

        /// <summary>
        /// whether the splash screen start time has been set
        /// </summary>
        private bool _SplashScreenTimeStartSet;

        /// <summary>
        /// frames drawn during the last second
        /// </summary>
        private int _Fps;

        /// <summary>
        /// elapsed time in ms since the fps counter was last reset
        /// </summary>
        private float _ElapsedTime;

        /// <summary>
        /// frames drawn since the fps counter was last reset
        /// </summary>
        private int _TotalFrames;

        /// <summary>
        /// debug output text
        /// </summary>
        private string _DebugOutput = string.Empty;

        /// <summary>
        /// Sets up the graphics device, the frame rate and the enabled touch gestures
        /// </summary>
        public Game1()
        {
            // Any exception during setup is logged and swallowed, so construction finishes even if
            // a later setting in this block was never applied.
            try
            {
                this.graphics = new GraphicsDeviceManager(this);
                this.Content.RootDirectory = "Content";
                // TimeSpan ticks are 100 ns, so 333333 ticks is about 33.3 ms per Update, roughly
                // 30 updates per second under XNA's default fixed time step.
                this.TargetElapsedTime = TimeSpan.FromTicks(333333);
                // While the window is inactive, XNA sleeps this long between frames.
                this.InactiveSleepTime = TimeSpan.FromSeconds(1);
                // The touch panel queues only enabled gesture types, so Update's Tap and DoubleTap
                // checks depend on this list. Hold and the drag gestures are also queued, so on
                // screens that only test for taps they can end up as the last gesture read.
                TouchPanel.EnabledGestures =
                    GestureType.Tap |
                    GestureType.DoubleTap |
                    GestureType.Hold |
                    GestureType.HorizontalDrag |
                    GestureType.DragComplete;
                this.Window.Title = "Operation Sneak Peek";
                // The preferred back buffer size and the full-screen flag take effect only once
                // ApplyChanges runs below.
                this.graphics.PreferredBackBufferWidth = 800;
                this.graphics.PreferredBackBufferHeight = 480;
                this.graphics.IsFullScreen = true;
                this.graphics.ApplyChanges();
            }
            catch (Exception ex)
            {
                // Fields assigned before a throw keep their values; only the remaining setup steps
                // are skipped.
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>Allows the game to perform any initialization it needs to before starting to run. This is where it can query for any required services and load any non-graphic related content. Calling base.Initialize will enumerate through any components and initialize them as well.</summary>
        protected override void Initialize()
        {
            try
            {
                // PreviousScreen is what the Error screen's OK button switches back to, so it
                // needs a value before any error.
                Cache.CurrentScreen = Cache.Screen.SplashScreen1;
                Cache.PreviousScreen = Cache.Screen.Game;
                ////inits and globals
                WorldManager.ActionIconHighlighted = false;
                // The starting countdown is 10 minutes 34 seconds, held as separate minute and
                // second fields.
                WorldManager.MinutesLeft = 10;
                WorldManager.SecondsLeft = 34;
                // Cleared here; the Menu screen in Draw shows its "CONTENT LOADED" notice only
                // once this becomes true.
                WorldManager.EverythingLoaded = false;
                // Starts each run with an empty inventory list rather than null.
                WorldManager.Inventory = new List<InventoryItem>();
                // In XNA, base.Initialize is where LoadContent gets called, so every global set
                // above is already in place when content loads.
                base.Initialize();
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>LoadContent will be called once per game and is the place to load all of your content.</summary>
        protected override void LoadContent()
        {
            try
            {
                // Create a new SpriteBatch, which can be used to draw textures.
                this.spriteBatch = new SpriteBatch(this.GraphicsDevice);
                // Draw in this class goes through Cache.Draw, Cache.GetFont and Cache.GetTexture,
                // so Cache must hold the batch, graphics manager, device and content manager
                // before the first frame.
                Cache.spriteBatch = this.spriteBatch;
                Cache.spriteBatch.Tag = false;
                Cache.graphics = this.graphics;
                Cache.GraphicsDevice = this.GraphicsDevice;
                Cache.ContManager = this.Content;
                // Called last, once Cache holds every reference assigned above.
                WorldManager.LoadGlobalContent();
            }
            catch (Exception ex)
            {
                // A failure here is only logged, and the first frames then run with whatever Cache
                // received before the throw.
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload all content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Unloads and disposes every asset loaded through this game's ContentManager. That
            // includes assets loaded through Cache.ContManager, which is the same object.
            this.Content.Unload();
        }

        /// <summary>
        /// Method that provides information about build version
        /// </summary>
        /// <returns>String containing version number</returns>
        private string GetVersionNumber()
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                // Assembly.ToString gives the full name in the form "Name, Version=a.b.c.d,
                // Culture=..., PublicKeyToken=...". The text after the first '=' is cut at the
                // next ',' to leave a.b.c.d, and the result is "Version:a.b.c.d".
                return "Version:" + assembly.ToString().Split(new char[] { '=' })[1].Split(new char[] { ',' })[0];
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                // With an empty result, the bottom line Draw builds shows only the " FPS:" part.
                return string.Empty;
            }
        }

        /// <summary>Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Set only when the tapped message box is the last one, so the game world is torn down
            // only after that final box has closed.
            bool mapChosen = false;
            try
            {
                // Later steps read this frame's timing through Cache.GameTime, including the hold
                // timer, the award timers and the bomb shuffle check.
                Cache.GameTime = gameTime;
                // These are the main-menu tap bands, in screen pixels and inclusive at both ends.
                // All three share X 4 to 260. Y 155 to 265 opens the map selector, 275 to 353
                // opens the store, and 360 to 420 exits.
                const int HOME_OPTION_AREA_Y_START_POS = 360, HOME_OPTION_AREA_Y_END_POS = 420;
                const int PLAY_OPTION_AREA_Y_START_POS = 155, PLAY_OPTION_AREA_Y_END_POS = 265;
                const int SETTINGS_OPTION_AREA_Y_START_POS = 275, SETTINGS_OPTION_AREA_Y_END_POS = 353;
                const int X_START_POS_OFFSET = 4, X_END_POS_OFFSET = 260;

                // The Back button is checked before any screen logic, so on the Game screen it can
                // end the frame before anything else runs.
                GamePadState currentState = GamePad.GetState(PlayerIndex.One);
                if (currentState.Buttons.Back == ButtonState.Pressed)
                {
                    // Back only acts on the Game screen. It pauses, drops the pending gesture and
                    // returns, skipping the rest of the frame including base.Update. On other
                    // screens the Back button is ignored here.
                    if (Cache.CurrentScreen == Cache.Screen.Game)
                    {
                        WorldManager.PauseON = true;
                        Cache.SetCurrentScreen(Cache.Screen.Pause);
                        this.gesture = default(GestureSample);
                        return;
                    }
                }

                // The state is read again for BigButton. Exit does not return from this method, so
                // the rest of this Update still runs after it.
                currentState = GamePad.GetState(PlayerIndex.One);
                if (currentState.Buttons.BigButton == ButtonState.Pressed)
                {
                    this.Exit();
                }

                // Frame time accumulates here. Once it passes 1000 ms, the frames Draw counted
                // become the shown FPS and both counters restart from zero. Example: 31 draws
                // within 1016 ms gives FPS 31, and the extra 16 ms is dropped because the time is
                // set to 0 rather than reduced by 1000.
                this._ElapsedTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (this._ElapsedTime > 1000)
                {
                    this._Fps = this._TotalFrames;
                    this._TotalFrames = 0;
                    this._ElapsedTime = 0;
                }

                // Each screen handles its own input; only the Game case reads raw touch state as
                // well as gestures.
                switch (Cache.CurrentScreen)
                {
                    case Cache.Screen.Game:
                    // The Game screen does nothing until an avatar exists; the return also skips base.Update
                    // for this frame.
                    if (Cache.Avatar == null)
                    {
                        return;
                    }
                    else
                    {
                        // A null Nodes list marks the first Game frame for the current map. The
                        // path nodes are built, the secret-word letters placed and the demo notice
                        // shown once, until Nodes is nulled again.
                        if (World.WorldManager.Nodes == null)
                        {
                            // The result becomes the node list later pathfinding uses. Once it is
                            // non-null, this block does not run again until something sets Nodes
                            // back to null.
                            World.WorldManager.Nodes = World.PathFinding.InitNodesWithReturn();
                            Levels.LevelManager.CurrentMap.ChosenSecretWord.SetLetters();
                            Util.MessageBox.ShowMessage("This is a demo of 'Operation Sneak Peek'. Please note this is still work in progress-missing multiple features,art,cutscenes,audio,QA,level design...Please try the core gameplay and enjoy:)");
                        }
                    }

                    ////game gestures
                    while (TouchPanel.IsGestureAvailable)
                    {
                        // The queue is drained completely; gesture and tapPos are left holding the
                        // last gesture read, and only that one reaches the checks further down.
                        this.gesture = TouchPanel.ReadGesture();
                        this.tapPos = this.gesture.Position;
                        // Every tap in the queue, not just the last one, is offered to the bomb
                        // check. This is skipped while the node chooser or scanner map is up or a
                        // defusal is already running.
                        if (this.gesture.GestureType == GestureType.Tap && !(ScannerManager.ChoosingNodes || MapScanner.IsShown) && !WorldManager.IsDefusingBomb)
                        {
                            WorldManager.IsAvatarDefusingBomb(tapPos);
                        }
                    }

                    // Normal play runs in this branch; the else branch below handles the
                    // bomb-defusing view instead.
                    if (!WorldManager.IsDefusingBomb)
                    {
                        // While a message box is up and the world is paused, a tap goes only to
                        // the box. IsLastMessageBox is read before OnOKButtonClicked, so it refers
                        // to the box that was tapped. A tap that dismisses the last one clears the
                        // world and returns to the main menu. The return skips all other handling
                        // for this frame.
                        if (MessageBox.ShowMessageBox && WorldManager.PauseON)
                        {
                            if (this.gesture.GestureType == GestureType.Tap)
                            {
                                if (MessageBox.IsLastMessageBox)
                                {
                                    mapChosen = true;
                                }

                                MessageBox.OnOKButtonClicked(tapPos);
                                // Cleared before returning, so the same tap is not handled again
                                // on the next frame.
                                this.gesture = default(GestureSample);
                                if (mapChosen && !MessageBox.ShowMessageBox)
                                {
                                    // The world is cleared and the config reloaded before
                                    // switching, so the Menu starts from fresh settings.
                                    WorldManager.ClearGameWorld();
                                    WorldManager.LoadGameConfig();
                                    Cache.SetCurrentScreen(Cache.Screen.Menu);
                                }

                                return;
                            }
                        }

                        // World simulation steps only while unpaused and with the scanner map
                        // closed. The input handling below still runs while paused.
                        if (!WorldManager.PauseON && !MapScanner.IsShown)
                        {
                            // Any thrown item advances one step before the NPCs of the current map
                            // cell move.
                            WorldManager.MakeProgressInThrow();
                            if (Levels.LevelManager.CurrentMap.CurrentMapCell.NPCs != null &&
                                Levels.LevelManager.CurrentMap.CurrentMapCell.NPCs.Count > 0)
                            {
                                for (int i = 0; i < Levels.LevelManager.CurrentMap.CurrentMapCell.NPCs.Count; i++)
                                {
                                    // With heat active, only the attacking NPC (HeatDrawn) moves.
                                    // Without heat, every NPC gets distraction control before it moves.
                                    if (WorldManager.IsHeatActive)
                                    {
                                        if (Levels.LevelManager.CurrentMap.CurrentMapCell.NPCs[i].HeatDrawn)
                                        {
                                            Levels.LevelManager.CurrentMap.CurrentMapCell.NPCs[i].MoveNPC();
                                        }
                                    }
                                    else
                                    {
                                        Levels.LevelManager.CurrentMap.CurrentMapCell.NPCs[i].PrepareDistractionControl();
                                        Levels.LevelManager.CurrentMap.CurrentMapCell.NPCs[i].MoveNPC();
                                    }
                                }
                            }
                        }

                        // Raw touch state is read separately from the gesture queue to time long
                        // presses. A held touch scans; lifting it ends the scanning process.
                        TouchCollection touch = TouchPanel.GetState();
                        // Touches are walked in panel order. Any touch in the Pressed state
                        // restarts the hold timer, so a new finger starts a fresh 1000 ms wait.
                        foreach (TouchLocation location in touch)
                        {
                            if (location.State == TouchLocationState.Pressed)
                                this._SavedTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                            if (location.State != TouchLocationState.Released)
                            {
                                // A hold counts only after 1000 ms; shorter presses fall through
                                // with no scan action. Resetting _SavedTime after acting makes the
                                // next scan step be measured from now.
                                if ((Cache.GameTime.TotalGameTime.TotalMilliseconds - this._SavedTime) > 1000)
                                {
                                    //// if scanning in progress continue
                                    if (ScannerManager.IsScanning)
                                    {
                                        // While a scan is running, each qualifying frame runs one
                                        // Scan step and then restarts the timer. With the finger
                                        // held, further steps therefore come roughly 1000 ms
                                        // apart.
                                        ScannerManager.Scan();
                                        this._SavedTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    }
                                    else
                                    {
                                        //// initiate the scan
                                        if (!ScannerManager.StartScanning(location.Position))
                                        {
                                            // If scanning cannot start at the touch point, the
                                            // process is ended and the timer restarted, so another
                                            // attempt needs a further full second of holding.
                                            ScannerManager.EndScanningProcess();
                                            this._SavedTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                        }
                                    }

                                    // Only the first qualifying touch is handled per frame.
                                    break;
                                }
                            }
                            else
                            {
                                // A Released touch ends the scanning process whether or not a scan
                                // was actually running.
                                ScannerManager.EndScanningProcess();
                            }
                        }

                        // Gesture actions and avatar movement are skipped while a scan runs, but
                        // the battery refill after this block still happens.
                        if (!ScannerManager.IsScanning)
                        {
                            if (this.gesture.GestureType == GestureType.DoubleTap)
                            {
                                if (MapScanner.IsShown)
                                {
                                    // With the scanner map open, a double tap anywhere only closes
                                    // it, and the avatar hit test is not reached.
                                    MapScanner.CloseScannerMap();
                                }
                                else
                                {
                                    ////for inventory
                                    if (tapPos.X > Cache.Avatar.CurrentPosition.X && tapPos.X < Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width &&
                                        tapPos.Y > Cache.Avatar.CurrentPosition.Y && tapPos.Y < Cache.Avatar.CurrentPosition.Y + Cache.Avatar.Height)
                                    {
                                        ////show inventory above avatar
                                        if (WorldManager.IsAvatarActionMenuOpen)
                                        {
                                            // Closing the menu unpauses the world and clears the
                                            // slot positions and slot list that opening it set up.
                                            // The avatar bounds test is strict, so a double tap
                                            // exactly on an edge does nothing.
                                            WorldManager.IsAvatarActionMenuOpen = false;
                                            WorldManager.PauseON = false;
                                            WorldManager.OddSlotPos = new Vector2(0, 0);
                                            WorldManager.EvenSlotPos = new Vector2(0, 0);
                                            WorldManager.InventorySlots = null;
                                        }
                                        else
                                        {
                                            // The action menu does not open while the throw
                                            // direction arrows are on screen.
                                            if (!Cache.Avatar.ThrowDirectionArrowsDrawn)
                                            {
                                                WorldManager.IsAvatarActionMenuOpen = true;
                                                WorldManager.PauseON = true;
                                                WorldManager.ElapsedMs1 = Cache.GameTime.ElapsedGameTime.TotalMilliseconds;
                                                // The even slot is centred, and the odd slot sits
                                                // one and a third slot widths further right. Example:
                                                // viewport 800x480, slot 90x60: even at (355, 180),
                                                // odd at (475, 180).
                                                WorldManager.OddSlotPos = new Vector2((Cache.GraphicsDevice.Viewport.Width / 2) + (WorldManager.WorldConfig.InventorySlotWidth / 2) + (WorldManager.WorldConfig.InventorySlotWidth / 3), (Cache.GraphicsDevice.Viewport.Height / 2) - WorldManager.WorldConfig.InventorySlotHeight);
                                                WorldManager.EvenSlotPos = new Vector2((Cache.GraphicsDevice.Viewport.Width / 2) - (WorldManager.WorldConfig.InventorySlotWidth / 2), (Cache.GraphicsDevice.Viewport.Height / 2) - WorldManager.WorldConfig.InventorySlotHeight);
                                                // PrepareInventory runs only after both slot
                                                // positions are set.
                                                WorldManager.PrepareInventory();
                                            }
                                        }
                                    }
                                }
                            }

                            if (this.gesture.GestureType == GestureType.Tap)
                            {
                                // A tap goes first to scan node selection, then to marking a node
                                // on the scanner map, then to the map's context menu.
                                // ContextMenuItemClicked runs only when MarkNode returns false.
                                // When SelectNodeToScan accepts the tap, nothing else in this
                                // chain sees it.
                                if (!ScannerManager.SelectNodeToScan(this.tapPos))
                                {
                                    if (!MapScanner.MarkNode(new int[] { (int)this.tapPos.X, (int)this.tapPos.Y }))
                                    {
                                        MapScanner.ContextMenuItemClicked(new int[] { (int)this.tapPos.X, (int)this.tapPos.Y });
                                    }

                                    if (!MapScanner.IsShown)
                                    {
                                        // With the map closed, the tap is first offered to the
                                        // inventory. The throw, obstacle and movement handling
                                        // below runs only if InventoryClosed is true after that
                                        // call.
                                        WorldManager.UseItemFromInventory(tapPos);

                                        if (WorldManager.InventoryClosed)
                                        {
                                            // The same tap goes to the throw arrows and to
                                            // MakeAThrow. The obstacle flag is cleared next, so in
                                            // the movement test it can only be true if something
                                            // during the obstacle checks set it.
                                            Cache.Avatar.PressThrowDirectionArrow(this.tapPos);
                                            WorldManager.MakeAThrow(this.tapPos);
                                            WorldManager.ObstacleInteractionButtonPressed = false;
                                            // Interactive obstacles are asked in list order, and
                                            // the loop stops at the first one whose tool icon
                                            // handles the tap.
                                            for (int i = 0; i < Levels.LevelManager.CurrentMap.CurrentMapCell.Obstacles.Count; i++)
                                            {
                                                if (Levels.LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].Interactive)
                                                {
                                                    if (Levels.LevelManager.CurrentMap.CurrentMapCell.Obstacles[i].ToolIcon.DoSomethingIfPressed(this.tapPos, Levels.LevelManager.CurrentMap.CurrentMapCell.Obstacles[i]))
                                                    {
                                                        break;
                                                    }
                                                }
                                            }

                                            // Because && binds tighter than ||, movement is
                                            // allowed in two cases. Either the world is unpaused
                                            // and no item use, action menu, throw arrows or throw
                                            // reach is active, or the obstacle button flag is set,
                                            // whatever the other conditions are.
                                            if (!WorldManager.PauseON && !WorldManager.UsingItem &&
                                                !WorldManager.IsAvatarActionMenuOpen && !Cache.Avatar.ThrowDirectionArrowsDrawn && !WorldManager.ThrowFieldOfReachReady ||
                                                (WorldManager.ObstacleInteractionButtonPressed))
                                            {
                                                // A following avatar plans a path only when the tap
                                                // is not on the avatar and the move points and the
                                                // target and current checkpoints all exist. The
                                                // search then runs from the target checkpoint's Pos
                                                // to the tap, while a non-following avatar passes
                                                // only the tap position.
                                                if (Cache.Avatar.IsFollowing)
                                                {
                                                    if (!Cache.Avatar.IsTapOnMe(new int[] { (int)this.tapPos.X, (int)this.tapPos.Y }))
                                                    {
                                                        if (Cache.Avatar.MovePoints != null && Cache.Avatar.TargetMoveCheckpoint != null)
                                                        {
                                                            if (Cache.Avatar.CurrentMoveCheckpoint != null)
                                                            {
                                                                // StartPathFinding is raised for the duration of the
                                                                // search and lowered again whichever way it ends.
                                                                PathFinding.StartPathFinding = true;
                                                                // A successful search starts the avatar moving. A
                                                                // failed one sets IsMoving to false, which also
                                                                // stops any earlier move.
                                                                if (PathFinding.StartSearching(Cache.Avatar.TargetMoveCheckpoint.Pos, this.gesture.Position))
                                                                {
                                                                    PathFinding.StartPathFinding = false;
                                                                    Cache.Avatar.IsMoving = true;
                                                                }
                                                                else
                                                                {
                                                                    //// move pattern was unavailable
                                                                    Cache.Avatar.IsMoving = false;
                                                                    PathFinding.StartPathFinding = false;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Same search pattern as the following case, but
                                                    // StartSearching is given only the tapped position.
                                                    PathFinding.StartPathFinding = true;
                                                    if (PathFinding.StartSearching(this.gesture.Position))
                                                    {
                                                        PathFinding.StartPathFinding = false;
                                                        Cache.Avatar.IsMoving = true;
                                                    }
                                                    else
                                                    {
                                                        //// move pattern was unavailable.
                                                        Cache.Avatar.IsMoving = false;
                                                        PathFinding.StartPathFinding = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // The avatar advances one step of its pattern per frame, only while
                            // unpaused, with the map closed and outside a scan.
                            if (Cache.Avatar.IsMoving && !WorldManager.PauseON && !MapScanner.IsShown)
                            {
                                Cache.Avatar.FollowMovePattern();
                            }
                        }

                        // The scanner battery refills on every normal-play frame that reaches
                        // here, including paused frames and frames where a scan is running.
                        ScannerManager.RefillBattery();
                    }
                    else
                    {
                        // During a defusal, only the last queued tap is used. It is checked first
                        // as a wire cut and then as a cancel, both at the same position.
                        if (this.gesture.GestureType == GestureType.Tap)
                        {
                            this.tapPos = this.gesture.Position;
                            ////cutting the wire
                            BombHandler.IsPlayerCuttingTheWire(tapPos);

                            ////exit defusing mode 
                            BombHandler.IsPlayerCancelingTheDefusing(tapPos);
                        }

                        // Draw sets StartShuffle and TimeElapsedSinceWiresDrawn once all wires are
                        // shown. After ShufflePeriod ms have passed since then, the wires are
                        // covered and shuffled, and this check repeats each frame until
                        // ShuffleDone becomes true.
                        if (WorldManager.IsDefusingBomb && BombHandler.StartShuffle)
                        {
                            if (!BombHandler.ShuffleDone)
                            {
                                if (Cache.GameTime.TotalGameTime.TotalMilliseconds - BombHandler.TimeElapsedSinceWiresDrawn > WorldManager.BombInstanceBeingDefused.Shuffle.ShufflePeriod)
                                {
                                    BombHandler.CoverWires = true;
                                    BombHandler.Shuffle();
                                }
                            }
                        }

                        if (BombHandler.ShowingBombFailInformation)
                        {
                            // The fail notice's alpha grows by a fixed step each Update while it
                            // is shown; no upper limit is applied here.
                            BombHandler.BombFailedInformationAlphaRatio = BombHandler.BombFailedInformationAlphaRatio + BombHandler.BombFailedInformationAlphaIncrementor;
                        }
                    }

                    // The award runs in phases. The texts first slide toward the screen centre,
                    // then the alpha rises until the animation ends, and afterwards the branch
                    // below counts the points up.
                    if (WorldManager.AwardingAnimationOn)
                    {
                        // Each test adds half the measured string width to its step to get that
                        // string's centre. Example: on an 800 px viewport with a 200 px info
                        // string, the info slides while step + 100 < 400. Starting from 0 it moves
                        // 24 times to 312 and then stops, provided the points test still holds.
                        if (
                            (WorldManager.AcheivementStringStep + (Cache.GetFont("HUDScore").FontFace.MeasureString(WorldManager.AcheivementInfo).Length() / 2)) < Cache.GraphicsDevice.Viewport.Width / 2f &&
                            (WorldManager.PointsStringStep + (Cache.GetFont("HUDScore").FontFace.MeasureString(WorldManager.AcheivementPoints).Length() / 2)) > Cache.GraphicsDevice.Viewport.Width / 2f)
                        {
                            WorldManager.AcheivementStringStep = WorldManager.AcheivementStringStep + 13;
                            WorldManager.PointsStringStep = WorldManager.PointsStringStep - 19;
                        }
                        else
                        {
                            WorldManager.AwardPointsAlphaValue = WorldManager.AwardPointsAlphaValue + WorldManager.AlphaIncrementor;
                            // Finishing waits for SlidingInInformation to be false; while it is
                            // true, the alpha keeps rising but the animation stays on.
                            if (!WorldManager.SlidingInInformation)
                            {
                                if (WorldManager.AwardPointsAlphaValue >= 1.0f)
                                {
                                    // Points are marked as added at most once per award, and not
                                    // at all when DoNotAddPoints is set. The glow timer starts at
                                    // that same moment.
                                    if (!WorldManager.PointsAdded && !WorldManager.DoNotAddPoints)
                                    {
                                        WorldManager.PointsGlowTimer = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                        WorldManager.PointsAdded = true;
                                    }

                                    WorldManager.AwardingAnimationOn = false;
                                    // With DoNotAddPoints set, the award text is dropped at once,
                                    // so later frames go to the cleanup branch instead of counting
                                    // points.
                                    if (WorldManager.DoNotAddPoints)
                                    {
                                        WorldManager.AcheivementInfo = null;
                                        WorldManager.PointsAdded = false;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Counting only happens when an award text exists, no slide-in is active,
                        // and points were marked as added.
                        if (WorldManager.AcheivementInfo != null)
                        {
                            if (!WorldManager.SlidingInInformation)
                            {
                                if (WorldManager.PointsAdded)
                                {
                                    // The map's points grow by 20 per frame until they equal the
                                    // pre-award total plus PointsToAdd, and then all award state
                                    // is reset. Example: 100 before with 60 to add shows 120, 140
                                    // and 160, and the frame that sees 160 does the reset.
                                    if (WorldManager.PointsBeforeAwarding + WorldManager.PointsToAdd == Levels.LevelManager.CurrentMap.Points)
                                    {
                                        WorldManager.PointsToAdd = 0;
                                        WorldManager.AcheivementInfo = null;
                                        WorldManager.AcheivementPoints = null;
                                        WorldManager.AcheivementStringStep = 0;
                                        WorldManager.AwardPointsAlphaValue = 0.0f;
                                        WorldManager.PointsStringStep = 0;
                                        WorldManager.PointsGlowTimer = 0;
                                        WorldManager.PointsAdded = false;
                                        WorldManager.PointsBeforeAwarding = 0;
                                    }
                                    else
                                    {
                                        Levels.LevelManager.CurrentMap.Points = Levels.LevelManager.CurrentMap.Points + 20;
                                    }
                                }
                            }
                        }
                        else
                        {
                            ////cleanup
                            WorldManager.AcheivementInfo = null;
                            // This reset runs on every Game frame where no award is pending, not
                            // only once; it also sets R, G, B and A to -1.
                            WorldManager.AcheivementPoints = null;
                            WorldManager.AcheivementStringStep = 0;
                            WorldManager.AwardPointsAlphaValue = 0.0f;
                            WorldManager.PointsStringStep = 0;
                            WorldManager.PointsGlowTimer = 0;
                            WorldManager.PointsAdded = false;
                            WorldManager.PointsBeforeAwarding = 0;
                            WorldManager.SlidingInInformation = false;
                            WorldManager.R = -1;
                            WorldManager.G = -1;
                            WorldManager.B = -1;
                            WorldManager.A = -1;
                        }
                    }

                    // Runs on every Game frame that got past the early returns, after input and
                    // simulation.
                    Levels.LevelManager.CurrentMap.CurrentMapCell.RemoveItemToDrawFromItems();
                    ////clean gesture - reset to initial state, get ready for next gesture detection
                    this.gesture = default(GestureSample);
                    break;
                    // EndOfMap has no update logic. Draw has no case for it either, so that screen
                    // shows only the blue clear and the version and FPS line.
                    case Cache.Screen.EndOfMap:
                    break;
                    case Cache.Screen.SplashScreen1:
                    // The game config is reloaded on every splash frame, not only the first.
                    WorldManager.LoadGameConfig();
                    ////show a splash screen for 3s
                    if (!this._SplashScreenTimeStartSet)
                    {
                        this._SplashScreenTimeStart = gameTime.TotalGameTime.TotalMilliseconds;
                        this._SplashScreenTimeStartSet = true; ////so that this does not reset every frame
                    }
                    else
                    {
                        // Example: if the first splash frame is at 120 ms, that starts the clock,
                        // and the first frame at 3120 ms or later switches to the menu.
                        // _SplashScreenTimeStartSet is never cleared in this class.
                        if (gameTime.TotalGameTime.TotalMilliseconds - this._SplashScreenTimeStart >= 3000)
                        {
                            Cache.SetCurrentScreen(Cache.Screen.Menu);
                        }
                    }

                    break;
                    case Cache.Screen.LoadMap:
                    // Called on every frame while LoadMap is current; this case never changes the
                    // screen itself.
                    Screens.LoadingMap.LoadMap();
                    break;
                    case Cache.Screen.MapSelector:
                    // Cleared first, so a gesture left over from an earlier frame or screen cannot
                    // count as a new tap. The loop then keeps only the last queued gesture.
                    this.gesture = default(GestureSample);
                    while (TouchPanel.IsGestureAvailable)
                    {
                        this.tapPos = Vector2.Zero;
                        this.gesture = TouchPanel.ReadGesture();
                        this.tapPos = this.gesture.Position;
                    }

                    if (this.gesture.GestureType == GestureType.Tap)
                    {
                        this.tapPos = this.gesture.Position;
                        // When a map is picked, only the gesture is cleared here; this case does
                        // not change the screen itself.
                        if (Screens.MapSelector.IsMapChosen(this.tapPos))
                        {
                            this.gesture = default(GestureSample);
                        }
                    }

                    break;
                    case Cache.Screen.LevelSelector:
                    this.gesture = default(GestureSample);
                    while (TouchPanel.IsGestureAvailable)
                    {
                        this.tapPos = Vector2.Zero;
                        this.gesture = TouchPanel.ReadGesture();
                        this.tapPos = this.gesture.Position;
                    }

                    if (this.gesture.GestureType == GestureType.Tap)
                    {
                        this.tapPos = this.gesture.Position;
                        if (Screens.LevelSelector.IsLevelChosen(this.tapPos))
                        {
                            // A chosen level goes straight to the Game screen, and the selector's
                            // item list is set to null.
                            Cache.SetCurrentScreen(Cache.Screen.Game);
                            Screens.LevelSelector.Items = null;
                        }
                    }

                    break;
                    case Cache.Screen.Menu:
                    // Same drain pattern as the selectors: no new gesture means the default
                    // gesture, which is not a Tap.
                    this.gesture = default(GestureSample);
                    while (TouchPanel.IsGestureAvailable)
                    {
                        this.tapPos = Vector2.Zero;
                        this.gesture = TouchPanel.ReadGesture();
                        this.tapPos = this.gesture.Position;
                    }

                    if (this.gesture.GestureType == GestureType.Tap)
                    {
                        this.tapPos = this.gesture.Position;
                        // The bands are tested top to bottom, and a match returns at once, which
                        // skips base.Update for this frame.
                        if ((this.tapPos.X >= X_START_POS_OFFSET && this.tapPos.X <= X_END_POS_OFFSET) && (this.tapPos.Y >= PLAY_OPTION_AREA_Y_START_POS && this.tapPos.Y <= PLAY_OPTION_AREA_Y_END_POS))
                        {
                            Cache.SetCurrentScreen(Cache.Screen.MapSelector);
                            return;
                        }
                        else
                        if ((this.tapPos.X >= X_START_POS_OFFSET && this.tapPos.X <= X_END_POS_OFFSET) && (this.tapPos.Y >= SETTINGS_OPTION_AREA_Y_START_POS && this.tapPos.Y <= SETTINGS_OPTION_AREA_Y_END_POS))
                        {
                            // The middle band, whose constants are named for settings, opens the
                            // Store screen.
                            Cache.SetCurrentScreen(Cache.Screen.Store);
                            return;
                        }
                        else
                        if ((this.tapPos.X >= X_START_POS_OFFSET && this.tapPos.X <= X_END_POS_OFFSET) && (this.tapPos.Y >= HOME_OPTION_AREA_Y_START_POS && this.tapPos.Y <= HOME_OPTION_AREA_Y_END_POS))
                        {
                            ////x4 - 260, y360 - 420
                            this.Exit();
                            return;
                        }
                    }

                    break;
                    case Cache.Screen.Error:
                        // Both the gesture and the position are cleared, so with no new gesture
                        // nothing below matches.
                        this.gesture = default(GestureSample);
                        this.tapPos = Vector2.Zero;
                        while (TouchPanel.IsGestureAvailable)
                        {
                            this.tapPos = Vector2.Zero;
                            this.gesture = TouchPanel.ReadGesture();
                            this.tapPos = this.gesture.Position;
                        }

                        if (this.gesture.GestureType == GestureType.Tap)
                        {
                            this.tapPos = this.gesture.Position;
                            if (this.tapPos.X > (Cache.GraphicsDevice.Viewport.Width / 2) - 100 &&
                            this.tapPos.X < (Cache.GraphicsDevice.Viewport.Width / 2) + 50 &&
                            this.tapPos.Y > Cache.GraphicsDevice.Viewport.Height - 70 &&
                            this.tapPos.Y < Cache.GraphicsDevice.Viewport.Height + 60)
                            {
                                ErrorLogging.CloseExceptionPopup();
                                // Assigned directly rather than through SetCurrentScreen.
                                // PreviousScreen starts as Game, set in Initialize.
                                Cache.CurrentScreen = Cache.PreviousScreen;
                            }
                        }

                        break;
                    case Cache.Screen.GameOver:
                    this.gesture = default(GestureSample);
                    this.tapPos = Vector2.Zero;
                    while (TouchPanel.IsGestureAvailable)
                    {
                        this.tapPos = Vector2.Zero;
                        this.gesture = TouchPanel.ReadGesture();
                        this.tapPos = this.gesture.Position;
                    }

                    // Any gesture type counts here, not only taps, as long as its X is strictly
                    // inside the screen. With no gesture, tapPos stays zero and the test fails.
                    if (this.tapPos.X > 0 && this.tapPos.X < Cache.GraphicsDevice.Viewport.Width)
                    {
                        // With Avatar null, the Game screen waits for a new avatar before running again.
                        Cache.Avatar = null;
                        // The avatar is cleared before the world, and the config is reloaded
                        // before returning to the Menu.
                        WorldManager.ClearGameWorld();
                        WorldManager.LoadGameConfig();
                        Cache.SetCurrentScreen(Cache.Screen.Menu);
                    }

                    break;
                    case Cache.Screen.Pause:
                    this.gesture = default(GestureSample);
                    this.tapPos = Vector2.Zero;
                    while (TouchPanel.IsGestureAvailable)
                    {
                        this.tapPos = Vector2.Zero;
                        this.gesture = TouchPanel.ReadGesture();
                        this.tapPos = this.gesture.Position;
                    }

                    if (this.gesture.GestureType == GestureType.Tap)
                    {
                        // Coordinates are truncated to whole pixels before a pause option is
                        // matched.
                        Screens.Pause.CheckWhichPauseOptionHasBeenChosen(new int[] { (int)this.tapPos.X, (int)this.tapPos.Y });
                            //// clean up the gesture and your own tap that you want to remap
                        this.gesture = default(GestureSample);
                        this.tapPos = Vector2.Zero;
                    }

                    break;
                    case Cache.Screen.Store:
                    this.gesture = default(GestureSample);
                    while (TouchPanel.IsGestureAvailable)
                    {
                        this.tapPos = Vector2.Zero;
                        this.gesture = TouchPanel.ReadGesture();
                        this.tapPos = this.gesture.Position;
                    }

                    // PressButton runs on every Store frame. This case does not reset tapPos
                    // before the loop, so on a frame with no gesture the previous position is
                    // passed again.
                    Screens.Store.PressButton(new int[] { (int)this.tapPos.X, (int)this.tapPos.Y });
                    break;
                    default:
                    break;
                }

                // Skipped by the early returns above and by any exception.
                base.Update(gameTime);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                ////resetting the tap position - otherwise an infinite loop of exceptions might occur
                this.tapPos = Vector2.Zero;
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Tracks whether Begin succeeded, so the catch only ends a batch that is actually
            // open.
            bool batchBegun = false;

            try
            {
                // One Begin/End pair wraps every screen. With no arguments, SpriteBatch uses
                // deferred sorting, so sprites are drawn in call order and later calls appear on
                // top.
                this.spriteBatch.Begin();
                batchBegun = true;
                // Blue is the fallback background, and most screens clear again with their own
                // colour. Clearing after Begin still works because deferred sprites reach the
                // device only at End.
                this.GraphicsDevice.Clear(Color.Blue);
                // Frames are counted here in Draw, so the FPS figure Update derives counts drawn
                // frames.
                this._TotalFrames++;

                switch (Cache.CurrentScreen)
                {
                    case Cache.Screen.Game:
                    this.GraphicsDevice.Clear(Color.SkyBlue);
                    // The level is drawn first, and everything else in this case is layered on top
                    // in call order.
                    WorldManager.DrawLevel();
                    // When not defusing, either the scanner map and its context menu or the full
                    // scene with avatar and HUD is drawn, never both.
                    if (!WorldManager.IsDefusingBomb)
                    {
                        if (MapScanner.IsShown)
                        {
                            MapScanner.DrawMapNodes();
                            MapScanner.DrawContextMenu();
                        }
                        else
                        {
                            // An uncovered letter is drawn only when it belongs to the current map
                            // cell and has a position.
                            if (Levels.LevelManager.CurrentMap.LettersFound > 0)
                            {
                                for (int i = 0; i < Levels.LevelManager.CurrentMap.ChosenSecretWord.Letters.Count; i++)
                                {
                                    if (Levels.LevelManager.CurrentMap.ChosenSecretWord.Letters[i].Uncovered &&
                                        Levels.LevelManager.CurrentMap.CurrentMapCell.ID == Levels.LevelManager.CurrentMap.ChosenSecretWord.Letters[i].MapCellID)
                                    {
                                        if (Levels.LevelManager.CurrentMap.ChosenSecretWord.Letters[i].Pos != null)
                                        {
                                            Levels.LevelManager.CurrentMap.ChosenSecretWord.Letters[i].DrawUncovered();
                                        }
                                    }
                                }
                            }

                            ////draw move pattern before avatar
                            Cache.Avatar.DrawMovePattern();
                            // The destination marker is drawn only when DrawingMovePatternEnd is
                            // set, after the pattern and before the avatar.
                            if (Cache.Avatar.DrawingMovePatternEnd)
                            {
                                ////avatar destination you want him to get to
                                Cache.Avatar.DrawAvatarDestination();
                            }

                            // Bombs are drawn every scene frame, above the move pattern and below
                            // the scanner layers.
                            for (int i = 0; i < Levels.LevelManager.CurrentMap.CurrentMapCell.Bombs.Count; i++)
                            {
                                Levels.LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Draw();
                            }

                            // Scanner layers sit above bombs and below NPCs, markers and the
                            // avatar.
                            World.ScannerManager.DrawChoosingNodesMode();

                            World.ScannerManager.DrawLetterUncovered();

                            World.ScannerManager.DrawBombUncovered();

                            World.ScannerManager.DrawScanButton();

                            World.ScannerManager.DrawScanning();

                            World.ScannerManager.DrawBatteryBar();
                            if (Levels.LevelManager.CurrentMap.CurrentMapCell.NPCs != null && Levels.LevelManager.CurrentMap.CurrentMapCell.NPCs.Count > 0)
                            {
                                foreach (var npc in Levels.LevelManager.CurrentMap.CurrentMapCell.NPCs)
                                {
                                    npc.Draw();
                                }
                            }

                            // While diving, the breathing bars are recalculated and drawn every
                            // frame. Otherwise each frame writes the breath values back: empty
                            // rectangles, -1 elapsed time, the flag cleared and width 10.
                            if (Cache.Avatar.Position == PublicEnums.AvatarPosition.Dive)
                            {
                                ////avatar is underwater
                                World.WorldManager.SetBreathingBars();
                                Cache.Draw(Cache.GetTexture("progressBar1").Text2D, World.WorldManager.BreathProgressBar1, Color.White);
                                Cache.Draw(Cache.GetTexture("progressBar2").Text2D, World.WorldManager.BreathProgressBar2, Color.White);
                            }
                            else
                            {
                                World.WorldManager.BreathProgressBar1 = new Rectangle(0, 0, 0, 0);
                                World.WorldManager.BreathProgressBar2 = new Rectangle(0, 0, 0, 0);
                                World.WorldManager.CurrentTimeElapsed = -1;
                                World.WorldManager.BreathTimeElapsedSet = false;
                                World.WorldManager.BreathProgressBarWidth = 10;
                            }

                            // Markers are drawn before the avatar, so the avatar covers them.
                            Levels.LevelManager.CurrentMap.CurrentMapCell.DrawMarkersToDraw();

                            // The hurt sprite and the normal sprite are never both drawn in the
                            // same frame.
                            if (Cache.Avatar.IsBeingHurt)
                            {
                                Cache.Avatar.DrawHurtingCharacter();
                            }
                            else
                            {
                                Cache.Avatar.DrawCharacter();
                            }

                            // The inventory, throw reach and HUD are drawn last in the scene, so
                            // they sit over the avatar.
                            WorldManager.DrawInventory();
                            WorldManager.DrawThrowFieldOfReach();
                            WorldManager.DrawHUD();
                        }
                    }

                    // The defusal view is drawn over the level in place of the scene branch above.
                    if (WorldManager.IsDefusingBomb)
                    {
                        ////wires
                        if (!BombHandler.ShowingBombFailInformation)
                        {
                            // Until WiresShown is set, only the first wire with DefusingWire set
                            // is drawn and the loop stops there, so no other wire appears yet.
                            BombHandler.PrepareDefusingWires();
                            for (int i = 0; i < WorldManager.BombInstanceBeingDefused.Wires.Count; i++)
                            {
                                if (!WorldManager.WiresShown)
                                {
                                    if (WorldManager.BombInstanceBeingDefused.Wires[i].DefusingWire)
                                    {
                                        BombHandler.DrawWires(WorldManager.BombInstanceBeingDefused.Wires[i]);
                                        // The grace timer starts on the first frame that wire is
                                        // drawn; -1 marks it as not started.
                                        if (WorldManager.ElapsedDefusingWireGracePeriod == -1)
                                        {
                                            ////set it only once
                                            WorldManager.ElapsedDefusingWireGracePeriod = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                        }

                                        // Once DefusingWireGracePeriod ms have passed, WiresShown
                                        // turns on, and from the next frame every wire is drawn.
                                        if (Cache.GameTime.TotalGameTime.TotalMilliseconds - WorldManager.ElapsedDefusingWireGracePeriod > WorldManager.BombInstanceBeingDefused.DefusingWireGracePeriod)
                                        {
                                            WorldManager.WiresShown = true;
                                        }

                                        break;
                                    }
                                }
                                else
                                {
                                    // With WiresShown set, every wire is drawn. When the last
                                    // index is reached and shuffling has not started, StartShuffle
                                    // and its start time are set for Update's shuffle check.
                                    BombHandler.DrawWires(WorldManager.BombInstanceBeingDefused.Wires[i]);
                                    WorldManager.WiresShown = true;
                                    if (!BombHandler.StartShuffle)
                                    {
                                        if (i == WorldManager.BombInstanceBeingDefused.Wires.Count - 1)
                                        {
                                            BombHandler.StartShuffle = true;
                                            BombHandler.TimeElapsedSinceWiresDrawn = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                        }
                                    }
                                }
                            }
                        }

                        // The heat, fail and pass overlays use separate flags, so more than one
                        // can be drawn in a frame, in this order.
                        if (BombHandler.DrawBombHeat)
                        {
                            BombHandler.DrawBombDefusingHeat();
                        }

                        if (BombHandler.BombFail)
                        {
                            BombHandler.DrawBombFailed();
                        }

                        if (BombHandler.BombPass)
                        {
                            BombHandler.DrawBombPass();
                        }
                    }

                    // Award drawing is placed after both the scene and the defusal view, so it
                    // appears above them.
                    if (WorldManager.AwardingAnimationOn)
                    {
                        if (!WorldManager.SlidingInInformation)
                        {
                            WorldManager.DrawAwardingPoints();
                        }
                        else
                        {
                            WorldManager.DrawSlidingInInfo();
                        }
                    }

                    // Drawn last, so the message box covers everything else on the Game screen.
                    MessageBox.Draw();

                    break;
                    case Cache.Screen.SplashScreen1:
                    Screens.SplashScreen1.Draw();
                    break;
                    case Cache.Screen.MapSelector:
                    Screens.MapSelector.Draw();
                    break;

                    case Cache.Screen.LevelSelector:
                    Screens.LevelSelector.Draw();
                    break;

                    case Cache.Screen.Menu:
                    // The menu clears to white before drawing over the default blue.
                    this.GraphicsDevice.Clear(Color.White);
                    Screens.MainMenu.DrawMainMenu();

                    // The notice appears only after something sets EverythingLoaded, which
                    // Initialize clears.
                    if (WorldManager.EverythingLoaded)
                    {
                        Cache.GetFont("default").DrawString("CONTENT LOADED", new Vector2(0, 40), 0f, Color.Red);
                    }

                    break;
                    case Cache.Screen.Error:
                        this.GraphicsDevice.Clear(Color.Purple);
                        ErrorLogging.ShowError();
                        break;
                    case Cache.Screen.GameOver:
                    this.GraphicsDevice.Clear(Color.Black);
                    // The game-over texture is stretched to fill the whole viewport.
                    Cache.Draw(Cache.GetTexture("gameOver").Text2D, new Rectangle(0, 0, this.GraphicsDevice.Viewport.Width, this.GraphicsDevice.Viewport.Height), Color.White);
                    break;
                    case Cache.Screen.Pause:
                    this.GraphicsDevice.Clear(Color.Black);
                    Screens.Pause.Draw();
                    // Shows the current tapPos as X/Y in red at (0, 15). After a handled tap,
                    // Update has reset it to 0/0.
                    Cache.GetFont("default").DrawString(this.tapPos.X + "/" + this.tapPos.Y, new Vector2(0, 15), 0f, Color.Red);
                    break;
                    case Cache.Screen.LoadMap:
                    this.GraphicsDevice.Clear(Color.Black);
                    Screens.LoadingMap.Draw();
                    break;
                    case Cache.Screen.Store:
                    this.GraphicsDevice.Clear(Color.Black);
                    Screens.Store.Draw();
                    Cache.GetFont("default").DrawString(this.tapPos.X + "/" + this.tapPos.Y, new Vector2(0, 15), 0f, Color.Red);
                    break;
                }

                // Drawn after the switch, so it appears on every screen, 15 px above the bottom
                // edge. The version string is rebuilt through reflection on each frame.
                Cache.GetFont("small").DrawString(this.GetVersionNumber() + " FPS:" + this._Fps.ToString(), new Vector2(0, this.GraphicsDevice.Viewport.Height - 15), 0f, Color.Red);

                // Cleared before End, so that if End itself throws, the catch does not call End a
                // second time.
                batchBegun = false;
                this.spriteBatch.End();
                // base.Draw runs only when the batch has ended normally.
                base.Draw(gameTime);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);

                // A throw between Begin and End leaves the batch open, and every later Begin
                // would throw; it is ended so the next frame draws again.
                if (batchBegun)
                {
                    this.spriteBatch.End();
                }
            }
        }
    }
}
