/*
 * Keeps the game's shared state in public static fields, with the routines that change and draw
 * it: config and per-screen content loading, award banners, breath timing, bomb-defuse setup, item
 * throwing and the inventory overlay. The methods work together through these fields and through
 * LevelManager, Cache, ScannerManager and BombHandler, so call order matters: setters such as
 * AwardPoints or PrepareInventory stage fields that drawers such as DrawAwardingPoints or
 * DrawInventory read later. LoadGameConfig must fill WorldConfig, and LoadGlobalContent must
 * create Cache.Textures, before LoadContent runs. Apart from the two lookup pass-throughs, each
 * method logs any exception and returns, keeping fields set before the failure.
 */
using Characters;
using Levels;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Screens;
using Screens.Classes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Util;
using Util.Classes;
using Util.Helpers;
using World.Classes;

namespace World
{
    /// <summary>
    /// Responsible for the 'world', i.e. this class provides methods used throughout the game to communicate with
    /// different instances of Map and MapCells.
    /// </summary>
    public static class WorldManager
    {

        public static Vector3 accReading;  //Accelerometer
        /// <summary>
        /// Filled by LoadGameConfig; placements, breath timing, slot sizes and the letter font key
        /// are all read from it, so methods that touch those need the config loaded first.
        /// </summary>
        public static WorldConfig WorldConfig;
        public static bool IsHeatActive;
        public static int[] HeatRectangle;
        public static bool EverythingLoaded;
        /// <summary>
        /// Nodes whose Warmth SetWarmthForEachNode rewrites; a null list makes that method do
        /// nothing, and ClearGameWorld sets it back to null.
        /// </summary>
        public static List<Node> Nodes;                     //PathFinding
        public static bool AllButtonsFitTheRightSide = true;
        /// <summary>
        /// Open state of the inventory overlay: DrawInventory draws it, DrawHUD hides itself and
        /// UseItemFromInventory accepts taps only while this is true, and CloseTheInventory clears
        /// it.
        /// </summary>
        public static bool IsAvatarActionMenuOpen;
        public static double ElapsedMs1;
        public static bool ActionIconHighlighted;
        public static PublicEnums.ActionButtonClicked ActionButtonClicked;
        /// <summary>
        /// X coordinate of the caption line in DrawAwardingPoints and DrawSlidingInInfo; each
        /// banner method starts it at -20, left of the screen edge, while PointsStringStep starts
        /// 20 past the right edge.
        /// </summary>
        public static int AcheivementStringStep;             //step of sliding In-Out
        public static int PointsStringStep;
        /// <summary>
        /// True after AwardPoints and AwardMessage, false after SlideInfoIn; SlidingInInformation
        /// is set to the opposite value in each of those three, so the pair tells which kind of
        /// banner is active.
        /// </summary>
        public static bool AddingPoints;                   //adding/awarding  Points
        public static bool AwardingAnimationOn;
        /// <summary>
        /// Lerp amount toward Color.Transparent used by both banner drawers: 0 draws the colour
        /// unchanged, 1 draws nothing visible, and the default 0.4 blends 40 percent of the way to
        /// transparent.
        /// </summary>
        public static float AwardPointsAlphaValue;
        public static float AlphaIncrementor;
        public static string AcheivementInfo;                //Achievement
        public static string AcheivementPoints;
        /// <summary>
        /// Chooses the HUD score style in DrawHUD: false shows the score in light blue next to HP,
        /// true shows it in gold with a red "+ PointsToAdd" line under it.
        /// </summary>
        public static bool PointsAdded;
        public static double PointsGlowTimer;
        public static int PointsToAdd;
        /// <summary>
        /// Snapshot of CurrentMap.Points taken by AwardPoints; none of the banner methods here
        /// change Points themselves.
        /// </summary>
        public static int PointsBeforeAwarding;
        /// <summary>
        /// Cleared by AwardPoints and set by AwardMessage, which leaves PointsToAdd and
        /// PointsBeforeAwarding untouched.
        /// </summary>
        public static bool DoNotAddPoints;
        /// <summary>
        /// RGBA as four ints from 0 to 255, read at indices 0 to 3 by DrawAwardingPoints; an array
        /// with fewer than four entries makes that drawer throw and log instead of drawing.
        /// </summary>
        public static int[] AwardingColor;
        public static bool SlidingInInformation;
        /// <summary>
        /// R, G, B and A colour the caption in DrawSlidingInInfo; they go to XNA's float Color
        /// constructor, which takes each channel from 0 to 1, unlike the 0 to 255 ints in
        /// AwardingColor.
        /// </summary>
        public static float R;
        public static float G;
        public static float B;
        public static float A;
        /// <summary>
        /// Set by IsAvatarDefusingBomb to the AvailableBombs entry whose Name matches the tapped
        /// bomb's BombID regardless of case; SaveBombTries finds the bomb to update through this
        /// field's Name.
        /// </summary>
        public static Bomb BombInstanceBeingDefused;              //bomb
        public static bool TimeSubtracted;
        /// <summary>
        /// Both bars share position and height; SetBreathingBars shrinks only BreathProgressBar2,
        /// so Bar1 keeps the starting width while Bar2 shows the breath left.
        /// </summary>
        public static Rectangle BreathProgressBar1;                //Progress Bar
        public static Rectangle BreathProgressBar2;
        /// <summary>
        /// Game time in milliseconds at which the current breath interval started; SetBreathingBars
        /// compares the running total against it.
        /// </summary>
        public static double CurrentTimeElapsed;
        /// <summary>
        /// False means the next SetBreathingBars call begins a new interval by stamping
        /// CurrentTimeElapsed.
        /// </summary>
        public static bool BreathTimeElapsedSet;
        /// <summary>
        /// Remaining bar width, kept equal to BreathProgressBar2.Width by a chained assignment in
        /// SetBreathingBars.
        /// </summary>
        public static int BreathProgressBarWidth;
        public static string WaterObstacle;
        public static List<Powerup> Powerups;                    //Powerups
        /// <summary>
        /// Set false by CloseTheInventory and when LoadGameData resumes the game; SetBreathingBars
        /// does nothing while it is true.
        /// </summary>
        public static bool PauseON;                              //pause
        public static bool IsDefusingBomb;
        public static string BombBeingDefused;
        public static bool WiresShown;                  //grace period to see wires for Bomb defusing
        /// <summary>
        /// IsAvatarDefusingBomb sets this to -1 each time a defuse starts.
        /// </summary>
        public static double ElapsedDefusingWireGracePeriod;
        public static int MinutesLeft;
        public static int SecondsLeft;
        /// <summary>
        /// Item stacks; entry i is drawn and used through InventorySlots[i], so the two lists must
        /// keep the same order and length while the overlay is open.
        /// </summary>
        public static List<InventoryItem> Inventory;        //Inventory
        public static List<InventorySlot> InventorySlots;
        /// <summary>
        /// Placement cursors for PrepareInventory: even indices go at EvenSlotPos, which then moves
        /// left, odd indices at OddSlotPos, which moves right. CloseTheInventory resets both to the
        /// origin, so they must be set again before the next PrepareInventory.
        /// </summary>
        public static Vector2 EvenSlotPos;
        public static Vector2 OddSlotPos;
        public static bool UsingItem;
        public static BombScannerInventory BombScanner;
        public static ScannedNodesMapInventory ScannerMap;
        public static AutoScannerInventory AutoScannerInventory;
        /// <summary>
        /// Set by DrawInventory on every call: false when the overlay was drawn, true when it was
        /// not.
        /// </summary>
        public static bool InventoryClosed;
        public static bool DrawThrowFieldOfReachFlag;                   //throwing
        /// <summary>
        /// Set when DrawThrowFieldOfReach draws the reach area; MakeAThrow accepts taps only while
        /// it is true, and MakeProgressInThrow and ExitThrowingMode clear it.
        /// </summary>
        public static bool ThrowFieldOfReachReady;
        /// <summary>
        /// Area drawn while aiming; MakeAThrow accepts a tap inside it, edges included, and leaves
        /// throwing mode for a tap outside.
        /// </summary>
        public static Rectangle FieldOfThrowReachRect;
        /// <summary>
        /// Throw target; DrawThrowFieldOfReach treats an X above zero as a landed throw, and
        /// ExitThrowingMode sets it to (-1, -1).
        /// </summary>
        public static Vector2 ThrowPosition;
        public static Item ThrownItem;
        /// <summary>
        /// Set once DrawThrowFieldOfReach draws the landed item; ExitThrowingMode uses it to decide
        /// whether the thrown item is taken out of the inventory.
        /// </summary>
        public static bool ThrowComplete;
        /// <summary>
        /// Game time at which the throw was first drawn as complete; zero or less means not stamped
        /// yet, and ExitThrowingMode puts it back to -1.
        /// </summary>
        public static double CurrentElapsedTimeUponThrowComplete;
        /// <summary>
        /// NPCs that MakeProgressInThrow distracts once the throw completes; ExitThrowingMode
        /// clears each one's distraction and then sets the list to null.
        /// </summary>
        public static List<NPC> NPCToDistract;                   //NPC distraction
        public static List<FieldOfViewBackup> StoredFOVs;
        public static bool ThrowDirectionChosen;
        public static bool ObstacleInteractionButtonPressed;
        public static int RedMarkerCount;
        public static int OrangeMarkerCount;
        public static int GreenMarkerCount;

        /// <summary>
        /// This methods gets the instance of the MapCell by its name.
        /// </summary>
        /// <param name="name">
        /// Name of the MapCell
        /// </param>
        /// <returns>
        /// MapCell object.
        /// </returns>
        public static MapCell GetMapCellInstanceByName(string name)
        {
            // Thin pass-through with no try/catch, unlike the other methods here, so any exception
            // from LevelManager reaches the caller.
            return LevelManager.GetMapCellByName(name);
        }

        /// <summary>
        /// This methods gets the instance of the ObstacleToDraw by its name.
        /// </summary>
        /// <param name="name">
        /// Name of the ObstacleToDraw
        /// </param>
        /// <returns>
        /// ObstacleToDraw object.
        /// </returns>
        public static ObstacleToDraw GetObstacleToDrawByName(string name)
        {
            // Same pass-through shape as GetMapCellInstanceByName; exceptions are not caught here
            // either.
            return LevelManager.GetObstacleToDrawByName(name);
        }

