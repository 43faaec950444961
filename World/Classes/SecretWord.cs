/*
 * Holds the hidden word for the current map and the letters that spell it across the map's cells.
 * Init picks one word at random from the map's propositions and creates an empty letter list.
 * SetLetters then fills that list from the map's letter placements, and PositionLetters gives each
 * still-covered letter in the current cell a random free tile, so these three need that order:
 * without Init, Letters stays null and the other two do nothing. GuessThePassword opens the
 * keyboard prompt with the masked word built by PrepareSecretString, and GotPassword checks the
 * typed answer, spends a guess and saves state. Every method but the constructor catches and logs
 * its exceptions instead of throwing them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MessageBox = Util.MessageBox;
using Microsoft.Xna.Framework.Media;
using Levels;
using Screens;
using Characters;
using Util;
using Microsoft.Xna.Framework.GamerServices;


namespace World.Classes
{
    public class SecretWord
    {
        /// <summary>
        /// Null until Init finds propositions; GotPassword compares it case-insensitively, but
        /// SetLetters matches placements against it exactly.
        /// </summary>
        public string Word;
        public Color ColorInInventory;
        /// <summary>
        /// Null until Init sets a word, and the other methods treat null as no word yet: SetLetters
        /// and PositionLetters skip their work, and the string helpers return empty.
        /// </summary>
        public List<Letter> Letters;
        /// <summary>
        /// Set only by GotPassword on a correct answer; nothing here resets it.
        /// </summary>
        public bool Solved;

        /// <summary>
        /// Starts with no word and no letters so that Init decides both.
        /// </summary>
        public SecretWord()
        {
            Word = null;
            Letters = null;
            Solved = false;
            ColorInInventory = Color.Red;
        }

        /// <summary>
        /// Chooses the word once per map, because the propositions are set to null after the choice
        /// and a second call then skips the whole block and keeps the current word.
        /// </summary>
        public void Init()
        {
            Random rnd;
            int index = -1;
            
            //initial word initialization
            try
            {
                if (LevelManager.CurrentMap.WordPropositions != null)
                {
                    rnd = new Random();
                    // The upper bound of Next is exclusive, so with three propositions index is 0,
                    // 1 or 2 and the range check below passes.
                    index = rnd.Next(0, LevelManager.CurrentMap.WordPropositions.Count);
                    rnd = null;

                    if (index >= 0 && index < LevelManager.CurrentMap.WordPropositions.Count)
                    {
                        Word = LevelManager.CurrentMap.WordPropositions[index].String;
                    }
                    else
                    {
                        Word = LevelManager.CurrentMap.WordPropositions[0].String;
                    }
                    

                    // Letters is created only when a word was found, which is what lets later
                    // methods use null as "no word".
                    if (Word != null)
                    {
                        Letters = new List<Letter>();
                        StorageManager.SaveWordInitialData();
                    }

                    //clear the word propositions
                    LevelManager.CurrentMap.WordPropositions = null;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so Word and Letters keep whatever values
                // they had reached.
                ErrorLogging.LogError(ex);
            }
            
        }

        /// <summary>
        /// Builds one Letter for each pair of map cell and placement whose cell IDs match ignoring
        /// case and whose placement word equals Word exactly. Each Letter copies the placement's
        /// text, X/Y position and index in the word, plus the cell's ID.
        /// </summary>
        public void SetLetters()
        {
            List<int> indexList;
            Letter newLetter = null;
            

            try
            {
                if (Letters != null)
                {
                    indexList = new List<int>();
                    for (int i = 0; i < LevelManager.CurrentMap.MapCells.Count; i++)
                    {
                        for (int j = 0; j < LevelManager.CurrentMap.LetterPlacements.Count; j++)
                        {
                            // Cell IDs are compared in lower case, but the placement word must
                            // match Word with the same casing.
                            if (LevelManager.CurrentMap.MapCells[i].ID.ToLower() == LevelManager.CurrentMap.LetterPlacements[j].MapCellID.ToLower() && LevelManager.CurrentMap.LetterPlacements[j].Word == Word)
                            {
                                newLetter = new Letter();
                                newLetter.LetterString = LevelManager.CurrentMap.LetterPlacements[j].Letter;
                                newLetter.Pos = new int[] { LevelManager.CurrentMap.LetterPlacements[j].X, LevelManager.CurrentMap.LetterPlacements[j].Y };
                                newLetter.MapCellID = LevelManager.CurrentMap.MapCells[i].ID;
                                newLetter.IndexInWord = LevelManager.CurrentMap.LetterPlacements[j].Index;

                                //if the map is already positioned, just take its state
                                if (WorldManager.Nodes != null)
                                {
                                    for (int x = 0; x < WorldManager.Nodes.Count; x++)
                                    {
                                        if (WorldManager.Nodes[x].Rectangle.X == newLetter.Pos[0] && WorldManager.Nodes[x].Rectangle.Y == newLetter.Pos[1])
                                        {
                                            WorldManager.Nodes[x].HasLetter = true;
                                            break;
                                        }
                                    }
                                }
                                

                                Letters.Add(newLetter);
                            }
                        }

                    }
                    
                }

                // Runs after the loops, including when Letters is null.
                StorageManager.SaveWordInitialData();
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Places the covered letters of the current cell at most once per cell: the LettersPlaced
        /// flag is set and saved at the end even if some letters found no tile, and a letter that
        /// finds none keeps its old Pos.
        /// </summary>
        public void PositionLetters()
        {
            Random rnd;
            int nodeInd;
            bool letterPlaced;
            bool nodeRejected = false;
            // Same list object as WorldManager.Nodes, so HasLetter changes made through either
            // name are seen by both.
            List<Node> nodes = WorldManager.Nodes;
            // Shared by all letters in this call, so a node rejected for one letter stays excluded
            // for later ones; once every index is in it, the search stops for all remaining
            // letters.
            List<int> badIndexes = new List<int>();
            // Top-left corners of the tiles given letters in this call, used only for the
            // adjacency check.
            List<int[]> takenPositions = new List<int[]>();

            try
            {
                if (Letters != null && !LevelManager.CurrentMap.CurrentMapCell.LettersPlaced)
                {
                    for (int ind = 0; ind < Letters.Count; ind++)
                    {
                        if (Letters[ind].MapCellID.ToLower() == LevelManager.CurrentMap.CurrentMapCell.ID.ToLower() && !Letters[ind].Uncovered)
                        {
                            letterPlaced = false;
                            // letterPlaced turns true only once a tile is assigned, so the loop keeps
                            // drawing random nodes until one passes every check or none is left.
                            while (!letterPlaced && badIndexes.Count < nodes.Count)
                            {
                                rnd = new Random();
                                nodeInd = rnd.Next(0, nodes.Count);

                                //if the item was previously flagged as bad, get another nodeInd
                                if (badIndexes.Contains(nodeInd))
                                {
                                    continue;
                                }


                                //check if they are not bomb nodes
                                nodeRejected = false;
                                // A bomb blocks a node only when its position equals the node's
                                // rectangle corner exactly.
                                for (int i = 0; i < LevelManager.CurrentMap.CurrentMapCell.Bombs.Count; i++)
                                {
                                    if (LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Position.X == nodes[nodeInd].Rectangle.X && LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Position.Y == nodes[nodeInd].Rectangle.Y)
                                    {
                                        nodeRejected = true;
                                        break;
                                    }
                                }

                                if (nodeRejected)
                                {
                                    badIndexes.Add(nodeInd);
                                }
                                else
                                {
                                    // A node that is not walkable or already holds a letter is
                                    // rejected for good at the else branch.
                                    if (nodes[nodeInd].IsWalkable && !nodes[nodeInd].HasLetter)
                                    {
                                        //check if they are not near each other
                                        for (int i = 0; i < takenPositions.Count; i++)
                                        {
                                            // Rejects the four orthogonal neighbours of a taken
                                            // tile and allows diagonal ones. Example with
                                            // NodeWidth and NodeHeight of 32 and a candidate at
                                            // (64,96): a taken position at (96,96), (32,96),
                                            // (64,64) or (64,128) rejects it, but one at (96,128)
                                            // does not.
                                            if (takenPositions[i][0] == nodes[nodeInd].Rectangle.X + WorldManager.WorldConfig.NodeWidth && takenPositions[i][1] == nodes[nodeInd].Rectangle.Y)
                                            {
                                                nodeRejected = true;
                                                break;
                                            }
                                            else if (takenPositions[i][0] == nodes[nodeInd].Rectangle.X - WorldManager.WorldConfig.NodeWidth && takenPositions[i][1] == nodes[nodeInd].Rectangle.Y)
                                            {
                                                nodeRejected = true;
                                                break;
                                            }
                                            else if (takenPositions[i][0] == nodes[nodeInd].Rectangle.X && takenPositions[i][1] == nodes[nodeInd].Rectangle.Y - WorldManager.WorldConfig.NodeHeight)
                                            {
                                                nodeRejected = true;
                                                break;
                                            }
                                            else if (takenPositions[i][0] == nodes[nodeInd].Rectangle.X && takenPositions[i][1] == nodes[nodeInd].Rectangle.Y + WorldManager.WorldConfig.NodeHeight)
                                            {
                                                nodeRejected = true;
                                                break;
                                            }
                                        }

                                        if (nodeRejected)
                                        {
                                            badIndexes.Add(nodeInd);
                                            continue;
                                        }
                                        else
                                        {
                                            Letters[ind].Pos = new int[] { nodes[nodeInd].Rectangle.X, nodes[nodeInd].Rectangle.Y };

                                            //update its node state
                                            for (int i = 0; i < WorldManager.Nodes.Count; i++)
                                            {
                                                // The node is found again by ID and Row, and
                                                // HasLetter is set so that later letters in this
                                                // call reject it.
                                                if (WorldManager.Nodes[i].ID == nodes[nodeInd].ID && WorldManager.Nodes[i].Row == nodes[nodeInd].Row)
                                                {
                                                    WorldManager.Nodes[i].HasLetter = true;
                                                    nodes[nodeInd].HasLetter = true;
                                                    break;
                                                }
                                            }

                                            //flag position
                                            takenPositions.Add(new int[] { nodes[nodeInd].Rectangle.X, nodes[nodeInd].Rectangle.Y });

                                            // Both the flag and the break end the while loop, so
                                            // the next letter starts a fresh random search.
                                            letterPlaced = true;

                                            break;
                                        }
                                        
                                    }
                                    else
                                    {
                                        badIndexes.Add(nodeInd);
                                        continue;
                                    }
                                }
                            }
                        }
                    }

                    //flag cell as fully positioned
                    LevelManager.CurrentMap.CurrentMapCell.LettersPlaced = true;
                    // Saved under the cell's ID so the placement is not redone for this cell.
                    StorageManager.SaveLettersPositionedFlag(LevelManager.CurrentMap.CurrentMapCell.ID);
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Opens the prompt only while the remaining guesses are between 1 and the map's default
        /// count inclusive. With a default of 3, counts 3, 2 and 1 open it, and 0 shows the store
        /// message. If the Guide is already visible, nothing happens. The masked word is the
        /// default text, GotPassword is the callback, and this object is the state.
        /// </summary>
        public void GuessThePassword()
        {
            try
            {
                if (LevelManager.CurrentMap.WildPasswordGuesses <= LevelManager.CurrentMap.DefaultWildPassGuessesNumber && LevelManager.CurrentMap.WildPasswordGuesses > 0)
                {
                    if (!Guide.IsVisible)
                    {
                        Guide.BeginShowKeyboardInput(PlayerIndex.One, "Bomb Password Guesses Left: " + LevelManager.CurrentMap.WildPasswordGuesses.ToString(), this.PrepareSecretString(), string.Empty, GotPassword, this);
                    }
                }
                else
                {
                    MessageBox.ShowMessage("You have no more free guesses! Go to the store and buy some.");
                    return;
                }
                
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }

        }

        /// <summary>
        /// Keyboard callback: a correct trimmed answer marks the word solved, a wrong one shows a
        /// message, and either way one guess is spent and the word and bomb state are saved.
        /// </summary>
        public void GotPassword(IAsyncResult result)
        {
            string Result;

            try
            {
                if (result.IsCompleted)
                {


                    // A null result returns early, so no guess is spent and nothing is saved.
                    Result = Guide.EndShowKeyboardInput(result);
                    if (Result != null)
                    {
                        // Only the typed text is trimmed, and both sides are lowercased, so " Bomb
                        // " matches the word "bomb".
                        if (Result.ToLower().Trim() == Word.ToLower())
                        {
                            this.Solved = true;
                        }
                        else
                        {
                            MessageBox.ShowMessage("Wrong Password!");
                        }


                        // The clamp keeps the count from going below zero.
                        LevelManager.CurrentMap.WildPasswordGuesses--;
                        if (LevelManager.CurrentMap.WildPasswordGuesses < 0)
                        {
                            LevelManager.CurrentMap.WildPasswordGuesses = 0;
                        }
                        StorageManager.SaveWordStateForTheMap();
                        StorageManager.SaveBombStateForTheMap();
                    }
                    else
                    {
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
        /// Builds the mask the keyboard prompt shows, two characters per letter, and replaces the
        /// underscore of each uncovered letter at position IndexInWord times two. Example with four
        /// letters: "_ _ _ _ " is 8 characters, and an uncovered letter "a" with index 2 replaces
        /// character 4, giving "_ _ a _ ".
        /// </summary>
        public string PrepareSecretString()
        {
            string resultString = string.Empty;
            string letter;

            try
            {
                if (Letters != null)
                {
                    for (int i = 0; i < Letters.Count; i++)
                    {
                            // The mask length comes from Letters.Count, not from Word.Length.
                            resultString += "_ ";
                    }

                    for (int i = 0; i < Letters.Count; i++)
                    {
                            if (Letters[i].Uncovered)
                            {
                                // The letter text is looked up by index and can be Letters[i]
                                // itself. An index at or past Letters.Count makes Remove throw,
                                // which is caught and gives an empty string.
                                letter = GetLetterByIndex(Letters[i].IndexInWord);
                                resultString = resultString.Remove(Letters[i].IndexInWord * 2, 1);
                                resultString = resultString.Insert(Letters[i].IndexInWord * 2, letter);
                            }
                    }


                }


                
                return resultString;

            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return string.Empty;
            }
           
        }

        /// <summary>
        /// Linear search that returns the text of the first letter with the given index, or an
        /// empty string when there is no match or no list.
        /// </summary>
        public string GetLetterByIndex(int index)
        {
            try
            {
                if (Letters != null)
                {
                    for (int i = 0; i < Letters.Count; i++)
                    {
                        if (Letters[i].IndexInWord == index)
                        {
                            return Letters[i].LetterString;
                        }
                    }
                }
                
                return string.Empty;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return string.Empty;
            }
            
        }
    }
}
