/*
 * Holds one level's state: its cells, the cell being played, secret-word and bomb progress, point
 * values and award flags. It also decides whether the avatar may move. IsFreeToGo checks portals
 * first, then bombs, then obstacles. A plain portal switches cells through LevelManager, while an
 * end portal pays each reward once and saves it through StorageManager. IsObstacleOnMovePath tests
 * the avatar's queued move points against a rectangle, and IsFreeToGoSimulation tests a candidate
 * rectangle against blocking static obstacles only. These methods read the shared Cache.Avatar and
 * CurrentMapCell, so the cell must be set before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Util;
using Microsoft.Xna.Framework;
using Util.Classes;
using Util.Helpers;
using World.Classes;
using Characters;
using System.Xml.Serialization;
using World;

namespace Levels
{
    /// <summary>
    /// level (game map) description
    /// each Map consist of MapCells
    /// </summary>
    public class Map
    {
        public string Name;

        public string Title;

        public List<MapCell> MapCells;

        /// <summary>
        /// This is the cell being played, and IsFreeToGo, IsFreeToGoSimulation and Draw dereference
        /// it. The portal loop reads LevelManager.CurrentMap.CurrentMapCell instead, which is this
        /// field only when this map is the current map.
        /// </summary>
        public MapCell CurrentMapCell;

        public List<Obstacle> AvailableObstacles;

        public List<Item> AvailableItems;

        public List<Bomb> AvailableBombs;

        public List<NPC> NPCs;

        /// <summary>
        /// The constructor leaves this null, unlike WordProps, which starts as an empty list, so
        /// code reading it must allow for null.
        /// </summary>
        public List<WordProposition> WordPropositions;

        public List<LetterPlacement> LetterPlacements;

        /// <summary>
        /// This is null from the constructor, yet an end portal reads its Word and Solved, so it
        /// must be set before the avatar reaches one.
        /// </summary>
        public SecretWord ChosenSecretWord;

        /// <summary>
        /// When this equals ChosenSecretWord.Word.Length, every letter is found; when it is less,
        /// letters remain, which the password-only rewards require.
        /// </summary>
        public int LettersFound;

        public bool BombFound;

        public bool BombDefused;

        public bool RewardAwardedForAllLetters;

        public bool RewardAwardedForDefusingBomb;

        public int WildPasswordGuesses;

        /// <summary>
        /// These three flags make each end-portal reward pay once. A block runs only while its
        /// flags are false, sets them when it pays, and then calls SaveAwardedStarsForTheMap.
        /// </summary>
        public bool StarsAwardedForAllLetters;

        public bool StarsAwardedForBombDefused;

        public bool StarsAwardedForSolvingSecretWord;

        /// <summary>
        /// This total rises at the end portal, but the additions go through
        /// LevelManager.CurrentMap.Points, so they land here only when this map is the current one.
        /// </summary>
        public int Points;

        public int PointsForFinding1Letter;

        public int PointsForFindingAllLetters;

        public int PointsForDefusingBomb;

        public int PointsForGuessingPassword;

        public int PointsForDefusingBomb1;

        public int PointsForDefusingBomb2;

        public int PointsForDefusingBomb3;

        public int DefaultWildPassGuessesNumber;

        public List<NPCInfo> NPCInfo;

        public List<WordProposition> WordProps;

        bool _IsCurrentMap;
        public bool IsCurrentMap { get { return _IsCurrentMap; } set { _IsCurrentMap = value; } }

        int _AvatarOutOfTheWaterCounter;
        /// <summary>
        /// This rises when the diving avatar's move path still meets the water obstacle it entered
        /// but its future rectangle no longer touches it. The check for 1 resets it to 0, so it
        /// holds 0 between calls.
        /// </summary>
        public int AvatarOutOfTheWaterCounter { get { return _AvatarOutOfTheWaterCounter; } set { _AvatarOutOfTheWaterCounter = value; } }

        /// <summary>
        /// Gives a fresh map empty lists, no cell, no secret word, no awards and zeroed progress.
        /// If an exception is thrown, it is logged and the fields not yet set keep their type
        /// defaults.
        /// </summary>
        public Map()
        {
            try
            {
                this.Name = "THESURVIVALISTMAP";
                this.Title = "THE MAP";
                this.MapCells = new List<MapCell>();
                this.CurrentMapCell = null;
                this.IsCurrentMap = false;
                this.AvailableBombs = new List<Bomb>();
                this.AvailableItems = new List<Item>();
                this.AvailableObstacles = new List<Obstacle>();
                this.NPCs = new List<NPC>();
                this.WordProps = new List<WordProposition>();
                this.WordPropositions = null;
                this.LetterPlacements = new List<LetterPlacement>();
                this.ChosenSecretWord = null;
                this.LettersFound = 0;
                this.BombFound = false;
                this.BombDefused = false;
                this.RewardAwardedForAllLetters = false;
                this.RewardAwardedForDefusingBomb = false;
                this.WildPasswordGuesses = 0;
                this.PointsForFinding1Letter = 0;
                this.PointsForFindingAllLetters = 0;
                this.PointsForDefusingBomb = 0;
                this.PointsForGuessingPassword = 0;
                this.PointsForDefusingBomb1 = 0;
                this.PointsForDefusingBomb2 = 0;
                this.PointsForDefusingBomb3 = 0;
                // This is the only nonzero count set here: 3 wild password guesses by default,
                // while WildPasswordGuesses itself starts at 0.
                this.DefaultWildPassGuessesNumber = 3;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// checks to see whether the avatar may move to a specific map position. further describes what actions are taking place
        /// based on the current position of the avatar on the map
        /// ex: avatar moves on to a portal - then as result he will be placed to a neighbour mapcell
        /// cheacks for obstacles/water and does corresponding actions
        /// </summary>
        /// <returns></returns>
        public bool IsFreeToGo()
        {
            // Order matters. A portal hit returns before bombs or obstacles are checked, and a
            // bomb hit returns before obstacles, so a portal overlapping a bomb always wins.
            try
            {
                 Obstacle obstacle = null;

                 bool result = true;

                 // Portals test the avatar's current rectangle as [x, y, width, height], while
                 // bombs and obstacles test FuturePosition. So a portal fires once the avatar
                 // stands on it, not when it is about to step onto it.
                 int[] avatarPos = new int[] { (int)Cache.Avatar.CurrentPosition.X, (int)Cache.Avatar.CurrentPosition.Y, Cache.Avatar.Width, Cache.Avatar.Height };

                //checks for the portal rectangle first
                for (int counter = 0; counter < LevelManager.CurrentMap.CurrentMapCell.Portals.Count; counter++)
                {
                    if (LevelManager.CurrentMap.CurrentMapCell.Portals[counter].PortalRectangle.Intersects(new Rectangle(avatarPos[0], avatarPos[1], avatarPos[2], avatarPos[3])))
                    {
                        // End portals score and save; any other portal is handed to
                        // LevelManager.SetCurrentMapCell.
                        if (LevelManager.CurrentMap.CurrentMapCell.Portals[counter].IsEnd)
                        {
                            // This is local, so it resets on every call. Once any block below
                            // shows a message it stops the rest, giving at most one reward message
                            // per call.
                            bool mapOutDialogFired = false;

                            if (ChosenSecretWord.Word.Length == LettersFound && BombDefused)
                            {
                                if (!mapOutDialogFired)
                                {
                                    // Pays only while none of the three flags is set. For example,
                                    // with PointsForFindingAllLetters 100, PointsForDefusingBomb
                                    // 50 and Points 0, Points becomes 150, all flags are set and
                                    // every later block skips. If any flag was already set, this
                                    // block adds nothing even with the bomb defused.
                                    if (!StarsAwardedForAllLetters && !StarsAwardedForBombDefused && !StarsAwardedForSolvingSecretWord)
                                    {
                                        LevelManager.CurrentMap.Points += PointsForFindingAllLetters + PointsForDefusingBomb;
                                        StarsAwardedForBombDefused = true;
                                        StarsAwardedForAllLetters = true;
                                        StarsAwardedForSolvingSecretWord = true;
                                        StorageManager.SaveAwardedStarsForTheMap();
                                        // SavePointsAndStarsForTheMap runs while the message text
                                        // is built, after Points was raised, and its return value
                                        // is shown as the star count.
                                        MessageBox.ShowMessage("You receive " + LevelManager.CurrentMap.Points.ToString() + " for finding all letters and defusing the bomb! Number of stars: " + StorageManager.SavePointsAndStarsForTheMap().ToString());
                                        MessageBox.IsLastMessageBox = true;
                                        mapOutDialogFired = true;
                                    }
                                }
                            } 
                            
                            // Rewards all letters found, with or without the bomb. It is skipped
                            // after block one paid, both through mapOutDialogFired and through the
                            // flags block one set.
                            if (ChosenSecretWord.Word.Length == LettersFound)
                            {
                                if (!mapOutDialogFired)
                                {
                                    if (!StarsAwardedForAllLetters && !StarsAwardedForSolvingSecretWord)
                                    {
                                        LevelManager.CurrentMap.Points += PointsForFindingAllLetters;
                                        StarsAwardedForAllLetters = true;
                                        StarsAwardedForSolvingSecretWord = true;
                                        StorageManager.SaveAwardedStarsForTheMap();
                                        MessageBox.ShowMessage("You receive " + LevelManager.CurrentMap.Points.ToString() + " for finding all letters! Number of stars: " + StorageManager.SavePointsAndStarsForTheMap().ToString());
                                        MessageBox.IsLastMessageBox = true;
                                        mapOutDialogFired = true;
                                    }
                                }
                            } 
                            
                            // Rewards the password being solved and the bomb defused while some
                            // letters are still unfound.
                            if (BombDefused && ChosenSecretWord.Solved && ChosenSecretWord.Word.Length > LettersFound)
                            {
                                if (!mapOutDialogFired)
                                {
                                    if (!StarsAwardedForSolvingSecretWord && !StarsAwardedForBombDefused)
                                    {
                                        LevelManager.CurrentMap.Points += PointsForGuessingPassword + PointsForDefusingBomb;
                                        StarsAwardedForBombDefused = true;
                                        StarsAwardedForSolvingSecretWord = true;
                                        StorageManager.SaveAwardedStarsForTheMap();
                                        MessageBox.ShowMessage("You receive " + LevelManager.CurrentMap.Points.ToString() + " for guessing the password and defusing the bomb! Number of stars: " + StorageManager.SavePointsAndStarsForTheMap().ToString());
                                        MessageBox.IsLastMessageBox = true;
                                        mapOutDialogFired = true;
                                    }
                                }
                            }

                            // The password alone pays once, like the other rewards.
                            if (ChosenSecretWord.Solved && ChosenSecretWord.Word.Length > LettersFound)
                            {
                                // This is reached when block three did not pay, for instance
                                // because the bomb is still armed, and it pays
                                // PointsForGuessingPassword alone.
                                if (!mapOutDialogFired && !StarsAwardedForSolvingSecretWord)
                                {
                                    LevelManager.CurrentMap.Points += PointsForGuessingPassword;
                                    StarsAwardedForSolvingSecretWord = true;
                                    StorageManager.SaveAwardedStarsForTheMap();
                                    MessageBox.ShowMessage("You receive " + LevelManager.CurrentMap.Points.ToString() + " for guessing the password! Number of stars: " + StorageManager.SavePointsAndStarsForTheMap().ToString());
                                    MessageBox.IsLastMessageBox = true;
                                    mapOutDialogFired = true;
                                }
                            }

                            // Runs when nothing was paid this call, such as a return visit after
                            // the rewards were awarded. Then the flags make every block above
                            // skip, and only the star total is shown and saved.
                            if (!mapOutDialogFired)
                            {
                                MessageBox.ShowMessage("You receive: " + StorageManager.SavePointsAndStarsForTheMap().ToString() + " stars. Come back and get all 3!");
                                MessageBox.IsLastMessageBox = true;
                                StorageManager.SaveAwardedStarsForTheMap();
                                StorageManager.SavePointsAndStarsForTheMap();
                            }
                        }
                        else
                        {
                            // Switches the level to this portal's target cell; the move itself is
                            // still refused by the return below.
                            LevelManager.SetCurrentMapCell(LevelManager.CurrentMap.CurrentMapCell.Portals[counter]);

                            avatarPos = null;
                        }

                        // Any portal hit, end or not, refuses the move and ends the check, and
                        // only the first intersecting portal in list order is handled.
                        return false;
                    }
                }
                //checks for a bomb
                for (int counter = 0; counter < this.CurrentMapCell.Bombs.Count; counter++)
                {
                    var bombCoordinates = new int[] { (int)CurrentMapCell.Bombs[counter].Position.X, (int)CurrentMapCell.Bombs[counter].Position.Y, CurrentMapCell.Bombs[counter].Dimensions[0], CurrentMapCell.Bombs[counter].Dimensions[1] };

                    if (IsObstacleOnMovePath(bombCoordinates))
                    {
                        var bombData = new int[] { (int)CurrentMapCell.Bombs[counter].Position.X, (int)CurrentMapCell.Bombs[counter].Position.Y, CurrentMapCell.Bombs[counter].Dimensions[0], CurrentMapCell.Bombs[counter].Dimensions[1] };

                        var avatarData = new int[] { (int)Cache.Avatar.FuturePosition.X, (int)Cache.Avatar.FuturePosition.Y, Cache.Avatar.Width, Cache.Avatar.Height };

                        if (WorldManager.IsObstacleTouched(bombData, avatarData))
                        {
                            return false;
                        }
                    }
                }

                avatarPos = null;

                if (CurrentMapCell.Obstacles != null)
                {
                    // result turns false only right before the break below, so no later obstacle
                    // can reset a block; the other branches keep it true or set it true.
                    for (int counter = 0; counter < this.CurrentMapCell.Obstacles.Count; counter++)
                    {
                        var coordinates = new int[] { (int)CurrentMapCell.Obstacles[counter].Position.X, (int)CurrentMapCell.Obstacles[counter].Position.Y, CurrentMapCell.Obstacles[counter].Dimensions[0], CurrentMapCell.Obstacles[counter].Dimensions[1] };

                        if (IsObstacleOnMovePath(coordinates))
                        {
                            var obstacleData = new int[] { (int)CurrentMapCell.Obstacles[counter].Position.X, (int)CurrentMapCell.Obstacles[counter].Position.Y, CurrentMapCell.Obstacles[counter].Dimensions[0], CurrentMapCell.Obstacles[counter].Dimensions[1] };

                            var avatarData = new int[] { (int)Cache.Avatar.FuturePosition.X, (int)Cache.Avatar.FuturePosition.Y, Cache.Avatar.Width, Cache.Avatar.Height };

                            if (WorldManager.IsObstacleTouched(obstacleData, avatarData))
                            {
                                // Non-walkable obstacles block the move. Walkable ones let the
                                // avatar through, with dive handling when they are water.
                                if (!CurrentMapCell.Obstacles[counter].Walkable)
                                {
                                    result = false;

                                    if (CurrentMapCell.Obstacles[counter].Type == Util.Helpers.PublicEnums.ObstacleType.StaticHarm)
                                    {
                                        // Landmines are recognised only among StaticHarm
                                        // obstacles, by an ObstacleID containing "landmine" in any
                                        // letter case. The event list comes from the obstacle that
                                        // LevelManager.GetObstacleByName returns, and a null
                                        // result raises nothing.
                                        if (CurrentMapCell.Obstacles[counter].ObstacleID.ToLower().Contains("landmine"))
                                        {
                                            obstacle = LevelManager.GetObstacleByName(CurrentMapCell.Obstacles[counter].ObstacleID);

                                            if (obstacle != null)
                                            {
                                                for (int counterEvents = 0; counterEvents < obstacle.Events.Count; counterEvents++)
                                                {
                                                    // Only the first onLandmineStepped event is raised.
                                                    // The touched placement goes in as its first
                                                    // parameter, so Parameters must not be empty.
                                                    if (obstacle.Events[counterEvents].EventType == Util.Helpers.PublicEnums.EventType.onLandmineStepped)
                                                    {
                                                        obstacle.Events[counterEvents].Parameters[0].Parameter = CurrentMapCell.Obstacles[counter];

                                                        World.EventHandler.RaiseEvent(obstacle.Events[counterEvents]);

                                                        break;
                                                    }
                                                }
                                            }

                                            obstacle = null;
                                        }
                                    }

                                    // The first blocking obstacle ends the scan, so obstacles
                                    // after it get no water handling on this call.
                                    break;
                                }
                                else
                                {
                                    if (CurrentMapCell.Obstacles[counter].IsWater == true)
                                    {
                                        // The previous state is saved only on entering water, so
                                        // later water frames do not overwrite it with Dive; the
                                        // exit path restores from it.
                                        if (Cache.Avatar.Position != Util.Helpers.PublicEnums.AvatarPosition.Dive)
                                        {
                                            Cache.Avatar.SetPreviousState();
                                        }

                                        Cache.Avatar.SetState(Util.Helpers.PublicEnums.AvatarPosition.Dive);

                                        Cache.Avatar.DetermineAndSetWalkDirection();

                                        // Remembers which water obstacle was entered, so only
                                        // leaving that same obstacle ends the dive.
                                        WorldManager.WaterObstacle = CurrentMapCell.Obstacles[counter].ObstacleID;
                                    }
                                }
                            }
                            else
                            {
                                result = true;

                                // Reached when the move path meets the obstacle but the
                                // FuturePosition rectangle does not, which is how leaving water is
                                // detected.
                                if (CurrentMapCell.Obstacles[counter].IsWater == true)
                                {
                                    if (Cache.Avatar.Position == Util.Helpers.PublicEnums.AvatarPosition.Dive)
                                    {
                                        if (WorldManager.WaterObstacle != null)
                                        {
                                            if (CurrentMapCell.Obstacles[counter].ObstacleID == WorldManager.WaterObstacle)
                                            {
                                                this.AvatarOutOfTheWaterCounter += 1;

                                                // The counter is 0 on entry, so it always reaches 1
                                                // here and the dive ends on the first such check.
                                                // For example, 0 becomes 1, the previous position is
                                                // restored, WaterObstacle is cleared and the counter
                                                // returns to 0.
                                                if (AvatarOutOfTheWaterCounter == 1)
                                                {
                                                    Cache.Avatar.Position = Cache.Avatar.PreviousPosition;

                                                    Cache.Avatar.DetermineAndSetWalkDirection();

                                                    WorldManager.WaterObstacle = null;

                                                    AvatarOutOfTheWaterCounter = 0;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // True unless a blocking obstacle was touched.
                return result;
            }
            catch (Exception ex)
            {
                // Any exception, such as a null reference to the cell, the secret word or
                // Cache.Avatar, is logged and the move is refused.
                ErrorLogging.LogError(ex);

                return false;
            }
        }

        /// <summary>
        /// check the positions of the movePoints qeque for intersection with the obstacles and bombrects
        /// if even 1 movePoint intersects with the object => take action on the obstacle
        /// </summary>
        /// <param name="objectData">coordinates of the rectangle</param>
        /// <returns></returns>
        public bool IsObstacleOnMovePath(int[] objectData)
        {
            // Takes a rectangle as [x, y, width, height] and returns true on the first MovePoints
            // entry whose Pos intersects it. An empty MovePoints gives false, and an array shorter
            // than four throws, which is logged and gives false.
            try
            {
                for (int counter = 0; counter < Cache.Avatar.MovePoints.Count; counter++)
                {
                    if (Cache.Avatar.MovePoints[counter].Pos.Intersects(new Rectangle(objectData[0], objectData[1], objectData[2], objectData[3])))
                    {
                        return true;
                    }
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
        /// checks to see whether the avatar may fit into the given rectangle / to a specific position
        /// </summary>
        /// <returns></returns>
        public bool IsFreeToGoSimulation(int[] avatarPos)
        {
            // result starts true, so a cell with null or empty Obstacles always lets the avatar
            // fit.
            bool result = true;

            try
            {
                if (CurrentMapCell.Obstacles != null)
                {
                    if (CurrentMapCell.Obstacles.Count > 0)
                    {
                        for (int counter = 0; counter < CurrentMapCell.Obstacles.Count; counter++)
                        {
                            //we are checking only static obstacles here as others will not cause problems

                            if (CurrentMapCell.Obstacles[counter].Walkable == false && (CurrentMapCell.Obstacles[counter].Type == Util.Helpers.PublicEnums.ObstacleType.StaticNoHarm || CurrentMapCell.Obstacles[counter].Type == Util.Helpers.PublicEnums.ObstacleType.StaticNoHarmInteractive))
                            {
                                //check to see whether the avatar is on a obstacle
                                var obstacleData = new int[] { (int)CurrentMapCell.Obstacles[counter].Position.X, (int)CurrentMapCell.Obstacles[counter].Position.Y, CurrentMapCell.Obstacles[counter].Dimensions[0], CurrentMapCell.Obstacles[counter].Dimensions[1] };

                                // avatarPos uses the same [x, y, width, height] layout. Only
                                // non-walkable StaticNoHarm and StaticNoHarmInteractive obstacles
                                // count, so StaticHarm obstacles, such as landmines, and all
                                // walkable obstacles never reject a position.
                                if (WorldManager.IsObstacleTouched(obstacleData, avatarPos))
                                {
                                    result = false;

                                    break;
                                }
                            }
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);

                // An exception reports the position as not fitting.
                return false;
            }
        }

        /// <summary>
        /// main render for the level
        /// </summary>
        public void Draw()
        {
            // CurrentMapCell must be set; with a null cell the exception is logged and nothing is
            // drawn.
            try
            {
                //draw the map section
                CurrentMapCell.DrawCell();

                Cache.GraphicsDevice.Clear(Color.White);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
    }
}