        /// <summary>
        /// This method makes accolade information that needs to be in an indefinite form slide in.
        /// </summary>
        /// <param name="information">
        /// information to be slided in.
        /// </param>
        /// <param name="r">
        /// Red color value for information.
        /// </param>
        /// <param name="g">
        /// Green color value for information.
        /// </param>
        /// <param name="b">
        /// Blue color value for information.
        /// </param>
        /// <param name="a">
        /// Alpha color value for information.
        /// </param>
        public static void SlideInfoIn(string information, float r, float g, float b, float a)
        {
            // Starts a caption-only banner: DrawSlidingInInfo reads AcheivementInfo, the position
            // and alpha set here and the R, G, B, A channels, while AwardingColor and the points
            // counters stay as they were.
            try
            {
                WorldManager.AddingPoints = false;
                WorldManager.AwardingAnimationOn = true;
                WorldManager.SlidingInInformation = true;
                WorldManager.R = r;
                WorldManager.G = g;
                WorldManager.B = b;
                WorldManager.A = a;
                // The caption starts 20 pixels left of the screen and the points text 20 pixels
                // right of it; on an 800-wide viewport PointsStringStep becomes 820.
                WorldManager.AcheivementStringStep = 0 - 20;
                WorldManager.PointsStringStep = Cache.GraphicsDevice.Viewport.Width + 20;
                WorldManager.AlphaIncrementor = 0.0105f;
                WorldManager.AwardPointsAlphaValue = 0.4f;
                WorldManager.AcheivementInfo = information;
                // The points text is emptied because this banner carries no points;
                // DrawSlidingInInfo does not read it.
                WorldManager.AcheivementPoints = "";
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method awards points for achievement
        /// </summary>
        /// <param name="achievementType">
        /// type of achievement.
        /// </param>
        /// <param name="points">
        /// number of points awarded.
        /// </param>
        public static void AwardPoints(PublicEnums.AcheivementType achievementType, int points)
        {
            // Stages a points banner and records the award without changing CurrentMap.Points:
            // PointsToAdd holds the award and PointsBeforeAwarding the score before it, then the
            // caption and points text come from the achievement type. Example: BombDefused with 50
            // gives "Bomb Defused!" and "+ 50 Points!".
            try
            {
                WorldManager.DoNotAddPoints = false;
                WorldManager.AddingPoints = true;
                WorldManager.AwardingAnimationOn = true;
                WorldManager.SlidingInInformation = false;
                WorldManager.AcheivementStringStep = 0 - 20;
                WorldManager.PointsStringStep = Cache.GraphicsDevice.Viewport.Width + 20;
                WorldManager.AlphaIncrementor = 0.0105f;
                WorldManager.AwardPointsAlphaValue = 0.4f;
                WorldManager.PointsToAdd = points;
                // Reading CurrentMap.Points throws when CurrentMap is null; the exception is
                // logged, and the colour, caption and save below are skipped while the fields
                // above keep their new values.
                WorldManager.PointsBeforeAwarding = LevelManager.CurrentMap.Points;
                // Points banners use this fixed colour; AwardMessage is the way to show a banner
                // in a caller-chosen colour.
                WorldManager.AwardingColor = new int[] { 127, 0, 55, 255 };  //max 255

                // With None the animation still runs, but no caption is set and nothing is saved.
                // The caption and points text keep whatever an earlier award left there.
                if (achievementType != PublicEnums.AcheivementType.None)
                {
                    // A type that is neither None nor one of these five cases leaves both texts as
                    // they were.
                    switch (achievementType)
                    {
                        case PublicEnums.AcheivementType.AvatarHidden:
                            WorldManager.AcheivementPoints = "+ " + points.ToString() + " Points!";
                            WorldManager.AcheivementInfo = "Well Hidden!";
                            break;
                        case PublicEnums.AcheivementType.BombDefused:
                            WorldManager.AcheivementPoints = "+ " + points.ToString() + " Points!";
                            WorldManager.AcheivementInfo = "Bomb Defused!";
                            break;
                        case PublicEnums.AcheivementType.BombFound:
                            WorldManager.AcheivementPoints = "+ " + points.ToString() + " Points!";
                            WorldManager.AcheivementInfo = "Bomb Found!";
                            break;
                        case PublicEnums.AcheivementType.LetterFound:
                            WorldManager.AcheivementPoints = "+ " + points.ToString() + " Points!";
                            WorldManager.AcheivementInfo = "Letter Found!";
                            break;
                        case PublicEnums.AcheivementType.AllLettersFound:
                            WorldManager.AcheivementPoints = "+ " + points.ToString() + " Points!";
                            WorldManager.AcheivementInfo = "All letters found!";
                            break;
                    }
                    // Reached for every type except None, including one with no case above, so the
                    // save runs even when the texts were not changed.
                    StorageManager.SavePointsAndStarsForTheMap();
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method awards points for achievement.
        /// </summary>
        /// <param name="achievementType">
        /// type of achievement.
        /// </param>
        /// <param name="points">
        /// number of points awarded.
        /// </param>
        /// <param name="alphaValue">
        /// alpha parameter value.
        /// </param>
        public static void AwardPoints(PublicEnums.AcheivementType achievementType, int points, float alphaValue)
        {
            // Same staging as the two-argument AwardPoints except that the starting alpha comes
            // from alphaValue instead of 0.4; 0 starts the text fully coloured and 1 fully
            // transparent.
            try
            {
                WorldManager.DoNotAddPoints = false;
                WorldManager.AddingPoints = true;
                WorldManager.AwardingAnimationOn = true;
                WorldManager.SlidingInInformation = false;
                WorldManager.AcheivementStringStep = 0 - 20;
                WorldManager.PointsStringStep = Cache.GraphicsDevice.Viewport.Width + 20;
                WorldManager.AlphaIncrementor = 0.0105f;
                WorldManager.AwardPointsAlphaValue = alphaValue;
                WorldManager.PointsToAdd = points;
                WorldManager.PointsBeforeAwarding = LevelManager.CurrentMap.Points;
                WorldManager.AwardingColor = new int[] { 127, 0, 55, 255 };  //max 255

                if (achievementType != PublicEnums.AcheivementType.None)
                {
                    switch (achievementType)
                    {
                        case PublicEnums.AcheivementType.AvatarHidden:
                            WorldManager.AcheivementPoints = "+ " + points.ToString() + " Points!";
                            WorldManager.AcheivementInfo = "Well Hidden!";
                            break;
                        case PublicEnums.AcheivementType.BombDefused:
                            WorldManager.AcheivementPoints = "+ " + points.ToString() + " Points!";
                            WorldManager.AcheivementInfo = "Bomb Defused!";
                            break;
                        case PublicEnums.AcheivementType.BombFound:
                            WorldManager.AcheivementPoints = "+ " + points.ToString() + " Points!";
                            WorldManager.AcheivementInfo = "Bomb Found!";
                            break;
                        case PublicEnums.AcheivementType.LetterFound:
                            WorldManager.AcheivementPoints = "+ " + points.ToString() + " Points!";
                            WorldManager.AcheivementInfo = "Letter Found!";
                            break;
                        case PublicEnums.AcheivementType.AllLettersFound:
                            WorldManager.AcheivementPoints = "+ " + points.ToString() + " Points!";
                            WorldManager.AcheivementInfo = "All letters found!";
                            break;
                    }

                    StorageManager.SavePointsAndStarsForTheMap();
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This methods awards points or items with a presentation on the screen in a 'Rewarding' way.
        /// </summary>
        /// <param name="message">
        /// Presentation message.
        /// </param>
        /// <param name="value">
        /// Prize Value.
        /// </param>
        /// <param name="suffix">
        /// 'integer' prize suffix e.g. minus or plus sign.
        /// </param>
        /// <param name="prefix">
        /// 'string' prize tag.
        /// </param>
        /// <param name="color">
        /// color of presentation.
        /// </param>
        /// <param name="alphaValue">
        /// animation parameter.
        /// </param>
        public static void AwardMessage(string message, int value, string suffix, string prefix, int[] color, float alphaValue)
        {
            // Shows a banner with caller-chosen text and colour without scheduling points:
            // DoNotAddPoints is set, and PointsToAdd and PointsBeforeAwarding are not touched.
            try
            {
                WorldManager.AddingPoints = true;
                WorldManager.AwardingAnimationOn = true;
                WorldManager.SlidingInInformation = false;
                WorldManager.DoNotAddPoints = true;
                WorldManager.AcheivementStringStep = 0 - 20;
                WorldManager.PointsStringStep = Cache.GraphicsDevice.Viewport.Width + 20;
                WorldManager.AlphaIncrementor = 0.0105f;
                WorldManager.AwardPointsAlphaValue = alphaValue;
                // The array reference is stored as given, so later changes to it by the caller
                // show up in DrawAwardingPoints; it needs four entries from 0 to 255.
                WorldManager.AwardingColor = color;
                // The argument named suffix goes before the value and prefix after it, with a
                // space only after suffix: suffix "-", value 3 and prefix " Lives" give "- 3
                // Lives".
                WorldManager.AcheivementPoints = suffix + " " + value.ToString() + prefix;
                WorldManager.AcheivementInfo = message;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This methods determines the warmth of each ScannerNode.
        /// </summary>
        public static void SetWarmthForEachNode()
        {
            // Gives each node a warmth from its distance to the nearest target: the closest letter
            // node always counts, and when the current cell has trackable bombs the closest bomb
            // counts too, whichever is nearer deciding the result.
            float[] letterNodeCoord = null;
            float[] bombNodeCoord = null;
            float[] tempNodeCoord = null;
            float h1 = 0;
            try
            {
                // A null node list leaves everything unchanged, and an empty one does nothing
                // either.
                if (Nodes != null)
                {
                    for (int x = 0; x < Nodes.Count; x++)
                    {
                        // Every node is reset to VeryCold first, so the check below always passes
                        // and each node's warmth is recomputed from scratch on every call.
                        Nodes[x].Warmth = PublicEnums.NodeWarmth.VeryCold;

                        // bombNodeCoord is filled only when the cell has trackable bombs, and it
                        // is read below only under that same condition.
                        if (LevelManager.CurrentMap.CurrentMapCell.HasAnyTrackableBombs)
                            bombNodeCoord = ScannerManager.GetClosestBomb();
                        letterNodeCoord = ScannerManager.GetClosestLetterNode();

                        if (Nodes[x].Warmth == PublicEnums.NodeWarmth.VeryCold)
                        {
                            if (LevelManager.CurrentMap.CurrentMapCell.HasAnyTrackableBombs)
                            {
                                // The node's position is the top-left of its Rectangle, passed as
                                // an [X, Y] float pair to CalculateH.
                                tempNodeCoord = new float[] { Nodes[x].Rectangle.X, Nodes[x].Rectangle.Y };

                                h1 = PathFinding.CalculateH(tempNodeCoord, letterNodeCoord);
                                tempNodeCoord = new float[] { Nodes[x].Rectangle.X, Nodes[x].Rectangle.Y };
                                // Strictly less, so when letter and bomb are equally far the bomb
                                // branch runs, with the same distance. Example: letter 120 away
                                // and bomb 80 away gives warmth from 80; letter 60 and bomb 80
                                // gives warmth from 60.
                                if (h1 < PathFinding.CalculateH(tempNodeCoord, bombNodeCoord))
                                    Nodes[x].Warmth = ScannerManager.DetermineNodeWarmth(
                                        PathFinding.CalculateH(tempNodeCoord, letterNodeCoord));
                                else
                                    Nodes[x].Warmth = ScannerManager.DetermineNodeWarmth(
                                        PathFinding.CalculateH(tempNodeCoord, bombNodeCoord));
                            }
                            else
                            {
                                // Without trackable bombs only the letter distance decides the
                                // warmth.
                                tempNodeCoord = new float[] { Nodes[x].Rectangle.X, Nodes[x].Rectangle.Y };
                                Nodes[x].Warmth = ScannerManager.DetermineNodeWarmth(
                                    PathFinding.CalculateH(tempNodeCoord, letterNodeCoord));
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
        /// This methods sets breathing bars which correspond with left breathing time.
        /// </summary>
        public static void SetBreathingBars()
        {
            // Runs a breath timer in two phases across repeated calls. While BreathProgressBar2
            // has width, it loses BreathTakeawayValue pixels every BreathTakeawayTime
            // milliseconds; once it is zero or below, the avatar is hurt by 10 every
            // BreathTakeawayTime milliseconds instead. Example: an avatar 40 wide gives bars 80
            // wide, and a takeaway value of 10 empties Bar2 after eight intervals.
            try
            {
                // While paused the method returns before any timing or position update, so the
                // bars stay where they were.
                if (PauseON) return;
                // A cleared flag starts a new interval: the time is stamped here, and later calls
                // check whether the interval has passed.
                if (!BreathTimeElapsedSet)
                {
                    CurrentTimeElapsed = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                    BreathTimeElapsedSet = true;
                    // Bars are built only when both widths are zero. Bar1 never shrinks, so after
                    // the first build this test fails and the bars are not rebuilt when Bar2 runs
                    // out and the flag is cleared again.
                    if (BreathProgressBar1.Width == 0 && BreathProgressBar2.Width == 0)
                    {
                        // Both bars are placed half an avatar width left of the avatar's X, 20
                        // pixels above its Y, twice the avatar's width wide and 20 high: an avatar
                        // at (200, 300) and 40 wide gives bars at (180, 280), 80 by 20.
                        BreathProgressBar1 =
                            new Rectangle((int)Cache.Avatar.CurrentPosition.X - Cache.Avatar.Width / 2,
                                (int)Cache.Avatar.CurrentPosition.Y - 20, Cache.Avatar.Width * 2,
                                20);
                        BreathProgressBar2 =
                            new Rectangle((int)Cache.Avatar.CurrentPosition.X - Cache.Avatar.Width / 2,
                                          (int)Cache.Avatar.CurrentPosition.Y - 20, Cache.Avatar.Width * 2, 20);
                        BreathProgressBarWidth = Cache.Avatar.Width * 2;
                    }
                }
                else
                {
                    if (BreathProgressBar2.Width > 0)
                    {
                        // The bars follow the avatar on every call but keep their widths.
                        BreathProgressBar1.Location =
                            new Point((int)Cache.Avatar.CurrentPosition.X - Cache.Avatar.Width / 2,
                                (int)Cache.Avatar.CurrentPosition.Y - 20);
                        BreathProgressBar2.Location =
                            new Point((int)Cache.Avatar.CurrentPosition.X - Cache.Avatar.Width / 2,
                                (int)Cache.Avatar.CurrentPosition.Y - 20);

                        // Once the interval has passed, Bar2 and the stored width shrink together
                        // and the flag is cleared, so the next call stamps a new start time
                        // instead of shrinking again at once. Widths can go below zero: 80 with a
                        // value of 30 steps 50, 20, -10.
                        if (Cache.GameTime.TotalGameTime.TotalMilliseconds - CurrentTimeElapsed > WorldConfig.BreathTakeawayTime)
                        {
                            BreathProgressBar2.Width = BreathProgressBarWidth =
                                BreathProgressBarWidth - WorldConfig.BreathTakeawayValue;
                            BreathTimeElapsedSet = false;
                        }
                    }
                    else
                    {
                        // Reached after Bar2 runs out. The call right after the last shrink still
                        // passes through the first branch once, because the shrink cleared the
                        // flag, and that call only stamps the time.
                        BreathProgressBar1.Location =
                        new Point((int)Cache.Avatar.CurrentPosition.X - Cache.Avatar.Width / 2,
                            (int)Cache.Avatar.CurrentPosition.Y - 20);
                        BreathProgressBar2.Location =
                            new Point((int)Cache.Avatar.CurrentPosition.X - Cache.Avatar.Width / 2,
                                      (int)Cache.Avatar.CurrentPosition.Y - 20);

                        if (BreathProgressBar2.Width <= 0)
                        {
                            // Here the interval restarts by stamping CurrentTimeElapsed directly
                            // rather than through the flag, so damage repeats every
                            // BreathTakeawayTime milliseconds for as long as the method keeps
                            // being called.
                            if (Cache.GameTime.TotalGameTime.TotalMilliseconds - CurrentTimeElapsed > WorldConfig.BreathTakeawayTime)
                            {
                                Cache.Avatar.HurtAvatar(10);
                                CurrentTimeElapsed = Cache.GameTime.TotalGameTime.TotalMilliseconds;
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
        /// This methods loads game configuration from a local XML file.
        /// </summary>
        public static void LoadGameConfig()
        {
            // Reads Config.xml into the XML parser, closes the stream, then builds WorldConfig
            // from what the parser holds, so LoadWorldConfig depends on the LoadXML call before
            // it. On any exception WorldConfig keeps whatever value it had and the error is
            // logged.
            Stream stream = null;

            try
            {
                // TitleContainer opens files packaged with the game, by a path relative to the
                // title's install location.
                stream = TitleContainer.OpenStream("Content\\Maps\\Config.xml");
                XMLParser.LoadXML(stream);
                stream.Close();
                WorldManager.WorldConfig = XMLParser.LoadWorldConfig();
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This methods loads game specific data for the screen.
        /// </summary>
        /// <param name="screen">
        /// The screen.
        /// </param>
        /// <returns>
        /// Flag indicating success of data load.
        /// </returns>
        public static bool LoadGameData(Cache.Screen screen)
        {
            // Prepares non-graphic data for the screen about to be shown. It returns false only
            // for ResumedGame or when an exception is caught and logged; every other case,
            // including screens with no case, returns true.
            try
            {
                switch (screen)
                {
                    //
                    // Main Menu screen
                    //
                    case Cache.Screen.Menu:
                        {
                            return true;
                        }

                    //
                    // Game Play screen
                    //
                    case Cache.Screen.Game:
                        {
                            // An existing avatar keeps its position; a new one, as after
                            // ClearGameWorld, is put at the first AvatarPlacement entry of the
                            // current cell, and FuturePosition starts equal to it.
                            if (Cache.Avatar == null)
                            {
                                Cache.Avatar = new Avatar();
                                Cache.Avatar.CurrentPosition =
                                    new Vector2(LevelManager.CurrentMap.CurrentMapCell.AvatarPlacement[0].AvatarStartX,
                                        LevelManager.CurrentMap.CurrentMapCell.AvatarPlacement[0].AvatarStartY);
                                Cache.Avatar.FuturePosition = Cache.Avatar.CurrentPosition;
                            }

                            int i = 0;

                            // Each placement list is filtered to entries whose MapID equals the
                            // map's Name and whose MapCellID equals the current cell's ID; an
                            // entry for map "A", cell "2" loads only while cell 2 of map A is
                            // current. A listed entry triggers one load call each time it appears.
                            for (i = 0; i < WorldConfig.ObstaclePlacement.Count; i++)
                            {
                                if (WorldConfig.ObstaclePlacement[i].MapID == LevelManager.CurrentMap.Name &&
                                    WorldConfig.ObstaclePlacement[i].MapCellID == LevelManager.CurrentMap.CurrentMapCell.ID)
                                    LevelManager.LoadObstacle(WorldConfig.ObstaclePlacement[i].ObstacleID);
                            }

                            for (i = 0; i < WorldConfig.ItemPlacement.Count; i++)
                            {
                                if (WorldConfig.ItemPlacement[i].MapID == LevelManager.CurrentMap.Name &&
                                    WorldConfig.ItemPlacement[i].MapCellID == LevelManager.CurrentMap.CurrentMapCell.ID)
                                    LevelManager.LoadItem(WorldConfig.ItemPlacement[i].ItemID);
                            }

                            for (i = 0; i < WorldConfig.BombPlacement.Count; i++)
                            {
                                if (WorldConfig.BombPlacement[i].MapID == LevelManager.CurrentMap.Name &&
                                    WorldConfig.BombPlacement[i].MapCellID == LevelManager.CurrentMap.CurrentMapCell.ID)
                                    LevelManager.LoadBomb(WorldConfig.BombPlacement[i].BombID);
                            }

                            LevelManager.LoadNPCs();
                            LevelManager.LoadPowerups();

                            //----> Secret Word - one of the challenges.
                            if (LevelManager.CurrentMap.ChosenSecretWord == null)
                            {
                                // Created only when the map has none, so the secret word survives
                                // reloading the Game screen for the same map.
                                LevelManager.CurrentMap.ChosenSecretWord = new World.Classes.SecretWord();
                                LevelManager.CurrentMap.ChosenSecretWord.Init();
                            }

                            // Runs after the obstacle loop above, once the obstacles for this cell
                            // have been loaded.
                            LevelManager.CurrentMap.CurrentMapCell.PrepareState2OfObstacles();

                            return true;
                        }

                    //
                    // Map Selector
                    //
                    case Cache.Screen.MapSelector:
                        {
                            // While the map selector is shown the current map has no current cell,
                            // and the selector starts with an empty item list.
                            if (LevelManager.CurrentMap != null)
                                LevelManager.CurrentMap.CurrentMapCell = null;

                            MapSelector.MapSelectorItems = new List<MapSelectorItem>();

                            return true;
                        }

                    //
                    // Level Selector
                    //
                    case Cache.Screen.LevelSelector:
                        {
                            // The map is loaded before its cells, and the level selector starts
                            // with an empty item list.
                            LevelManager.LoadMap();
                            LevelManager.LoadMapCells();
                            LevelSelector.Items = new List<LevelSelectorItem>();
                            return true;
                        }

                    //
                    // Game Over
                    //
                    case Cache.Screen.GameOver:
                        {

                            return true;
                        }

                    //
                    // End of Map
                    //
                    case Cache.Screen.EndOfMap:
                        {

                            return true;
                        }

                    //
                    // Resume Game
                    //
                    case Cache.Screen.ResumedGame:
                        {
                            // Resuming unpauses and switches straight to the Game screen, keeping
                            // the screen that was current as PreviousScreen; this is the only case
                            // that returns false.
                            PauseON = false;
                            Cache.PreviousScreen = Cache.CurrentScreen;
                            Cache.CurrentScreen = Cache.Screen.Game;
                            return false;
                        }

                    default:
                        return true;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// This methods loads content for current screen.
        /// </summary>
        /// <param name="screen">
        /// The screen.
        /// </param>
        public static void LoadContent(Cache.Screen screen)
        {
            // Loads the textures a screen needs and registers them in Cache under string keys that
            // draw code later passes to Cache.GetTexture. Cache.Textures must already exist: if it
            // is null the exception below is thrown, caught and logged, and nothing loads. A
            // failure part way keeps the textures registered before it. EndOfMap and screens with
            // no case load nothing.
            int i, j;

            try
            {
                if (Cache.Textures == null)
                    throw new Exception("Textures collection is NULL");

                switch (screen)
                {
                    //
                    // Main Menu screen
                    //
                    case Cache.Screen.Menu:
                        {
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Screens\\OperationSneakPeekMenu"), "MainMenuScreen");
                            break;
                        }

                    //
                    // Game Play
                    //
                    case Cache.Screen.Game:
                        {
                            LoadGlobalContent();

                            // Ground, obstacle and item textures use their asset names as keys;
                            // the folder is only part of the asset path, so a TextureName of "ice"
                            // loads Obstacles\ice under the key "ice".
                            for (i = 0; i < LevelManager.CurrentMap.CurrentMapCell.TexturesToDraw.Count; i++)
                                Cache.AddTexture(Cache.ContManager.Load<Texture2D>
                                    ("Ground\\" + LevelManager.CurrentMap.CurrentMapCell.TexturesToDraw[i].Texture),
                                        LevelManager.CurrentMap.CurrentMapCell.TexturesToDraw[i].Texture);

                            for (i = 0; i < LevelManager.CurrentMap.AvailableObstacles.Count; i++)
                                Cache.AddTexture(Cache.ContManager.Load<Texture2D>
                                    ("Obstacles\\" + LevelManager.CurrentMap.AvailableObstacles[i].TextureName),
                                        LevelManager.CurrentMap.AvailableObstacles[i].TextureName);

                            for (i = 0; i < LevelManager.CurrentMap.AvailableItems.Count; i++)
                                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Items\\" + LevelManager.CurrentMap.AvailableItems[i].TextureName),
                                    LevelManager.CurrentMap.AvailableItems[i].TextureName);

                            //
                            // Gameplay pre-loaded Textures.
                            //
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\charIdleFront"), "charIdleFront");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\charIdleRight"), "charIdleRight");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\charIdleUp"), "charIdleUp");
                            // In this group a key need not match its asset: Characters\CharLeft is
                            // stored as charIdleLeft and Characters\avatarUnderWater as diveUp, so
                            // lookups must use the key on the right.
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\CharLeft"), "charIdleLeft");

                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\CharLeft1"), "charGoLeft1");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\CharLeft2"), "charGoLeft2");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\CharRight1"), "charGoRight1");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\CharRight2"), "charGoRight2");

                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\charWalkDown"), "charWalkDown1");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\charWalkDown1"), "charWalkDown2");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\charWalkUp"), "charWalkUp1");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\charWalkUp1"), "charWalkUp2");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\avatarHurt1"), "avatarHurt1");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\diveHurt"), "diveHurt");

                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\CharLayDown"), "charLayDownUp");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\CharLayDownDown"), "charLayDown");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\CharLayRight"), "charLayDownRight");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\CharLayLeft"), "charLayDownLeft");

                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\avatarUnderWater"), "diveUp");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\diveDown"), "diveDown");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\diveLeft"), "diveLeft");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\diveRight"), "diveRight");

                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\charWalkCrossDownLeft"), "charWalkCrossDownLeft");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\charWalkCrossDownRight"), "charWalkCrossDownRight");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\charWalkCrossUpLeft"), "charWalkCrossUpLeft");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\charWalkCrossUpRight"), "charWalkCrossUpRight");

                            // NPC textures load from Characters\NPC and are keyed by each
                            // texture's ID.
                            for (i = 0; i < LevelManager.CurrentMap.NPCs.Count; i++)
                                for (j = 0; j < LevelManager.CurrentMap.NPCs[i].Textures.Count; j++)
                                    Cache.AddTexture(Cache.ContManager.Load<Texture2D>
                                        ("Characters\\NPC\\" + LevelManager.CurrentMap.NPCs[i].Textures[j].ID),
                                            LevelManager.CurrentMap.NPCs[i].Textures[j].ID);

                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\NPC\\circleView"), "circleView");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Characters\\NPC\\NpcDistractedIcon"), "NpcDistractedIcon");

                            // Each bomb's active, inactive and wire textures are keyed by name;
                            // the explosion, empty-slot and lock textures are loaded inside this
                            // loop as well, so they are registered only when the map has at least
                            // one bomb.
                            for (i = 0; i < LevelManager.CurrentMap.AvailableBombs.Count; i++)
                            {
                                Cache.AddTexture(Cache.ContManager.Load<Texture2D>
                                    ("Bombs\\" + LevelManager.CurrentMap.AvailableBombs[i].Texture),
                                        LevelManager.CurrentMap.AvailableBombs[i].Texture);

                                Cache.AddTexture(Cache.ContManager.Load<Texture2D>
                                    ("Bombs\\" + LevelManager.CurrentMap.AvailableBombs[i].TextureInactive),
                                        LevelManager.CurrentMap.AvailableBombs[i].TextureInactive);

                                Cache.AddTexture(Cache.ContManager.Load<Texture2D>
                                    ("World\\bombExplosionTemp"), "bombExplosionTemp");

                                for (j = 0; j < LevelManager.CurrentMap.AvailableBombs[i].Wires.Count; j++)
                                    Cache.AddTexture(Cache.ContManager.Load<Texture2D>
                                        ("Bombs\\Wires\\" + LevelManager.CurrentMap.AvailableBombs[i].Wires[j].Texture),
                                            LevelManager.CurrentMap.AvailableBombs[i].Wires[j].Texture);

                                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Bombs\\Wires\\WireSlotEmpty"), "WireSlotEmpty");
                                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Bombs\\Lock"), "BombLocked");
                                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Bombs\\unlock"), "BombUnlocked");
                            }

                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("PowerUps\\powerUpHUD"), "PowerUpHUD");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("PowerUps\\PowerUpSlot"), "powerUpEmptySlot");

                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("World\\XMark"), "XMark");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("World\\Dot"), "Dot");
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Screens\\gameOver"), "gameOver");

