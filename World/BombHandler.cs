/*
 * Runs the wire-defusing minigame for the bomb in WorldManager.BombInstanceBeingDefused.
 * PrepareDefusingWires gives every wire a distinct slot ID and marks one as the defusing wire;
 * DrawWires places wires by difficulty and ID; Shuffle animates pairwise slot swaps one move per
 * several calls. Taps go to IsPlayerCuttingTheWire or IsPlayerCancelingTheDefusing. A cut sets a
 * shrink rate that DrawBombDefusingHeat applies to the heat band until it is hidden, which
 * DrawBombPass and DrawBombFailed wait for. All progress lives in shared static flags, so
 * ResetBombFields must run before a fresh bomb.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Levels;

namespace World
{
    /// <summary>
    /// Everything is static, so only one defusing session can exist at a time. The fields fall into
    /// three groups: public flags that other code reads to sequence the minigame, private animation
    /// state for the pair of wires currently being swapped, and cached textures and layout
    /// rectangles that are built once. _HeatRectHeightModifier is the number of pixels the heat
    /// band shrinks per DrawBombDefusingHeat call: 0 while idle, 3 after a cut and -1 right after
    /// ResetBombFields. _HeatRectY of -1 means no upper-row wire was found.
    /// </summary>
    public static class BombHandler
    {
        #region fields

        //bool to check if bombPrep has been completed
        public static bool PrepCompleted;

        //bool to check if should start shuffling
        public static bool StartShuffle;

        //amount of time that elapsed since the wires have been drawn
        public static double TimeElapsedSinceWiresDrawn;

        //bool to check if the wires should be covered, if not the wires are shown and the timer is subtracted
        public static bool CoverWires;

        //bool to check if shuffle is done
        public static bool ShuffleDone;

        //bool to check if player has cut the bomb wire correctly
        public static bool BombPass;

        //bool to check if player has cut bomb wire wrongly/scissors hit a wire of different id
        public static bool BombFail;

        //number of attempters player can take for defusing the bomb
        public static int NumberOfAttempts;

        //bool to check if bomb fail information is shown
        public static bool ShowingBombFailInformation;

        //ratio for displaying the fail information
        public static float BombFailedInformationAlphaRatio;

        //number to increments information alpha
        public static float BombFailedInformationAlphaIncrementor;

        //bool to check if bomb fail information is shown
        public static bool ShowingBombFailedInfo1;

        //indicates current shuffle move number
        public static int ShuffleMoveNumber;

        //indicates if bomb heat should be drawn
        public static bool DrawBombHeat;

        //rectangle that will hold the wires
        public static Rectangle WiresRect;

        //holds already assigned ids to flags
        static List<int> _AssignedIDs;

        //indicates if random wire is chosen
        static bool _DefusingWireChosen;

        //stores flag a original position
        static Vector2 _WireAOriginalPosition;

        //stores flag b original position
        static Vector2 _WireBOriginalPosition;

        //indicates if flag a is finished with shuffling
        static bool _WireAFinishedShuffling;

        //indicates if flag b is finished with shuffling
        static bool _WireBFinishedShuffling;

        //stores color of wires
        static string _WireColorA;

        //stores color of wires
        static string _WireColorB;

        //indicates if shuffle has started
        static bool Shuffling;

        //indicates if start shuffle has been set
        static bool _StartShuffleSet;

        //indicates if bomb pass processed
        static bool _BombPassProcessed;

        //indicates if the fail flag is set
        static bool _ShowingBombFailedInfo1set;

        //indicates if information about bomb fail has been shown
        static bool _BombFailInformationShowed;

        //indicates if all positions have been set
        static bool _AllPositionsHaveBeenSet;

        //heat rect y value
        static int _HeatRectY;

        //heat rect height
        static int _HeatRectHeight;

        //height modifier
        static int _HeatRectHeightModifier;

        //indicates whether the heat is one piece removed from the original place
        static bool _HeatHidden;

        //indicates if heat lvl has been initialized
        static bool _HeatLvl2Inited;

        //bool to check if the heat rect has been created
        static bool _HeatRectCreated;

        //rectangle that represents current power up hud
        static Rectangle _HeatPowerUpHUD;

        //rectangle that represents the current power down hud - the small one, with complete powers
        static Rectangle _HeatPowerUpHUDSmall;

        //indicates if the powerups have been drawn
        static bool _PowerUpsDrawn;

        //indicates is pos has been set for cancel button
        static bool _CancelButtonPosSet;

        //holds defusing exit/cancel button position
        static int[] _CancelButtonPos;

        //indicates if textures for defusing wires have been obtained
        static bool _TexturesObtained;

        //stores empty slot thexture
        static Texture2D _WireSlotEmptyTexture;

        //stores power up HUD texture
        static Texture2D _PowerUpHUDTexture;

        //stores power up empty slot texture
        static Texture2D _PowerUpEmptySlotTexture;

        //stores heat 3 texture
        static Texture2D _Heat3Texture;

        //stores heat 1 texture
        static Texture2D _HeatTexture;

        //stores heat 0 texture
        static Texture2D _Heat0Texture;

        //stores cancel button texture
        static Texture2D _CancelButtonTexture;

        #endregion

        #region methods

        //this method prepares PowerUps to be drawn
        static void _PreparePowerupsToBeDrawn(Rectangle powerupHUD)
        {
            // Lays out WorldManager.Powerups in one row inside the panel rectangle passed in by
            // DrawPowerUpsHUD, and gives each power-up a font and a count-label position.
            // _DrawPowerUps later draws purely from these stored values, so it must run after this
            // method.
            try
            {
                //indicates starting offset for HUD drawing
                int powerupStartingOffsetX = 30;

                //5tore small font
                SpriteFont smallFont = Util.Cache.GetFont("VerySmallFont").FontFace;

                // Layout happens only on the first call. Slots keep the positions computed from
                // the first panel rectangle passed in until ResetBombFields clears _PowerUpsDrawn;
                // the cancel path leaves the flag set.
                if (!_PowerUpsDrawn)
                {
                    //start the loop
                    for (int i = 0; i < WorldManager.Powerups.Count; i++)
                    {
                        //set powerup rect
                        WorldManager.Powerups[i].Rect.X = powerupHUD.X + powerupStartingOffsetX;
                        // Slots are 60 by 60 pixels, sit 70 pixels below the panel top and step 80
                        // pixels apart, starting 30 pixels in. With a panel at X 190 the first
                        // three slots start at X 220, 300 and 380.
                        WorldManager.Powerups[i].Rect.Y = powerupHUD.Y + 70;
                        WorldManager.Powerups[i].Rect.Width = 60;
                        // The count label below is placed 10 pixels left of the slot's right edge
                        // and 15 pixels above its bottom. A slot at (220, 480) gives a label at
                        // (270, 525).
                        WorldManager.Powerups[i].Rect.Height = 60;

                        //assign font
                        WorldManager.Powerups[i].FontFace = smallFont;

                        //assign count info text position 
                        WorldManager.Powerups[i].CountInfoTextPosition = new Vector2(WorldManager.Powerups[i].Rect.X + WorldManager.Powerups[i].Rect.Width - 10, WorldManager.Powerups[i].Rect.Y + WorldManager.Powerups[i].Rect.Height - 15);

                        //increment powerup starting offset
                        powerupStartingOffsetX += 80;
                    }

                    // The flag is set only after the loop finishes, so if an exception stops the
                    // layout midway, the next call lays everything out again.
                    _PowerUpsDrawn = true;
                }
            }
            catch (Exception ex)
            {
                // All methods in this class except CreateNumber catch exceptions, log them through
                // Util.ErrorLogging and carry on. Methods that return a number return -1 in that
                // case.
                Util.ErrorLogging.LogError(ex);
            }
        }

        //this method assign wire ids
        static int _AssignRandomWireID(int difficulty, Util.Classes.BombWire currentlyBeingProcessedWire,
            int wiresCount, int index)
        {
            // Produces a slot ID from 0 to wiresCount-1 that has not been handed out yet for this
            // bomb. Candidates come from GetTheRandomNumber (0 to 19), are shrunk into range by
            // repeated division and are redrawn while they collide with _AssignedIDs. When
            // _AssignedIDs starts empty, the IDs of all wires together form a permutation of 0 to
            // wiresCount-1. PrepareDefusingWires stores the returned value directly as the wire's
            // ID.
            int id = -1;

            try
            {
                //check if list needs initialization
                if (_AssignedIDs == null)
                {
                    _AssignedIDs = new List<int> { };
                    _DefusingWireChosen = false;
                }

                //create random number generator
                Random random = new Random();

                //generate first numbe
                id = GetTheRandomNumber();

                //check if ids equal
                if (id == index)
                {
                    // Redraws while the raw candidate equals the wire's list index. The comparison
                    // uses the value before it is scaled into range below.
                    while (id == index)
                    {
                        id = GetTheRandomNumber();
                    }
                }

                //check if generated ID is out of range
                if (id > wiresCount - 1)
                {
                    // Integer division by the wire count repeats until the value fits. With 5
                    // wires, 17 becomes 3. With 3 wires, 17 becomes 5 and then 1. Candidates
                    // already in range are kept as drawn.
                    while (id > wiresCount - 1)
                    {
                        id /= wiresCount;
                    }
                }

                //check is list already contains a wire with such id
                if (_AssignedIDs.Contains(id))
                {
                    // Each redraw is scaled the same way and retried until it lands on an unused
                    // ID. For example, with 3 wires and IDs 0 and 2 taken, only a candidate that
                    // reduces to 1 ends the loop. Both branches add the final ID, so _AssignedIDs
                    // grows by one per call.
                    while (_AssignedIDs.Contains(id))
                    {
                        //create number
                        id = GetTheRandomNumber();

                        if (id > wiresCount - 1)
                        {
                            while (id > wiresCount - 1)
                            {
                                id /= wiresCount;
                            }
                        }
                    }

                    //add the id if does not contain
                    _AssignedIDs.Add(id);
                }
                else
                {
                    //add random number to list
                    _AssignedIDs.Add(id);
                }

                return id;
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
                return -1;
            }
        }

        //this method customizes id as it stores an integer value for position procedure
        static int CustomizeID(int ID, int wiresCount)
        {
            try
            {
                ID--;

                if (ID < 0)
                {
                    ID++;
                }

                if (ID > wiresCount)
                {
                    ID = -1;
                }

                return ID;
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
                return -1;
            }
        }

        //this method sets defusing wire/real wire
        static void SetDefusingWire()
        {
            //create a new random object
            Random random = new Random();

            try
            {
                // Marks one wire as the defusing wire by choosing a random entry of _AssignedIDs
                // and flagging the first wire that carries that ID. It must run after every wire
                // has its ID, and PrepareDefusingWires ensures this by calling it after its
                // assignment loop. _DefusingWireChosen stops a later call from marking a second
                // wire until _AssignRandomWireID (after a null list) or ResetBombFields clears it.
                if (!_DefusingWireChosen)
                {
                    //pick a random id out of the assigned ids
                    int realWireID = _AssignedIDs[random.Next(_AssignedIDs.Count)];

                    //found the wire with same ID and set as defusing wire
                    for (int i = 0; i < WorldManager.BombInstanceBeingDefused.Wires.Count; i++)
                    {
                        // DefusingWire belongs to the wire object, not to the ID. It therefore
                        // stays with that wire while Shuffle swaps IDs between wires, and
                        // IsPlayerCuttingTheWire checks the flag on whichever wire is tapped.
                        if (WorldManager.BombInstanceBeingDefused.Wires[i].ID == realWireID)
                        {
                            WorldManager.BombInstanceBeingDefused.Wires[i].DefusingWire = true;
                            _DefusingWireChosen = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
            }
        }

        //get random number
        static int GetTheRandomNumber()
        {
            int[] numbers;

            //local vars
            int amountOfRepetition = 0,
            maxAmountOfRepeat = 0,
            myElement = 0;

            // Returns the most frequent value among the 30 numbers from CreateNumber, preferring
            // the smaller value on a tie. Results fall between 0 and 19, because the random
            // entries are at most 19 and the check digit is at most 9. The -1 result comes only
            // from the catch block.
            try
            {
                numbers = CreateNumber(30);

                // Counts each entry's occurrences with a full inner scan, which makes 30 × 30
                // comparisons. myElement ends up indexing one occurrence of the winning value, and
                // the first entry always starts the maximum because any count is at least 1.
                for (int i = 0; i < numbers.Length; i++)
                {
                    amountOfRepetition = 0;
                    for (int j = 0; j < numbers.Length; j++)
                    {
                        if (numbers[i] == numbers[j])
                        {
                            amountOfRepetition += 1;
                        }
                    }

                    //keep the most repeated number, the smallest one on a tie
                    if (amountOfRepetition == maxAmountOfRepeat)
                    {
                        // If 4 and 11 each occur three times and no value occurs more often,
                        // whichever of them is met second is compared with the current pick, and 4
                        // is kept.
                        if (numbers[myElement] > numbers[i])
                        {
                            maxAmountOfRepeat = amountOfRepetition;
                            myElement = i;
                        }
                    }
                    else if (amountOfRepetition > maxAmountOfRepeat)
                    {
                        maxAmountOfRepeat = amountOfRepetition;
                        myElement = i;
                    }
                }

                return numbers[myElement];
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
                return -1;
            }
        }

        //this method reshuffles bomb moves so that when it is placed in order it defuses the bomb
        static void ReshuffleMoves()
        {
            //local vars
            int skip = -1;

            // Swaps the MoveType of neighbouring moves inside each turn, pairing index 0 with 1, 2
            // with 3 and so on; an odd last move keeps its type. Moves A, B, C, D, E become B, A,
            // D, C, E, and a second call restores the original order. Only the MoveType values
            // change, while the move objects stay in place. DrawBombFailedInfo calls this after a
            // wrong cut, so the next Shuffle replays the moves in the new order.
            try
            {
                Util.Helpers.PublicEnums.WireShuffleType moveType;
                //loop through the turns
                for (int i = 0; i < WorldManager.BombInstanceBeingDefused.Shuffle.Turns.Count; i++)
                {
                    for (int j = 0; j < WorldManager.BombInstanceBeingDefused.Shuffle.Turns[i].Moves.Count; j++)
                    {
                        // skip holds the index just used as the right half of a pair, and reaching
                        // that index resets skip to -1. Every turn ends with skip back at -1 for
                        // both even and odd move counts, so pairing restarts at index 0 in each
                        // turn.
                        if (skip != j)
                        {
                            moveType = WorldManager.BombInstanceBeingDefused.Shuffle.Turns[i].Moves[j].MoveType;
                            // True when a following move exists to pair with. For a last move at
                            // an even index this is false, so that move keeps its type.
                            if (!(j + 1 > WorldManager.BombInstanceBeingDefused.Shuffle.Turns[i].Moves.Count - 1))
                            {
                                WorldManager.BombInstanceBeingDefused.Shuffle.Turns[i].Moves[j].MoveType = WorldManager.BombInstanceBeingDefused.Shuffle.Turns[i].Moves[j + 1].MoveType;
                                WorldManager.BombInstanceBeingDefused.Shuffle.Turns[i].Moves[j + 1].MoveType = moveType;
                                skip = j + 1;
                            }
                        }
                        else
                        {
                            skip = -1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
            }
        }

        //this method is used to generate number randomly
        public static int[] CreateNumber(int length)
        {
            //create a random class instance
            Random rnd = new Random();

            //create an array of size equal to length
            int[] numbers = new int[length];

            //start the loop
            for (int i = 0; i < length - 1; i++)
            {
                // Builds length numbers: the first length-1 are random values from 0 to 19, and
                // the last is a check digit computed over them. Unlike the other methods it has no
                // try/catch, so its exceptions reach the caller. length must be at least 1 because
                // index length-1 is always written. A length of 1 yields just a single 0.
                numbers[i] = rnd.Next(20);
            }

            //local vars
            int checkSum = 0;
            // A Luhn-style checksum. Walking left from the last random entry, every other value is
            // doubled, starting with that entry. A doubled value above 9 is reduced by 9, and
            // everything is summed. Entries 7 and 4 give 4 × 2 = 8, then 7, for a sum of 15.
            int mod = 10;
            int number = 0;

            //local bool
            bool isDouble = true;
            //start the loop
            for (int i = length - 2; i >= 0; i--)
            {
                number = numbers[i];
                if (isDouble)
                {
                    // Entries go up to 19, so a doubled value can reach 38. Subtracting 9 then
                    // leaves up to 29, which means doubled terms are not limited to one digit.
                    number = number * 2;
                    if (number > 9)
                    {
                        number = number - 9;
                    }
                }
                checkSum += number;
                isDouble = !isDouble;
            }

            //local vars
            int checkDigit = checkSum % mod;
            // The digit tops the sum up to the next multiple of 10. A sum of 15 gives 15 % 10 = 5
            // and then 10 − 5 = 5. A sum already divisible by 10 gives 0, so the digit always lies
            // between 0 and 9.
            if (checkDigit > 0)
            {
                checkDigit = mod - checkDigit;
            }

            numbers[length - 1] = checkDigit;

            return numbers;
        }

        //this method preps bomb according to the bomb difficulty, used when player is about to defuse the bomb
        public static void PrepareDefusingWires()
        {
            // Sets up the current bomb for a defusing attempt. It loads textures and the cancel
            // button position once, resets the fade and heat state, gives every wire a slot ID and
            // then picks the defusing wire. The body runs once per session: later calls return at
            // once until ResetBombFields or the cancel path clears PrepCompleted.
            try
            {
                if (PrepCompleted)
                {
                    return;
                }

                //check if textures have been obtained
                if (!_TexturesObtained)
                {
                    // Textures are fetched from Util.Cache only on the first call. ResetBombFields
                    // nulls them and clears _TexturesObtained together, so the next preparation
                    // fetches them again. The cancel path keeps them.
                    _PowerUpEmptySlotTexture = Util.Cache.GetTexture("powerUpEmptySlot").Text2D;
                    _PowerUpHUDTexture = Util.Cache.GetTexture("PowerUpHUD").Text2D;
                    _Heat3Texture = Util.Cache.GetTexture("heat3").Text2D;
                    _HeatTexture = Util.Cache.GetTexture("heat1").Text2D;
                    _WireSlotEmptyTexture = Util.Cache.GetTexture("WireSlotEmpty").Text2D;
                    _CancelButtonTexture = Util.Cache.GetTexture("button1").Text2D;
                    _Heat0Texture = Util.Cache.GetTexture("heat").Text2D;
                    _TexturesObtained = true;
                }

                //check if cancel button pos is set
                if (!_CancelButtonPosSet)
                {
                    // The cancel button hugs the right edge. Its X is the viewport width minus the
                    // configured button width, for example 800 − 100 = 700, and its Y is fixed at
                    // 20. Entry 0 is X and entry 1 is Y; both IsPlayerCancelingTheDefusing and
                    // DrawBombDefusingHeat read them.
                    _CancelButtonPos = new int[2] {
                        Util.Cache.GraphicsDevice.Viewport.Width - WorldManager.WorldConfig.BombDefusingCancelButtonWidth, 20
                    };

                    _CancelButtonPosSet = true;
                }

                //initial alpha ratio
                BombFailedInformationAlphaRatio = 0.20f;
                // Messages in DrawBombFailedInfo start 20 percent faded toward transparent. Each
                // message stage ends once the ratio reaches 1.0.
                BombFailedInformationAlphaIncrementor = 0.0105f;
                // Heat state returns to its not-yet-built stage. DrawBombDefusingHeat rebuilds
                // WiresRect from the wire positions once DrawWires sets _AllPositionsHaveBeenSet
                // again.
                _HeatRectCreated = false;

                // -1 marks that no upper-row wire has been seen yet. DrawBombDefusingHeat switches
                // to the taller band only when this becomes 0 or more.
                _HeatRectY = -1;
                _HeatRectHeight = -1;
                _AllPositionsHaveBeenSet = false;

                // A modifier of 0 keeps the band still until a cut sets it to 3. The power-up
                // panel is drawn only while the modifier is 0 or less.
                _HeatRectHeightModifier = 0;
                _HeatHidden = false;
                _HeatLvl2Inited = false;

                // All IDs must be assigned before SetDefusingWire runs, because it picks from the
                // IDs collected in _AssignedIDs during this loop.
                for (int i = 0; i < WorldManager.BombInstanceBeingDefused.Wires.Count; i++)
                {
                    WorldManager.BombInstanceBeingDefused.Wires[i].ID = _AssignRandomWireID(WorldManager.BombInstanceBeingDefused.Difficulty, WorldManager.BombInstanceBeingDefused.Wires[i], WorldManager.BombInstanceBeingDefused.Wires.Count, i);
                }
                SetDefusingWire();
                PrepCompleted = true;
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
            }
        }

        //this method choosed position to put the bomb if nearby bombs
        public static Vector2 ChooseRandomBombPosition()
        {
            try
            {
                return new Vector2(-1, -1);
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
                return new Vector2(-1, -1);
            }

        }

        //this method checks if player is hitting the wire
        public static void IsPlayerCuttingTheWire(Vector2 tapPos)
        {
            // Handles a tap during the covered phase. The first wire whose rectangle strictly
            // contains the tap is marked as being cut, and the outcome is recorded in BombPass or
            // BombFail. Either way NumberOfAttempts drops by one and the heat band starts
            // shrinking. DrawBombPass and DrawBombFailed act only after the band has shrunk away.
            try
            {
                // Taps are ignored while DrawBombFailedInfo is showing a message, so a tap during
                // the fade cannot start a second cut.
                if (ShowingBombFailInformation) { return; }

                // Cutting is possible only after the shuffle has finished and the wires are hidden
                // behind empty slots.
                if (CoverWires && ShuffleDone)
                {
                    //loop through the wires
                    for (int i = 0; i < WorldManager.BombInstanceBeingDefused.Wires.Count; i++)
                    {
                        // The strict comparisons mean a tap exactly on a wire's border does not
                        // count. With a wire at X 280 and width 60, a tap must lie strictly
                        // between X 280 and 340.
                        if (tapPos.X > WorldManager.BombInstanceBeingDefused.Wires[i].CurrentPosition.X &&
                            tapPos.X < WorldManager.BombInstanceBeingDefused.Wires[i].CurrentPosition.X +
                            WorldManager.BombInstanceBeingDefused.Wires[i].Width &&
                            tapPos.Y > WorldManager.BombInstanceBeingDefused.Wires[i].CurrentPosition.Y &&
                            tapPos.Y < WorldManager.BombInstanceBeingDefused.Wires[i].CurrentPosition.Y +
                            WorldManager.BombInstanceBeingDefused.Wires[i].Height)
                        {
                            WorldManager.BombInstanceBeingDefused.Wires[i].PlayerCutting = true;
                            // From now on the heat band shrinks by 3 pixels per
                            // DrawBombDefusingHeat call. A 150-pixel band disappears after 50
                            // calls, which sets _HeatHidden and unblocks DrawBombPass or
                            // DrawBombFailed. A positive modifier also stops DrawPowerUpsHUD from
                            // drawing the panel.
                            _HeatRectHeightModifier = 3;

                            if (WorldManager.BombInstanceBeingDefused.Wires[i].DefusingWire)
                            {
                                //set bomb pass to true, this will trigger the pass animation as well as return the player back
                                BombPass = true;
                                BombFail = false;
                                // Attempts drop even on success, and DrawBombPass picks the reward
                                // by what is left. A first-try cut starting from 3 leaves 2 and
                                // earns PointsForDefusingBomb1.
                                NumberOfAttempts--;
                            }
                            else
                            {
                                //set bomb fail flag, this will trigger the bomb fail animation as well as return the player back
                                BombFail = true;
                                // Clearing _StartShuffleSet lets DrawBombFailed flag a new shuffle
                                // once the failure messages are done.
                                // StorageManager.SaveBombStateForTheMap is called after the
                                // attempt count has already dropped.
                                _StartShuffleSet = false;
                                WorldManager.TimeSubtracted = false;
                                // Restarts the fade for the first failure message stage.
                                BombFailedInformationAlphaRatio = 0.2f;
                                NumberOfAttempts--;
                                StorageManager.SaveBombStateForTheMap();
                                _BombFailInformationShowed = false;

                                //reset shuffle move number which will be used for drawing bomb 
                                ShuffleMoveNumber = 0;

                                BombPass = false;
                            }
                            // Only the first matching wire is processed, so overlapping rectangles
                            // cannot cost two attempts from one tap.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
            }
        }

        //this method reset bomb fields
        public static void ResetBombFields()
        {
            // Returns every static field to its start value before a new bomb: three attempts, an
            // empty ID list, no textures and no layout. Unlike the cancel path, it also clears the
            // cached textures, the power-up layout and the cancel button position. The next
            // PrepareDefusingWires and DrawPowerUpsHUD calls therefore rebuild them.
            try
            {
                PrepCompleted = false;
                StartShuffle = false;
                TimeElapsedSinceWiresDrawn = 0;
                CoverWires = false;
                ShuffleDone = false;
                BombPass = false;
                BombFail = false;
                // Three attempts per bomb. DrawBombPass has point values only for 2, 1 or 0
                // attempts remaining after a successful cut.
                NumberOfAttempts = 3;
                ShowingBombFailInformation = false;
                BombFailedInformationAlphaRatio = 0;
                BombFailedInformationAlphaIncrementor = 0;
                ShowingBombFailedInfo1 = false;
                ShuffleMoveNumber = 0;
                DrawBombHeat = false;
                WiresRect = new Rectangle();
                _AssignedIDs = new List<int>();
                _DefusingWireChosen = false;
                _WireAOriginalPosition = new Vector2();
                _WireBOriginalPosition = new Vector2();
                _WireAFinishedShuffling = false;
                _WireBFinishedShuffling = false;
                _WireColorA = string.Empty;
                _WireColorB = string.Empty;
                Shuffling = false;
                _StartShuffleSet = false;
                _BombPassProcessed = false;
                _ShowingBombFailedInfo1set = false;
                _BombFailInformationShowed = false;
                _AllPositionsHaveBeenSet = false;
                _HeatRectY = -1;
                _HeatRectHeight = -1;
                // PrepareDefusingWires later sets this to 0. While it is -1, each
                // DrawBombDefusingHeat call makes the band one pixel taller and moves it up by one
                // pixel.
                _HeatRectHeightModifier = -1;
                _HeatHidden = false;
                _HeatLvl2Inited = false;
                _HeatRectCreated = false;
                _HeatPowerUpHUD = new Rectangle();
                _HeatPowerUpHUDSmall = new Rectangle();
                _PowerUpsDrawn = false;
                _CancelButtonPosSet = false;
                _CancelButtonPos = null;
                // The texture fields and _TexturesObtained have to be cleared together.
                // PrepareDefusingWires refetches only while the flag is false, so clearing only
                // the textures would leave the draw calls with null textures.
                _TexturesObtained = false;
                _WireSlotEmptyTexture = null;
                _PowerUpHUDTexture = null;
                _PowerUpEmptySlotTexture = null;
                _Heat3Texture = null;
                _HeatTexture = null;
                _Heat0Texture = null;
                _CancelButtonTexture = null;
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
            }
        }

        //this method checks if player is canceling the defusing
        public static void IsPlayerCancelingTheDefusing(Vector2 tapPos)
        {
            // Ends the current session when the Exit button is tapped after the shuffle. One
            // attempt is spent and stored with WorldManager.SaveBombTries, and per-bomb state
            // returns to its start values so the bomb can be prepared again. WorldManager then
            // leaves defusing mode. Cached textures, the button position and the power-up layout
            // are kept.
            try
            {
                if (_CancelButtonPosSet)
                {
                    // The Exit button is drawn only after the shuffle, and taps are accepted under
                    // the same ShuffleDone condition.
                    if (ShuffleDone)
                    {
                        // The button spans from _CancelButtonPos[0] to that value plus the
                        // configured width, and from Y 20 down by the configured height. Borders
                        // are excluded.
                        if (tapPos.X > _CancelButtonPos[0] && tapPos.X < _CancelButtonPos[0] + WorldManager.WorldConfig.BombDefusingCancelButtonWidth &&
                           tapPos.Y > _CancelButtonPos[1] && tapPos.Y < _CancelButtonPos[1] + WorldManager.WorldConfig.BombDefusingCancelButtonHeight)
                        {
                            NumberOfAttempts--;

                            // This save must happen before BombBeingDefused is set to null at the
                            // end of this block, because the call takes it as its argument.
                            WorldManager.SaveBombTries(WorldManager.BombBeingDefused, NumberOfAttempts);

                            DrawBombHeat = false;
                            _HeatRectCreated = false;

                            BombPass = true;
                            BombFail = false;

                            //reset fields to their beginning state
                            _AssignedIDs = null;
                            // With PrepCompleted false and _AssignedIDs null, the next
                            // PrepareDefusingWires assigns new IDs and chooses a new defusing
                            // wire.
                            PrepCompleted = false;
                            StartShuffle = false;
                            TimeElapsedSinceWiresDrawn = -1;
                            CoverWires = true;
                            ShuffleDone = false;
                            ShowingBombFailInformation = false;
                            ShuffleMoveNumber = 0;
                            DrawBombHeat = false;
                            ShowingBombFailedInfo1 = false;
                            Shuffling = false;
                            _StartShuffleSet = false;
                            _WireAFinishedShuffling = false;
                            _WireBFinishedShuffling = false;
                            _BombPassProcessed = false;
                            _BombFailInformationShowed = false;
                            _AllPositionsHaveBeenSet = false;
                            // PositionsSetCT and the per-wire CurrentPositionAssigned flags return
                            // to zero. DrawWires then lays out every wire again from its new ID
                            // and sets _AllPositionsHaveBeenSet anew.
                            WorldManager.BombInstanceBeingDefused.PositionsSetCT = 0;
                            WorldManager.WiresShown = false;
                            WorldManager.ElapsedDefusingWireGracePeriod = -1;

                            // DefusingWire is cleared on every wire so that SetDefusingWire's next
                            // choice is the only marked wire.
                            foreach (var wire in WorldManager.BombInstanceBeingDefused.Wires)
                            {
                                wire.DefusingWire = false;
                                wire.CurrentPositionAssigned = false;
                                wire.PlayerCutting = false;
                            }

                            // These three are cleared last because the statements above still read
                            // BombInstanceBeingDefused and BombBeingDefused.
                            WorldManager.IsDefusingBomb = false;
                            WorldManager.BombBeingDefused = null;
                            WorldManager.BombInstanceBeingDefused = null;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
            }
        }

        //this method shuffles wires
        public static void Shuffle()
        {
            //local vars
            int wiresMovesCount = 0;

            // Advances the current shuffle move by one animation step per call. Each MoveType
            // names two slot IDs. On the first call of a move, the positions and colors of the two
            // wires holding those IDs are stored. On later calls the wires slide toward each
            // other's stored position by ShuffleSpeed, snapping into place and taking the other's
            // ID on arrival. When both have arrived the next move begins, and ShuffleDone is set
            // after the last move.
            try
            {
                DrawBombHeat = true;

                //loop through the turns
                for (int i = 0; i < WorldManager.BombInstanceBeingDefused.Shuffle.Turns.Count; i++)
                {
                    // wiresMovesCount ends up holding the move count of the last turn visited. The
                    // end-of-move check below compares ShuffleMoveNumber with it.
                    wiresMovesCount = WorldManager.BombInstanceBeingDefused.Shuffle.Turns[i].Moves.Count;

                    if (ShuffleMoveNumber > WorldManager.BombInstanceBeingDefused.Shuffle.Turns[i].Moves.Count)
                    {
                        return;
                    }

                    // Every turn is visited at the same ShuffleMoveNumber, and all turns share the
                    // single set of wire A and wire B fields.
                    switch (WorldManager.BombInstanceBeingDefused.Shuffle.Turns[i].Moves[ShuffleMoveNumber].MoveType)
                    {
                        // Pairs by move type. Along X: FourFive swaps IDs 0 and 1, FiveSix swaps 1
                        // and 2, sixSeven swaps 2 and 3, and sevenEight swaps 3 and 4. Along Y:
                        // oneOne swaps 1 and 5, twoTwo swaps 2 and 6, and threeThree swaps 3 and
                        // 7. Along X in the upper row: oneTwo swaps 5 and 6, and TwoThree swaps 6
                        // and 7. In each pair the first ID is wire A and the second is wire B.
                        case Util.Helpers.PublicEnums.WireShuffleType.FourFive:
                            //loop through the wires
                            for (int j = 0; j < WorldManager.BombInstanceBeingDefused.Wires.Count; j++)
                            {
                                // Wire A holds the lower middle-row ID, which DrawWires places
                                // further left, so it moves right.
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 0)
                                {
                                    // On the first call of a move, A's start position and color
                                    // are recorded and it is marked unfinished. Nothing moves on
                                    // this call.
                                    if (!Shuffling)
                                    {
                                        _WireAOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorA = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireAFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        // Once both wires are done nothing moves. The color test
                                        // separates the two wires while they briefly share an ID:
                                        // whichever arrives first takes the other's ID, so until
                                        // the second one arrives both carry it. A wire whose color
                                        // differs from the stored one is skipped. This relies on
                                        // the two swapped wires having different Color values.
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorA != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            // A moves ShuffleSpeed pixels per call until it
                                            // reaches B's stored X. At a distance of 120 and a
                                            // speed of 40 it passes 40, 80 and 120 pixels along,
                                            // and it is marked finished on the following call.
                                            if (_WireBOriginalPosition.X > WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X += (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                // Snapping sets the exact stored X, so the final
                                                // position does not depend on whether the distance
                                                // is a multiple of ShuffleSpeed. Taking ID 1 records
                                                // that A now occupies B's slot.
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X = _WireBOriginalPosition.X;
                                                _WireAFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 1;
                                            }
                                        }

                                    }
                                }
                                // This check runs even when the branch above has just given this
                                // wire ID 1 in the same pass; the color test inside then skips it.
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 1)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireBOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorB = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireBFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorB != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            // B mirrors A: it moves left toward A's stored X and
                                            // takes ID 0 on arrival.
                                            if (_WireAOriginalPosition.X < WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X -= (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X = _WireAOriginalPosition.X;
                                                _WireBFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 0;
                                            }
                                        }

                                    }
                                }
                            }
                            break;
                        // Same mechanism as FourFive, shifted one slot right: IDs 1 and 2 trade
                        // places along X.
                        case Util.Helpers.PublicEnums.WireShuffleType.FiveSix:
                            //loop through the wires
                            for (int j = 0; j < WorldManager.BombInstanceBeingDefused.Wires.Count; j++)
                            {
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 1)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireAOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorA = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireAFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorA != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_WireBOriginalPosition.X > WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X += (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X = _WireBOriginalPosition.X;
                                                _WireAFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 2;
                                            }
                                        }

                                    }
                                }
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 2)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireBOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorB = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireBFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorB != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_WireAOriginalPosition.X < WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X -= (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X = _WireAOriginalPosition.X;
                                                _WireBFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 1;
                                            }
                                        }

                                    }
                                }
                            }
                            break;
                        // Same mechanism for IDs 2 and 3 along X.
                        case Util.Helpers.PublicEnums.WireShuffleType.sixSeven:
                            //loop through the wires
                            for (int j = 0; j < WorldManager.BombInstanceBeingDefused.Wires.Count; j++)
                            {
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 2)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireAOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorA = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireAFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorA != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_WireBOriginalPosition.X > WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X += (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X = _WireBOriginalPosition.X;
                                                _WireAFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 3;
                                            }
                                        }

                                    }
                                }
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 3)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireBOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorB = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireBFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorB != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_WireAOriginalPosition.X < WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X -= (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X = _WireAOriginalPosition.X;
                                                _WireBFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 2;
                                            }
                                        }

                                    }
                                }
                            }
                            break;
                        // Same mechanism for IDs 3 and 4 along X. On a layout without an ID 4 no
                        // wire matches, and the finished flags are not set by this move.
                        case Util.Helpers.PublicEnums.WireShuffleType.sevenEight:
                            //loop through the wires
                            for (int j = 0; j < WorldManager.BombInstanceBeingDefused.Wires.Count; j++)
                            {
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 3)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireAOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorA = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireAFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorA != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_WireBOriginalPosition.X > WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X += (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X = _WireBOriginalPosition.X;
                                                _WireAFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 4;
                                            }
                                        }

                                    }
                                }
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 4)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireBOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorB = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireBFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorB != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_WireAOriginalPosition.X < WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X -= (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X = _WireAOriginalPosition.X;
                                                _WireBFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 3;
                                            }
                                        }

                                    }
                                }
                            }
                            break;
                        // Vertical swap between middle-row slot 1 and upper-row slot 5, which
                        // DrawWires places directly above slot 1. A rises by decreasing Y and B
                        // drops by increasing Y. Only Y changes, so the two slots must already
                        // share an X.
                        case Util.Helpers.PublicEnums.WireShuffleType.oneOne:
                            //loop through the wires
                            for (int j = 0; j < WorldManager.BombInstanceBeingDefused.Wires.Count; j++)
                            {
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 1)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireAOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorA = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireAFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorA != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            // A keeps rising by ShuffleSpeed while B's stored Y is
                                            // above its current Y, then snaps to that Y and takes
                                            // ID 5.
                                            if (_WireBOriginalPosition.Y < WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y -= (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y = _WireBOriginalPosition.Y;
                                                _WireAFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 5;
                                            }
                                        }

                                    }
                                }
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 5)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireBOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorB = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireBFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorB != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            // B keeps dropping while A's stored Y is below its
                                            // current Y, then snaps and takes ID 1.
                                            if (_WireAOriginalPosition.Y > WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y += (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y = _WireAOriginalPosition.Y;
                                                _WireBFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 1;
                                            }
                                        }

                                    }
                                }
                            }
                            break;
                        // Vertical swap of IDs 2 and 6. On the difficulty 8 layout, slot 6 sits
                        // directly above slot 2.
                        case Util.Helpers.PublicEnums.WireShuffleType.twoTwo:
                            //loop through the wires
                            for (int j = 0; j < WorldManager.BombInstanceBeingDefused.Wires.Count; j++)
                            {
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 2)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireAOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorA = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireAFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorA != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_WireBOriginalPosition.Y < WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y -= (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y = _WireBOriginalPosition.Y;
                                                _WireAFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 6;
                                            }

                                        }

                                    }
                                }
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 6)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireBOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorB = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireBFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorB != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_WireAOriginalPosition.Y > WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y += (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y = _WireAOriginalPosition.Y;
                                                _WireBFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 2;
                                            }
                                        }

                                    }
                                }
                            }
                            break;
                        // Vertical swap of IDs 3 and 7. On the difficulty 8 layout, slot 7 sits
                        // directly above slot 3.
                        case Util.Helpers.PublicEnums.WireShuffleType.threeThree:
                            //loop through the wires
                            for (int j = 0; j < WorldManager.BombInstanceBeingDefused.Wires.Count; j++)
                            {
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 3)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireAOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorA = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireAFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorA != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_WireBOriginalPosition.Y < WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y -= (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y = _WireBOriginalPosition.Y;
                                                _WireAFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 7;
                                            }
                                        }

                                    }
                                }
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 7)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireBOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorB = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireBFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorB != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_WireAOriginalPosition.Y > WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y += (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.Y = _WireAOriginalPosition.Y;
                                                _WireBFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 3;
                                            }
                                        }

                                    }
                                }
                            }
                            break;
                        // Horizontal swap within the upper row between IDs 5 and 6, with the same
                        // left-to-right roles as the middle-row moves.
                        case Util.Helpers.PublicEnums.WireShuffleType.oneTwo:
                            //loop through the wires
                            for (int j = 0; j < WorldManager.BombInstanceBeingDefused.Wires.Count; j++)
                            {
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 5)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireAOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorA = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireAFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorA != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_WireBOriginalPosition.X > WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X += (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X = _WireBOriginalPosition.X;
                                                _WireAFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 6;
                                            }
                                        }

                                    }
                                }
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 6)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireBOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorB = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireBFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorB != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_WireAOriginalPosition.X < WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X -= (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X = _WireAOriginalPosition.X;
                                                _WireBFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 5;
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        // Horizontal swap within the upper row between IDs 6 and 7.
                        case Util.Helpers.PublicEnums.WireShuffleType.TwoThree:
                            //loop through the wires
                            for (int j = 0; j < WorldManager.BombInstanceBeingDefused.Wires.Count; j++)
                            {
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 6)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireAOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorA = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireAFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorA != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_WireBOriginalPosition.X > WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X += (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X = _WireBOriginalPosition.X;
                                                _WireAFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 7;
                                            }
                                        }

                                    }
                                }
                                if (WorldManager.BombInstanceBeingDefused.Wires[j].ID == 7)
                                {
                                    if (!Shuffling)
                                    {
                                        _WireBOriginalPosition = WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition;
                                        _WireColorB = WorldManager.BombInstanceBeingDefused.Wires[j].Color;
                                        _WireBFinishedShuffling = false;
                                    }
                                    else
                                    {
                                        if (_WireAFinishedShuffling && _WireBFinishedShuffling || _WireColorB != WorldManager.BombInstanceBeingDefused.Wires[j].Color)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_WireAOriginalPosition.X < WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X)
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X -= (float)WorldManager.BombInstanceBeingDefused.Shuffle.ShuffleSpeed;
                                            }
                                            else
                                            {
                                                WorldManager.BombInstanceBeingDefused.Wires[j].CurrentPosition.X = _WireAOriginalPosition.X;
                                                _WireBFinishedShuffling = true;
                                                WorldManager.BombInstanceBeingDefused.Wires[j].ID = 6;
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
                // Setting Shuffling after the switch means the first call of a move only records
                // start data; movement begins on the next call.
                Shuffling = true;
                // ShuffleDone is cleared on every call and set only on the call that completes the
                // last move.
                ShuffleDone = false;

                // A move ends only when both wires have arrived. With 4 moves in the turn,
                // completing move index 3 sets ShuffleDone. ShuffleMoveNumber then becomes 4, and
                // Shuffling goes back to false so a new move would start by recording fresh start
                // data.
                if (_WireAFinishedShuffling && _WireBFinishedShuffling)
                {
                    if (ShuffleMoveNumber == wiresMovesCount - 1)
                    {
                        ShuffleDone = true;
                    }
                    WorldManager.TimeSubtracted = false;
                    Shuffling = false;
                    ShuffleMoveNumber++;
                }
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
            }
        }

        //this method draws the wires
        public static void DrawWires(Util.Classes.BombWire wireToDraw)
        {
            // Draws one wire and gives it a screen slot the first time it is seen. The slot comes
            // from the bomb's Difficulty and the wire's current ID: a middle row centred on the
            // screen, plus an upper row from difficulty 6 up. Slots are one wire width plus 30
            // pixels apart. The slot is computed once per wire, so ID changes made later by
            // Shuffle do not move it here; Shuffle moves the wires itself.
            try
            {
                if (!wireToDraw.CurrentPositionAssigned)
                {
                    // Layouts exist for Difficulty values 3 to 8.
                    switch (WorldManager.BombInstanceBeingDefused.Difficulty)
                    {
                        case 3:
                            switch (wireToDraw.ID)
                            {
                                case 0:
                                    // With an 800-pixel viewport and 60-pixel-wide wires, the
                                    // centre slot X is 400 − 30 = 370 and slots step 90 pixels.
                                    // Difficulty 3 therefore puts IDs 0, 1 and 2 at X 280, 370 and
                                    // 460. All of them sit at viewport height / 2 − wire height /
                                    // 2.
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 -
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 1:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2;
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 2:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 +
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;

                            }
                            break;
                        // Difficulty 4 uses the four outer slots of the five-slot row and leaves
                        // the centre empty. With the numbers above, that gives X 190, 280, 460 and
                        // 550.
                        case 4:
                            switch (wireToDraw.ID)
                            {
                                case 0:
                                    // The outermost slots are two steps from centre: 2 × 60 + 60 =
                                    // 180 pixels, so 370 − 180 = 190 for ID 0.
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 -
                                        (2 * (int)wireToDraw.Width + 60);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 1:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 -
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 2:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 +
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 3:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 +
                                        (2 * (int)wireToDraw.Width + 60);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;

                            }
                            break;
                        // Difficulty 5 fills all five middle slots, from X 190 to 550 in steps of
                        // 90.
                        case 5:
                            switch (wireToDraw.ID)
                            {
                                case 0:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 -
                                        (2 * (int)wireToDraw.Width + 60);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 1:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 -
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 2:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2;
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 3:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 +
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 4:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 +
                                        (2 * (int)wireToDraw.Width + 60);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;

                            }
                            break;
                        // Difficulty 6 uses the same five middle slots as difficulty 5, plus one
                        // upper-row slot for ID 5.
                        case 6:
                            switch (wireToDraw.ID)
                            {
                                case 0:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 -
                                        (2 * (int)wireToDraw.Width + 60);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 1:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 -
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 2:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2;
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 3:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 +
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 4:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 +
                                        (2 * (int)wireToDraw.Width + 60);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 5:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 -
                                        ((int)wireToDraw.Width + 30);
                                    // The upper row is one wire height plus 30 pixels above the
                                    // middle row. This upper slot is directly above the slot of
                                    // wire 1, which is the pair the vertical move type 1-1 swaps.
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2 - ((int)wireToDraw.Height + 30);
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;

                            }
                            break;
                        // Difficulty 7 uses the five middle slots plus upper-row IDs 5 and 6,
                        // placed above the slots of IDs 1 and 3.
                        case 7:
                            switch (wireToDraw.ID)
                            {
                                case 0:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 -
                                        (2 * (int)wireToDraw.Width + 60);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 1:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 -
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 2:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2;
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 3:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 +
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 4:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 +
                                        (2 * (int)wireToDraw.Width + 60);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 5:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 -
                                        ((int)wireToDraw.Width + 30);
                                    // The upper row's Y is the middle row's Y minus one wire
                                    // height minus 30. With a 600-pixel viewport and
                                    // 100-pixel-tall wires, that is 250 − 130 = 120.
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2 -
                                        ((int)wireToDraw.Height + 30);
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 6:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 +
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2 -
                                        ((int)wireToDraw.Height + 30);
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;

                            }
                            break;
                        // Difficulty 8 has an upper row of three slots, with IDs 5, 6 and 7 above
                        // the slots of IDs 1, 2 and 3.
                        case 8:
                            switch (wireToDraw.ID)
                            {
                                case 0:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 -
                                        (2 * (int)wireToDraw.Width + 60);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 1:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 -
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 2:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2;
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 3:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 +
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 4:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 +
                                        (2 * (int)wireToDraw.Width + 60);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2;
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 5:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 -
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2 -
                                        ((int)wireToDraw.Height + 30);
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 6:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2;
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2 -
                                        ((int)wireToDraw.Height + 30);
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;
                                case 7:
                                    wireToDraw.CurrentPosition.X = Util.Cache.GraphicsDevice.Viewport.Width / 2 -
                                        (int)wireToDraw.Width / 2 +
                                        ((int)wireToDraw.Width + 30);
                                    wireToDraw.CurrentPosition.Y = Util.Cache.GraphicsDevice.Viewport.Height / 2 -
                                        (int)wireToDraw.Height / 2 -
                                        ((int)wireToDraw.Height + 30);
                                    wireToDraw.CurrentPositionAssigned = true;
                                    break;

                            }
                            break;
                    }

                    //set all positions if all have been set
                    WorldManager.BombInstanceBeingDefused.PositionsSetCT++;
                    // Counts placements across calls. When the count reaches the wire count the
                    // layout is complete, which DrawBombDefusingHeat waits for, and the counter is
                    // reset for the next layout.
                    if (WorldManager.BombInstanceBeingDefused.PositionsSetCT == WorldManager.BombInstanceBeingDefused.Wires.Count)
                    {
                        _AllPositionsHaveBeenSet = true;
                        WorldManager.BombInstanceBeingDefused.PositionsSetCT = 0;
                    }
                }

                // While the wires are uncovered they are drawn with their own textures. Once
                // covered, only a wire being cut shows its own texture and all others show the
                // empty-slot texture.
                if ((!CoverWires))
                {
                    Util.Cache.Draw(Util.Cache.GetTexture(wireToDraw.Texture).Text2D, new Rectangle(
                    (int)wireToDraw.CurrentPosition.X,
                    (int)wireToDraw.CurrentPosition.Y,
                    (int)wireToDraw.Width,
                    (int)wireToDraw.Height), Color.White);
                }
                else
                {
                    //if the wire is being cut by player then draw it, otherwise draw empty slot
                    if (wireToDraw.PlayerCutting)
                    {
                        Util.Cache.Draw(Util.Cache.GetTexture(wireToDraw.Texture).Text2D, new Rectangle(
                        (int)wireToDraw.CurrentPosition.X,
                        (int)wireToDraw.CurrentPosition.Y,
                        (int)wireToDraw.Width,
                        (int)wireToDraw.Height), Color.White);
                    }
                    else
                    {
                        Util.Cache.Draw(_WireSlotEmptyTexture, new Rectangle(
                        (int)wireToDraw.CurrentPosition.X,
                        (int)wireToDraw.CurrentPosition.Y,
                        (int)wireToDraw.Width,
                        (int)wireToDraw.Height), Color.White);
                    }
                }

                // The panel and the attempts counter are drawn on every DrawWires call, so once
                // per wire drawn. DrawPowerUpsHUD draws nothing until its own conditions hold.
                DrawPowerUpsHUD();

                // The label shows the live NumberOfAttempts, so it changes as soon as a cut or a
                // cancel reduces the count.
                Util.Cache.DrawString(Util.Cache.GetFont("AwardPointsFont").FontFace, "Attempts left: " + NumberOfAttempts.ToString(),
                    new Vector2(10, 10), 20, Microsoft.Xna.Framework.Color.Red);
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
            }
        }

        //this method draws defusing PowerUps HUD
        public static void DrawPowerUpsHUD()
        {
            // Draws the power-up panel under the heat band once the shuffle is done and no cut is
            // in progress. It also stores _HeatPowerUpHUD and _HeatPowerUpHUDSmall, which
            // DrawBombDefusingHeat uses to draw around the panel. Before the first drawing call
            // here, both rectangles are empty.
            try
            {
                // A _HeatRectHeightModifier of 0 or less means no cut is shrinking the band. A cut
                // sets it to 3, and the panel disappears from then on.
                if (_HeatRectCreated && !_HeatHidden && ShuffleDone && _HeatRectHeightModifier <= 0)
                {
                    //create rect to draw powerups against
                    Rectangle powerUpHUD = new Rectangle(Util.Cache.GraphicsDevice.Viewport.Width / 2 - 30 - 180,
                    WiresRect.Y + WiresRect.Height + 30, 450, 150);

                    //draw power ups Hud
                    Util.Cache.Draw(_PowerUpHUDTexture, powerUpHUD, Microsoft.Xna.Framework.Color.White);

                    // The panel is 450 by 150 pixels, starts 210 pixels left of screen centre and
                    // sits 30 pixels below WiresRect. On an 800-wide screen with WiresRect ending
                    // at 380, it spans X 190 to 640 and Y 410 to 560. _HeatPowerUpHUD is its lower
                    // 110 pixels, starting at Y 450.
                    _HeatPowerUpHUD = new Rectangle(powerUpHUD.X, powerUpHUD.Y + 40, powerUpHUD.Width, powerUpHUD.Height - 40);
                    // _HeatPowerUpHUDSmall is a 198 by 40 strip placed 125 pixels in and 3 pixels
                    // down from the panel top. In the example it spans X 315 to 513.
                    _HeatPowerUpHUDSmall = new Rectangle(powerUpHUD.X + 125, powerUpHUD.Y + 3, 198, 40);
                    // The layout must run before _DrawPowerUps, which draws at the rectangles and
                    // label positions the layout sets.
                    _PreparePowerupsToBeDrawn(powerUpHUD);
                    _DrawPowerUps();
                }
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
            }
        }

        //this method draws defusing powrups
        static void _DrawPowerUps()
        {
            // Draws every power-up as an empty-slot texture, with an "X" and its count in black at
            // the position _PreparePowerupsToBeDrawn computed, for example "X3" for a count of 3.
            try
            {
                for (int i = 0; i < WorldManager.Powerups.Count; i++)
                {
                    //draw empty 
                    Util.Cache.Draw(_PowerUpEmptySlotTexture, WorldManager.Powerups[i].Rect, Microsoft.Xna.Framework.Color.White);

                    //draw count info
                    Util.Cache.DrawString(WorldManager.Powerups[i].FontFace, "X" + WorldManager.Powerups[i].Count.ToString(),
                        WorldManager.Powerups[i].CountInfoTextPosition, 15,
                        Microsoft.Xna.Framework.Color.Black);
                }
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
            }
        }

        //this method draws bomb defusing heat
        public static void DrawBombDefusingHeat()
        {
            //local vars
            int hudHeight = -1;

            // Draws the heat band around the wires and fills the rest of the screen with
            // _Heat0Texture. The first call after layout only builds WiresRect from the wire
            // positions. Later calls move the band's top edge down by _HeatRectHeightModifier per
            // call and set _HeatHidden when the height reaches 0, which DrawBombPass and
            // DrawBombFailed wait for. After the shuffle it also frames the power-up panel and
            // draws the Exit button.
            try
            {
                //return if positions have not been set yet
                if ((!_AllPositionsHaveBeenSet) || _HeatHidden)
                {
                    // Nothing is drawn before DrawWires has placed every wire, or after the band
                    // has fully shrunk.
                    return;
                }

                //check is heat rect has been created
                if (!_HeatRectCreated)
                {
                    hudHeight = WorldManager.BombInstanceBeingDefused.Wires.Count;

                    // This pass only records rectangles and draws nothing; drawing starts on the
                    // next call.
                    for (int i = 0; i < WorldManager.BombInstanceBeingDefused.Wires.Count; i++)
                    {
                        if (WorldManager.BombInstanceBeingDefused.Wires[i].ID == 0)
                        {
                            if (WorldManager.BombInstanceBeingDefused.Wires[i].CurrentPositionAssigned)
                            {
                                // The band spans the full width plus 15 pixels on each side,
                                // starts 20 pixels above the middle row and is 1.5 wire heights
                                // tall. Wires at Y 250 that are 100 pixels high give Y 230, height
                                // 150 and a bottom at 380.
                                WiresRect = new Rectangle(-15, (int)WorldManager.BombInstanceBeingDefused.Wires[i].CurrentPosition.Y - 20,
                                    Util.Cache.GraphicsDevice.Viewport.Width + 30, (int)(1.5 * WorldManager.BombInstanceBeingDefused.Wires[i].Height));
                                _HeatRectCreated = true;
                            }
                        }
                        if (WorldManager.BombInstanceBeingDefused.Wires[i].ID == 5)
                        {
                            if (WorldManager.BombInstanceBeingDefused.Wires[i].CurrentPositionAssigned)
                            {
                                // An upper-row wire (ID 5) calls for a taller band starting 20
                                // pixels above it and three wire heights tall. An upper Y of 120
                                // gives Y 100, height 300 and a bottom at 400, covering both rows.
                                _HeatRectY = (int)WorldManager.BombInstanceBeingDefused.Wires[i].CurrentPosition.Y - 20;
                                _HeatRectHeight = (int)(3 * WorldManager.BombInstanceBeingDefused.Wires[i].Height);
                            }
                        }
                    }

                }
                else
                {
                    // Switches to the taller band only once, on the first drawing call after the
                    // band is built.
                    if (_HeatRectY > -1)
                    {
                        if (!_HeatLvl2Inited)
                        {
                            WiresRect.Y = _HeatRectY;
                            WiresRect.Height = _HeatRectHeight;
                            _HeatLvl2Inited = true;
                        }
                    }


                    // Height shrinks and Y grows by the same amount, so the bottom edge stays put
                    // and the top edge descends. With a modifier of 3, a 150-pixel band reaches
                    // height 0 after 50 calls.
                    WiresRect.Height -= _HeatRectHeightModifier;
                    WiresRect.Y += _HeatRectHeightModifier;

                    // Reaching 0 or below hides the band. Later calls here and in DrawPowerUpsHUD
                    // stop drawing, and the pass or fail screens can proceed.
                    if (!(WiresRect.Height > 0))
                    {
                        _HeatHidden = true;
                    }

                    Util.Cache.Draw(_HeatTexture, WiresRect, Color.White);

                    //draw rect for things that only partly pass
                    if ((!(_HeatRectHeightModifier > 0)))
                    {
                        // Below the band, the area is filled during the shuffle and during a cut.
                        // While waiting for a tap after the shuffle it is left open, and the panel
                        // section further down fills around the panel instead.
                        if (!ShuffleDone)
                        {
                            Util.Cache.Draw(_Heat0Texture, new Rectangle(WiresRect.X, WiresRect.Y + WiresRect.Height,
                            WiresRect.Width, Util.Cache.GraphicsDevice.Viewport.Height - (WiresRect.Y + WiresRect.Height)), Color.White);
                        }
                    }
                    else
                    {
                        Util.Cache.Draw(_Heat0Texture, new Rectangle(WiresRect.X, WiresRect.Y + WiresRect.Height,
                            WiresRect.Width, Util.Cache.GraphicsDevice.Viewport.Height - (WiresRect.Y + WiresRect.Height)), Color.White);
                    }
                    // The area above the band is always filled, from the screen top down to the
                    // band's Y.
                    Util.Cache.Draw(_Heat0Texture, new Rectangle(0, 0, Util.Cache.GraphicsDevice.Viewport.Width, WiresRect.Y), Color.White);

                    // Frames the power-up panel with _Heat3Texture on its two rectangles and
                    // _Heat0Texture around them.
                    if (ShuffleDone && _HeatRectHeightModifier <= 0)
                    {
                        //draw power ups hud
                        Util.Cache.Draw(_Heat3Texture, _HeatPowerUpHUD, Color.White);
                        Util.Cache.Draw(_Heat3Texture, _HeatPowerUpHUDSmall, Color.White);

                        //draw rest of background
                        Util.Cache.Draw(_Heat0Texture, new Rectangle(
                            _HeatPowerUpHUD.X + _HeatPowerUpHUD.Width,
                            _HeatPowerUpHUD.Y,
                            Util.Cache.GraphicsDevice.Viewport.Width - (_HeatPowerUpHUD.X + _HeatPowerUpHUD.Width),
                            _HeatPowerUpHUD.Y + (Util.Cache.GraphicsDevice.Viewport.Height - _HeatPowerUpHUD.Y)), Color.White);
                        // The strips left and right of the panel start at the top of its lower
                        // part. Their height works out to the full viewport height, so they run
                        // past the bottom edge.
                        Util.Cache.Draw(_Heat0Texture, new Rectangle(
                            0,
                            _HeatPowerUpHUD.Y,
                            _HeatPowerUpHUD.X,
                            _HeatPowerUpHUD.Y + (Util.Cache.GraphicsDevice.Viewport.Height - _HeatPowerUpHUD.Y)), Color.White);
                        // The strip under the panel runs down to the screen bottom.
                        Util.Cache.Draw(_Heat0Texture, new Rectangle(
                            _HeatPowerUpHUD.X,
                            _HeatPowerUpHUD.Y + _HeatPowerUpHUD.Height,
                            _HeatPowerUpHUD.Width,
                            Util.Cache.GraphicsDevice.Viewport.Height - (_HeatPowerUpHUD.Y + _HeatPowerUpHUD.Height)), Color.White);

                        //draw rest of bg for wires
                        Util.Cache.Draw(_Heat0Texture, new Rectangle(
                            _HeatPowerUpHUDSmall.X + _HeatPowerUpHUDSmall.Width,
                            _HeatPowerUpHUDSmall.Y,
                            Util.Cache.GraphicsDevice.Viewport.Width - (_HeatPowerUpHUDSmall.X + _HeatPowerUpHUDSmall.Width),
                            _HeatPowerUpHUDSmall.Height), Color.White);
                        // The strips beside the small rectangle cover the panel's top row. The
                        // strip after them is as tall as the small rectangle (40 pixels) and sits
                        // directly under the band, covering the gap above the panel.
                        Util.Cache.Draw(_Heat0Texture, new Rectangle(
                            0,
                            _HeatPowerUpHUDSmall.Y,
                            _HeatPowerUpHUDSmall.X,
                            _HeatPowerUpHUDSmall.Height), Color.White);
                        Util.Cache.Draw(_Heat0Texture, new Rectangle(
                            0,
                            WiresRect.Y + WiresRect.Height,
                            Util.Cache.GraphicsDevice.Viewport.Width,
                            _HeatPowerUpHUDSmall.Height), Color.White);

                        //draw cancel button
                        if (_CancelButtonPosSet)
                        {
                            // The Exit button and its label are drawn only after the shuffle, the
                            // same time IsPlayerCancelingTheDefusing starts accepting taps. Both
                            // use the stored position and the configured size.
                            Util.Cache.Draw(_CancelButtonTexture, new Rectangle(_CancelButtonPos[0],
                                _CancelButtonPos[1], WorldManager.WorldConfig.BombDefusingCancelButtonWidth, WorldManager.WorldConfig.BombDefusingCancelButtonHeight),
                                Color.White);

                            Util.Cache.DrawString(Util.Cache.GetFont("AwardPointsFont").FontFace, "Exit",
                                new Vector2(_CancelButtonPos[0] + 2, _CancelButtonPos[1] + 5), 15, Microsoft.Xna.Framework.Color.Black);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
            }
        }

        //this method draws bomb pass information
        public static void DrawBombPass()
        {
            //local vars
            int pointsForBomb = 0;

            // Completes a successful defusing once the heat band has fully shrunk. It awards
            // points by attempts left, marks the bomb defused on the current map and its cell,
            // saves, and leaves defusing mode. _BombPassProcessed makes the body run only once.
            try
            {
                if (_BombPassProcessed)
                {
                    return;
                }

                // Waits until the shrink started by the cut has finished.
                if (!_HeatHidden)
                {
                    return;
                }

                DrawBombHeat = false;
                _HeatRectCreated = false;

                // Attempts were already reduced by the successful cut. Two left means the first
                // try, one the second and zero the third; any other count awards 0 points.
                if (NumberOfAttempts == 2)
                {
                    pointsForBomb = Levels.LevelManager.CurrentMap.PointsForDefusingBomb1;
                }
                else if (NumberOfAttempts == 1)
                {
                    pointsForBomb = Levels.LevelManager.CurrentMap.PointsForDefusingBomb2;
                }
                else if (NumberOfAttempts == 0)
                {
                    pointsForBomb = Levels.LevelManager.CurrentMap.PointsForDefusingBomb3;
                }

                //award player for a successful defusing
                WorldManager.AwardPoints(Util.Helpers.PublicEnums.AcheivementType.BombDefused, pointsForBomb, .001f);

                // Bombs are matched by BombID against WorldManager.BombBeingDefused, which must
                // still be set here. It is cleared only after the save below.
                Levels.LevelManager.CurrentMap.BombDefused = true;
                foreach (var bomb in Levels.LevelManager.CurrentMap.CurrentMapCell.Bombs)
                {
                    if (bomb.BombID == WorldManager.BombBeingDefused)
                    {
                        bomb.Defused = true;
                    }
                }

                StorageManager.SaveBombStateForTheMap();

                BombPass = false;
                _BombPassProcessed = true;
                // Clearing these ends the session. Later calls return at the _BombPassProcessed
                // check before touching the now-null bomb.
                WorldManager.IsDefusingBomb = false;
                WorldManager.BombBeingDefused = null;
                WorldManager.BombInstanceBeingDefused = null;
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
            }
        }

        //this method draws bomb failed information
        public static void DrawBombFailed()
        {
            // Handles what follows a wrong cut once the band has shrunk. Until the failure
            // messages finish, it shows them through DrawBombFailedInfo. Afterwards it either
            // raises the bomb's onDefuseFailed event when no attempts remain, or rebuilds the heat
            // state and flags a new shuffle.
            try
            {
                // This check also ends the retry phase: the reset below sets _HeatHidden to false,
                // so later calls return here at once.
                if (!_HeatHidden)
                {
                    return;
                }

                if (!_BombFailInformationShowed)
                {
                    // ShowingBombFailedInfo1 selects the "Wrong Wire!" stage. Setting it only once
                    // per failure stops it from being raised again after DrawBombFailedInfo clears
                    // it to move to the "ReShuffling..." stage. DrawBombFailedInfo clears the
                    // guard when both stages are done.
                    if (!_ShowingBombFailedInfo1set)
                    {
                        ShowingBombFailedInfo1 = true;
                        _ShowingBombFailedInfo1set = true;
                    }
                    DrawBombFailedInfo();
                }
                else
                {
                    // With no attempts left, the bomb's first onDefuseFailed event is raised and
                    // the method returns before the retry reset. If the bomb has no such event, it
                    // falls through to the retry reset.
                    if ((!(NumberOfAttempts > 0)))
                    {
                        for (int i = 0; i < WorldManager.BombInstanceBeingDefused.Events.Count; i++)
                        {
                            if (WorldManager.BombInstanceBeingDefused.Events[i].EventType == Util.Helpers.PublicEnums.EventType.onDefuseFailed)
                            {
                                World.EventHandler.RaiseEvent(WorldManager.BombInstanceBeingDefused.Events[i]);
                                return;
                            }
                        }
                    }

                    //fix for wires
                    _HeatRectHeightModifier = 0;
                    // Heat state returns to unbuilt so DrawBombDefusingHeat recreates WiresRect. A
                    // modifier of 0 keeps the new band still until the next cut.
                    _HeatHidden = false;
                    _HeatLvl2Inited = false;
                    _HeatRectCreated = false;

                    //if moves have been reassigned instruct shuffle to start
                    if (!_StartShuffleSet)
                    {
                        // _StartShuffleSet limits this to once per failure. IsPlayerCuttingTheWire
                        // clears it on the next wrong cut, which also sets ShuffleMoveNumber back
                        // to 0.
                        WorldManager.TimeSubtracted = true;
                        ShuffleDone = false;
                        StartShuffle = false;
                        _StartShuffleSet = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
            }
        }

        //this method draws Bomb Fail Information
        public static void DrawBombFailedInfo()
        {
            // Draws a full-screen grey overlay with the attempts left and a fading message. With
            // no attempts left it shows a single failure message. Otherwise it shows "Wrong
            // Wire!", reshuffles the moves, then shows "ReShuffling..." and finally uncovers the
            // wires for another round. Each stage ends when BombFailedInformationAlphaRatio
            // reaches 1.0.
            try
            {
                DrawBombHeat = false;
                // While this is true, IsPlayerCuttingTheWire ignores taps, and DrawBombHeat stays
                // off.
                ShowingBombFailInformation = true;

                //draw background
                Util.Cache.Draw(Util.Cache.GetTexture("greyedOutBackground").Text2D, new Rectangle(
                        0,
                        0,
                        Util.Cache.GraphicsDevice.Viewport.Width,
                        Util.Cache.GraphicsDevice.Viewport.Height), Color.White);

                // The attempts line sits 60 pixels right of and 100 pixels below screen centre,
                // while the messages below start 15 pixels up and left of centre.
                Util.Cache.DrawString(Util.Cache.GetFont("StencilFont").FontFace, "Attempts Left: " + NumberOfAttempts.ToString(),
                    new Vector2(Util.Cache.GraphicsDevice.Viewport.Width / 2 + 60, Util.Cache.GraphicsDevice.Viewport.Height / 2 + 100), 30, Microsoft.Xna.Framework.Color.Red);

                if (NumberOfAttempts == 0)
                {
                    // Color.Lerp blends from the red to transparent by the ratio. At 0.2 the text
                    // keeps 80 percent of the red's channel values, and at 1.0 it is fully
                    // transparent, so the message fades out as the ratio rises.
                    Util.Cache.DrawString(Util.Cache.GetFont("StencilFont").FontFace, "Oh-oh...YOU FAILED!",
                        new Vector2(Util.Cache.GraphicsDevice.Viewport.Width / 2 - 15, Util.Cache.GraphicsDevice.Viewport.Height / 2 - 15), 30,
                        Microsoft.Xna.Framework.Color.Lerp(new Color(255, 5, 21, 255), Color.Transparent, BombFailedInformationAlphaRatio));
                    // Setting _BombFailInformationShowed hands control to the else branch of
                    // DrawBombFailed on its next call.
                    if (BombFailedInformationAlphaRatio >= 1.0f)
                    {
                        ShowingBombFailInformation = false;
                        _BombFailInformationShowed = true;
                    }
                }
                else
                {
                    if (ShowingBombFailedInfo1)
                    {
                        Util.Cache.DrawString(Util.Cache.GetFont("StencilFont").FontFace, "Wrong Wire!",
                            new Vector2(Util.Cache.GraphicsDevice.Viewport.Width / 2 - 15, Util.Cache.GraphicsDevice.Viewport.Height / 2 - 15), 30,
                            Microsoft.Xna.Framework.Color.Lerp(new Color(255, 5, 21, 255), Color.Transparent, BombFailedInformationAlphaRatio));
                        // The moves are reshuffled once, when the fade ends.
                        if (BombFailedInformationAlphaRatio >= 1.0f)
                        {
                            ReshuffleMoves();
                            // Clearing ShowingBombFailedInfo1 and setting the ratio back to 0.2
                            // starts the "ReShuffling..." stage on the next call, with a fresh
                            // fade.
                            ShowingBombFailedInfo1 = false;
                            BombFailedInformationAlphaRatio = 0.20f;
                        }
                    }
                    else
                    {
                        Util.Cache.DrawString(Util.Cache.GetFont("StencilFont").FontFace, "ReShuffling...",
                            new Vector2(Util.Cache.GraphicsDevice.Viewport.Width / 2 - 15, Util.Cache.GraphicsDevice.Viewport.Height / 2 - 15), 30,
                            Microsoft.Xna.Framework.Color.Lerp(new Color(255, 5, 21, 255), Color.Transparent, BombFailedInformationAlphaRatio));
                        if (BombFailedInformationAlphaRatio >= 1.0f)
                        {
                            ShowingBombFailInformation = false;
                            _BombFailInformationShowed = true;
                            // Clearing the guard lets DrawBombFailed start the first stage again
                            // on a later failure.
                            _ShowingBombFailedInfo1set = false;

                            //delete cut detection
                            for (int i = 0; i < WorldManager.BombInstanceBeingDefused.Wires.Count; i++)
                            {
                                // Each cut marks only one wire, so clearing the first marked one
                                // is enough. Once the wires are covered again, that wire shows the
                                // empty-slot texture.
                                if (WorldManager.BombInstanceBeingDefused.Wires[i].PlayerCutting)
                                {
                                    WorldManager.BombInstanceBeingDefused.Wires[i].PlayerCutting = false;
                                    break;
                                }
                            }

                            //reset wires to not have end x y set
                            WorldManager.WiresShown = false;
                            // WiresShown and the grace period get the same false and -1 values the
                            // cancel path uses. With CoverWires false the wires are drawn
                            // uncovered again, and IsPlayerCuttingTheWire ignores taps until they
                            // are covered.
                            WorldManager.ElapsedDefusingWireGracePeriod = -1;
                            CoverWires = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ErrorLogging.LogError(ex);
            }
        }

        #endregion
    }
}
