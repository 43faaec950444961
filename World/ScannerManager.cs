/*
 * Runs the game's tile scanner, in which the player picks walkable tiles next to the avatar, each
 * coloured by how near the closest hidden letter or trackable bomb is, and each reserving a fixed
 * energy cost. A tap on the scan button keeps only the picked tiles and tags at most one as a bomb
 * and at most one as a letter. Repeated calls to Scan then uncover the tiles one at a time in two
 * timed phases. A find hands off to DrawBombUncovered or DrawLetterUncovered, which end the scan
 * and play a reveal that awards energy and points; reaching the last tile with no find ends the
 * scan from DrawScanning. All state sits in static fields shared by the input handlers, Scan and
 * the Draw methods, and energy, battery and marker changes are saved through
 * StorageManager.SaveWorldInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Util;
using Util.Helpers;
using Microsoft.Xna.Framework;
using Util.Classes;
using World.Classes;
using PublicEnums = Util.Helpers.PublicEnums;
using Path = World.PathFinding;
using Levels;

namespace World
{
    /// <summary>
    /// The scanner is in one of three stages. When idle, ScannerNodes is null and both flags are
    /// false. When choosing, ChoosingNodes is true and GetNodesAroundAvatar has filled the list.
    /// When scanning, IsScanning is true and the list has been cut to the selected tiles.
    /// ExitChooseNodesMode briefly sets IsScanning while leaving choose mode, so that
    /// EndScanningProcess accepts the call.
    /// </summary>
    public static class ScannerManager
    {
        /// <summary>
        /// Scanner difficulty settings, compared with WorldConfig.ScannerDifficulty; each level admits one more neighbour.
        /// </summary>
        public enum ScannerDifficultyLevels
        {
            Easy = 1,
            VeryEasy = 2,
            Medium = 3,
            Hard = 4,
            VeryHard = 5,
            Impossible = 6,
            Expert = 7,
            Nightmare = 8
        }

        /// <summary>
        /// True while the player is picking tiles. ChooseNodesToBeScanned sets it, and
        /// StartScanning or ExitChooseNodesMode clears it.
        /// </summary>
        public static bool ChoosingNodes;
        /// <summary>
        /// Walkable tiles next to the avatar, null outside choosing and scanning. After
        /// StartScanning it holds only the selected tiles, with ScannerID values 0 to n-1 in list
        /// order.
        /// </summary>
        public static List<ScannerNode> ScannerNodes;
        public static bool IsScanning;
        /// <summary>
        /// Real energy. AddEnergy keeps it at or below 100, and TakeAwayEnergy keeps it at or above
        /// 0.
        /// </summary>
        public static int Energy;
        /// <summary>
        /// Energy that would remain after paying for every selected tile. Selection lowers it,
        /// deselection raises it, and it is reset to Energy whenever energy changes or a scan ends.
        /// </summary>
        public static int EnergyEstimate;
        /// <summary>
        /// Auto scanner battery, held between 0 and 100 by the methods that change it.
        /// BatteryLevelRefillTime is the game time in milliseconds of the last refill.
        /// </summary>
        public static int BatteryLevel;
        public static double BatteryLevelRefillTime;
        /// <summary>
        /// Game time in milliseconds when the wait for the current tile began. Both phase deadlines
        /// in Scan count from this value.
        /// </summary>
        public static double ScannerElapsedTime;
        /// <summary>
        /// ScannerID of the tile being uncovered. It is set to 0 when a scan starts and to -1 when
        /// it ends.
        /// </summary>
        public static int CurrentScannedNodeID;
        /// <summary>
        /// Set by UncoverPhase1 and cleared by UncoverPhase2. Scan uses it to choose between the
        /// phase-1 and phase-2 waits.
        /// </summary>
        public static bool Phase1DoneForCurrentID;
        public static bool Phase2DoneForCurrentID;
        /// <summary>
        /// Raised by UncoverPhase2 when the last tile holds nothing. DrawScanning consumes it and
        /// ends the scan.
        /// </summary>
        public static bool EndScanning;
        /// <summary>
        /// Raised by UncoverPhase2 on a bomb tile and consumed by the next call to
        /// DrawBombUncovered.
        /// </summary>
        public static bool CurrentNodeHasBomb;
        /// <summary>
        /// Bomb reveal state. The frame runs from 0 to 6, and the time is the game time in
        /// milliseconds of the last frame step, or -1 once finished.
        /// </summary>
        public static bool UncoverBombAnimationInProgress;
        public static int UncoverBombAnimationFrame;
        public static double UncoverBombAnimationTime;
        /// <summary>
        /// The bomb being revealed. EndScanningProcess keeps it while the reveal animation runs,
        /// and the animation's last step releases it.
        /// </summary>
        public static BombToDraw BombToDrawInstance;

        /// <summary>
        /// Gates drawing of the scan button during choose mode. SelectNodeToScan and
        /// IsAnyNodeSelected keep it in step with the selections.
        /// </summary>
        public static bool AtLeastOneNodeIsSelected;
        /// <summary>
        /// The button rectangle is computed once by PrepareScanButton. EndScanningProcess resets
        /// the flag and sets the rectangle to -1 values.
        /// </summary>
        public static bool ScanButtonPrepared;
        public static Rectangle ScanButtonRectangle;

        /// <summary>
        /// Red pointer flash state. Direction 0 draws RedPointerLeft and any other value draws
        /// RedPointerRight; the two times are game times in milliseconds.
        /// </summary>
        public static bool RedPointerPointingScanButtonShown;
        public static Rectangle RedPointerRectangle;
        public static int RedPointerDirection;
        public static double RedPointerTimeOn;
        public static double RedPointerTimeOff;

        /// <summary>
        /// Letter counterparts of the bomb reveal fields, used the same way by UncoverPhase2 and
        /// DrawLetterUncovered.
        /// </summary>
        public static bool CurrentNodeHasLetter;
        public static bool UncoverLetterAnimationInProgress;
        public static int UncoverLetterAnimationFrame;
        public static double UncoverLetterAnimationTime;
        public static Letter LetterInstance;
        
        /// <summary>
        /// Raised when choose mode is asked for while the avatar is moving and the auto scanner is
        /// off. ExitChooseNodesMode clears it.
        /// </summary>
        public static bool ChoosingNodesModePending;

        /// <summary>
        /// Warmth textures looked up on the first DrawChoosingNodesMode call and reused from then
        /// on.
        /// </summary>
        private static bool _NodesTexturesSet;
        private static Microsoft.Xna.Framework.Graphics.Texture2D _VeryHotTexture;
        private static Microsoft.Xna.Framework.Graphics.Texture2D _HotTexture;
        private static Microsoft.Xna.Framework.Graphics.Texture2D _WarmTexture;
        private static Microsoft.Xna.Framework.Graphics.Texture2D _ColdTexture;
        private static Microsoft.Xna.Framework.Graphics.Texture2D _VeryColdTexture;

        /// <summary>
        /// Changes how choose mode reacts to a moving avatar, and enables the battery bar.
        /// </summary>
        public static bool AutoScannerON;

        /// <summary>
        /// Scans nodes one by one, after a configured delay uncovers two stages of each node
        /// 
        /// </summary>
        public static void Scan()
        {
            // Both deadlines count from ScannerElapsedTime, which UncoverPhase1 leaves untouched,
            // so phase 2 comes TimeOffsetToPhase2 after phase 1 rather than a full delay later.
            // Example: with BombScannerTimeElapsing 1000, TimeOffsetToPhase2 500 and a wait
            // starting at 20000 ms, phase 1 comes at 21000 ms and phase 2 at 21500 ms. Scan does
            // not test IsScanning; with ScannerNodes null, the uncover methods only log a null
            // reference.
            try
            {
                // Phase1DoneForCurrentID is the only switch between the two waits. UncoverPhase2
                // clears it again, so every tile passes phase 1 before phase 2.
                if (Phase1DoneForCurrentID)
                {
                    if (Cache.GameTime.TotalGameTime.TotalMilliseconds - ScannerElapsedTime >=
                        WorldManager.WorldConfig.BombScannerTimeElapsing + WorldManager.WorldConfig.TimeOffsetToPhase2)
                    {
                        UncoverPhase2();
                    }
                }
                else
                {
                    if (Cache.GameTime.TotalGameTime.TotalMilliseconds - ScannerElapsedTime >=
                        WorldManager.WorldConfig.BombScannerTimeElapsing)
                    {
                        UncoverPhase1();
                    }   
                }

            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// When Tapped it checks if scanner button was pressed and starts scanner process
        /// </summary>
        /// <param name="tapPos">x, y coordinates of the place where user tapped</param>
        /// <returns>If it succesuly started scanning process</returns>
        public static bool StartScanning(Vector2 tapPos)
        {
            try
            {
                // Taps are refused during bomb defusing and when no tiles were offered, whether
                // the list is null or empty.
                if (WorldManager.IsDefusingBomb)
                {
                    return false;
                }

                if (ScannerNodes == null || ScannerNodes.Count == 0)
                {
                    return false;
                }

                // The hit test is strict on every edge, so a tap exactly on the border misses.
                // After EndScanningProcess the rectangle is (-1,-1,-1,-1), which would need X
                // above -1 and below -2 at once. No tap passes until PrepareScanButton places the
                // button again.
                if (tapPos.X > ScanButtonRectangle.X && tapPos.X < ScanButtonRectangle.X + ScanButtonRectangle.Width &&
                    tapPos.Y > ScanButtonRectangle.Y && tapPos.Y < ScanButtonRectangle.Y + ScanButtonRectangle.Height)
                {
                    //Find node or a selected node that has a bomb
                    //Find a node or a selected node that has a letter
                    if (LevelManager.CurrentMap.CurrentMapCell.HasAnyTrackableBombs)
                    {
                        // FindBomb cuts the list to the selected tiles and numbers them from 0.
                        // FindLetter then repeats that on the already filtered list, which leaves
                        // the numbers unchanged.
                        FindBomb();
                    }
                     // FindLetter runs after FindBomb and may tag the same tile, in which case
                     // that tile's NodeType ends as Letter. When the cell has no trackable bombs,
                     // this call alone does the filtering and numbering.
                     FindLetter();

                    // Only selected tiles are kept; with none, no scan starts.
                    if (ScannerNodes.Count == 0)
                    {
                        return false;
                    }

                    // Setting ScannerElapsedTime to now makes Scan wait the full
                    // BombScannerTimeElapsing before tile 0 reaches phase 1.
                    ChoosingNodes = false;
                    IsScanning = true;
                    ScannerElapsedTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                    CurrentScannedNodeID = 0;
                    Phase1DoneForCurrentID = false;
                    Phase2DoneForCurrentID = false;
                    EndScanning = false;
                    CurrentNodeHasBomb = false;
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
                return false;
            }
        }

        /// <summary>
        /// Resets all nodes that were uncovered at that moment and dennitializes the list.
        /// If user canceled selection then it doesnt save selected nodes to a list of preoceccsd nodes
        /// </summary>
        public static void EndScanningProcess()
        {
            try
            {
                // Does nothing unless the scanner is in the scanning stage, so a call while still
                // choosing is ignored; this is why ExitChooseNodesMode flips both flags first.
                // Saving must come before ScannerNodes is dropped, because SaveProcessedNodes
                // reads that list.
                if (IsScanning && !ChoosingNodes)
                {
                    if (ScannerNodes != null)
                    {
                        SaveProcessedNodes();
                    }

                    ScannerNodes = null;
                    // Returns the cost reserved by selections to the estimate. Real Energy was
                    // charged only for tiles that reached phase 2.
                    EnergyEstimate = Energy;
                    ScannerElapsedTime = 0;
                    // -1 matches no ScannerID, because FindBomb and FindLetter number tiles from
                    // 0.
                    CurrentScannedNodeID = -1;
                    Phase1DoneForCurrentID = false;
                    Phase2DoneForCurrentID = false;
                    EndScanning = false;
                    CurrentNodeHasBomb = false;
                    AtLeastOneNodeIsSelected = false;
                    // Clearing the flag makes the next cycle recompute the button's corner, since
                    // the avatar may by then be in another quadrant.
                    ScanButtonPrepared = false;
                    ScanButtonRectangle = new Rectangle(-1, -1, -1, -1);
                    // DrawBombUncovered raises UncoverBombAnimationInProgress before calling this
                    // method, so the bomb it reveals survives for the remaining frames. With no
                    // animation running, the reference is dropped.
                    if (!UncoverBombAnimationInProgress)
                    {
                        BombToDrawInstance = null;
                    }

                    IsScanning = false;

                    StorageManager.SaveWorldInfo();
                }
            }
            catch(Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Prepare for scanning
        /// </summary>
        public static void ChooseNodesToBeScanned()
        {
            try
            {
                // When the avatar is moving and the auto scanner is off, only the pending flag is
                // raised and no tiles are built. Otherwise GetNodesAroundAvatar appends to
                // ScannerNodes when a list already exists.
                if (Cache.Avatar.IsMoving && AutoScannerON == false)
                {
                    ChoosingNodesModePending = true;
                    return;
                }
                ChoosingNodes = true;
                GetNodesAroundAvatar(WorldManager.Nodes);
                return;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Checks if node with same X and Y already exists on the list of processed nodes of the current map cell
        /// </summary>
        /// <param name="scannerNode">Node to be checked</param>
        /// <returns>whether it exists</returns>
        public static bool DoesNodeExistOnProcessedList(ScannerNode scannerNode)
        {
            try
            {
                
                // A tile counts as processed when a stored entry has the same rectangle X and Y
                // and carries the current map cell's ID, so equal coordinates on another cell do
                // not match. A null store means nothing is processed. The search is linear over
                // all stored entries.
                if (Cache.ProcessedNodes != null)
                {
                    foreach (var node in Cache.ProcessedNodes)
                    {
                        if (node.Rectangle.X == scannerNode.Rectangle.X && node.Rectangle.Y == scannerNode.Rectangle.Y && node.MapCellID == LevelManager.CurrentMap.CurrentMapCell.ID)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
                return false;
            }
        }

        /// <summary>
        /// Saves all scanner nodes to a list of already scanned nodes on the current level
        /// </summary>
        public static void SaveProcessedNodes()
        {
            try
            {
                if (ScannerNodes != null)
                {
                    foreach (var node in ScannerNodes)
                    {
                        // Stores only tiles that are both selected and uncovered to phase 2, so
                        // leaving choose mode, or a scan cut short, saves only what was actually
                        // uncovered. A tile already stored for this cell is skipped. The cell ID
                        // is stamped just before adding because DoesNodeExistOnProcessedList
                        // compares it, and the ScannerNode object itself goes into
                        // Cache.ProcessedNodes.
                        if (node.Selected && node.DrawPhase2)
                        {
                            if (!DoesNodeExistOnProcessedList(node))
                            {
                                if (Cache.ProcessedNodes == null)
                                {
                                    Cache.ProcessedNodes = new List<ScannerNode>();
                                }
                                node.MapCellID = LevelManager.CurrentMap.CurrentMapCell.ID;

                                Cache.ProcessedNodes.Add(node);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Select or deselect or leave choose nodes mode
        /// </summary>
        /// <param name="tapPos">Position on the screen where user tapped</param>
        /// <returns>Whether selection was successful, not enough node points or not</returns>
        public static bool SelectNodeToScan(Vector2 tapPos)
        {
            bool NodeUnderUser = false;

            try
            {
                // Taps are handled while choosing if the avatar is still or the auto scanner is
                // off. Otherwise, or outside choose mode, any tap leaves choose mode and returns
                // false.
                if (ChoosingNodes && (!Cache.Avatar.IsMoving || AutoScannerON == false))
                {
                    foreach (var node in ScannerNodes)
                    {
                        // This hit test includes the edges, unlike the scan button's strict test.
                        // A point on a border shared by two tiles goes to the tile listed first. A
                        // processed tile takes the tap with no change and returns true.
                        if(tapPos.X >= node.Rectangle.X && tapPos.X <= node.Rectangle.X + node.Rectangle.Width &&
                            tapPos.Y >= node.Rectangle.Y && tapPos.Y <= node.Rectangle.Y + node.Rectangle.Height)
                        {
                            if (node.Processed)
                            {
                                return true;
                            }
                            NodeUnderUser = true;

                            // Selecting reserves energy only in EnergyEstimate; real Energy is
                            // charged per tile in UncoverPhase2. Example with UncoverEnergyCost 5
                            // and EnergyEstimate 10: two selections bring the estimate to 0. A
                            // third fresh tile then shows the not-enough-energy message yet still
                            // returns true, and deselecting one tile gives back 5.
                            if (node.Selected)
                            {
                                EnergyEstimate += WorldManager.WorldConfig.UncoverEnergyCost;
                                node.Selected = false;
                                // The flag is recomputed because the tile just deselected may have
                                // been the last selected one.
                                IsAnyNodeSelected();
                                return true;
                            }
                            else
                            {
                                if (EnergyEstimate >= WorldManager.WorldConfig.UncoverEnergyCost)
                                {
                                    EnergyEstimate -= WorldManager.WorldConfig.UncoverEnergyCost;
                                    node.Selected = true;
                                    AtLeastOneNodeIsSelected = true;
                                    return true;
                                }
                                else
                                {
                                    Util.MessageBox.ShowMessage("Not enough energy to proceed");
                                    return true;
                                }
                            }
                        }
                    }

                    // Reached only when no tile contains the tap point, since every hit returns
                    // earlier. A tap on empty ground therefore cancels the whole selection through
                    // ExitChooseNodesMode.
                    if (!NodeUnderUser)
                    {
                        ExitChooseNodesMode();
                        return false;
                    }
                }
                else
                {
                    ExitChooseNodesMode();
                    return false;
                }

                return false;
            }
            catch(Exception e)
            {
                ErrorLogging.LogError(e);
                return false;
            }
        }

        /// <summary>
        /// Determines if there are any nodes selected
        /// </summary>
        public static void IsAnyNodeSelected()
        {
            try
            {
                // The flag is cleared first and set again at the first selected tile, so with no
                // selection or an empty list it ends false. A null list is logged and also leaves
                // it false.
                AtLeastOneNodeIsSelected = false;
                foreach (var node in ScannerNodes)
                {
                    if (node.Selected)
                    {
                        AtLeastOneNodeIsSelected = true;
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Makes sure that energy bar next to avatar is drawn on the screen all the time
        /// </summary>
        /// <param name="energyBarRect">Place where energy bar would be if its on the right from the avatar</param>
        /// <returns>if it fits on the screen</returns>
        public static bool IsEnergyBarOnTheScreen(Rectangle energyBarRect)
        {
            try
            {
                // Only the right screen edge is checked; a bar sticking out left or below still
                // counts as fitting. Example: viewport width 800 and a bar at X 785 with width 60
                // end at 845, so false. On an exception the bar is treated as fitting.
                if (energyBarRect.X + energyBarRect.Width > Cache.GraphicsDevice.Viewport.Width)
                {
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
                return true;
            }
        }

        /// <summary>
        /// Prepares pink scan button with a red point, making sure that there is no way it will dissapear behind the wall. 
        /// </summary>
        public static void PrepareScanButton()
        {
            Rectangle avatarRect;
            Rectangle upLeft;
            Rectangle upRight;
            Rectangle downRight;
            Rectangle downLeft;
            try
            {
                // Runs once per cycle, because ScanButtonPrepared blocks recomputation until
                // EndScanningProcess clears it. The viewport is split into four equal quadrants,
                // and the avatar's top-left corner picks one. The button, three avatar widths by
                // two avatar heights, goes to the diagonally opposite corner, with a pointer two
                // avatar widths by one avatar width beside it.
                if (!ScanButtonPrepared)
                {
                    avatarRect = new Rectangle((int)Cache.Avatar.CurrentPosition.X, (int)Cache.Avatar.CurrentPosition.Y,
                        Cache.Avatar.Width, Cache.Avatar.Height);

                    upLeft = new Rectangle(0, 0, Cache.GraphicsDevice.Viewport.Width / 2,
                        Cache.GraphicsDevice.Viewport.Height / 2);

                    upRight = new Rectangle(Cache.GraphicsDevice.Viewport.Width / 2, 0,
                        Cache.GraphicsDevice.Viewport.Width / 2, Cache.GraphicsDevice.Viewport.Height / 2);

                    downRight = new Rectangle(Cache.GraphicsDevice.Viewport.Width / 2, Cache.GraphicsDevice.Viewport.Height / 2,
                        Cache.GraphicsDevice.Viewport.Width / 2, Cache.GraphicsDevice.Viewport.Height / 2);

                    downLeft = new Rectangle(0, Cache.GraphicsDevice.Viewport.Height / 2,
                        Cache.GraphicsDevice.Viewport.Width / 2, Cache.GraphicsDevice.Viewport.Height / 2);


                    // Quadrant edges are inclusive and tested in this order, so a corner on the
                    // centre lines takes the first match. Example: a viewport of 800x480 with a
                    // 40x40 avatar at (100,100) gives a button at (680,400,120,80). The pointer
                    // goes at (600,440,80,40), to the button's left, drawn with RedPointerRight.
                    if (avatarRect.X >= upLeft.Left && avatarRect.X <= upLeft.Right && avatarRect.Y >= upLeft.Top && avatarRect.Y <= upLeft.Bottom)
                    {
                        ScanButtonRectangle = new Rectangle(Cache.GraphicsDevice.Viewport.Width - Cache.Avatar.Width * 3,
                            Cache.GraphicsDevice.Viewport.Height - Cache.Avatar.Height * 2, Cache.Avatar.Width * 3, Cache.Avatar.Height * 2);

                        ScanButtonPrepared = true;
                        RedPointerRectangle = new Rectangle(ScanButtonRectangle.Left - Cache.Avatar.Width * 2, ScanButtonRectangle.Y + ScanButtonRectangle.Height / 2,
                            Cache.Avatar.Width * 2, Cache.Avatar.Width);
                        RedPointerDirection = 1;
                    }
                    else if (avatarRect.X >= upRight.Left && avatarRect.X <= upRight.Right && avatarRect.Y >= upRight.Top && avatarRect.Y <= upRight.Bottom)
                    {
                        // An avatar in the upper right puts the button in the bottom-left corner.
                        // The pointer starts two avatar widths in from the left edge and is drawn
                        // with RedPointerLeft.
                        ScanButtonRectangle = new Rectangle(downLeft.X, Cache.GraphicsDevice.Viewport.Height - Cache.Avatar.Height * 2,
                            Cache.Avatar.Width * 3, Cache.Avatar.Height * 2);
                        ScanButtonPrepared = true;
                        RedPointerRectangle = new Rectangle(downLeft.X + Cache.Avatar.Width * 2, ScanButtonRectangle.Y + ScanButtonRectangle.Height / 2,
                            Cache.Avatar.Width * 2, Cache.Avatar.Width);
                        RedPointerDirection = 0;
                    }
                    else if (avatarRect.X >= downRight.Left && avatarRect.X <= downRight.Right && avatarRect.Y >= downRight.Top && avatarRect.Y <= downRight.Bottom)
                    {
                        // An avatar in the lower right puts the button at (0,0), the top-left
                        // corner.
                        ScanButtonRectangle = new Rectangle(upLeft.X, upRight.Y, Cache.Avatar.Width * 3,
                            Cache.Avatar.Height * 2);
                        ScanButtonPrepared = true;
                        RedPointerRectangle = new Rectangle(upLeft.X + Cache.Avatar.Width * 2, ScanButtonRectangle.Y + ScanButtonRectangle.Height / 2,
                            Cache.Avatar.Width * 2, Cache.Avatar.Width);
                        RedPointerDirection = 0;
                    }
                    else if (avatarRect.X >= downLeft.Left && avatarRect.X <= downLeft.Right && avatarRect.Y >= downLeft.Top && avatarRect.Y <= downLeft.Bottom)
                    {
                        // An avatar in the lower left puts the button in the top-right corner,
                        // with a right-facing pointer to its left.
                        ScanButtonRectangle = new Rectangle(Cache.GraphicsDevice.Viewport.Width - Cache.Avatar.Width * 3,
                            upRight.Y, Cache.Avatar.Width * 3, Cache.Avatar.Height * 2);
                        ScanButtonPrepared = true;
                        RedPointerRectangle = new Rectangle(ScanButtonRectangle.Left - Cache.Avatar.Width * 2, ScanButtonRectangle.Y + ScanButtonRectangle.Height / 2,
                            Cache.Avatar.Width * 2, Cache.Avatar.Width);
                        RedPointerDirection = 1;
                    }
                    else
                    {
                        // An avatar corner outside the viewport, for example at a negative
                        // coordinate, matches no quadrant. The button stays unprepared, so
                        // DrawScanButton calls this method again on the next frame, and the
                        // pointer timers restart from zero.
                        RedPointerTimeOff = 0;
                        RedPointerTimeOn = 0;
                        RedPointerPointingScanButtonShown = false;
                    }

                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
            return;
        }

        /// <summary>
        /// Exits choosing node mode and deinitializes subsequent objects
        /// </summary>
        public static void ExitChooseNodesMode()
        {
            try
            {
                // IsScanning is set true and ChoosingNodes false only to pass the guard in
                // EndScanningProcess, which then clears IsScanning and drops the list. Called from
                // choose mode, no tile has reached phase 2, so nothing is saved. Called during a
                // scan, it ends the scan and keeps the tiles already uncovered.
                IsScanning = true;
                ChoosingNodes = false;
                EnergyEstimate = Energy;
                ChoosingNodesModePending = false;
                EndScanningProcess();
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }
        #region Get Nodes

        /// <summary>
        /// Adds nodes around avatar to the list and initializes it, if the list is not null simply appends the list
        /// </summary>
        /// <param name="nodes">Nodes to append from constant list of the nodes</param>
        public static void GetNodesAroundAvatar(List<Node> nodes)
        {
            int[] avatarNode = null;
            ScannerNode tempNode = null;
            float[] secretWordLetterH = null;
            float[] bombH = null;

            try
            {
                // Takes each walkable node that Path.AreNodesAdjacent reports as adjacent to the
                // avatar, comparing the node's ID and Row with the two values from
                // Path.GetAvatarNode(true). Tiles already processed for this cell are not added;
                // each new tile gets a warmth from its distance to the nearer target. A null
                // avatar node leaves the list untouched.
                if (nodes != null)
                {

                    // bombH and secretWordLetterH hold target positions (X, Y), not distances, and
                    // {-1,-1} means no such target remains. bombH stays null when the cell has no
                    // trackable bombs, which is why every read of it sits inside the
                    // HasAnyTrackableBombs branch.
                    avatarNode = Path.GetAvatarNode(true);
                    if (LevelManager.CurrentMap.CurrentMapCell.HasAnyTrackableBombs)
                    {
                        bombH = GetClosestBomb();
                    }
                    secretWordLetterH = GetClosestLetterNode();
                    
                    if (avatarNode != null)
                    {
                        if (ScannerNodes == null)
                        {
                            ScannerNodes = new List<ScannerNode>();
                        }

                        for (int i = 0; i < WorldManager.Nodes.Count; i++)
                        {
                            if (Path.AreNodesAdjacent(new int[] { avatarNode[0], avatarNode[1] }, new int[] { WorldManager.Nodes[i].ID, WorldManager.Nodes[i].Row }) && WorldManager.Nodes[i].IsWalkable)
                            {
                                tempNode = new ScannerNode();

                                tempNode.NodeID = WorldManager.Nodes[i].ID;
                                tempNode.RowID = WorldManager.Nodes[i].Row;
                                tempNode.Rectangle = WorldManager.Nodes[i].Rectangle;
                                tempNode.HasLetter = WorldManager.Nodes[i].HasLetter;
                                // The processed check compares rectangle X and Y, so the rectangle
                                // must be copied first. A tile found processed is marked and then
                                // skipped, since only the else branch adds to ScannerNodes.
                                if (DoesNodeExistOnProcessedList(tempNode))
                                {
                                    tempNode.Processed = true;
                                }
                                else
                                {
                                    tempNode.Processed = false;
                                    if (LevelManager.CurrentMap.CurrentMapCell.HasAnyTrackableBombs)
                                    {
                                        // The tile takes its warmth from whichever target is
                                        // nearer: the closest unfound letter or the closest
                                        // trackable bomb. On a tie, the bomb is used. A target
                                        // that no longer remains ({-1,-1}) is not compared.
                                        if ((bombH[0] == -1 && bombH[1] == -1) || ((secretWordLetterH[0] != -1 || secretWordLetterH[1] != -1) && Path.CalculateH(new float[] { tempNode.Rectangle.X, tempNode.Rectangle.Y }, secretWordLetterH) < Path.CalculateH(new float[] { tempNode.Rectangle.X, tempNode.Rectangle.Y }, bombH)))
                                        {
                                            // This branch is reached with no letter target only
                                            // when bombH was also {-1,-1}, because any remaining
                                            // letter would have been compared. With neither
                                            // target, the tile is VeryCold.
                                            if (secretWordLetterH[0] == -1 && secretWordLetterH[1] == -1)
                                            {
                                                tempNode.Warmth = PublicEnums.NodeWarmth.VeryCold;
                                            }
                                            else
                                            {
                                                tempNode.Warmth = DetermineNodeWarmth(Path.CalculateH(new float[] { tempNode.Rectangle.X, tempNode.Rectangle.Y }, secretWordLetterH));
                                            }
                                        }
                                        else
                                        {
                                            // In this branch the bomb is the target: it is no
                                            // farther than the closest letter, or no letter
                                            // remains on the cell.
                                            if (bombH[0] == -1 && bombH[1] == -1)
                                            {
                                                tempNode.Warmth = PublicEnums.NodeWarmth.VeryCold;
                                            }
                                            else
                                            {
                                                tempNode.Warmth = DetermineNodeWarmth(Path.CalculateH(new float[] { tempNode.Rectangle.X, tempNode.Rectangle.Y }, bombH));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without trackable bombs only letters count, and with no
                                        // letter left on the cell every tile is VeryCold.
                                        if (secretWordLetterH[0] == -1 && secretWordLetterH[1] == -1)
                                        {
                                            tempNode.Warmth = PublicEnums.NodeWarmth.VeryCold;
                                        }
                                        else
                                        {
                                            tempNode.Warmth = DetermineNodeWarmth(Path.CalculateH(new float[] { tempNode.Rectangle.X, tempNode.Rectangle.Y }, secretWordLetterH));
                                        }
                                    }

                                    ScannerNodes.Add(tempNode);
                                }


                            }
                        }

                        avatarNode = null;
                    }       
                }

            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Determines temperature of the node based on estmate of distance from H
        /// </summary>
        /// <param name="H">distance to a secret word node or the bomb</param>
        /// <returns>Warmth of the node</returns>
        public static PublicEnums.NodeWarmth DetermineNodeWarmth(float H)
        {
            PublicEnums.NodeWarmth nodeWarmth;
            try
            {
                // Bands are tested from hottest down, each bound inclusive. With thresholds rising
                // from NodeVeryHotValue to NodeColdValue, H lands in the first band it does not
                // exceed. Example with thresholds 1, 2, 3 and 4: H 2 is Hot, H 3.5 is Cold and H
                // 4.5 is VeryCold. NaN fails every comparison and returns None.
                if (H <= WorldManager.WorldConfig.NodeVeryHotValue)
                {
                    nodeWarmth = PublicEnums.NodeWarmth.VeryHot;
                }
                else if (H <= WorldManager.WorldConfig.NodeHotValue)
                {
                    nodeWarmth = PublicEnums.NodeWarmth.Hot;   
                }
                else if (H <= WorldManager.WorldConfig.NodeWarmValue)
                {
                    nodeWarmth = PublicEnums.NodeWarmth.Warm;
                }
                else if (H <= WorldManager.WorldConfig.NodeColdValue)
                {
                    nodeWarmth = PublicEnums.NodeWarmth.Cold;
                }
                else if (H > WorldManager.WorldConfig.NodeColdValue)
                {
                    nodeWarmth = PublicEnums.NodeWarmth.VeryCold;
                }
                else
                {
                    return PublicEnums.NodeWarmth.None;
                }

            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
                return PublicEnums.NodeWarmth.None;
            }
            return nodeWarmth; 
        }

        /// <summary>
        /// Calculates H for not defused bombs on the map
        /// </summary>
        /// <returns>Closest node to a bomb</returns>
        public static float[] GetClosestBomb()
        {
            float H;
            List<float[]> Hs = null;
            int tempHIndex = -1;

            try
            {
                // Collects each bomb on the current cell that is not found and is trackable, as a
                // row of [H, X, Y]. H comes from the one-argument Path.CalculateH of the bomb's
                // position. The method returns the X and Y of the row with the smallest H, or
                // {-1,-1} when there is no bombs list or no bomb qualifies.
                if (LevelManager.CurrentMap.CurrentMapCell.Bombs != null)
                {
                    for (int i = 0; i < LevelManager.CurrentMap.CurrentMapCell.Bombs.Count; i++)
                    {
                        if (!LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Found && LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Trackable)
                        {
                            H = Path.CalculateH(new float[] { LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Position.X, LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Position.Y });

                            if (Hs == null)
                            {
                                Hs = new List<float[]>();
                            }

                            Hs.Add(new float[] {H, LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Position.X, LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Position.Y});
                        }
                    }

                    if (Hs != null)
                    {
                        // Picks the first row that no other row undercuts. IsThereLowerH compares
                        // strictly, so among equal minima the earliest row wins. Example: H values
                        // 7, 3 and 3 skip row 0 and stop at row 1. Each test rescans the whole
                        // list, so the work grows with the square of the row count.
                        for (int i = 0; i < Hs.Count; i++)
                        {
                            if (!IsThereLowerH(Hs[i][0], Hs))
                            {
                                tempHIndex = i;
                                break;
                            }
                        }
                    }

                }
                if (tempHIndex > -1)
                {
                    return new float[] { Hs[tempHIndex][1], Hs[tempHIndex][2] };
                }
                else
                {
                    return new float[] { -1, -1 };
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
                return new float[2];
            }
        }

        /// <summary>
        /// Calculates H for not recovered letters on the map
        /// </summary>
        /// <returns>Closest node to a secret word letter</returns>
        public static float[] GetClosestLetterNode()
        {
            float H = -1;
            List<float[]> Hs = null;
            int tempHIndex = -1;

            try
            {
                // Same search as GetClosestBomb, run over the secret word's letters. It keeps only
                // letters placed on the current map cell that have a position and are not yet
                // uncovered.
                if (LevelManager.CurrentMap.ChosenSecretWord.Letters != null)
                {
                    for (int i = 0; i < LevelManager.CurrentMap.ChosenSecretWord.Letters.Count; i++)
                    {
                        if (LevelManager.CurrentMap.ChosenSecretWord.Letters[i].MapCellID == LevelManager.CurrentMap.CurrentMapCell.ID && LevelManager.CurrentMap.ChosenSecretWord.Letters[i].Pos != null && !LevelManager.CurrentMap.ChosenSecretWord.Letters[i].Uncovered)
                        {
                            H = Path.CalculateH(new float[] { LevelManager.CurrentMap.ChosenSecretWord.Letters[i].Pos[0], LevelManager.CurrentMap.ChosenSecretWord.Letters[i].Pos[1] });

                            if (Hs == null)
                            {
                                Hs = new List<float[]>();
                            }

                            Hs.Add(new float[] { H, LevelManager.CurrentMap.ChosenSecretWord.Letters[i].Pos[0], LevelManager.CurrentMap.ChosenSecretWord.Letters[i].Pos[1] });
                        }
                    }

                    if (Hs != null)
                    {
                        for (int i = 0; i < Hs.Count; i++)
                        {
                            if (!IsThereLowerH(Hs[i][0], Hs))
                            {
                                tempHIndex = i;
                                break;
                            }
                        }
                    }

                }
                if (tempHIndex > -1)
                {
                    return new float[] { Hs[tempHIndex][1], Hs[tempHIndex][2] };
                }
                else
                {
                    return new float[] { -1, -1 };
                }
                
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
                return new float[2];
            }
        }

        /// <summary>
        /// Checks if there is a H number lower than specified number on the list
        /// </summary>
        /// <param name="number">Number for check</param>
        /// <param name="numbers">list to be checked</param>
        /// <returns>If there is such a number</returns>
        public static bool IsThereLowerH(float number, List<float[]> numbers)
        {
            try
            {
                // Compares only column 0 of each row, and strictly, so a list holding the number
                // itself but nothing smaller returns false. An empty list returns false, and a
                // null list is logged and returns false.
                for (int i = 0; i < numbers.Count; i++)
                {
                    if (numbers[i][0] < number)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
                return false;
            }
        }
        #endregion

        #region Find

        /// <summary>
        /// Finds the first node in all selected nodes that has a bomb
        /// </summary>
        public static void FindBomb()
        {
            List<ScannerNode> nodes = new List<ScannerNode>();
            try
            {
                // Replaces ScannerNodes with a new list of only the selected tiles, numbered 0 to
                // n-1 in their old order. Scan walks those numbers, so the ScannerID fixes the
                // uncover order. The ScannerNode objects themselves are reused.
                for (int i = 0; i < ScannerNodes.Count; i++)
                {
                    if (ScannerNodes[i].Selected)
                    {
                        nodes.Add(ScannerNodes[i]);
                    }
                }

                ScannerNodes = null;

                ScannerNodes = new List<ScannerNode>();

                for (int i = 0; i < nodes.Count; i++)
                {
                    nodes[i].ScannerID = i;
                    ScannerNodes.Add(nodes[i]);
                }
                nodes = null;

                // Tags at most one tile: the first tile whose rectangle corner equals a trackable
                // bomb's position gets NodeType Bomb and a reference to that bomb, and the search
                // stops there.
                foreach (var scanner in ScannerNodes)
                {
                    foreach (var bomb in LevelManager.CurrentMap.CurrentMapCell.Bombs)
                    {
                        if (scanner.Rectangle.X == bomb.Position.X && scanner.Rectangle.Y == bomb.Position.Y && bomb.Trackable)
                        {
                            scanner.NodeType = PublicEnums.NodeType.Bomb;
                            scanner.BombToDrawInstance = bomb;
                            return;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
            return;
        }

        /// <summary>
        /// Finds the first node in all selected nodes that has a letter for the secret word
        /// </summary>
        public static void FindLetter()
        {
            List<ScannerNode> nodes = new List<ScannerNode>();
            try
            {
                // Repeats FindBomb's filtering and numbering, which changes nothing when FindBomb
                // already ran.
                for (int i = 0; i < ScannerNodes.Count; i++)
                {
                    if (ScannerNodes[i].Selected)
                    {
                        nodes.Add(ScannerNodes[i]);
                    }
                }

                ScannerNodes = null;

                ScannerNodes = new List<ScannerNode>();

                for (int i = 0; i < nodes.Count; i++)
                {
                    nodes[i].ScannerID = i;
                    ScannerNodes.Add(nodes[i]);
                }
                nodes = null;

                // Tags at most one tile: the first whose rectangle corner equals the position of a
                // letter on the current cell that is not yet uncovered.
                foreach (var scanner in ScannerNodes)
                {
                    foreach (var letter in LevelManager.CurrentMap.ChosenSecretWord.Letters)
                    {
                        if (letter.MapCellID == LevelManager.CurrentMap.CurrentMapCell.ID)
                        {
                            if (letter.Pos != null && !letter.Uncovered)
                            {
                                if (scanner.Rectangle.X == letter.Pos[0] && scanner.Rectangle.Y == letter.Pos[1])
                                {
                                    scanner.NodeType = PublicEnums.NodeType.Letter;
                                    scanner.LetterInstance = letter;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
            return;
        }
        #endregion

        #region Uncover

        /// <summary>
        /// Uncovers the first phase of the currently scanned node.
        /// </summary>
        public static void UncoverPhase1()
        {
            try
            {
                // Shows phase 1 on the tile whose ScannerID equals CurrentScannedNodeID and raises
                // Phase1DoneForCurrentID, so Scan switches to the phase-2 wait. If no tile has
                // that ID, nothing changes and Scan keeps calling this method.
                foreach (var node in ScannerNodes)
                {
                    if (node.ScannerID == CurrentScannedNodeID)
                    {
                        node.DrawPhase1 = true;
                        Phase1DoneForCurrentID = true;
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Second phase of the uncover proecess for the currently scanned node, it also takes away energy
        /// </summary>
        public static void UncoverPhase2()
        {
            try
            {
                // Replaces the tile's phase-1 look with phase 2, clears the phase flag and charges
                // UncoverEnergyCost from real Energy. A bomb or letter tile moves its reference
                // into the static BombToDrawInstance or LetterInstance and raises the matching
                // flag. The scan then stays on this tile until DrawBombUncovered or
                // DrawLetterUncovered ends it.
                foreach (var node in ScannerNodes)
                {
                    if (node.ScannerID == CurrentScannedNodeID)
                    {
                        node.DrawPhase2 = true;
                        node.DrawPhase1 = false;
                        Phase1DoneForCurrentID = false;
                        TakeAwayEnergy();
                        if (node.NodeType == PublicEnums.NodeType.Bomb)
                        {
                            CurrentNodeHasBomb = true;
                            BombToDrawInstance = node.BombToDrawInstance;
                            node.BombToDrawInstance = null;
                        }
                        else if (node.NodeType == PublicEnums.NodeType.Letter)
                        {
                            CurrentNodeHasLetter = true;
                            LetterInstance = node.LetterInstance;
                            node.LetterInstance = null;
                        }
                        else
                        {
                            // A plain tile moves on to the next ID and restarts the wait from now,
                            // so every tile gets its own full delay. The last tile, ID Count - 1
                            // (for example 2 of three), raises EndScanning instead.
                            if (node.ScannerID == ScannerNodes.Count - 1)
                            {
                                EndScanning = true;
                            }
                            else
                            {
                                CurrentScannedNodeID++;
                                ScannerElapsedTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                            }
                        }

                        return;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }
        #endregion

        /// <summary>
        /// Adds Energy
        /// </summary>
        /// <param name="value">How much</param>
        public static void AddEnergy(int value)
        {
            try
            {
                // Only the upper bound is applied, so 70 plus 50 gives 100. EnergyEstimate is then
                // resynced, which discards any reservation from tiles still selected.
                if (Energy + value > 100)
                {
                    Energy = 100;
                }
                else
                {
                    Energy += value;
                }

                EnergyEstimate = Energy;
                StorageManager.SaveWorldInfo();
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Adds Battery
        /// </summary>
        /// <param name="value">How much</param>
        public static void AddBattery(int value)
        {
            try
            {
                // Adds, caps at 100, and resets Cache.Avatar.CheckpointsReached to 0 before
                // saving.
                BatteryLevel += value;
                if (BatteryLevel > 100)
                {
                    BatteryLevel = 100;
                }
                Cache.Avatar.CheckpointsReached = 0;
                StorageManager.SaveWorldInfo();
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Refills battery
        /// </summary>
        public static void RefillBattery()
        {
            try
            {
                // Refills only while the avatar is still and the battery is below 100.
                // BatteryLevelRefillTime changes only on a refill, so after a long walk the first
                // refill comes on the first call after stopping. Example: with
                // AutoScannerBatteryRefillTime 2000 and RefillValue 5, a still avatar gains 5 just
                // past every 2000 ms, and 98 becomes 100.
                if (!Cache.Avatar.IsMoving)
                {
                    if (BatteryLevel < 100)
                    {
                        if (Cache.GameTime.TotalGameTime.TotalMilliseconds - BatteryLevelRefillTime > WorldManager.WorldConfig.AutoScannerBatteryRefillTime)
                        {
                            BatteryLevel += WorldManager.WorldConfig.RefillValue;
                            if (BatteryLevel > 100)
                            {
                                BatteryLevel = 100;
                            }
                            BatteryLevelRefillTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                            StorageManager.SaveWorldInfo();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Adds Marker
        /// </summary>
        /// <param name="marker">Marker type</param>
        /// <param name="value">How much</param>
        public static void AddMarker(PublicEnums.MarkerType marker, int value)
        {
            try
            {
                // Only Green, Orange and Red change a count; any other MarkerType changes nothing
                // but still triggers the save. Counts have no bound here.
                switch (marker)
                {
                    case PublicEnums.MarkerType.Green:
                        WorldManager.GreenMarkerCount += value;
                        break;
                    case PublicEnums.MarkerType.Orange:
                        WorldManager.OrangeMarkerCount += value;
                        break;
                    case PublicEnums.MarkerType.Red:
                        WorldManager.RedMarkerCount += value;
                        break;
                }

                StorageManager.SaveWorldInfo();
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Takes away marker
        /// </summary>
        /// <param name="marker">Marker type</param>
        /// <param name="value">How much</param>
        public static void TakeAwayMarker(PublicEnums.MarkerType marker, int value)
        {
            try
            {
                // Mirror of AddMarker: the matching count is lowered by value as given, with no
                // clamping, and the world info is saved in every case.
                switch (marker)
                {
                    case PublicEnums.MarkerType.Green:
                        WorldManager.GreenMarkerCount -= value;
                        break;
                    case PublicEnums.MarkerType.Orange:
                        WorldManager.OrangeMarkerCount -= value;
                        break;
                    case PublicEnums.MarkerType.Red:
                        WorldManager.RedMarkerCount -= value;
                        break;
                }
                StorageManager.SaveWorldInfo();
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }
        /// <summary>
        /// Takes away energy
        /// </summary>
        public static void TakeAwayEnergy()
        {
            try
            {
                // Called once per uncovered tile from UncoverPhase2. Energy is floored at 0 (cost
                // 5 at Energy 3 gives 0), and EnergyEstimate follows it.
                Energy -= WorldManager.WorldConfig.UncoverEnergyCost;

                if (Energy < 0)
                {
                    Energy = 0;
                }

                EnergyEstimate = Energy;
                StorageManager.SaveWorldInfo();
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Takes away Battery
        /// </summary>
        /// <param name="ct">Usage counter compared with the battery usage step</param>
        public static bool TakeAwayAutoScannerBattery(int ct)
        {
            try
            {
                // Deducts TakeAwayValue only once ct reaches BatteryUsageStep and floors the
                // battery at 0. A true result tells the caller a deduction happened; ct itself is
                // not changed here.
                if (ct >= WorldManager.WorldConfig.BatteryUsageStep)
                {
                    BatteryLevel -= WorldManager.WorldConfig.TakeAwayValue;
                    if (BatteryLevel < 0)
                    {
                        BatteryLevel = 0;
                    }
                    StorageManager.SaveWorldInfo();
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
                return false;
            }
        }

        #region Draw
        /// <summary>
        /// Draws available nodes with a warmth colors, when it is in the Choose Nodes mode
        /// </summary>
        public static void DrawChoosingNodesMode()
        {
            try
            {
                // The estimate bar shows only while the avatar is still. The five warmth textures
                // are looked up once and then reused through _NodesTexturesSet, while the disabled
                // and selected textures are looked up on every draw.
                if (ChoosingNodes && ScannerNodes != null)
                {
                    if (!Cache.Avatar.IsMoving)
                    {
                        DrawEnergyBarEstimate();
                    }
                    if (!_NodesTexturesSet)
                    {
                        _VeryHotTexture = Cache.GetTexture("ScannerNodeVeryHot").Text2D;
                        _HotTexture = Cache.GetTexture("ScannerNodeHot").Text2D;
                        _WarmTexture = Cache.GetTexture("ScannerNodeWarm").Text2D;
                        _ColdTexture = Cache.GetTexture("ScannerNodeCold").Text2D;
                        _VeryColdTexture = Cache.GetTexture("ScannerNodeVeryCold").Text2D;
                        _NodesTexturesSet = true;
                    }

                    foreach (var node in ScannerNodes)
                    {
                        // Priority is processed, then selected, then warmth. A tile whose warmth
                        // is None draws nothing.
                        if (node.Processed)
                        {
                            Cache.Draw(Cache.GetTexture("DisabledNode").Text2D, node.Rectangle, Color.White);
                        }
                        else
                        {
                            if (node.Selected)
                            {
                                Cache.Draw(Cache.GetTexture("SelectedScannerNode").Text2D, node.Rectangle, Color.White);
                            }
                            else
                            {
                                switch (node.Warmth)
                                {
                                    case PublicEnums.NodeWarmth.VeryCold:
                                        Cache.Draw(_VeryColdTexture, node.Rectangle, Color.White);
                                        break;
                                    case PublicEnums.NodeWarmth.Cold:
                                        Cache.Draw(_ColdTexture, node.Rectangle, Color.White);
                                        break;
                                    case PublicEnums.NodeWarmth.Warm:
                                        Cache.Draw(_WarmTexture, node.Rectangle, Color.White);
                                        break;
                                    case PublicEnums.NodeWarmth.Hot:
                                        Cache.Draw(_HotTexture, node.Rectangle, Color.White);
                                        break;
                                    case PublicEnums.NodeWarmth.VeryHot:
                                        Cache.Draw(_VeryHotTexture, node.Rectangle, Color.White);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Draws first or second stage for every node that was already processed during the scanning process
        /// </summary>
        public static void DrawScanning()
        {
            try
            {
                // Only selected tiles are drawn, and after StartScanning every listed tile is
                // selected. A reached tile shows phase 1 or phase 2 (UncoverPhase2 clears phase 1,
                // so they never draw together), and a tile still waiting shows the selected
                // texture. The bar shows real Energy, so each charge appears as its tile is
                // uncovered.
                if (IsScanning)
                {
                    foreach (var node in ScannerNodes)
                    {
                        if (node.Selected)
                        {
                            if (node.DrawPhase1)
                            {
                                Cache.Draw(Cache.GetTexture("ScannerNodePhase1").Text2D, node.Rectangle, Color.White);
                            }
                            if (node.DrawPhase2)
                            {
                                Cache.Draw(Cache.GetTexture("ScannerNodePhase2").Text2D, node.Rectangle, Color.White);
                            }
                            if (!node.DrawPhase1 && !node.DrawPhase2)
                            {
                                Cache.Draw(Cache.GetTexture("SelectedScannerNode").Text2D, node.Rectangle, Color.White);
                            }
                        }
                    }
                    DrawEnergyBar();

                    // EndScanning is raised only on a plain last tile, so this message appears
                    // only when no scanned tile held a bomb or letter.
                    if (EndScanning)
                    {
                        EndScanningProcess();
                        Util.MessageBox.ShowMessage("Scanning failed. Nothing has been found");
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Draws pink scan button with a red pointer if at least one node is selected and if its in choose nodes mode or scanning mode
        /// </summary>
        public static void DrawScanButton()
        {
            try
            {
                // The button shows during a scan, or while choosing once a tile is selected. Its
                // placement is computed lazily: the first frame that needs it calls
                // PrepareScanButton and draws nothing, and later frames draw it.
                if (IsScanning || (ChoosingNodes && AtLeastOneNodeIsSelected))
                {
                    if (ScanButtonPrepared)
                    {
                        Cache.Draw(Cache.GetTexture("ScanButton").Text2D, ScanButtonRectangle, Color.White);
                        // The pointer flashes only before the scan starts, shown for
                        // RedPointerFlashTimeON ms and hidden for RedPointerFlashTimeOFF ms.
                        // Example with ON 500 and OFF 300: after hiding at 10000 ms it reappears
                        // on the first frame past 10300 and hides again past 10800.
                        if (!IsScanning)
                        {
                            if (RedPointerPointingScanButtonShown)
                            {
                                if (RedPointerDirection == 0)
                                {
                                    Cache.Draw( Cache.GetTexture("RedPointerLeft").Text2D, RedPointerRectangle, Color.White);
                                }
                                else
                                {
                                    Cache.Draw( Cache.GetTexture("RedPointerRight").Text2D, RedPointerRectangle, Color.White);
                                }
                                if (Cache.GameTime.TotalGameTime.TotalMilliseconds - RedPointerTimeOn > WorldManager.WorldConfig.RedPointerFlashTimeON)
                                {
                                    RedPointerTimeOn = 0;
                                    RedPointerPointingScanButtonShown = false;
                                    RedPointerTimeOff = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                }
                            }
                            else
                            {
                                if (Cache.GameTime.TotalGameTime.TotalMilliseconds - RedPointerTimeOff > WorldManager.WorldConfig.RedPointerFlashTimeOFF)
                                {
                                    RedPointerPointingScanButtonShown = true;
                                    RedPointerTimeOn = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                }
                            }
                        }
                    }
                    else
                    {
                        PrepareScanButton();
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Animation that uncovers whole bomb on the screen (bomb was found by the scanner). Also resets Bomb Info about the bomb found.
        /// Gives user new energy and awards points. Animation goes frame by frame at a speed defined in Configs 
        /// </summary>
        public static void DrawBombUncovered()
        {
            try
            {
                // On the first call after UncoverPhase2 tags a bomb, this unhides the bomb, starts
                // the animation and ends the scan. The animation flag must be raised before
                // EndScanningProcess, which would otherwise drop the BombToDrawInstance that later
                // frames and the final step read.
                if (CurrentNodeHasBomb)
                {
                    foreach (var node in ScannerNodes)
                    {
                        if (node.ScannerID == CurrentScannedNodeID && node.NodeType == PublicEnums.NodeType.Bomb)
                        {
                            BombToDrawInstance.IsHidden = false;
                            UncoverBombAnimationInProgress = true;
                            CurrentNodeHasBomb = false;
                            UncoverBombAnimationTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                            UncoverBombAnimationFrame = 0;
                            EndScanningProcess();
                            return;
                        }
                    }
                }
                else
                {
                    if (UncoverBombAnimationInProgress)
                    {
                        // Each frame image is drawn only on the call where its interval has
                        // passed, and then the timer restarts. Frames 0 to 5 therefore flash one
                        // at a time, BombUncoverAnimationTime ms apart, and step 6 finishes after
                        // one more interval.
                        if (Cache.GameTime.TotalGameTime.TotalMilliseconds - UncoverBombAnimationTime >= WorldManager.WorldConfig.BombUncoverAnimationTime)
                        {
                            switch (UncoverBombAnimationFrame)
                            {
                                case 0:
                                    // Frame 0 also grants 100 energy, which AddEnergy caps at 100
                                    // and copies into EnergyEstimate.
                                    Cache.Draw( Cache.GetTexture("UncoverBombAnimationFrame1").Text2D, new Rectangle((int)BombToDrawInstance.Position.X, (int)BombToDrawInstance.Position.Y, WorldManager.WorldConfig.NodeWidth, WorldManager.WorldConfig.NodeHeight), Color.White);
                                    UncoverBombAnimationFrame++;
                                    UncoverBombAnimationTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    WorldManager.AwardMessage("Energy Gained", 100, "+", string.Empty, new int[] { 33, 70, 255, 255 }, 0.001f);
                                    AddEnergy(100);
                                    break;
                                case 1:
                                    // The frames grow around the bomb tile. With NodeWidth and
                                    // NodeHeight 40 and the bomb at (200,200), frame 1 is
                                    // (180,200,80,40), frame 2 is (160,200,120,40), frame 3 is
                                    // (140,180,160,80), frame 4 is (120,160,200,120), and frame 5
                                    // returns to (200,200,40,40).
                                    Cache.Draw( Cache.GetTexture("UncoverBombAnimationFrame2").Text2D, new Rectangle((int)BombToDrawInstance.Position.X - WorldManager.WorldConfig.NodeWidth / 2, (int)BombToDrawInstance.Position.Y, WorldManager.WorldConfig.NodeWidth + WorldManager.WorldConfig.NodeWidth, WorldManager.WorldConfig.NodeHeight), Color.White);
                                    UncoverBombAnimationFrame++;
                                    UncoverBombAnimationTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    break;
                                case 2:
                                    Cache.Draw( Cache.GetTexture("UncoverBombAnimationFrame3").Text2D, new Rectangle((int)BombToDrawInstance.Position.X - WorldManager.WorldConfig.NodeWidth, (int)BombToDrawInstance.Position.Y, WorldManager.WorldConfig.NodeWidth * 3, WorldManager.WorldConfig.NodeHeight), Color.White);
                                    UncoverBombAnimationFrame++;
                                    UncoverBombAnimationTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    break;
                                case 3:
                                    Cache.Draw( Cache.GetTexture("UncoverBombAnimationFrame4").Text2D, new Rectangle((int)BombToDrawInstance.Position.X - (WorldManager.WorldConfig.NodeWidth + WorldManager.WorldConfig.NodeWidth / 2), (int)BombToDrawInstance.Position.Y - WorldManager.WorldConfig.NodeHeight / 2, WorldManager.WorldConfig.NodeWidth * 4, WorldManager.WorldConfig.NodeHeight * 2), Color.White);
                                    UncoverBombAnimationFrame++;
                                    UncoverBombAnimationTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    break;
                                case 4:
                                    Cache.Draw( Cache.GetTexture("UncoverBombAnimationFrame5").Text2D, new Rectangle((int)BombToDrawInstance.Position.X - WorldManager.WorldConfig.NodeWidth * 2, (int)BombToDrawInstance.Position.Y - WorldManager.WorldConfig.NodeHeight, WorldManager.WorldConfig.NodeWidth * 5, WorldManager.WorldConfig.NodeHeight * 3), Color.White);
                                    UncoverBombAnimationFrame++;
                                    UncoverBombAnimationTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    break;
                                case 5:
                                    Cache.Draw( Cache.GetTexture("UncoverBombAnimationFrame6").Text2D, new Rectangle((int)BombToDrawInstance.Position.X, (int)BombToDrawInstance.Position.Y, WorldManager.WorldConfig.NodeWidth, WorldManager.WorldConfig.NodeHeight), Color.White); 
                                    UncoverBombAnimationFrame++;
                                    UncoverBombAnimationTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    break;
                                case 6:
                                    // Final step: clears the animation state with -1 markers,
                                    // marks the bomb and the map as found, saves bomb state and
                                    // awards 1000 points. Only now is BombToDrawInstance released.
                                    UncoverBombAnimationTime = -1;
                                    UncoverBombAnimationFrame = -1;
                                    UncoverBombAnimationInProgress = false;
                                    BombToDrawInstance.Found = true;
                                    BombToDrawInstance = null;

                                    LevelManager.CurrentMap.BombFound = true;
                                    StorageManager.SaveBombStateForTheMap();
                                    WorldManager.AwardPoints(PublicEnums.AcheivementType.BombFound, 1000, 0.001f);
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Same as bomb uncover but with letters
        /// </summary>
        public static void DrawLetterUncovered()
        {
            try
            {
                // Follows the same two-stage flow as DrawBombUncovered, timed by
                // LetterUncoverAnimationTime and reusing the bomb frame textures. LetterInstance
                // is drawn again at each frame step, and each frame is placed at the letter's
                // integer Pos.
                if (CurrentNodeHasLetter)
                {
                    foreach (var node in ScannerNodes)
                    {
                        if (node.ScannerID == CurrentScannedNodeID && node.NodeType == PublicEnums.NodeType.Letter)
                        {
                            LetterInstance.Draw();
                            UncoverLetterAnimationInProgress = true;
                            CurrentNodeHasLetter = false;
                            UncoverLetterAnimationTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                            UncoverLetterAnimationFrame = 0;
                            EndScanningProcess();
                            return;
                        }
                    }
                }
                else
                {
                    if (UncoverLetterAnimationInProgress)
                    {
                        if (Cache.GameTime.TotalGameTime.TotalMilliseconds - UncoverLetterAnimationTime >= WorldManager.WorldConfig.LetterUncoverAnimationTime)
                        {
                            switch (UncoverLetterAnimationFrame)
                            {
                                case 0:
                                    Cache.Draw( Cache.GetTexture("UncoverBombAnimationFrame1").Text2D, new Rectangle(LetterInstance.Pos[0], LetterInstance.Pos[1], WorldManager.WorldConfig.NodeWidth, WorldManager.WorldConfig.NodeHeight), Color.White);
                                    UncoverLetterAnimationFrame++;
                                    UncoverLetterAnimationTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    LetterInstance.Draw();
                                    WorldManager.AwardMessage("Energy Gained", 100, "+", string.Empty, new int[] { 33, 70, 255, 255 }, 0.001f);
                                    AddEnergy(100);
                                    break;
                                case 1:
                                    Cache.Draw( Cache.GetTexture("UncoverBombAnimationFrame2").Text2D, new Rectangle(LetterInstance.Pos[0] - WorldManager.WorldConfig.NodeWidth / 2, LetterInstance.Pos[1], WorldManager.WorldConfig.NodeWidth + WorldManager.WorldConfig.NodeWidth, WorldManager.WorldConfig.NodeHeight), Color.White);
                                    UncoverLetterAnimationFrame++;
                                    UncoverLetterAnimationTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    LetterInstance.Draw();
                                    break;
                                case 2:
                                    Cache.Draw( Cache.GetTexture("UncoverBombAnimationFrame3").Text2D, new Rectangle(LetterInstance.Pos[0] - WorldManager.WorldConfig.NodeWidth, LetterInstance.Pos[1], WorldManager.WorldConfig.NodeWidth * 3, WorldManager.WorldConfig.NodeHeight), Color.White);
                                    UncoverLetterAnimationFrame++;
                                    UncoverLetterAnimationTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    LetterInstance.Draw();
                                    break;
                                case 3:
                                    Cache.Draw( Cache.GetTexture("UncoverBombAnimationFrame4").Text2D, new Rectangle(LetterInstance.Pos[0] - (WorldManager.WorldConfig.NodeWidth + WorldManager.WorldConfig.NodeWidth / 2), LetterInstance.Pos[1] - WorldManager.WorldConfig.NodeHeight / 2, WorldManager.WorldConfig.NodeWidth * 4, WorldManager.WorldConfig.NodeHeight * 2), Color.White);
                                    UncoverLetterAnimationFrame++;
                                    UncoverLetterAnimationTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    LetterInstance.Draw();
                                    break;
                                case 4:
                                    Cache.Draw( Cache.GetTexture("UncoverBombAnimationFrame5").Text2D, new Rectangle(LetterInstance.Pos[0] - WorldManager.WorldConfig.NodeWidth * 2, LetterInstance.Pos[1] - WorldManager.WorldConfig.NodeHeight, WorldManager.WorldConfig.NodeWidth * 5, WorldManager.WorldConfig.NodeHeight * 3), Color.White);
                                    UncoverLetterAnimationFrame++;
                                    UncoverLetterAnimationTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    LetterInstance.Draw();
                                    break;
                                case 5:
                                    Cache.Draw( Cache.GetTexture("UncoverBombAnimationFrame6").Text2D, new Rectangle(LetterInstance.Pos[0], LetterInstance.Pos[1], WorldManager.WorldConfig.NodeWidth, WorldManager.WorldConfig.NodeHeight), Color.White); 
                                    UncoverLetterAnimationFrame++;
                                    UncoverLetterAnimationTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                                    LetterInstance.Draw();
                                    break;
                                case 6:
                                    UncoverLetterAnimationTime = -1;
                                    UncoverLetterAnimationFrame = -1;
                                    UncoverLetterAnimationInProgress = false;
                                    // LettersFound is compared with the letter count of the whole
                                    // secret word, not just this cell. Example: a five-letter word
                                    // awards PointsForFinding1Letter four times and
                                    // PointsForFindingAllLetters on the fifth find.
                                    LevelManager.CurrentMap.LettersFound++;
                                    LetterInstance.Uncovered = true;
                                    if (LevelManager.CurrentMap.LettersFound == LevelManager.CurrentMap.ChosenSecretWord.Letters.Count)
                                    {
                                        LevelManager.CurrentMap.ChosenSecretWord.Solved = true;
                                        WorldManager.AwardPoints(PublicEnums.AcheivementType.AllLettersFound, LevelManager.CurrentMap.PointsForFindingAllLetters, 0.001f);
                                    }
                                    else
                                    {
                                        WorldManager.AwardPoints(PublicEnums.AcheivementType.LetterFound, LevelManager.CurrentMap.PointsForFinding1Letter, 0.001f);
                                    }
                                    StorageManager.SaveWordStateForTheMap();
                                    LetterInstance = null;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }



        /// <summary>
        /// Draws energy bar next to avatar, shows how much energy would be left if user uncovers all selected node
        /// </summary>
        public static void DrawEnergyBarEstimate()
        {
            // Picks the bar image in 5-point steps from 0P to 100P, and any other value, such as
            // 42, keeps the 0P default. The bar sits two avatar widths plus 5 pixels right of the
            // avatar; if its right end would leave the screen, it moves to four avatar widths plus
            // 5 pixels left of the avatar's X. Example: avatar X 700, width 40, bar width 60 and
            // viewport 800 give an end at 845, so the bar moves to 535.
            string textureKey = "0P";
            Rectangle barRect = new Rectangle((int)Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width * 2 + 5, (int)Cache.Avatar.CurrentPosition.Y, WorldManager.WorldConfig.EnergyBarWidth, WorldManager.WorldConfig.EnergyBarHeight);
            try
            {
                switch (EnergyEstimate)
                {
                    case 0:
                        textureKey = "0P";
                        break;
                    case 5:
                        textureKey = "5P";
                        break;
                    case 10:
                        textureKey = "10P";
                        break;
                    case 15:
                        textureKey = "15P";
                        break;
                    case 20:
                        textureKey = "20P";
                        break;
                    case 25:
                        textureKey = "25P";
                        break;
                    case 30:
                        textureKey = "30P";
                        break;
                    case 35:
                        textureKey = "35P";
                        break;
                    case 40:
                        textureKey = "40P";
                        break;
                    case 45:
                        textureKey = "45P";
                        break;
                    case 50:
                        textureKey = "50P";
                        break;
                    case 55:
                        textureKey = "55P";
                        break;
                    case 60:
                        textureKey = "60P";
                        break;
                    case 65:
                        textureKey = "65P";
                        break;
                    case 70:
                        textureKey = "70P";
                        break;
                    case 75:
                        textureKey = "75P";
                        break;
                    case 80:
                        textureKey = "80P";
                        break;
                    case 85:
                        textureKey = "85P";
                        break;
                    case 90:
                        textureKey = "90P";
                        break;
                    case 95:
                        textureKey = "95P";
                        break;
                    case 100:
                        textureKey = "100P";
                        break;
                }

                if (IsEnergyBarOnTheScreen(barRect))
                {
                    Cache.Draw( Cache.GetTexture(textureKey).Text2D, barRect, Color.White);
                }
                else
                {
                    barRect.X = (int)Cache.Avatar.CurrentPosition.X - Cache.Avatar.Width * 4 - 5;
                    Cache.Draw(Cache.GetTexture(textureKey).Text2D, barRect, Color.White);
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Draws battery bar next to the avatar only if autoscanner is on
        /// </summary>
        public static void DrawBatteryBar()
        {
            // Drawn only with the auto scanner on, as a strip BatteryBarWidth wide and as tall as
            // the avatar, aligned to the avatar's right edge. The level maps to an image in
            // 5-point steps, and any other value shows BatteryBar0P.
            string textureKey = "BatteryBar0P";
            try
            {
                if (AutoScannerON)
                {
                    switch (BatteryLevel)
                    {
                        case 0:
                            textureKey = "BatteryBar0P";
                            break;
                        case 5:
                            textureKey = "BatteryBar5P";
                            break;
                        case 10:
                            textureKey = "BatteryBar10P";
                            break;
                        case 15:
                            textureKey = "BatteryBar15P";
                            break;
                        case 20:
                            textureKey = "BatteryBar20P";
                            break;
                        case 25:
                            textureKey = "BatteryBar25P";
                            break;
                        case 30:
                            textureKey = "BatteryBar30P";
                            break;
                        case 35:
                            textureKey = "BatteryBar35P";
                            break;
                        case 40:
                            textureKey = "BatteryBar40P";
                            break;
                        case 45:
                            textureKey = "BatteryBar45P";
                            break;
                        case 50:
                            textureKey = "BatteryBar50P";
                            break;
                        case 55:
                            textureKey = "BatteryBar55P";
                            break;
                        case 60:
                            textureKey = "BatteryBar60P";
                            break;
                        case 65:
                            textureKey = "BatteryBar65P";
                            break;
                        case 70:
                            textureKey = "BatteryBar70P";
                            break;
                        case 75:
                            textureKey = "BatteryBar75P";
                            break;
                        case 80:
                            textureKey = "BatteryBar80P";
                            break;
                        case 85:
                            textureKey = "BatteryBar85P";
                            break;
                        case 90:
                            textureKey = "BatteryBar90P";
                            break;
                        case 95:
                            textureKey = "BatteryBar95P";
                            break;
                        case 100:
                            textureKey = "BatteryBar100P";
                            break;
                    }
                    Cache.Draw( Cache.GetTexture(textureKey).Text2D, new int[] { (int)Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width - WorldManager.WorldConfig.BatteryBarWidth, (int)Cache.Avatar.CurrentPosition.Y, WorldManager.WorldConfig.BatteryBarWidth, Cache.Avatar.Height }, Color.White);
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Draws energy bar uo to the current level
        /// </summary>
        public static void DrawEnergyBar()
        {
            // Uses the same placement and 5-point image steps as DrawEnergyBarEstimate but reads
            // real Energy, so this is the bar that shows charges during a scan.
            string textureKey = "0P";
            Rectangle barRect = new Rectangle((int)Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width * 2 + 5, (int)Cache.Avatar.CurrentPosition.Y, WorldManager.WorldConfig.EnergyBarWidth, WorldManager.WorldConfig.EnergyBarHeight);
            try
            {
                switch (Energy)
                {
                    case 0:
                        textureKey = "0P";
                        break;
                    case 5:
                        textureKey = "5P";
                        break;
                    case 10:
                        textureKey = "10P";
                        break;
                    case 15:
                        textureKey = "15P";
                        break;
                    case 20:
                        textureKey = "20P";
                        break;
                    case 25:
                        textureKey = "25P";
                        break;
                    case 30:
                        textureKey = "30P";
                        break;
                    case 35:
                        textureKey = "35P";
                        break;
                    case 40:
                        textureKey = "40P";
                        break;
                    case 45:
                        textureKey = "45P";
                        break;
                    case 50:
                        textureKey = "50P";
                        break;
                    case 55:
                        textureKey = "55P";
                        break;
                    case 60:
                        textureKey = "60P";
                        break;
                    case 65:
                        textureKey = "65P";
                        break;
                    case 70:
                        textureKey = "70P";
                        break;
                    case 75:
                        textureKey = "75P";
                        break;
                    case 80:
                        textureKey = "80P";
                        break;
                    case 85:
                        textureKey = "85P";
                        break;
                    case 90:
                        textureKey = "90P";
                        break;
                    case 95:
                        textureKey = "95P";
                        break;
                    case 100:
                        textureKey = "100P";
                        break;
                }

                if (IsEnergyBarOnTheScreen(barRect))
                {
                    Cache.Draw( Cache.GetTexture(textureKey).Text2D, barRect, Color.White);

                }
                else
                {
                    barRect.X = (int)Cache.Avatar.CurrentPosition.X - Cache.Avatar.Width * 4 - 5;
                    Cache.Draw( Cache.GetTexture(textureKey).Text2D, barRect, Color.White);
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }
        #endregion
    }
}