                            break;
                        }

                    //
                    // Map Selector
                    //
                    case Cache.Screen.MapSelector:
                        {
                            // Each map icon is read from Maps\<ID>\Icon\MapIcon and keyed
                            // "<ID>_MapIcon"; map ID 3 gives the key "3_MapIcon".
                            for (i = 0; i < WorldConfig.Maps.Count; i++)
                                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Maps\\" + WorldConfig.Maps[i].ID + "\\Icon\\MapIcon"),
                                    WorldConfig.Maps[i].ID + "_MapIcon");

                            //
                            // Map Selector pre-loaded Textures.
                            //
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Screens\\MapSelector\\MapSelect"), "MapSelectorFrame");

                            break;
                        }

                    //
                    // Level Selector
                    //
                    case Cache.Screen.LevelSelector:
                        {
                            //
                            // Map Cell Icons are bulk loaded from the Icons Folder 
                            // where each file is named as [MapCellID]Icon
                            //
                            for (i = 0; i < LevelManager.CurrentMap.MapCells.Count; i++)
                                Cache.AddTexture
                                    (Cache.ContManager.Load<Texture2D>("Maps\\" + LevelManager.CurrentMap.Name +
                                    "\\Parts\\Icons\\" + LevelManager.CurrentMap.MapCells[i].ID + "Icon"),
                                        LevelManager.CurrentMap.MapCells[i].ID + "_Icon");

                            // The background comes from the current map's own folder but is stored
                            // under one fixed key, so only the current map's background can be
                            // looked up.
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>
                                ("Maps\\" + LevelManager.CurrentMap.Name + "\\LevelSelectorBackground\\LevelSelectorBackground"),
                                    "LevelSelectorBackground");

                            //
                            // Level Selector pre-loaded Textures.
                            //
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Screens\\LevelSelector\\MapCellSelect"), "LevelSelectorFrame");

                            break;
                        }

                    //
                    // Loading Screen
                    //
                    case Cache.Screen.LoadMap:
                        {
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Screens\\LoadingScreen\\loadingScreen"), "LoadingScreen");

                            break;
                        }


                    //
                    // Pause Screen
                    //
                    case Cache.Screen.Pause:
                        {
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Screens\\PauseScreen"), "PauseScreen");
                            break;
                        }

                    //
                    // End of Map
                    //
                    case Cache.Screen.EndOfMap:
                        {
                            break;
                        }

                    //
                    // The Store
                    //
                    case Cache.Screen.Store:
                        {
                            Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Screens\\StoreMockup"), "StoreMockup");
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method loads global content.
        /// </summary>
        public static void LoadGlobalContent()
        {
            // Loads the textures and fonts shared by all screens, once per lifetime of
            // Cache.Textures: if the list exists the method returns at once, and it loads again
            // only after UnloadContent or UnloadContentAndLoadGlobals has set the list to null.
            try
            {
                if (Cache.Textures != null) return;

                // Created before any load, so if a load below throws, Textures is non-null but
                // only partly filled, and the next call returns early.
                Cache.Textures = new List<Util.Classes.Texture>();

                //
                // Load Global Textures
                //
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Popups\\ErrorPopup"), "errorPopup");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Popups\\popup1"), "MessageBox");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Buttons\\Button"), "button1");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Screens\\SplashScreen\\splashScreen"), "splashScreen1");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("Screens\\LoadingScreen\\loadingScreen"), "loadingScreen");

                //
                // Load Global Fonts
                //
                Cache.Fonts = new List<Font>();
                // Font keys read in this class are "HUDScore", "AwardPointsFont", "LargeBlackFont"
                // and "small"; WorldConfig.LetterFontFace must also name a registered key for
                // DrawInventory's secret word line.
                Cache.AddFont(Cache.ContManager.Load<SpriteFont>("Fonts\\TitleFont"), "default");
                Cache.AddFont(Cache.ContManager.Load<SpriteFont>("Fonts\\SmallFont"), "small");
                Cache.AddFont(Cache.ContManager.Load<SpriteFont>("Fonts\\HUDScoreFont"), "HUDScore");
                Cache.AddFont(Cache.ContManager.Load<SpriteFont>("Fonts\\AwardPointsFont"), "AwardPointsFont");
                Cache.AddFont(Cache.ContManager.Load<SpriteFont>("Fonts\\StencilFont"), "StencilFont");
                Cache.AddFont(Cache.ContManager.Load<SpriteFont>("Fonts\\LargeBlackFont"), "LargeBlackFont");
                Cache.AddFont(Cache.ContManager.Load<SpriteFont>("Fonts\\VerySmallFont"), "VerySmallFont");

                //
                // HUD Textures
                //
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\actionACtion"), "HUDActionIcon");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\heartFulll"), "HUDHeartFull");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\inventory"), "HUDInventory");

                //Avatar Action Icons
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\Crouch"), "HUDCrouch");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\layDown"), "HUDLayDown");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\nextPart"), "HUDNextPart");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\nextPartEndOfMap"), "HUDNextPartEndOfMap");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\run"), "HUDRun");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\stand"), "HUDStand");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\walk"), "HUDWalk");

                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\interactionIconDisabled"), "interactionIconDisabled");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\interactionIconEnabled"), "interactionIconEnabled");

                //Avatar Views direction icons
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\fieldOfViewDanger"), "fieldOfViewDanger");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\fieldOfViewDangerRight"), "fieldOfViewDangerRight");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\fieldOfViewDangerLeft"), "fieldOfViewDangerLeft");

                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\fieldOfViewNetural"), "fieldOfViewNeutral");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\fieldOfViewNeturalRight"), "fieldOfViewNeutralRight");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\fieldOfViewNeturalLeft"), "fieldOfViewNeutralLeft");

                //HeatSource rectangle
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\protectionUmbrella"), "HUDprotectionUmbrella");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\heat"), "heat");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\heat1"), "heat1");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\heatWithoutFrame"), "heat3");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\greyedOutBackground"), "greyedOutBackground");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\actionArea"), "actionArea");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\progressBar"), "progressBar1");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\progressBar2"), "progressBar2");

                //Inventory
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\inventorySlot"), "inventorySlot");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\ArrowDown"), "ArrowDown");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\ArrowLeft"), "ArrowLeft");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\ArrowRight"), "ArrowRight");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\ArrowUp"), "ArrowUp");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\MapStars"), "MapStars");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\MapStars1"), "MapStars1");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\MapStars2"), "MapStars2");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("HUD\\MapStars3"), "MapStars3");

                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("World\\RedPointerRight"), "RedPointerRight");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("World\\RedPointerLeft"), "RedPointerLeft");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("World\\RedPointerUp"), "RedPointerUp");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("World\\RedPointerDown"), "RedPointerDown");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("World\\emptyRect"), "EmptyRect");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("World\\emptyRect2"), "EmptyRect2");

                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("World\\redRect"), "redRect");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("World\\yellowRect"), "yellowRect");

                //Bomb Scanner
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\SelectedScannerNode"), "SelectedScannerNode");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\UNSelectedScannerNode"), "UNSelectedScannerNode");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\UncoverBombAnimationFrame1"), "UncoverBombAnimationFrame1");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\UncoverBombAnimationFrame1"), "UncoverBombAnimationFrame2");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\UncoverBombAnimationFrame1"), "UncoverBombAnimationFrame3");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\UncoverBombAnimationFrame1"), "UncoverBombAnimationFrame4");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\UncoverBombAnimationFrame1"), "UncoverBombAnimationFrame5");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\UncoverBombAnimationFrame1"), "UncoverBombAnimationFrame6");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BombScanner"), "BombScanner");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BombMap"), "BombMap");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\ScannerNodePhase1"), "ScannerNodePhase1");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\ScannerNodePhase2"), "ScannerNodePhase2");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\ScanButton"), "ScanButton");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\DisabledNode"), "DisabledNode");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\AutoScannerOFF"), "AutoScannerOFF");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\AutoScannerON"), "AutoScannerON");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\ScannerNodeVeryCold"), "ScannerNodeVeryCold");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\ScannerNodeCold"), "ScannerNodeCold");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\ScannerNodeWarm"), "ScannerNodeWarm");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\ScannerNodeHot"), "ScannerNodeHot");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\ScannerNodeVeryHot"), "ScannerNodeVeryHot");
                // Energy bar textures are keyed "0P" to "100P" in steps of five, 21 keys; the
                // battery bar keys use the same steps with a "BatteryBar" prefix.
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar0P"), "0P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar5P"), "5P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar10P"), "10P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar15P"), "15P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar20P"), "20P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar25P"), "25P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar30P"), "30P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar35P"), "35P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar40P"), "40P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar45P"), "45P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar50P"), "50P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar55P"), "55P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar60P"), "60P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar65P"), "65P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar70P"), "70P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar75P"), "75P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar80P"), "80P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar85P"), "85P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar90P"), "90P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar95P"), "95P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\EnergyBar\\EnergyBar100P"), "100P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar0P"), "BatteryBar0P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar5P"), "BatteryBar5P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar10P"), "BatteryBar10P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar15P"), "BatteryBar15P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar20P"), "BatteryBar20P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar25P"), "BatteryBar25P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar30P"), "BatteryBar30P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar35P"), "BatteryBar35P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar40P"), "BatteryBar40P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar45P"), "BatteryBar45P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar50P"), "BatteryBar50P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar55P"), "BatteryBar55P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar60P"), "BatteryBar60P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar65P"), "BatteryBar65P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar70P"), "BatteryBar70P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar75P"), "BatteryBar75P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar80P"), "BatteryBar80P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar85P"), "BatteryBar85P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar90P"), "BatteryBar90P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar95P"), "BatteryBar95P");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("BombScanner\\BatteryLevelBar\\BatteryBar100P"), "BatteryBar100P");

                //Map Scanner
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("MapScanner\\CancelButton"), "ContextMenuCancelButton");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("MapScanner\\GreenMarker"), "GreenMarker");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("MapScanner\\GreenMarkerButton"), "GreenMarkerButton");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("MapScanner\\OrangeMarker"), "OrangeMarker");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("MapScanner\\OrangeMarkerButton"), "OrangeMarkerButton");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("MapScanner\\ExitButton"), "ExitButton");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("MapScanner\\RedMarker"), "RedMarker");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("MapScanner\\RedMarkerButton"), "RedMarkerButton");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("MapScanner\\ScannerMap"), "ScannerMap");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("MapScanner\\AvatarNode"), "AvatarNode");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("MapScanner\\GreyBackground"), "GreyBackground");
                Cache.AddTexture(Cache.ContManager.Load<Texture2D>("MapScanner\\SkyBackground"), "SkyBackground");
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method unloads content.
        /// </summary>
        public static void UnloadContent()
        {
            try
            {
                // ContentManager.Unload disposes every asset loaded through it, so the objects in
                // the old lists can no longer be drawn; nulling the lists makes the next
                // LoadGlobalContent reload instead of returning early.
                Cache.ContManager.Unload();
                Cache.Textures = null;
                Cache.Fonts = null;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method unloads content and loads globally shared content.
        /// </summary>
        public static void UnloadContentAndLoadGlobals()
        {
            try
            {
                // Same unload as UnloadContent, then LoadGlobalContent finds Textures null and
                // loads the shared set again at once.
                Cache.ContManager.Unload();
                Cache.Textures = null;
                Cache.Fonts = null;
                LoadGlobalContent();
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This methods saves how many time player try to defuse particular bomb in a specific map.
        /// </summary>
        /// <param name="bombName">
        /// the name of the bomb
        /// </param>
        /// <param name="tries">
        /// Number of times.
        /// </param>
        public static void SaveBombTries(String bombName, int tries)
        {
            // Writes the tries count onto the BombToDraw found by BombInstanceBeingDefused's Name,
            // then saves world info. If no defuse has set BombInstanceBeingDefused, or the lookup
            // yields null, the exception is logged and nothing is saved.
            BombToDraw bomb = null;

            try
            {
                bomb = LevelManager.GetBombToDrawByName(BombInstanceBeingDefused.Name);
                bomb.Tries = tries;
                bomb = null;

                StorageManager.SaveWorldInfo();
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This methods make temporary Explosion and show players that the bomb needs to be disarmed again
        /// </summary>
        public static void MakeAnExplosion()
        {
            try
            {
                // Draws the explosion texture across the whole viewport, blocks the calling thread
                // for 8 ms, then switches to GameOver; the bombExplosionTemp key exists only if
                // LoadContent ran for a map with at least one bomb.
                Cache.Draw(Cache.GetTexture("bombExplosionTemp").Text2D,
                       new Rectangle(0, 0, Cache.GraphicsDevice.Viewport.Width, Cache.GraphicsDevice.Viewport.Height), Color.White);
                Thread.Sleep(8);
                Cache.SetCurrentScreen(Cache.Screen.GameOver);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method defines what happens when the Item interacts with the Obstacle.
        /// </summary>
        /// <param name="obstacle">the Obstacle</param>
        /// <param name="item">the Item</param>
        public static void ItemInteractsWithObstacle(ObstacleToDraw obstacle, Item item)
        {
            try
            {
                // Turns the obstacle into its second state: ObstacleID becomes ItemState2 and
                // every second-state field is cleared, so it cannot switch again and is no longer
                // interactive. Walkable and TextureName are then copied from the first available
                // obstacle with the new ID; if none matches, both keep their old values.
                obstacle.ToolIcon = null;
                obstacle.Interactive = false;
                obstacle.CurrentState = 1;
                obstacle.ObstacleID = obstacle.ItemState2;
                obstacle.ItemState2 = null;
                obstacle.State2Obstacle = null;
                obstacle.HasState2 = false;
                obstacle.TextureSet = false;

                for (int i = 0; i < LevelManager.CurrentMap.AvailableObstacles.Count; i++)
                {
                    if (LevelManager.CurrentMap.AvailableObstacles[i].ID == obstacle.ObstacleID)
                    {
                        obstacle.Walkable = LevelManager.CurrentMap.AvailableObstacles[i].Walkable;
                        obstacle.TextureName = LevelManager.CurrentMap.AvailableObstacles[i].TextureName;
                        break;
                    }
                }

                // item may be null, in which case the obstacle changes without using up an
                // inventory item.
                if (item != null)
                    RemoveFromInventory(item);

                //Setting up loaded Nodes so that the avatar knows that he can walk on the Ice.
                PathFinding.CheckIfNodesAreWalkable();
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method determines if a Rectangle's boundaries are allowing it to be Visible
        /// if it is placed left from right.
        /// </summary>
        /// <param name="rect">the rectangle</param>
        /// <returns>a flag whether the rectangle boundary is outside the screes</returns>
        public static bool IsRectangleOutsideTheScreenLeftRight(Rectangle rect)
        {
            try
            {
                // Checks only the horizontal extent: true when the right edge X + Width passes the
                // viewport width, or when the left edge lies left of the viewport's X. On an
                // 800-wide viewport, X 750 and Width 100 gives 50 < 100, so true; X 700 and Width
                // 100 gives exactly 100, so false.
                if ((Cache.GraphicsDevice.Viewport.Width - rect.X) < rect.Width)
                    return true;
                if (rect.X < Cache.GraphicsDevice.Viewport.X)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// This method determines if the avatar's position is touching the Obstacle
        /// </summary>
        /// <param name="obstacle">the Obstacle</param>
        /// <param name="rectangleToCompare">the Avatar's position</param>
        /// <returns>flag if the two rectangles intersect</returns>
        public static bool IsObstacleTouched(int[] obstacle, int[] rectangleToCompare)
        {
            try
            {
                // Both arrays are read as X, Y, Width, Height. XNA's Rectangle.Intersects needs
                // real overlap, so [0,0,10,10] and [10,0,10,10], which only share an edge, give
                // false, while [9,0,10,10] gives true. An array with fewer than four entries
                // throws, is logged and returns false.
                Rectangle obstacleRect2 = new Rectangle(rectangleToCompare[0], rectangleToCompare[1],
                    rectangleToCompare[2], rectangleToCompare[3]);

                Rectangle obstacleRect = new Rectangle(obstacle[0], obstacle[1], obstacle[2], obstacle[3]);
                if (obstacleRect.Intersects(obstacleRect2))
                    return true;
                else
                    return false;
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
                return false;
            }
        }

        /// <summary>
        /// This method makes it possible for the Avatar to interact with the BombPad to defuse a bomb
        /// </summary>
        /// <param name="tapPos">the current position to which the avatar is rushing to</param>
        public static void IsAvatarDefusingBomb(Vector2 tapPos)
        {
            try
            {
                // For each bomb in the current cell whose bounds strictly contain the tap, edges
                // excluded, checks run in order: map or bomb already defused, or hidden while it
                // must be visible; avatar not near; no tries left; secret word unsolved. The first
                // that applies stops the loop, and passing all of them starts defusing that bomb.
                for (int i = 0; i < LevelManager.CurrentMap.CurrentMapCell.Bombs.Count; i++)
                {
                    if (tapPos.X > LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Position.X &&
                        tapPos.X < LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Position.X +
                        LevelManager.CurrentMap.CurrentMapCell.Bombs[i].GetBombWidth() &&
                        tapPos.Y > LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Position.Y &&
                        tapPos.Y < LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Position.Y +
                        LevelManager.CurrentMap.CurrentMapCell.Bombs[i].GetBombHeight())
                    {
                        if (LevelManager.CurrentMap.BombDefused ||
                            LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Defused ||
                            (LevelManager.CurrentMap.CurrentMapCell.Bombs[i].IsHidden &&
                            LevelManager.CurrentMap.CurrentMapCell.Bombs[i].MustBeVisibleToDefuse))
                            break;

                        //Avatar is not able to defuse the bomb unless the Avatar is near the Bomb
                        if (!LevelManager.CurrentMap.CurrentMapCell.Bombs[i].AvatarNearTheBomb)
                            break;

                        // Zero or fewer tries shows a message and stops; the count itself is not
                        // changed here.
                        if (LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Tries <= 0)
                        {
                            MessageBox.ShowMessage("You have no more attempts for this bomb!");
                            break;
                        }

                        // An unsolved word triggers GuessThePassword, and the defuse goes on in
                        // this call only if Solved is true right after it returns.
                        if (!LevelManager.CurrentMap.ChosenSecretWord.Solved)
                        {
                            LevelManager.CurrentMap.ChosenSecretWord.GuessThePassword();
                            if (!LevelManager.CurrentMap.ChosenSecretWord.Solved) break;
                        }

                        WorldManager.IsDefusingBomb = true;
                        WorldManager.BombBeingDefused = LevelManager.CurrentMap.CurrentMapCell.Bombs[i].BombID;

                        // Matches the bomb's BombID against available bomb names regardless of
                        // case; with no match BombInstanceBeingDefused keeps its previous value.
                        for (int j = 0; j < LevelManager.CurrentMap.AvailableBombs.Count; j++)
                        {
                            if (LevelManager.CurrentMap.AvailableBombs[j].Name.ToLower() == WorldManager.BombBeingDefused.ToLower())
                            {
                                WorldManager.BombInstanceBeingDefused = LevelManager.CurrentMap.AvailableBombs[j];
                                break;
                            }
                        }

                        //Reseting necessary fields after a previous scenario
                        BombHandler.DrawBombHeat = true;
                        ElapsedDefusingWireGracePeriod = -1;
                        BombHandler.PrepCompleted = false;
                        BombHandler.StartShuffle = false;
                        BombHandler.CoverWires = false;
                        BombHandler.ShuffleDone = false;
                        // NumberOfAttempts starts from this bomb's Tries, which the check above
                        // has shown to be at least one.
                        BombHandler.NumberOfAttempts = LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Tries;
                        WorldManager.TimeSubtracted = false;
                    }
                }
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
            }
        }

        /// <summary>
        /// This method calls LevelManager.InitMaps();
        /// </summary>
        public static void InitAllMaps()
        {
            try
            {
                // Wraps LevelManager.InitMaps so that a failure is logged instead of thrown.
                LevelManager.InitMaps();
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method calls LevelManager.DrawMap()
        /// </summary>
        public static void DrawLevel()
        {
            try
            {
                // Wraps LevelManager.DrawMap so that a failure is logged instead of thrown.
                LevelManager.DrawMap();
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method draws the heads up display icons.
        /// </summary>
        public static void DrawHUD()
        {
            try
            {
                // The HUD is hidden while IsAvatarActionMenuOpen is set, the same flag under which
                // DrawInventory draws the overlay.
                if (WorldManager.IsAvatarActionMenuOpen) return;

                if (Cache.Avatar.IsBeingHurt)
                {
                    // Three heart icons, 30 pixels square and 35 apart at x 625, 660 and 695, are
                    // drawn only while the avatar is being hurt.
                    Cache.Draw(Cache.GetTexture("HUDHeartFull").Text2D,
                        new Rectangle(625, 20, 30, 30),
                        Color.White);
                    Cache.Draw(Cache.GetTexture("HUDHeartFull").Text2D,
                        new Rectangle(660, 20, 30, 30),
                        Color.White);
                    Cache.Draw(Cache.GetTexture("HUDHeartFull").Text2D,
                        new Rectangle(695, 20, 30, 30),
                        Color.White);
                }

                //Numbers Of Points
                if (!PointsAdded)
                {
                    // The score starts at the horizontal middle of the screen at y 20, and HP is
                    // drawn 130 pixels to its left.
                    Cache.DrawString(Cache.GetFont("HUDScore").FontFace,
                        LevelManager.CurrentMap.Points.ToString() + " Points",
                        new Vector2(Cache.GraphicsDevice.Viewport.Width / 2, 20), 45, Color.LightBlue);
                    Cache.DrawString(Cache.GetFont("HUDScore").FontFace, "HP:" + Cache.Avatar.Health.ToString(),
                            new Vector2(Cache.GraphicsDevice.Viewport.Width / 2 - 130, 20),
                                    45, Color.Red);
                }
                else
                {
                    // With PointsAdded set the score turns gold and the pending PointsToAdd
                    // appears 50 pixels lower, at y 70.
                    Cache.DrawString(Cache.GetFont("HUDScore").FontFace,
                        LevelManager.CurrentMap.Points.ToString() + " Points",
                        new Vector2(Cache.GraphicsDevice.Viewport.Width / 2, 20), 45, Color.Gold);

                    Cache.DrawString(Cache.GetFont("HUDScore").FontFace,
                        "+ " + PointsToAdd.ToString(),
                        new Vector2(Cache.GraphicsDevice.Viewport.Width / 2, 70), 45, Color.Red);
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method draws bomb defuse time left.
        /// </summary>
        public static void DrawTimerInHeat()
        {
            try
            {
                // Draws MinutesLeft and SecondsLeft joined by a colon, 60 pixels left of and 200
                // above the screen centre; this method only reads the two values.
                Cache.DrawString(Cache.GetFont("LargeBlackFont").FontFace,
                        MinutesLeft.ToString() + ":" + SecondsLeft.ToString(),
                            new Vector2(Cache.GraphicsDevice.Viewport.Width / 2 - 60,
                                        Cache.GraphicsDevice.Viewport.Height / 2 - 200),
                                        45, Color.Black);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method is the animation drawer for inforamation, points or items awarding.
        /// </summary>
        public static void DrawAwardingPoints()
        {
            try
            {
                // Caption at (AcheivementStringStep, screen middle) and points text 70 pixels
                // lower at PointsStringStep, both in AwardingColor lerped toward transparent by
                // AwardPointsAlphaValue. Example: (127, 0, 55, 255) at 0.4 gives about (76, 0, 33,
                // 153), since Transparent is all zeros.
                Cache.DrawString(Cache.GetFont("AwardPointsFont").FontFace, AcheivementInfo,
                    new Vector2(AcheivementStringStep, Cache.GraphicsDevice.Viewport.Height / 2),
                        60, Color.Lerp(new Color(AwardingColor[0], AwardingColor[1],
                        AwardingColor[2], AwardingColor[3]), Color.Transparent, AwardPointsAlphaValue));

                Cache.DrawString(Cache.GetFont("AwardPointsFont").FontFace, AcheivementPoints,
                    new Vector2(PointsStringStep, Cache.GraphicsDevice.Viewport.Height / 2 + 70),
                        60, Color.Lerp(new Color(AwardingColor[0], AwardingColor[1],
                        AwardingColor[2], AwardingColor[3]), Color.Transparent, AwardPointsAlphaValue));
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method is the animation drawer for achievements.
        /// </summary>
        public static void DrawSlidingInInfo()
        {
            try
            {
                // Draws only the caption line, at the same place as DrawAwardingPoints, in the R,
                // G, B, A colour from SlideInfoIn lerped toward transparent by
                // AwardPointsAlphaValue.
                Cache.DrawString(Cache.GetFont("AwardPointsFont").FontFace, AcheivementInfo,
                    new Vector2(AcheivementStringStep, Cache.GraphicsDevice.Viewport.Height / 2),
                        60, Color.Lerp(new Color(R, G, B, A), Color.Transparent, AwardPointsAlphaValue));
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method is the animation drawer for throwing an item.
        /// </summary>
        public static void DrawThrowFieldOfReach()
        {
            try
            {
                // Draws the reach area on each call until the throw completes;
                // ThrowFieldOfReachReady is set here, so MakeAThrow accepts no tap before the area
                // has been drawn at least once.
                if (DrawThrowFieldOfReachFlag)
                {
                    if (!ThrowComplete)
                    {
                        Cache.Draw(Cache.GetTexture("actionArea").Text2D,
                            FieldOfThrowReachRect, Color.White);
                        ThrowFieldOfReachReady = true;
                    }

                    if (ThrowPosition.X > 0)
                    {
                        // The drawn texture is keyed by the Name of the item that
                        // ThrownItem.ItemState2 names, and uses the thrown item's own width and
                        // height.
                        Cache.Draw(Cache.GetTexture(LevelManager.GetItemByName(
                            ThrownItem.ItemState2).Name).Text2D,
                                new Rectangle((int)ThrowPosition.X,
                                (int)ThrowPosition.Y, (int)ThrownItem.Width,
                                (int)ThrownItem.Height), Color.White);
                        ThrowComplete = true;
                        Cache.Avatar.ThrowDirectionArrowsDrawn = false;

                        // Stamped only once per throw, since ExitThrowingMode resets it to -1;
                        // stamped at 10,000 ms, the exit happens on the first draw at 13,000 ms or
                        // later.
                        if (CurrentElapsedTimeUponThrowComplete <= 0)
                            CurrentElapsedTimeUponThrowComplete = Cache.GameTime.TotalGameTime.TotalMilliseconds;

                        if ((Cache.GameTime.TotalGameTime.TotalMilliseconds - CurrentElapsedTimeUponThrowComplete) >= 3000)
                            ExitThrowingMode();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method triggers events upon touch top make a Throw.
        /// </summary>
        /// <param name="tapPos">
        /// Throw Position.
        /// </param>
        public static void MakeAThrow(Vector2 tapPos)
        {
            bool inThrowRange = false;

            try
            {
                // A tap counts only while aiming is shown and ready, no throw is in flight, heat
                // is inactive and a direction is chosen; otherwise it is ignored here. Inside the
                // area, edges included, the tap becomes the target; outside, ExitThrowingMode
                // runs, which removes the item only if ThrowComplete is set.
                if (DrawThrowFieldOfReachFlag && ThrowFieldOfReachReady &&
                    !ThrownItem.ThrowInProgress && !IsHeatActive && ThrowDirectionChosen)
                {
                    if (tapPos.X >= FieldOfThrowReachRect.X &&
                        tapPos.X <= FieldOfThrowReachRect.X + FieldOfThrowReachRect.Width &&
                        tapPos.Y >= FieldOfThrowReachRect.Y &&
                        tapPos.Y <= FieldOfThrowReachRect.Y + FieldOfThrowReachRect.Height)
                    {
                        ThrowPosition = tapPos;
                        ThrownItem.ThrowInProgress = true;
                    }
                    else
                        ExitThrowingMode();
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This methods progresses while making a throw.
        /// </summary>
        public static void MakeProgressInThrow()
        {
            int i = 0;

            try
            {
                // Does nothing until a throw is both in progress and complete; then it clears
                // ThrowFieldOfReachReady and calls Distract on each listed NPC whose IsDistracting
                // is not already set.
                if (ThrownItem == null) return;

                if (ThrownItem.ThrowInProgress)
                {
                    if (ThrowComplete)
                    {
                        ThrowFieldOfReachReady = false;

                        if (NPCToDistract != null)
                        {
                            for (i = 0; i < NPCToDistract.Count; i++)
                            {
                                if (!NPCToDistract[i].IsDistracting)
                                    NPCToDistract[i].Distract();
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
        /// This method is called when exiting the Throw mode.
        /// </summary>
        public static void ExitThrowingMode()
        {
            try
            {
                // Does nothing without a ThrownItem. Otherwise resets all aiming state, puts
                // ThrowPosition at (-1, -1) so the landed check in DrawThrowFieldOfReach fails,
                // and takes one of the item out of the inventory only when the throw completed.
                if (WorldManager.ThrownItem != null)
                {
                    DrawThrowFieldOfReachFlag = false;
                    ThrowFieldOfReachReady = false;
                    ThrownItem.ThrowInProgress = false;
                    WorldManager.ThrowDirectionChosen = false;
                    WorldManager.ThrowPosition = new Vector2(-1, -1);
                    CurrentElapsedTimeUponThrowComplete = -1;

                    if (ThrowComplete)
                        WorldManager.RemoveFromInventory(ThrownItem);
                    ThrowComplete = false;

                    if (NPCToDistract != null)
                    {
                        for (int i = 0; i < NPCToDistract.Count; i++)
                            NPCToDistract[i].ClearDistractionControl();
                    }

                    NPCToDistract = null;

                    // The item object's direction is reset before this class lets go of its
                    // reference.
                    ThrownItem.ThrowDirection = PublicEnums.ItemMoveDirection.None;
                    ThrownItem = null;

                    Cache.Avatar.DisposeThrowArrows();
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This methods clears all 'heavy' objects.
        /// </summary>
        public static void ClearGameWorld()
        {
            try
            {
                // Returns the world to a blank state: scanner battery and energy back to 100, auto
                // scanner off, no avatar, empty inventory marked closed, a new empty Map and map
                // list, and bomb fields reset. With Cache.Avatar null, the next LoadGameData for
                // the Game screen builds a new avatar at the start placement.
                WorldManager.Nodes = null;
                WorldManager.HeatRectangle = null;
                WorldManager.IsHeatActive = false;
                ScannerManager.BatteryLevel = 100;
                ScannerManager.Energy = 100;
                ScannerManager.ExitChooseNodesMode();
                ScannerManager.AutoScannerON = false;
                Cache.Avatar = null;
                Inventory = new List<InventoryItem>();
                InventoryClosed = true;
                InventorySlots = new List<InventorySlot>();
                Cache.ProcessedNodes = new List<ScannerNode>();

                LevelManager.CurrentMap = new Map();
                LevelManager.AvailableMaps = new List<Map>();
                BombHandler.ResetBombFields();
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method closes inventory.
        /// </summary>
        public static void CloseTheInventory()
        {
            try
            {
                // Unpauses and closes the overlay, and drops the slot list and the scanner and map
                // tiles so PrepareInventory rebuilds them; AutoScannerInventory is kept and only
                // repositioned there. The slot cursors go back to the origin.
                WorldManager.IsAvatarActionMenuOpen = false;
                WorldManager.PauseON = false;
                
                WorldManager.OddSlotPos = new Vector2(0, 0);
                WorldManager.EvenSlotPos = new Vector2(0, 0);

                WorldManager.InventorySlots = null;
                WorldManager.BombScanner = null;
                WorldManager.ScannerMap = null;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method uses Item from the Inventory if found at given position.
        /// </summary>
        /// <param name="tapPos">
        /// Tap location.
        /// </param>
        public static void UseItemFromInventory(Vector2 tapPos)
        {
            bool inSlot = false;

            try
            {
                // Acts on a tap while the overlay is open; UsingItem is cleared first and set only
                // when an item slot is hit. Targets are tested in order: item slots, scanner, auto
                // scanner, scanner map, and a tap that hits none of them closes the overlay.
                WorldManager.UsingItem = false;
                if (!WorldManager.IsAvatarActionMenuOpen) return;

                if (InventorySlots != null)
                {
                    for (int i = 0; i < InventorySlots.Count; i++)
                    {
                        // Slot i is matched to Inventory[i]; the slot of a hidden item is never
                        // visible.
                        if (InventorySlots[i].IsVisible && tapPos.X >= InventorySlots[i].Position.X &&
                            tapPos.X <= InventorySlots[i].Position.X + WorldConfig.InventorySlotWidth)
                        {
                            if (tapPos.Y >= InventorySlots[i].Position.Y &&
                                tapPos.Y <= InventorySlots[i].Position.Y + WorldConfig.InventorySlotHeight)
                            {
                                inSlot = true;
                                UsingItem = true;
                                // CloseTheInventory runs before UseItem, so the overlay is already
                                // closed when the item acts; it sets InventorySlots to null, and
                                // the loop breaks right after. Inventory itself is untouched, so
                                // Inventory[i] still refers to the tapped stack.
                                CloseTheInventory();
                                Inventory[i].ItemInstance.UseItem();
                                break;
                            }
                        }
                    }
                }

                // After an item or scanner hit, CloseTheInventory has set BombScanner and
                // ScannerMap to null, so their tests below are skipped; AutoScannerInventory is
                // not cleared and is still tested.
                if (BombScanner != null)
                {
                    if (tapPos.X >= BombScanner.Rectangle.X &&
                            tapPos.X <= BombScanner.Rectangle.X + BombScanner.Rectangle.Width)
                    {

                        if (tapPos.Y >= BombScanner.Rectangle.Y &&
                            tapPos.Y <= BombScanner.Rectangle.Y + BombScanner.Rectangle.Height)
                        {
                            inSlot = true;
                            CloseTheInventory();
                            ScannerManager.ChooseNodesToBeScanned();
                        }

                    }
                }

                if (AutoScannerInventory != null)
                {
                    if (tapPos.X >= AutoScannerInventory.Rectangle.X &&
                            tapPos.X <= AutoScannerInventory.Rectangle.X + WorldConfig.InventorySlotWidth)
                    {

                        if (tapPos.Y >= AutoScannerInventory.Rectangle.Y &&
                            tapPos.Y <= AutoScannerInventory.Rectangle.Y + WorldConfig.InventorySlotHeight)
                        {
                            // A hit toggles the auto scanner and closes the overlay; inSlot stays
                            // false on this path, so the closing step at the end runs too.
                            if (ScannerManager.AutoScannerON)
                            {
                                ScannerManager.AutoScannerON = false;
                                CloseTheInventory();
                            }
                            else
                            {
                                ScannerManager.AutoScannerON = true;
                                CloseTheInventory();
                            }
                        }
                    }
                }

                if (ScannerMap != null)
                {
                    if (tapPos.X >= ScannerMap.Rectangle.X &&
                            tapPos.X <= ScannerMap.Rectangle.X + WorldConfig.InventorySlotWidth)
                    {

                        if (tapPos.Y >= ScannerMap.Rectangle.Y &&
                            tapPos.Y <= ScannerMap.Rectangle.Y + WorldConfig.InventorySlotHeight)
                        {
                            // The scanner map is shown before the overlay closes.
                            MapScanner.ShowScannerMap();
                            inSlot = true;
                            CloseTheInventory();
                        }
                    }
                }
                if (!inSlot)
                    CloseTheInventory();
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This method removes Item from Inventory.
        /// </summary>
        /// <param name="item">
        /// Item.
        /// </param>
        public static void RemoveFromInventory(Item item)
        {
            try
            {
                // Takes one from the first stack whose ID equals the item's Name and drops the
                // stack when it reaches zero: quantity 3 becomes 2 and stays, quantity 1 becomes 0
                // and is removed. No match leaves the inventory unchanged; a null item or null
                // Inventory throws and is logged.
                for (int i = 0; i < Inventory.Count; i++)
                {
                    if (Inventory[i].ID == item.Name)
                    {
                        Inventory[i].Quantity -= 1;
                        if (Inventory[i].Quantity <= 0)
                            Inventory.RemoveAt(i);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This methods prepares inventory for drawing.
        /// </summary>
        public static void PrepareInventory()
        {
            InventorySlot slot = null;
            Item item;
            Rectangle screenRect, slotRect;

            int i;

            try
            {
                //Close the Scanner Context
                ScannerManager.ExitChooseNodesMode();

                // InventorySlots is appended to, not cleared, so it should be null, as
                // CloseTheInventory leaves it, when this runs, or slot i stops lining up with
                // Inventory[i]. EvenSlotPos and OddSlotPos must already hold the first left and
                // right slot positions.
                for (i = 0; i < Inventory.Count; i++)
                {
                    // Each stack's ID is looked up as an item name to read its VisibleInInventory
                    // flag.
                    item = LevelManager.GetItemByName(Inventory[i].ID);

                    if (InventorySlots == null)
                        InventorySlots = new List<InventorySlot>();

                    // Hidden items get a slot that is never shown, so slot i stays matched to
                    // Inventory[i]. Parity, and the "last" flags, are always worked out from the
                    // full Inventory list.
                    if (!item.VisibleInInventory)
                    {
                        InventorySlots.Add(new InventorySlot());
                        continue;
                    }

                    slot = new InventorySlot();

                    if (i % 2 == 0)
                    {
                        slot.Position = EvenSlotPos;
                        slotRect = new Rectangle((int)EvenSlotPos.X,
                                                    (int)EvenSlotPos.Y,
                                                        WorldConfig.InventorySlotWidth,
                                                        WorldConfig.InventorySlotHeight);
                        // With slots 90 wide, even slots move left and odd slots right by 120
                        // (width plus a third).
                        EvenSlotPos.X -= WorldConfig.InventorySlotWidth + (WorldConfig.InventorySlotWidth / 3);
                    }
                    else
                    {
                        slot.Position = OddSlotPos;
                        slotRect = new Rectangle((int)OddSlotPos.X,
                                                    (int)OddSlotPos.Y,
                                                        WorldConfig.InventorySlotWidth,
                                                        WorldConfig.InventorySlotHeight);
                        OddSlotPos.X += WorldConfig.InventorySlotWidth + (WorldConfig.InventorySlotWidth / 3);
                    }

                    //Code below is used for 'fancy' slots.
                    screenRect = new Rectangle(0, 0, Cache.GraphicsDevice.Viewport.Width, Cache.GraphicsDevice.Viewport.Height);
                    // A slot is shown only if it overlaps the viewport at all; one pushed fully
                    // off either side stays hidden and cannot be tapped in UseItemFromInventory.
                    if (screenRect.Intersects(slotRect))
                    {
                        slot.IsVisible = true;
                    }
                    else slot.IsVisible = false;

                    screenRect = new Rectangle(0, 0, 0, 0);
                    slotRect = new Rectangle(0, 0, 0, 0);
                    // The flags mark the outermost slot on each side. With 4 items, index 3 (odd,
                    // right) gets IsLastRight and index 2 (even, left) gets IsLastLeft; with 5
                    // items, index 4 (even) gets IsLastLeft and index 3 (odd) gets IsLastRight.
                    if (Inventory.Count % 2 == 0)
                    {
                        if (i == Inventory.Count - 1)
                            slot.IsLastRight = true;
                        if (i == Inventory.Count - 1 - 1)
                            slot.IsLastLeft = true;
                    }
                    else
                    {
                        if (i == Inventory.Count - 1)
                            slot.IsLastLeft = true;
                        if (i == Inventory.Count - 1 - 1)
                            slot.IsLastRight = true;
                    }

                    // InventorySlots stays null for an empty inventory.
                    InventorySlots.Add(slot);
                }

                //Bomb Scanner
                if (BombScanner == null)
                    BombScanner = new BombScannerInventory();

                // The three scanner tiles form a row two slot heights below the screen's centre
                // line, a third of a slot apart. With an 800-wide viewport and 90-wide slots the
                // scanner sits at X 235, the auto scanner at 355 and the map at 475, each 90 wide,
                // so the auto scanner is centred.
                BombScanner.InventorySlot =
                new Rectangle((Cache.GraphicsDevice.Viewport.Width / 2) - (WorldConfig.InventorySlotWidth / 2) -
                WorldConfig.InventorySlotWidth - (WorldConfig.InventorySlotWidth / 3),
                    (Cache.GraphicsDevice.Viewport.Height / 2) + (WorldConfig.InventorySlotHeight * 2),
                        WorldConfig.InventorySlotWidth, WorldConfig.InventorySlotHeight);

                // The scanner's tap and draw rectangle copies its slot frame; ScannerMap below is
                // set up the same way.
                BombScanner.Rectangle =
                    new Rectangle(BombScanner.InventorySlot.X, BombScanner.InventorySlot.Y, WorldConfig.InventorySlotWidth,
                    WorldConfig.InventorySlotHeight);

                //Auto Scanner Inventory
                if (AutoScannerInventory == null)
                    AutoScannerInventory = new AutoScannerInventory();

                AutoScannerInventory.Rectangle =
                    new Rectangle((Cache.GraphicsDevice.Viewport.Width / 2) - (WorldConfig.InventorySlotWidth / 2),
                        (Cache.GraphicsDevice.Viewport.Height / 2) + (WorldConfig.InventorySlotHeight * 2),
                            WorldConfig.InventorySlotWidth, WorldConfig.InventorySlotHeight);

                //Scanner Map Inventory
                if (ScannerMap == null)
                    ScannerMap = new ScannedNodesMapInventory();

                ScannerMap.InventorySlot =
                new Rectangle((Cache.GraphicsDevice.Viewport.Width / 2) + (WorldConfig.InventorySlotWidth / 2) +
                WorldConfig.InventorySlotWidth / 3,
                    (Cache.GraphicsDevice.Viewport.Height / 2) + (WorldConfig.InventorySlotHeight * 2),
                        WorldConfig.InventorySlotWidth, WorldConfig.InventorySlotHeight);

                ScannerMap.Rectangle =
                    new Rectangle(ScannerMap.InventorySlot.X, ScannerMap.InventorySlot.Y, WorldConfig.InventorySlotWidth,
                    WorldConfig.InventorySlotHeight);

            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// This methods draws inventory.
        /// </summary>
        public static void DrawInventory()
        {
            StringBuilder splitSecretWord = null;
            int j;

            try
            {
                // Draws the overlay only while the action menu is open: grey screen, each visible
                // slot with its item, name above and count below, the secret word, then the three
                // scanner tiles.
                if (WorldManager.IsAvatarActionMenuOpen)
                {
                    Cache.Draw(Cache.GetTexture("greyedOutBackground").Text2D,
                        new Rectangle(0, 0, Cache.GraphicsDevice.Viewport.Width, Cache.GraphicsDevice.Viewport.Height), Color.White);

                    if (InventorySlots != null && InventorySlots.Count > 0)
                    {
                        for (j = 0; j < InventorySlots.Count; j++)
                        {
                            if (InventorySlots[j].IsVisible)
                            {
                                Cache.Draw(Cache.GetTexture("inventorySlot").Text2D,
                                    new Rectangle((int)InventorySlots[j].Position.X,
                                        (int)InventorySlots[j].Position.Y, WorldConfig.InventorySlotWidth,
                                            WorldConfig.InventorySlotHeight), Color.White);


                                // Slot j draws Inventory[j]; both lists line up.
                                Cache.Draw(Cache.GetTexture(Inventory[j].ItemInstance.TextureName).Text2D,
                                    new Rectangle((int)InventorySlots[j].Position.X,
                                        (int)InventorySlots[j].Position.Y, WorldConfig.InventorySlotWidth,
                                            WorldConfig.InventorySlotHeight), Color.White);

                                // The name frame sits right above the slot,
                                // InventorySlotNameFrameHeight tall, with text inset 5 pixels; the
                                // count frame below starts at the slot's bottom edge.
                                Cache.Draw(Cache.GetTexture("MessageBox").Text2D,
                                    new Rectangle((int)InventorySlots[j].Position.X,
                                        (int)InventorySlots[j].Position.Y - WorldConfig.InventorySlotNameFrameHeight,
                                        WorldConfig.InventorySlotWidth, WorldConfig.InventorySlotNameFrameHeight),
                                        Color.White);
                                Cache.DrawString(Cache.GetFont("small").FontFace,
                                        Inventory[j].ItemInstance.Name,
                                            new Vector2((int)InventorySlots[j].Position.X + 5,
                                            (int)InventorySlots[j].Position.Y - WorldConfig.InventorySlotNameFrameHeight + 5),
                                            15, Color.Black);

                                Cache.Draw(Cache.GetTexture("MessageBox").Text2D,
                                    new Rectangle((int)InventorySlots[j].Position.X,
                                        (int)InventorySlots[j].Position.Y + WorldConfig.InventorySlotHeight,
                                        WorldConfig.InventorySlotWidth, WorldConfig.InventorySlotCountFrameHeight),
                                        Color.White);

                                Cache.DrawString(Cache.GetFont("small").FontFace,
                                                Inventory[j].Quantity.ToString(),
                                                    new Vector2((int)InventorySlots[j].Position.X + 15,
                                                    (int)InventorySlots[j].Position.Y + WorldConfig.InventorySlotHeight + 10),
                                                    15, Color.Black);
                            }
                        }
                    }

                    //Secret Word to guess
                    splitSecretWord = new StringBuilder(LevelManager.CurrentMap.ChosenSecretWord.PrepareSecretString());
                    // The font key comes from WorldConfig.LetterFontFace, and PrepareSecretString
                    // supplies the text shown after the label.
                    Cache.DrawString(Cache.GetFont(WorldConfig.LetterFontFace).FontFace, "Secret Word: " + splitSecretWord.ToString(),
                        new Vector2(20, 10), 15, Color.DarkRed);

                    if (BombScanner != null)
                    {
                        Cache.Draw(Cache.GetTexture("MessageBox").Text2D,
                                new Rectangle(BombScanner.Rectangle.X, BombScanner.Rectangle.Y - WorldConfig.InventorySlotNameFrameHeight,
                                WorldConfig.InventorySlotWidth, WorldConfig.InventorySlotNameFrameHeight),
                                Color.White);

                        Cache.DrawString(Cache.GetFont("small").FontFace,
                            "Scanner",
                            new Vector2(BombScanner.Rectangle.X + 5,
                            BombScanner.Rectangle.Y - WorldConfig.InventorySlotNameFrameHeight + 5),
                            15, Color.Black);

                        // Slot frame first, then the tile image on top, both at the same
                        // rectangle.
                        Cache.Draw(Cache.GetTexture("inventorySlot").Text2D, BombScanner.InventorySlot, Color.White);
                        Cache.Draw(Cache.GetTexture("BombScanner").Text2D, BombScanner.Rectangle, Color.White);
                    }

                    if (AutoScannerInventory != null)
                    {
                        Cache.Draw(Cache.GetTexture("MessageBox").Text2D,
                                new Rectangle(AutoScannerInventory.Rectangle.X, AutoScannerInventory.Rectangle.Y - WorldConfig.InventorySlotNameFrameHeight,
                                WorldConfig.InventorySlotWidth, WorldConfig.InventorySlotNameFrameHeight),
                                Color.White);


                        Cache.DrawString(Cache.GetFont("small").FontFace,
                                "Auto Scanner",
                                new Vector2(AutoScannerInventory.Rectangle.X + 5,
                                AutoScannerInventory.Rectangle.Y - WorldConfig.InventorySlotNameFrameHeight + 5),
                                15, Color.Black);


                        // The tile image reflects the current ScannerManager.AutoScannerON state.
                        if (ScannerManager.AutoScannerON)
                        {
                            Cache.Draw(Cache.GetTexture("AutoScannerON").Text2D, AutoScannerInventory.Rectangle, Color.White);
                        }
                        else Cache.Draw(Cache.GetTexture("AutoScannerOFF").Text2D, AutoScannerInventory.Rectangle, Color.White);
                    }

                    if (WorldManager.ScannerMap != null)
                    {
                        Cache.Draw(Cache.GetTexture("MessageBox").Text2D,
                                new Rectangle(ScannerMap.Rectangle.X, ScannerMap.Rectangle.Y - WorldConfig.InventorySlotNameFrameHeight,
                                WorldConfig.InventorySlotWidth, WorldConfig.InventorySlotNameFrameHeight),
                                Color.White);


                        Cache.DrawString(Cache.GetFont("small").FontFace,
                                "The Map",
                                new Vector2(ScannerMap.Rectangle.X + 5,
                                ScannerMap.Rectangle.Y - WorldConfig.InventorySlotNameFrameHeight + 5),
                                15, Color.Black);



                        Cache.Draw(Cache.GetTexture("inventorySlot").Text2D, ScannerMap.InventorySlot, Color.White);
                        Cache.Draw(Cache.GetTexture("ScannerMap").Text2D, ScannerMap.Rectangle, Color.White);
                    }

                    InventoryClosed = false;
                }
                else
                    InventoryClosed = true;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

    }
}
