/*
 * Loads maps, map cells, obstacles, items, bombs and NPCs from XML content into static state, and
 * answers lookups against the current map. Each loader opens a content stream, passes it to
 * XMLParser.LoadXML, closes it and then calls a parameterless XMLParser.LoadX method, so the
 * parser holds the document between those calls and the order must be kept. LoadMap sets
 * CurrentMap, the cell and asset loaders fill it, and LoadNPCs or InitMaps end by cloning NPC
 * templates into the current cell. Lookups and loaders catch exceptions, log them through
 * ErrorLogging and return null or a default instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Characters;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using World;
using Util;
using Util.Classes;
using Util.Helpers;
using Screen=Util.Cache.Screen;

namespace Levels
{
    public static class LevelManager
    {
        /// <summary>
        /// Maps parsed by InitMaps; the list is created only when null and entries are appended,
        /// never cleared here.
        /// </summary>
        public static List<Map> AvailableMaps;
        /// <summary>
        /// The map being played, set by LoadMap and dereferenced by most other members, so most
        /// calls need LoadMap to have produced a map first.
        /// </summary>
        public static Map CurrentMap;

        /// <summary>
        /// Reset to zero by both LoadNPCs and InitMaps.
        /// </summary>
        public static int npcCounter;

        /// <summary>
        /// Populates the current cell with NPC instances cloned from the map's NPC templates, one
        /// clone per count in each matching world-config placement. A placement matches when its
        /// MapID equals CurrentMap.Name, its MapCell equals the current cell ID and its ID equals
        /// the template ID. Example: a placement with Number 3 yields clones with UniqueID 0, 1 and
        /// 2, whose move patterns are fetched with 1, 2 and 3.
        /// </summary>
        static void _LoadNPCsOfMapCell()
        {
            NPC n = null;

            try
            {
                // Returns early once the cell has been populated; SetCurrentMapCell clears this
                // flag and the NPC list when the player changes cell.
                if (CurrentMap.CurrentMapCell.NPCsSet)
                    return;

                foreach (NPC npc in CurrentMap.NPCs)
                {
                    // Null templates are skipped, which covers a null XMLParser.LoadNPC result
                    // that the loaders add to the list.
                    if (npc == null) continue;
                    
                    foreach (npcPlacement p in WorldManager.WorldConfig.NpcPlacement)
                    {
                        if (p == null) continue;

                        if (p.MapID == CurrentMap.Name && p.MapCell == CurrentMap.CurrentMapCell.ID && p.ID == npc.ID)
                        {
                            for (int o = 0; o < p.Number; o++)
                            {
                                // Copies template values into a fresh NPC; Textures and the other
                                // reference values stay shared with the template, while Events is
                                // rebuilt below.
                                n = new NPC
                                {
                                    ID = npc.ID,
                                    NPCType = npc.NPCType,
                                    Textures = npc.Textures,
                                    Width = npc.Width,
                                    Height = npc.Height,
                                    Step = npc.Step,
                                    Map = npc.Map,
                                    Events = npc.Events,
                                    Strength = npc.Strength,
                                    Perception = npc.Perception,
                                    Luck = npc.Luck,
                                    IQ = npc.IQ,
                                    SpecialAbilityID = npc.SpecialAbilityID,
                                    Health = npc.Health,
                                    UniqueID = o
                                };

                                // Move patterns are looked up with a one-based index, hence
                                // UniqueID + 1.
                                n.MovePatterns = CurrentMap.CurrentMapCell.GetMovePatternsByNPCUniqueID(n.UniqueID + 1, n.ID);
                             
                                // Replaces the template's list taken in the initializer, so the
                                // events, parameters and the 'this' binding below belong to this
                                // clone only.
                                n.Events = new List<Event>();
                                
                                for (int i = 0; i < npc.Events.Count; i++)
                                {
                                    Event e = new Event
                                    {
                                        EventType = npc.Events[i].EventType,
                                        Method = npc.Events[i].Method
                                    };

                                    n.Events.Add(e);

                                    for (int j = 0; j < npc.Events[i].Parameters.Count; j++)
                                    {
                                        // The parameter list is created on the first parameter
                                        // copied, so an event whose source has no parameters gets
                                        // no list here.
                                        if (n.Events[i].Parameters == null)
                                            n.Events[i].Parameters = new List<EventParameter>();

                                        EventParameter param = new EventParameter
                                        {
                                            Parameter = npc.Events[i].Parameters[j].Parameter,
                                            ParameterString = npc.Events[i].Parameters[j].ParameterString
                                        };

                                        n.Events[i].Parameters.Add(param);
                                        
                                    }
                                }

                                // A parameter whose string is "this" is bound to the clone itself;
                                // the break stops after the first such parameter in each event.
                                foreach (Event ev in n.Events)
                                {
                                    foreach (EventParameter ep in ev.Parameters)
                                    {
                                        if (ep.ParameterString == "this")
                                        {
                                            ep.Parameter = n;
                                            break;
                                        }
                                    }
                                }
                                
                                
                                // Each clone starts on its first move pattern at that pattern's
                                // start coordinates, so each placed template needs at least one
                                // pattern.
                                n.MovePatternCt = 0;
                                n.CurrentPosX = n.MovePatterns[n.MovePatternCt].StartX;
                                n.CurrentPosY = n.MovePatterns[n.MovePatternCt].StartY;

                                // The cell list is created with the first clone, and NPCsSet is
                                // raised at that point, which is what the early return above
                                // checks.
                                if (CurrentMap.CurrentMapCell.NPCs != null)
                                {
                                    CurrentMap.CurrentMapCell.NPCs.Add(n);
                                }

                                else
                                {
                                    CurrentMap.CurrentMapCell.NPCs = new List<NPC>();
                                    CurrentMap.CurrentMapCell.NPCs.Add(n);
                                    CurrentMap.CurrentMapCell.NPCsSet = true;
                                }
                            }
                        }
                    }
                }
            }

            catch(Exception e)
            {
                // A failure is logged and ends the population partway, keeping the clones already
                // added to the cell.
                ErrorLogging.LogError(e);
            }
        }

        public static void CallBackup(NPC NPCWhichSpottedAvatar)
        {
            try
            {
                PublicEnums.NPCMoveDirection currentDirection = NPCWhichSpottedAvatar.MovePatterns[NPCWhichSpottedAvatar.MovePatternCt].MoveDirection;
            }

            catch(Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Records the avatar's current state as its previous one, then switches the given NPC into
        /// the attacking state.
        /// </summary>
        public static void KillAvatar(NPC NPC)
        {
            try
            {
                Cache.Avatar.SetPreviousState();
                NPC.CurrentState = PublicEnums.NPCState.Attacking;
            }

            catch(Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Returns the first cell of the current map whose ID matches name ignoring case, or null
        /// when none matches; a null name throws inside the try, is logged and also yields null.
        /// </summary>
        public static MapCell GetMapCellByName(string name)
        {
            try
            {
                foreach(MapCell mp in CurrentMap.MapCells)
                {
                    if (mp.ID.ToLower() == name.ToLower())
                        return mp;
                }

                return null;
            }

            catch(Exception e)
            {
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// Searches the world config's map list rather than CurrentMap, so it does not need a
        /// loaded map; comparison ignores case, the first match wins and null means absent.
        /// </summary>
        public static MapInfo GetMapInfoByID(string id)
        {
            try
            {
                foreach (MapInfo m in WorldManager.WorldConfig.Maps)
                {
                    if (m.ID.ToLower() == id.ToLower())
                        return m;
                }

                return null;
            }

            catch (Exception e)
            {
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// Looks up an obstacle definition among those loaded into CurrentMap.AvailableObstacles,
        /// comparing IDs without regard to case.
        /// </summary>
        public static Obstacle GetObstacleByName(string name)
        {
            try
            {
                foreach (Obstacle o in CurrentMap.AvailableObstacles)
                {
                    if (o.ID.ToLower() == name.ToLower())
                        return o;
                }

                return null;
            }

            catch(Exception e)
            {
                ErrorLogging.LogError(e);
                return null;
            }

            
        }

        /// <summary>
        /// Searches the obstacles placed in the current cell by ObstacleID; with several placements
        /// of one obstacle only the first is returned.
        /// </summary>
        public static ObstacleToDraw GetObstacleToDrawByName(string name)
        {
            try
            {
                foreach (ObstacleToDraw otd in CurrentMap.CurrentMapCell.Obstacles)
                {
                    if (otd.ObstacleID.ToLower() == name.ToLower())
                        return otd;
                }

                return null;
            }

            catch(Exception e)
            {
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// Matches by exact Vector2 equality with no tolerance, so a placement at (32, 64) is not
        /// found by a query for (32, 64.5).
        /// </summary>
        public static ObstacleToDraw GetObstacleToDrawByPosition(Vector2 pos)
        {
            try
            {
                foreach (ObstacleToDraw otd in CurrentMap.CurrentMapCell.Obstacles)
                {
                    if (otd.Position == pos)
                        return otd;
                }

                return null;
            }

            catch(Exception e)
            {
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// Items are keyed by Name, compared without regard to case against the map's loaded item
        /// definitions.
        /// </summary>
        public static Item GetItemByName(string name)
        {
            try
            {
                for (int i = 0; i < CurrentMap.AvailableItems.Count; i++)
                {
                    if (CurrentMap.AvailableItems[i].Name.ToLower() == name.ToLower())
                        return CurrentMap.AvailableItems[i];
                }

                return null;
            }

            catch (Exception e)
            {
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// Searches the current cell's collectable placements by ItemID, ignoring case; the first
        /// match wins.
        /// </summary>
        public static ItemToDraw GetItemToDrawByName(string name)
        {
            try
            {
                foreach (ItemToDraw itd in CurrentMap.CurrentMapCell.CollectableItems)
                {
                    if (itd.ItemID.ToLower() == name.ToLower())
                        return itd;
                }

                return null;
            }

            catch(Exception e)
            {
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// Bomb definitions are keyed by Name in CurrentMap.AvailableBombs and compared without
        /// regard to case.
        /// </summary>
        public static Bomb GetBombByName(string name)
        {
            try
            {
                foreach (Bomb bomb in CurrentMap.AvailableBombs)
                {
                    if (bomb.Name.ToLower() == name.ToLower())
                        return bomb;
                }

                return null;
            }

            catch(Exception e)
            {
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// Unlike the name lookups, the ID comparison here is case-sensitive; an unknown ID, like
        /// any caught failure, returns ShieldType.None.
        /// </summary>
        public static PublicEnums.ShieldType GetObstacleIsShieldType(string obstacleID)
        {
            try
            {
                for (int i = 0; i < CurrentMap.AvailableObstacles.Count; i++)
                {
                    if (CurrentMap.AvailableObstacles[i].ID == obstacleID)
                        return CurrentMap.AvailableObstacles[i].ShieldType;
                }

                return PublicEnums.ShieldType.None;
            }

            catch (Exception e)
            {
                ErrorLogging.LogError(e);
                return PublicEnums.ShieldType.None;
            }
        }

        /// <summary>
        /// Searches the bombs placed in the current cell by BombID, ignoring case.
        /// </summary>
        public static BombToDraw GetBombToDrawByName(string name)
        {
            try
            {
                foreach (BombToDraw btd in CurrentMap.CurrentMapCell.Bombs)
                {
                    if (btd.BombID.ToLower() == name.ToLower())
                        return btd;
                }

                return null;
            }

            catch(Exception e)
            {
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// Loads the chosen map from config. Maps whose ChosenMap is false are skipped.
        /// </summary>
        public static void LoadMap()
        {
            Stream tms = null;

            try
            {
                // The first chosen map that parses wins and the method returns; a chosen map that
                // fails to parse lets the loop go on to the next chosen one.
                foreach (MapInfo m in WorldManager.WorldConfig.Maps)
                {
                    if (!m.ChosenMap) continue;

                    // The stream can be closed before LoadMap because LoadMap reads from the
                    // document the parser already holds, not from the stream.
                    tms = TitleContainer.OpenStream(m.Path);
                    XMLParser.LoadXML(tms);
                    tms.Close();

                    CurrentMap = XMLParser.LoadMap();
                    if (CurrentMap != null)
                    {
                        CurrentMap.IsCurrentMap = true;
                        // Resets the wild password guess budget to the map's default on each load.
                        CurrentMap.WildPasswordGuesses = CurrentMap.DefaultWildPassGuessesNumber;
                        // Saved state is loaded only after CurrentMap is assigned; the star, word
                        // and bomb loads are keyed by the config entry's ID.
                        StorageManager.LoadWorldInfo();
                        StorageManager.LoadAwardedStarsStateForTheMap(m.ID);
                        StorageManager.LoadWordState(m.ID);
                        StorageManager.LoadBombState(m.ID);
                        // Points come from the world config entry, not from the map XML.
                        CurrentMap.Points = m.Points;
                        return;
                    }
                }

                // This is reached only when no chosen map produced a parsed map: none is current.
                CurrentMap = null;
            }

            catch (Exception e)
            {
                // On failure CurrentMap keeps whatever was last assigned, which may be a parsed
                // map whose setup above did not finish.
                ErrorLogging.LogError(e);
            }
        }

     
        /// <summary>
        /// Replaces each cell entry of the current map with the full cell parsed from
        /// Content\Maps\&lt;map name&gt;\Parts\&lt;cell ID&gt;.xml, and keeps the existing entry
        /// when parsing yields null. A failure stops the loop, leaving earlier cells replaced and
        /// later ones unchanged.
        /// </summary>
        public static void LoadMapCells()
        {
            Stream tms = null;

            try
            {
            
                for (int i = 0; i < CurrentMap.MapCells.Count; i++)
                {
                    tms = TitleContainer.OpenStream("Content\\Maps\\" + CurrentMap.Name + "\\Parts\\" + CurrentMap.MapCells[i].ID + ".xml");
                    XMLParser.LoadXML(tms);
                    tms.Close();

                    MapCell tempMapCell = XMLParser.LoadMapCell();

                    if (tempMapCell != null)
                    {
                        CurrentMap.MapCells[i] = tempMapCell;
                    }
                }
            }

            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }
      
        /// <summary>
        /// Parses one obstacle definition from Content\Obstacles\XML\&lt;ID&gt;.xml and appends it
        /// to the map's available obstacles on each call.
        /// </summary>
        public static void LoadObstacle(string obstacleID)
        {
            Stream tms = null;

            
            try
            {
               tms = TitleContainer.OpenStream("Content\\Obstacles\\XML\\" + obstacleID + ".xml");
               XMLParser.LoadXML(tms);
               tms.Close();

               Obstacle o = XMLParser.LoadObstacle();

               if (o != null)
               {
                   CurrentMap.AvailableObstacles.Add(o);

                   // Mark the corresponding obstacle in the current mapCell as loaded
                   for (int i = 0; i < CurrentMap.CurrentMapCell.Obstacles.Count; i++)
                   {
                       // Each placement in the current cell with the same ID, compared
                       // case-sensitively, receives the size, walkability, type, water flag and
                       // texture name; Dimensions holds [width, height].
                       if (CurrentMap.CurrentMapCell.Obstacles[i].ObstacleID == o.ID)
                       {
                           CurrentMap.CurrentMapCell.Obstacles[i].Dimensions = new int[2]{o.Width, o.Height};
                           CurrentMap.CurrentMapCell.Obstacles[i].DimensionsSet = true;
                           CurrentMap.CurrentMapCell.Obstacles[i].Walkable = o.Walkable;
                           CurrentMap.CurrentMapCell.Obstacles[i].Type = o.Type;
                           CurrentMap.CurrentMapCell.Obstacles[i].IsWater = o.IsWater;
                           CurrentMap.CurrentMapCell.Obstacles[i].TextureName = o.TextureName;
                       }


                   }
               }

               o = null;
            }

            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        public static void LoadEndOfMapObstacles()
        {
            try
            {
                
            }

            catch(Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Replaces WorldManager.Powerups with five powerups whose rectangles are empty at the
        /// origin; InitMaps builds the same list.
        /// </summary>
        public static void LoadPowerups()
        {
            try
            {
                WorldManager.Powerups = new List<Powerup>();

                for (int i = 0; i < 5; i++)
                {
                    Powerup p = new Powerup
                    {
                        Rect = new Rectangle(0, 0, 0, 0)
                    };

                    WorldManager.Powerups.Add(p);
                }
            }

            catch(Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Parses an item definition from Content\Items\XML\&lt;ID&gt;.xml, appends it to the map's
        /// items and copies texture and size onto current-cell placements whose ItemID equals the
        /// item's Name.
        /// </summary>
        public static void LoadItem(string itemID)
        {
            Stream tms = null;

            try
            {
                tms = TitleContainer.OpenStream("Content\\Items\\XML\\" + itemID + ".xml");
                XMLParser.LoadXML(tms);
                tms.Close();

                Item i = XMLParser.LoadItem();
                
                if (i != null)
                {
                    CurrentMap.AvailableItems.Add(i);

                    // Mark the corresponding item in the current mapCell as loaded
                    for (int j = 0; j < CurrentMap.CurrentMapCell.CollectableItems.Count; j++)
                    {
                        if (CurrentMap.CurrentMapCell.CollectableItems[j].ItemID == i.Name)
                        {
                            CurrentMap.CurrentMapCell.CollectableItems[j].TextureName = i.TextureName;
                            // Width and height are cast to int, so fractional values are truncated
                            // toward zero: 31.7 becomes 31.
                            CurrentMap.CurrentMapCell.CollectableItems[j].Dimensions = new int[2]
                                                                                {
                                                                                    (int) i.Width, (int) i.Height
                                                                                };
                        }
                    }
                }

                i = null;
            }

            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Parses a bomb definition from Content\Bombs\XML\&lt;ID&gt;.xml, appends it to the map's
        /// bombs and sets dimensions on current-cell bombs whose BombID equals its Name.
        /// </summary>
        public static void LoadBomb(string bombID)
        {
            Stream tms = null;

            try
            {
                tms = TitleContainer.OpenStream("Content\\Bombs\\XML\\" + bombID + ".xml");
                XMLParser.LoadXML(tms);
                tms.Close();

                Bomb b = XMLParser.LoadBomb();

                if (b != null)
                {
                    CurrentMap.AvailableBombs.Add(b);

                    // Mark the corresponding item in the current mapCell as loaded
                    for (int i = 0; i < CurrentMap.CurrentMapCell.Bombs.Count; i++)
                    {
                        if (CurrentMap.CurrentMapCell.Bombs[i].BombID == b.Name)
                        {
                            CurrentMap.CurrentMapCell.Bombs[i].Dimensions = new int[2]
                                                                                {
                                                                                    (int) b.Width, (int) b.Height
                                                                                };
                            // DimensionsSet marks that the placement's size has been filled in
                            // from the definition.
                            CurrentMap.CurrentMapCell.Bombs[i].DimensionsSet = true;
                        }
                    }
                }

                b = null;
            }

            catch(Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Builds the map's NPC templates once, then places clones in the current cell.
        /// </summary>
        public static void LoadNPCs()
        {
            Stream tms = null;

            try
            {
                npcCounter = 0;

                // Templates are parsed only while the template list is null or empty, so repeated
                // calls reuse them; each NPCInfo path adds one entry, even a null one.
                if (CurrentMap.NPCs == null || CurrentMap.NPCs.Count == 0)
                {
                    if (CurrentMap.NPCs == null)
                        CurrentMap.NPCs = new List<NPC>();

                    if (CurrentMap.NPCInfo != null)
                    {
                        foreach (NPCInfo npc in CurrentMap.NPCInfo)
                        {
                            tms = TitleContainer.OpenStream(npc.Path);
                            XMLParser.LoadXML(tms);
                            tms.Close();

                            CurrentMap.NPCs.Add(XMLParser.LoadNPC()); 
                        }
                    }
                }
                
                // Runs on every call; its own flag decides whether the current cell still needs
                // NPCs.
                _LoadNPCsOfMapCell();           
            }

            catch(Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Parses every map listed in the world config into AvailableMaps, then uses the last parse
        /// result to reload that map's cells, obstacles, items and bombs in detail. It then loads
        /// its NPC templates, places NPCs in the current cell and resets the powerups. The finally
        /// block ends XML work and sets WorldManager.EverythingLoaded whether or not a step failed.
        /// </summary>
        public static void InitMaps()
        {
            Stream tms = null;
            Map map = null;

            try
            {
                npcCounter = 0;

                // First create the list of maps
                if (AvailableMaps == null)
                    AvailableMaps = new List<Map>();

               
                // map is overwritten on each pass, so after the loop it holds the parse result for
                // the last config entry.
                foreach (MapInfo m in WorldManager.WorldConfig.Maps)
                {
                    tms = TitleContainer.OpenStream(m.Path);
                    XMLParser.LoadXML(tms);
                    tms.Close();

                    map = XMLParser.LoadMap();
                    if (map != null)
                    {
                        AvailableMaps.Add(map);
                    }
                }


                for (int i = 0; i < map.MapCells.Count; i++)
                {
                    // The IsCurrentMap check sits inside each reload loop, so for a map not
                    // flagged as current each loop exits on its first pass and the existing
                    // entries stay as they are.
                    if (!map.IsCurrentMap) break;

                    tms = TitleContainer.OpenStream("Content\\Maps\\" + map.Name + "\\Parts\\" + map.MapCells[i].ID +
                                                    ".xml");
                    XMLParser.LoadXML(tms);
                    tms.Close();

                    MapCell tempMapCell = XMLParser.LoadMapCell();

                    if (tempMapCell != null)
                    {
                        map.MapCells[i] = tempMapCell;

                        // if we are dealing with a map that we are currently playing
                        // set the CurrentMapCell property to our reloaded version though,
                        // since the other version is different because it doesn't have decorations loaded
                        if (tempMapCell.ID == CurrentMap.CurrentMapCell.ID)
                        {
                            CurrentMap.CurrentMapCell = tempMapCell;
                        }
                    }
                }

                // Obstacle definitions are copied field by field onto the existing entries instead
                // of replacing them, so objects already referring to those entries see the
                // reloaded values.
                for (int i = 0; i < map.AvailableObstacles.Count; i++)
                {
                    if (!map.IsCurrentMap) break;

                    tms = TitleContainer.OpenStream("Content\\Obstacles\\XML\\" + map.AvailableObstacles[i].ID + ".xml");
                    XMLParser.LoadXML(tms);
                    tms.Close();

                    Obstacle o = XMLParser.LoadObstacle();
                    if (o != null)
                    {
                        map.AvailableObstacles[i].TextureName = o.TextureName;
                        map.AvailableObstacles[i].Width = o.Width;
                        map.AvailableObstacles[i].Height = o.Height;
                        map.AvailableObstacles[i].Type = o.Type;
                        map.AvailableObstacles[i].HarmMultiplier = o.HarmMultiplier;
                        map.AvailableObstacles[i].OffsetUp = o.OffsetUp;
                        map.AvailableObstacles[i].OffsetDown = o.OffsetDown;
                        map.AvailableObstacles[i].OffsetRight = o.OffsetRight;
                        map.AvailableObstacles[i].OffsetLeft = o.OffsetLeft;
                        map.AvailableObstacles[i].IsWater = o.IsWater;
                        map.AvailableObstacles[i].Walkable = o.Walkable;
                        map.AvailableObstacles[i].ItemsInteracting = o.ItemsInteracting;
                        map.AvailableObstacles[i].Events = o.Events;
                        map.AvailableObstacles[i].ShieldType = o.ShieldType;
                        map.AvailableObstacles[i].DynamicChangeTime = o.DynamicChangeTime;
                    }
                }

                // Runs after the obstacle refresh, on CurrentMap's current cell, which the cell
                // loop above may just have swapped for the reloaded one.
                CurrentMap.CurrentMapCell.PrepareState2OfObstacles();

                // Items are reloaded from files named by their Name and copied onto the existing
                // entries in the same way.
                for (int i = 0; i < map.AvailableItems.Count; i++)
                {
                    if (!map.IsCurrentMap) break;

                    tms = TitleContainer.OpenStream("Content\\Items\\XML\\" + map.AvailableItems[i].Name + ".xml");
                    XMLParser.LoadXML(tms);
                    tms.Close();

                    Item t = XMLParser.LoadItem();
                    if (t != null)
                    {
                        map.AvailableItems[i].TextureName = t.TextureName;
                        map.AvailableItems[i].Width = t.Width;
                        map.AvailableItems[i].Height = t.Height;
                        map.AvailableItems[i].Event = t.Event;
                        map.AvailableItems[i].Offset = t.Offset;
                        map.AvailableItems[i].Efficiency = t.Efficiency;
                    }
                    t = null;
                }

                // Bomb definitions are refreshed in the same way, including wires, difficulty and
                // timing values.
                for (int i = 0; i < map.AvailableBombs.Count; i++)
                {
                    if (!map.IsCurrentMap) break;

                    tms = TitleContainer.OpenStream("Content\\Bombs\\XML\\" + map.AvailableBombs[i].Name + ".xml");
                    XMLParser.LoadXML(tms);
                    tms.Close();

                    Bomb b = XMLParser.LoadBomb();

                    if (b != null)
                    {
                        map.AvailableBombs[i].Width = b.Width;
                        map.AvailableBombs[i].Height = b.Height;
                        map.AvailableBombs[i].Texture = b.Texture;
                        map.AvailableBombs[i].ExplosionType = b.ExplosionType;
                        map.AvailableBombs[i].BonusTime = b.BonusTime;
                        map.AvailableBombs[i].Events = b.Events;
                        map.AvailableBombs[i].Shuffle = b.Shuffle;
                        map.AvailableBombs[i].Wires = b.Wires;
                        map.AvailableBombs[i].Difficulty = b.Difficulty;
                        map.AvailableBombs[i].DefusingWireGracePeriod = b.DefusingWireGracePeriod;
                        map.AvailableBombs[i].TimeToSubtractOnBombFailed = b.TimeToSubtractOnBombFailed;
                    }

                    b = null;
                }

                // Load NPCs

                foreach (NPCInfo npc in map.NPCInfo)
                {
                    tms = TitleContainer.OpenStream(npc.Path);
                    XMLParser.LoadXML(tms);
                    tms.Close();

                    // Templates are appended to map.NPCs, and NPCInfo is then cleared, so a later
                    // LoadNPCs on this map finds no paths to parse again.
                    map.NPCs.Add(XMLParser.LoadNPC());
                }

                map.NPCInfo = null;

                // Clones are placed from CurrentMap's templates and current cell, so this step
                // needs CurrentMap to be set.
                _LoadNPCsOfMapCell();
        
                // Rebuilds the same five empty powerups as LoadPowerups.
                WorldManager.Powerups = new List<Powerup>();

                for (int i = 0; i < 5; i++)
                {
                    Powerup p = new Powerup
                                    {
                                        Rect = new Rectangle(0, 0, 0, 0)
                                    };

                    WorldManager.Powerups.Add(p);
                }
            }

            catch (Exception e)
            {

                ErrorLogging.LogError(e);
            }

            finally
            {
                // The stream is normally already closed after each parse; closing and disposing it
                // again is harmless for a Stream and releases it when an exception came between
                // open and close.
                if (tms != null)
                {
                    tms.Close();
                    tms.Dispose();
                }

                // Runs even after a failure, so EverythingLoaded becomes true whether or not
                // loading completed.
                XMLParser.FinishWorkingWithXML();
                WorldManager.EverythingLoaded = true;
            }
        }

        /// <summary>
        /// Moves the player into the cell named by the portal's NextCell; if no cell matches, the
        /// current cell stays unchanged, but the avatar is still repositioned and the reload steps
        /// still run.
        /// </summary>
        public static void SetCurrentMapCell(Portal touchedPortal)
        {
            try
            {
                for (int i = 0; i < CurrentMap.MapCells.Count; i++)
                {
                    if (CurrentMap.MapCells[i].ID == touchedPortal.NextCell)
                    {
                        CurrentMap.CurrentMapCell = CurrentMap.MapCells[i];
                        break;
                    }
                }

                // AvatarPosInNextMapCell holds [x, y], so {120, 48} places the avatar at (120,
                // 48).
                Cache.Avatar.CurrentPosition = new Vector2(touchedPortal.AvatarPosInNextMapCell[0],
                                                     touchedPortal.AvatarPosInNextMapCell[1]);
                // The avatar takes the state of the cell's first avatar placement, so the cell
                // needs at least one placement.
                Cache.Avatar.CurrentState = CurrentMap.CurrentMapCell.AvatarPlacement[0].AvatarState;

                // Clearing the flag and the list lets _LoadNPCsOfMapCell place fresh NPCs for the
                // new cell.
                CurrentMap.CurrentMapCell.NPCsSet = false;
                WorldManager.IsHeatActive = false;
                CurrentMap.CurrentMapCell.NPCs = null;

                WorldManager.LoadGameData(Screen.Game);
                WorldManager.LoadContent(Screen.Game);
                // Pathfinding nodes are reset last, after the new cell's game data and content
                // have been loaded.
                WorldManager.Nodes = null;
                PathFinding.InitNodes();
            }

            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Draws only the current cell of the current map; failures are logged rather than thrown.
        /// </summary>
        public static void DrawMap()
        {
            try
            {
                CurrentMap.CurrentMapCell.DrawCell();     
            }

            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }
    }
}
