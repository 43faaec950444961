/*
 * Loaded bomb data carries text settings that DoConversions turns into enum values: first the
 * explosion size, then the first wire-shuffle entry, then each event type, then each shuffle move.
 * Each matched string is set to null once converted. The move step reads the Shuffle built in the
 * same call, so it must come after the shuffle copy. Any exception is passed to
 * ErrorLogging.LogError, which switches to the error screen and ends the rest of the conversion,
 * keeping the steps already done.
 */
namespace Util.Classes
{
    using System;
    using System.Collections.Generic;
    using Util.Helpers;
    using World;
    
    /// <summary>
    /// Bomb definition read from level files; DoConversions must run after loading to fill the
    /// typed fields.
    /// </summary>
    public class Bomb
    {
        public string Name;
        public string Texture;
        public string TextureInactive;
        public double Width;
        public double Height;
        public PublicEnums.ExplosionType ExplosionType;
        public int BonusTime;
        /// <summary>
        /// After DoConversions, each event whose string matched has its EventType set and its
        /// string cleared; unmatched event strings are kept as they are.
        /// </summary>
        public List<Event> Events;
        public BombWireShuffle Shuffle;
        public List<BombWire> Wires;
        public int Difficulty;
        public double DefusingWireGracePeriod;
        public double TimeToSubtractOnBombFailed;
        /// <summary>
        /// Raw explosion size, matched case-sensitively against "Small", "Medium" and "Large"; it
        /// is null once DoConversions has run.
        /// </summary>
        public string ExplosionTypeString;
        /// <summary>
        /// Source for Shuffle; only index 0 is read, and the list is set to null after it is
        /// copied.
        /// </summary>
        public List<BombWireShuffle> ShuffleHelperList;
        public int PositionsSetCT;
        
        public Bomb() 
        {
            try
            {
                // Events starts as an empty list so the conversion loop works when the level gives
                // no events.
                this.Events = new List<Event>();
                this.PositionsSetCT = 0;
            }
            catch (Exception ex)
            {
                // Failures here are shown on the error screen and are not rethrown, so the caller
                // still gets the object.
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// A second call changes nothing already converted. For example, ExplosionTypeString is
        /// then null, so no case matches and ExplosionType keeps its value. ShuffleHelperList is
        /// null, so Shuffle is not rebuilt, and move strings are null, so no MoveType is
        /// overwritten.
        /// </summary>
        public void DoConversions()
        {
            try
            {

                // Matching is exact, so "small" or "LARGE" matches no case.
                switch (this.ExplosionTypeString)
                {
                    case "Small":
                        this.ExplosionType = PublicEnums.ExplosionType.small;
                        break;
                    case "Medium":
                        this.ExplosionType = PublicEnums.ExplosionType.medium;
                        break;
                    case "Large":
                        this.ExplosionType = PublicEnums.ExplosionType.large;
                        break;
                }

                // Cleared even when nothing matched, so an unknown explosion name is lost and
                // ExplosionType stays at its default.
                this.ExplosionTypeString = null;
                
                // Only the first helper entry is copied; with none, Shuffle stays null.
                if (this.ShuffleHelperList != null && this.ShuffleHelperList.Count > 0)
                {
                    // A fresh BombWireShuffle is filled with the three values from the first
                    // helper entry, and the helper list is then dropped.
                    this.Shuffle = new BombWireShuffle();
                    this.Shuffle.ShufflePeriod = this.ShuffleHelperList[0].ShufflePeriod;
                    this.Shuffle.ShuffleSpeed = this.ShuffleHelperList[0].ShuffleSpeed;
                    this.Shuffle.Turns = this.ShuffleHelperList[0].Turns;
                    this.ShuffleHelperList = null;
                }

                // If the loader sets Events to null, this line throws. The catch logs it, and move
                // conversion is then skipped.
                for (int i=0; i < this.Events.Count; i++)
                {
                    // Only these three event names are mapped. Any other name, such as
                    // "onItemUsed", keeps its string and leaves EventType at its default.
                    switch (this.Events[i].EventTypeString)
                    {
                        case "onDefuseStart":
                            this.Events[i].EventType = PublicEnums.EventType.onDefuseStart;
                            this.Events[i].EventTypeString = null;
                            break;
                        case "onBombDefused":
                            this.Events[i].EventType = PublicEnums.EventType.onBombDefused;
                            this.Events[i].EventTypeString = null;
                            break;
                        case "onDefuseFailed":
                            this.Events[i].EventType = PublicEnums.EventType.onDefuseFailed;
                            this.Events[i].EventTypeString = null;
                            break;
                    }                
                }
                
                // Shuffle is null when no helper list was loaded, so move conversion is skipped.
                if (this.Shuffle != null && this.Shuffle.Turns != null)
                {
                    // Turns are visited in list order, and a turn whose Moves is null is passed
                    // over, not treated as an error.
                    for (int i = 0; i < this.Shuffle.Turns.Count; i++)
                    {
                        if (this.Shuffle.Turns[i].Moves != null)
                        {
                            for (int j = 0; j < this.Shuffle.Turns[i].Moves.Count; j++)
                            {
                                // The strings name pairs of wire positions, such as "1-2"; an
                                // unmatched string leaves MoveType at its default.
                                switch (this.Shuffle.Turns[i].Moves[j].MoveTypeString)
                                {
                                    case "1-2":
                                        this.Shuffle.Turns[i].Moves[j].MoveType = PublicEnums.WireShuffleType.oneTwo;
                                         break;
                                    case "2-3":
                                        this.Shuffle.Turns[i].Moves[j].MoveType = PublicEnums.WireShuffleType.TwoThree;
                                        break;
                                    case "4-5":
                                        this.Shuffle.Turns[i].Moves[j].MoveType = PublicEnums.WireShuffleType.FourFive;
                                        break;
                                    case "5-6":
                                        this.Shuffle.Turns[i].Moves[j].MoveType = PublicEnums.WireShuffleType.FiveSix;
                                        break;
                                    case "1-1":
                                        this.Shuffle.Turns[i].Moves[j].MoveType = PublicEnums.WireShuffleType.oneOne;
                                        break;
                                    case "2-2":
                                        this.Shuffle.Turns[i].Moves[j].MoveType = PublicEnums.WireShuffleType.twoTwo;
                                        break;
                                    case "3-3":
                                        this.Shuffle.Turns[i].Moves[j].MoveType = PublicEnums.WireShuffleType.threeThree;
                                        break;
                                    case "6-7":
                                        this.Shuffle.Turns[i].Moves[j].MoveType = PublicEnums.WireShuffleType.sixSeven;
                                        break;
                                    case "7-8":
                                        this.Shuffle.Turns[i].Moves[j].MoveType = PublicEnums.WireShuffleType.sevenEight;
                                        break;
                                }

                                // Cleared even when the string did not match a case.
                                this.Shuffle.Turns[i].Moves[j].MoveTypeString = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception in an earlier step, such as a null event entry, leaves later steps
                // undone; for example, Shuffle may be built while its moves still hold their
                // strings.
                ErrorLogging.LogError(ex);
            }
        }
        
    }
}
