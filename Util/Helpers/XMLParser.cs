/*
 * Turns XML game data into map, map cell, obstacle, item, bomb, NPC and world configuration
 * objects. A caller first passes a document to one of the LoadXML overloads, which stores it in
 * the shared static field. The caller then calls the Load method that matches that document, and
 * may call FinishWorkingWithXML afterwards to drop it. Each Load method declares a LINQ to XML
 * query, forces it with ToList, keeps only the first matching element, runs that type's follow-up
 * conversion steps and returns the object. Any exception along the way goes to ErrorLogging and
 * becomes a null return, so callers learn of a failure only through that null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Levels;
using System.Xml.Linq;
using World;
using Characters;
using Characters.Helpers;
using Util.Classes;
using Microsoft.Xna.Framework;


namespace Util.Helpers
{
    /// <summary>
    /// Holds no instance state, and every method reads or writes the one document in _XML. Loads
    /// from different files therefore have to run one after the other, each preceded by its own
    /// LoadXML call, or a loader will read whichever document was stored last.
    /// </summary>
    public static class XMLParser
    {
        /// <summary>
        /// The document that every Load method queries. It is null until a LoadXML overload
        /// succeeds and again after FinishWorkingWithXML. While it is null, each loader fails at
        /// its first _XML.Descendants call, because the query's source is evaluated as soon as the
        /// query is declared.
        /// </summary>
        private static XDocument _XML;

        /// <summary>
        /// Sets the XML to the one at the given path
        /// </summary>
        /// <param name="path">Path to the XML we want to work with</param>
        public static void LoadXML(String path)
        {
            // Errors are logged and swallowed. On a failed load, _XML keeps the previous document,
            // or stays null, and each Load method that follows then fails and returns null.
            try
            {
                // With a string argument, XDocument.Load treats the value as a file path or URI
                // and parses the whole document at once. A missing file or malformed XML throws
                // inside Load, before the assignment runs, which is why a failed load leaves the
                // earlier document in place.
                _XML = XDocument.Load(path);
            }
            catch (Exception e)
            {
                // The method then returns normally, so a caller cannot tell from LoadXML alone
                // whether the new document was stored; only the log and later null results show
                // it.
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Sets the XML to the given document
        /// </summary>
        /// <param name="xml">XML we want to work with</param>
        public static void LoadXML(XDocument xml)
        {
            try
            {
                // Only the reference is stored, so the loaders query the caller's own document and
                // see any changes the caller makes to it before the next Load call. Passing null
                // puts the parser in the same state as FinishWorkingWithXML does.
                _XML = xml;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// A stream overload of LoadXML. The stream is not disposed here.
        /// </summary>
        public static void LoadXML(System.IO.Stream xml)
        {
            try
            {
                // Parsing starts at the stream's current position and reads to its end, so a
                // stream that has already been read from must be rewound first, or the parse fails
                // or sees only part of the document.
                _XML = XDocument.Load(xml);
            }
            catch (Exception e)
            {
                // As with the path overload, a parse error leaves the earlier document in _XML,
                // and later loads then read that older content.
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Sets the _XML reference to null so the GarbageCollector can free the memory.
        /// </summary>
        public static void FinishWorkingWithXML()
        {
            try
            {
                // Clearing the document makes every Load method throw a NullReferenceException,
                // which is logged, and return null until LoadXML is called again.
                if (_XML != null)
                {
                    // Only the shared reference is dropped. Objects the loaders already returned
                    // were built with new and filled with copied strings and numbers, so they
                    // remain usable after this call.
                    _XML = null;
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Will parse the map from the currently loaded XML.
        /// </summary>
        /// <returns></returns>
        public static Map LoadMap()
        {
            try
            {
                // Child lists are queried from the whole document with _XML.Descendants, not from
                // the Map element, so every MapCell, WordProposition, LetterPlacement and NPC in
                // the file goes to every Map built here. This only works when the loaded document
                // describes a single map.
                var maps = from query in _XML.Descendants("Map")
                           select new Map()
                           {
                               // Name and Title come from the lowercase name and title children of
                               // the Map element, and the (String) cast gives null when either is
                               // missing. The int point values below are different: each one
                               // throws when its element is absent, and that one missing element
                               // makes LoadMap return null.
                               Name = (String)query.Element("name"),
                               Title = (String)query.Element("title"),
                               MapCells = (from mc in _XML.Descendants("MapCell")
                                           select new MapCell
                                           {
                                               // Only the ID child is read for each cell here.
                                               // Time, Energy, textures and the other fields that
                                               // LoadMapCell fills are left at whatever defaults
                                               // MapCell gives them.
                                               ID = (String)mc.Element("ID"),
                                           }).ToList<MapCell>(),
                               WordPropositions = (from wp in _XML.Descendants("WordProposition")
                                                   select new WordProposition
                                                   {
                                                       // Each WordProposition keeps the text of its String
                                                       // child, or null when that child is absent. The list
                                                       // follows document order.
                                                       String = (String)wp.Element("String"),
                                                   }).ToList<WordProposition>(),
                               LetterPlacements = (from lp in _XML.Descendants("LetterPlacement")
                                                   select new LetterPlacement
                                                   {
                                                       // The string fields of a placement may be missing,
                                                       // but X, Y and Index are int casts. A
                                                       // LetterPlacement without one of them, or with text
                                                       // that is not an integer, makes the whole of LoadMap
                                                       // return null. For example, <X>4</X> gives X = 4,
                                                       // while <X>four</X> throws a FormatException at the
                                                       // ToList below.
                                                       MapCellID = (String)lp.Element("MapCellID"),
                                                       Word = (String)lp.Element("Word"),
                                                       Letter = (String)lp.Element("Letter"),
                                                       X = (int)lp.Element("X"),
                                                       Y = (int)lp.Element("Y"),
                                                       Index = (int)lp.Element("Index")
                                                   }).ToList<LetterPlacement>(),
                               PointsForFinding1Letter = (int)query.Element("PointsForFinding1Letter"),
                               PointsForFindingAllLetters = (int)query.Element("PointsForFindingAllLetters"),
                               PointsForGuessingPassword = (int)query.Element("PointsForGuessingPassword"),
                               PointsForDefusingBomb = (int)query.Element("PointsForDefusingBomb"),
                               PointsForDefusingBomb1 = (int)query.Element("PointsForDefusingBomb1"),
                               PointsForDefusingBomb2 = (int)query.Element("PointsForDefusingBomb2"),
                               PointsForDefusingBomb3 = (int)query.Element("PointsForDefusingBomb3"),
                               DefaultWildPassGuessesNumber = (int)query.Element("DefaultWildPassGuessesNumber"),
                               NPCInfo = (from n in _XML.Descendants("NPC")
                                          select new NPCInfo
                                          {
                                              // For each NPC element, NPCInfo keeps only the text
                                              // of its Path child. LoadMap reads no other NPC
                                              // data.
                                              Path = (String)n.Element("Path")
                                          }).ToList<NPCInfo>()
                           };
                // ToList forces the deferred query. Every cast above runs here, so a bad element
                // shows up as an exception at this line, not where the query was declared.
                List<Map> ms = maps.ToList<Map>();
                // Only the first Map element is used. With no Map element, ms[0] throws
                // ArgumentOutOfRangeException and the catch returns null, so the else branch is
                // reached only if the list could hold a null entry.
                if (ms[0] != null)
                {
                    // The first MapCell in document order becomes the starting cell. With no
                    // MapCell elements, this index throws and the whole load returns null through
                    // the catch.
                    ms[0].CurrentMapCell = ms[0].MapCells[0];
                    // IsCurrentMap is not read from the XML here, so its value comes from the Map
                    // type. The global LevelManager.CurrentMap is replaced only when that flag is
                    // set.
                    if (ms[0].IsCurrentMap)
                    {
                        LevelManager.CurrentMap = ms[0];
                    }
                    // The same Map object is returned and, when the flag is set, also stored in
                    // LevelManager. A change made through either reference is therefore seen
                    // through the other.
                    return ms[0];
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                // ErrorLogging receives the original exception, for example a missing point
                // element or an empty MapCell list. The caller gets null and has to check for it
                // before using the map.
                ErrorLogging.LogError(e);
                return null;
            }
        }
        /// <summary>
        /// This returns a single map cell. The method assumes that it will never be called while the instriunction on the screen still persist.
        /// </summary>
        /// <returns></returns>
        public static MapCell LoadMapCell()
        {
            try
            {
                // Only Time, Energy and HasAnyTrackableBombs come from the MapCell element itself.
                // The top-level lists below are gathered from the whole document, so every MapCell
                // built here gets the same textures, obstacles, bombs and so on, and only the
                // first cell is kept. Minutes is filled from the Time element as a double, parsed
                // with XML number rules, so a value such as 2.5 must use a dot.
                var mapCells = from query in _XML.Descendants("MapCell")
                               select new MapCell
                               {
                                   // The cell ID comes from the name attribute, not from a child
                                   // element. The (String) cast gives null when the attribute is
                                   // absent, so a cell without a name loads with a null ID and no
                                   // error.
                                   ID = (String)query.Attribute("name"),
                                   Minutes = (Double)query.Element("Time"),
                                   Energy = (int)query.Element("Energy"),
                                   HasAnyTrackableBombs = (Boolean)query.Element("HasAnyTrackableBombs"),
                                   TexturesToDraw = (from t in _XML.Descendants("TextureToDraw")
                                                     select new TextureToDraw
                                                     {
                                                         // Positions and sizes are kept as raw strings here
                                                         // and converted after ToList by
                                                         // Utilities.ValidateAndConvertMeasurements. Until
                                                         // that pass runs, X, Y, Width and Height are not set
                                                         // from the XML.
                                                         Texture = (String)t.Element("texture"),
                                                         XString = (String)t.Element("locX"),
                                                         YString = (String)t.Element("locY"),
                                                         WidthString = (String)t.Element("width"),
                                                         HeightString = (String)t.Element("height")
                                                     }).ToList<TextureToDraw>(),
                                   Obstacles = (from ob in _XML.Descendants("ObstacleToDraw")
                                                select new ObstacleToDraw
                                                {
                                                    // An obstacle entry names an obstacle by ObstacleID
                                                    // and places it. HasState2 and Interactive are
                                                    // boolean casts, so both elements must be present
                                                    // and hold XML boolean text, which is true, false, 1
                                                    // or 0. Any other text, such as yes, throws and
                                                    // discards the cell.
                                                    ObstacleID = (String)ob.Element("Name"),
                                                    PosXString = (String)ob.Element("PosX"),
                                                    PosYString = (String)ob.Element("PosY"),
                                                    HasState2 = (Boolean)ob.Element("HasState2"),
                                                    ItemState2 = (String)ob.Element("ItemState2"),
                                                    Interactive = (Boolean)ob.Element("Interactive"),
                                                }).ToList<ObstacleToDraw>(),
                                   MovePatterns = (from mQuery in _XML.Descendants("MovePattern")
                                                   select new MovePattern()
                                                   {
                                                       // A move pattern reads its NPC, NPCCT, IsMoving and
                                                       // WaitTime values directly, while the start, end and
                                                       // direction values stay strings until
                                                       // ConvertMeasurements runs near the end of this
                                                       // method. WaitTime follows XML number rules, so it
                                                       // must be written like 1.5, not 1,5.
                                                       NPCID = (String)mQuery.Element("NPC"),
                                                       NPCCT = (int)mQuery.Element("NPCCT"),
                                                       IsMoving = (Boolean)mQuery.Element("IsMoving"),
                                                       StartXString = (String)mQuery.Element("StartX"),
                                                       StartYString = (String)mQuery.Element("StartY"),
                                                       EndXString = (String)mQuery.Element("EndX"),
                                                       EndYString = (String)mQuery.Element("EndY"),
                                                       MoveDirectionString = (String)mQuery.Element("Direction"),
                                                       WaitTime = (Double)mQuery.Element("WaitTime"),
                                                       FieldsOfView = (from f in mQuery.Descendants("FieldOfView")
                                                                       select new MasterFOV
                                                                       {
                                                                           // Unlike the lists around it, FieldsOfView is read
                                                                           // from the descendants of this MovePattern element,
                                                                           // so each pattern gets only the FieldOfView elements
                                                                           // nested inside it. Time and OrderNumber are int
                                                                           // casts and throw when missing.
                                                                           Time = (int)f.Element("Time"),
                                                                           OrderNumber = (int)f.Element("OrderNumber"),
                                                                           Direction = (String)f.Element("Direction"),
                                                                           Circles = (from c in f.Descendants("Circle")
                                                                                      select new FOVCircle
                                                                                      {
                                                                                          // Circles are likewise scoped to their own
                                                                                          // FieldOfView element. All six values must be
                                                                                          // integers; a value such as 10.5 fails the int cast
                                                                                          // and makes the whole cell load return null.
                                                                                          Width = (int)c.Element("Width"),
                                                                                          Height = (int)c.Element("Height"),
                                                                                          CircleNumber = (int)c.Element("CircleNumber"),
                                                                                          OrderNumber = (int)c.Element("OrderNumber"),
                                                                                          OffsetX = (int)c.Element("OffsetX"),
                                                                                          OffsetY = (int)c.Element("OffsetY"),
                                                                                      }).ToList<FOVCircle>()
                                                                       }).ToList<MasterFOV>()
                                                   }).ToList<MovePattern>(),
                                   Bombs = (from bQuery in _XML.Descendants("BombToDraw")
                                            select new BombToDraw()
                                            {
                                                // AvailablePositions is scoped to this BombToDraw
                                                // element, so two bombs in one cell keep separate
                                                // position lists. The bomb list itself is gathered
                                                // from the whole document, like the other lists.
                                                // IsHidden and MustBeVisibleToDefuse are required
                                                // booleans.
                                                BombID = (String)bQuery.Element("ID"),
                                                Trackable = (Boolean)bQuery.Element("Trackable"),
                                                AvailablePositions = (from ap in bQuery.Descendants("BombPosition")
                                                                      select new BombPosition()
                                                                      {
                                                                          // Position IDs and coordinates are plain ints read
                                                                          // straight from the XML. They do not go through
                                                                          // ValidateAndConvertMeasurements, which the
                                                                          // textures, portals, obstacles and items here do.
                                                                          ID = (int)ap.Element("ID"),
                                                                          X = (int)ap.Element("X"),
                                                                          Y = (int)ap.Element("Y")
                                                                      }).ToList<BombPosition>(),
                                                IsHidden = (Boolean)bQuery.Element("IsHidden"),
                                                MustBeVisibleToDefuse = (Boolean)bQuery.Element("MustBeVisibleToDefuse")
                                            }).ToList<BombToDraw>(),
                                   Requirements = (from rQuery in _XML.Descendants("Requirement")
                                                   select new Requirement()
                                                   {
                                                       // value is filled from the Value element and must be
                                                       // an integer. EntityTypeString and
                                                       // RequiredActionString stay as the raw text of the
                                                       // Entity and RequiredAction elements until
                                                       // ConvertHelpersToValues runs on each requirement
                                                       // near the end of this method.
                                                       Description = (String)rQuery.Element("Description"),
                                                       EntityID = (String)rQuery.Element("EntityID"),
                                                       value = (int)rQuery.Element("Value"),
                                                       EntityTypeString = (String)rQuery.Element("Entity"),
                                                       RequiredActionString = (String)rQuery.Element("RequiredAction")
                                                   }).ToList<Requirement>(),
                                   CollectableItems = (from itQuery in _XML.Descendants("ItemToDraw")
                                                       select new ItemToDraw()
                                                       {
                                                           // Item coordinates stay strings here and are turned
                                                           // into Position by the item pass further down. Count
                                                           // is an int and must be present.
                                                           ItemID = (String)itQuery.Element("ID"),
                                                           PosXString = (String)itQuery.Element("X"),
                                                           PosYString = (String)itQuery.Element("Y"),
                                                           Count = (int)itQuery.Element("Count")
                                                       }).ToList<ItemToDraw>(),
                                   Portals = (from pQuery in _XML.Descendants("Portal")
                                              select new Portal
                                              {
                                                  // NextCell keeps the raw text of the NextCell
                                                  // element, and IsEnd is a required boolean. The
                                                  // avatar position is built as a two-element array:
                                                  // index 0 is AvatarPosX and index 1 is AvatarPosY.
                                                  // For example,
                                                  // <AvatarPosX>3</AvatarPosX><AvatarPosY>7</AvatarPosY>
                                                  // gives { 3, 7 }.
                                                  ID = (String)pQuery.Element("ID"),
                                                  XString = (String)pQuery.Element("X"),
                                                  YString = (String)pQuery.Element("Y"),
                                                  NextCell = (String)pQuery.Element("NextCell"),
                                                  IsEnd = (Boolean)pQuery.Element("IsEnd"),
                                                  AvatarPosInNextMapCell = new int[] { (int)pQuery.Element("AvatarPosX"), (int)pQuery.Element("AvatarPosY") }
                                              }).ToList<Portal>(),
                                   AvatarPlacement = (from qpQuery in _XML.Descendants("AvatarPlacement")
                                                      select new AvatarPlacement
                                                      {
                                                          // AvatarPlacement is a list with one entry for every
                                                          // AvatarPlacement element in the document. The start
                                                          // coordinates are ints, and the state stays a string
                                                          // until ConvertAvatarState runs on each entry.
                                                          AvatarStartX = (int)qpQuery.Element("AvatarStartPosX"),
                                                          AvatarStartY = (int)qpQuery.Element("AvatarStartPosY"),
                                                          AvatarStateString = (String)qpQuery.Element("AvatarState")
                                                      }).ToList<AvatarPlacement>()
                               };
                // Every cast in the cell query runs at this ToList. The index on the next line
                // throws when the document has no MapCell element, and the catch then returns
                // null.
                List<MapCell> mcs = mapCells.ToList<MapCell>();
                // All the conversion passes below work on mcs[0]. Any further MapCell elements in
                // the document are fully built by the ToList above and then dropped.
                if (mcs[0] != null)
                {
                    // One variable holds each conversion result in turn and is set to null after
                    // use, so nothing carries over from one iteration or pass to the next.
                    Measurement measure;
                    foreach (TextureToDraw t in mcs[0].TexturesToDraw)
                    {
                        measure = new Measurement();
                        measure.Y = 0;
                        measure.X = 0;
                        // The Measurement built just above is replaced by the returned one, so the
                        // zero defaults never reach the texture. A failure inside the conversion
                        // goes to the outer catch and discards the whole cell.
                        measure = Utilities.ValidateAndConvertMeasurements(t.XString, t.YString, t.WidthString, t.HeightString);

                        // Width and Height are copied only for textures. The passes for portals,
                        // obstacles and items below use only the position part of the result.
                        t.X = measure.X;
                        t.Y = measure.Y;
                        t.Width = measure.Width;
                        t.Height = measure.Height;
                        measure = null;

                        // The string forms are cleared once converted, so each texture can be
                        // converted only once. Running this pass again would feed null strings to
                        // the conversion.
                        t.HeightString = null;
                        t.WidthString = null;
                        t.XString = null;
                        t.YString = null;
                    }
                    // This is the only position pass that guards against a null or empty list.
                    // ToList never returns null, so the guard only matters if the Portal type
                    // replaces the list itself.
                    if (mcs[0].Portals != null && mcs[0].Portals.Count > 0)
                    {
                        // Portal coordinates are written to the separate X and Y fields. Obstacles
                        // and items instead get a Vector2 Position.
                        foreach (Portal p in mcs[0].Portals)
                        {
                            measure = new Measurement();
                            measure.Y = 0;
                            measure.X = 0;
                            // Portals have a position but no size, so empty strings are passed for
                            // width and height. Obstacles and items below pass null for the same
                            // purpose.
                            measure = Utilities.ValidateAndConvertMeasurements(p.XString, p.YString, String.Empty, String.Empty);

                            p.X = measure.X;
                            p.Y = measure.Y;

                            p.XString = null;
                            p.YString = null;
                            measure = null;
                        }
                    }
                    foreach (ObstacleToDraw o in mcs[0].Obstacles)
                    {
                        measure = Utilities.ValidateAndConvertMeasurements(o.PosXString, o.PosYString, null, null);
                        // The numeric measurement is turned into a float Vector2 for drawing. PosX
                        // and PosY strings are then dropped, so this conversion cannot be run a
                        // second time.
                        o.Position = new Vector2(measure.X, measure.Y);

                        o.PosXString = null;
                        o.PosYString = null;
                        measure = null;
                    }
                    foreach (ItemToDraw i in mcs[0].CollectableItems)
                    {
                        measure = Utilities.ValidateAndConvertMeasurements(i.PosXString, i.PosYString, null, null);
                        // Items follow the same steps as obstacles. For example, a conversion that
                        // yields X = 64 and Y = 32 gives Position (64f, 32f), and then both
                        // strings are cleared.
                        i.Position = new Vector2(measure.X, measure.Y);

                        i.PosXString = null;
                        i.PosYString = null;
                        measure = null;
                    }
                    if (mcs[0].Bombs != null)
                    {
                        foreach (BombToDraw b in mcs[0].Bombs)
                        {
                            // Bombs, avatar placements, requirements and move patterns convert
                            // their own helper strings through their own methods. Each is called
                            // exactly once per loaded cell, in this order.
                            b.SetPosition();
                        }
                    }
                    if (mcs[0].AvatarPlacement != null)
                    {
                        foreach (AvatarPlacement ap in mcs[0].AvatarPlacement)
                        {
                            ap.ConvertAvatarState();
                        }
                    }
                    foreach (Requirement r in mcs[0].Requirements)
                    {
                        r.ConvertHelpersToValues();
                    }
                    foreach (MovePattern mp in mcs[0].MovePatterns)
                    {
                        mp.ConvertMeasurements();
                    }
                    // The cell is returned with the textures, portals, obstacles and items already
                    // placed, their helper strings cleared, and the bomb, avatar, requirement and
                    // move pattern conversions done.
                    return mcs[0];
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {

                // A cast failure, a missing MapCell or an exception from any conversion step ends
                // up here. Work already done on mcs[0] is discarded, and the caller gets null.
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// This returns a single obstacle.
        /// </summary>
        /// <returns></returns>
        public static Util.Classes.Obstacle LoadObstacle()
        {
            try
            {
                // As in the other loaders, InteractingItems and Event are read from the whole
                // document, not from this Obstacle element. Each Event receives the Parameters
                // inside it.
                var obstacles = from query in _XML.Descendants("Obstacle")
                                select new Util.Classes.Obstacle
                                {
                                    // As with MapCell, the obstacle ID comes from the name
                                    // attribute. Width, Height, HarmMultiplier and the four Offset
                                    // values are required ints, and DynamicChangeTime is a
                                    // required double. IsWater and Walkable are required booleans.
                                    ID = (String)query.Attribute("name"),
                                    Width = (int)query.Element("Width"),
                                    Height = (int)query.Element("Height"),
                                    ObstacleTypeString = (String)query.Element("Type"),
                                    DynamicChangeTime = (Double)query.Element("DynamicChangeTime"),
                                    HarmMultiplier = (int)query.Element("HarmMultiplier"),
                                    ItemsInteracting = (from q in _XML.Descendants("InteractingItems")
                                                        select new ObstacleInteractingItemHelper
                                                        {
                                                            // Each InteractingItems element adds one helper
                                                            // holding the text of its first InteractingItem
                                                            // child. Element returns only the first match, so
                                                            // any further InteractingItem children in the same
                                                            // InteractingItems element are not read.
                                                            InteractingItem = (String)q.Element("InteractingItem")
                                                        }).ToList<ObstacleInteractingItemHelper>(),
                                    TextureName = (String)query.Element("TextureName"),
                                    IsWater = (Boolean)query.Element("IsWater"),
                                    Walkable = (Boolean)query.Element("Walkable"),
                                    ShieldTypeString = (String)query.Element("ShieldType"),
                                    OffsetUp = (int)query.Element("OffsetUp"),
                                    OffsetDown = (int)query.Element("OffsetDown"),
                                    OffsetRight = (int)query.Element("OffsetRight"),
                                    OffsetLeft = (int)query.Element("OffsetLeft"),
                                    Events = (from query2 in _XML.Descendants("Event")
                                              select new Util.Classes.Event()
                                              {
                                                  // Method and Type stay as strings. Parameters are
                                                  // read from this Event's own descendants, so each
                                                  // event gets only the Parameter elements nested
                                                  // inside it, in document order.
                                                  Method = (String)query2.Element("Method"),
                                                  EventTypeString = (String)query2.Element("Type"),
                                                  Parameters = (from pQuery in query2.Descendants("Parameter")
                                                                select new EventParameter()
                                                                {
                                                                    // Each parameter value is kept as the raw text of
                                                                    // its Value child, or null when that child is
                                                                    // absent. Nothing here checks how many parameters
                                                                    // there are or what they contain.
                                                                    ParameterString = (String)pQuery.Element("Value")
                                                                }).ToList<EventParameter>()
                                              }).ToList<Util.Classes.Event>()
                                };
                // Forcing the query here is where a missing Width, or a boolean written as
                // <IsWater>yes</IsWater>, throws. The catch below then returns null.
                List<Util.Classes.Obstacle> obs = obstacles.ToList<Util.Classes.Obstacle>();
                if (obs[0] != null)
                {
                    //manually setting types and removing type strings
                    String type = obs[0].ObstacleTypeString;
                    // Only the four names listed map to an ObstacleType. Any other string, or a
                    // missing Type element, leaves Type at its default value, and no error is
                    // raised.
                    if (type != null)
                    {
                        // String matching in a C# switch is ordinal and case-sensitive. For
                        // example, staticharm, or StaticHarm with a trailing space kept in the
                        // element text, matches no case.
                        switch (type)
                        {
                            case "StaticNoHarm":
                                obs[0].Type = PublicEnums.ObstacleType.StaticNoHarm;
                                break;
                            case "StaticNoHarmInteractive":
                                obs[0].Type = PublicEnums.ObstacleType.StaticNoHarmInteractive;
                                break;
                            case "StaticHarm":
                                obs[0].Type = PublicEnums.ObstacleType.StaticHarm;
                                break;
                            case "MovingHarm":
                                obs[0].Type = PublicEnums.ObstacleType.MovingHarm;
                                break;
                        }
                    }
                    // The type string is cleared before DoConversions, so that method cannot read
                    // it. The enum has to be set by the switch above.
                    obs[0].ObstacleTypeString = null;
                    // DoConversions runs only after Type has been set and the type string cleared,
                    // so it has the enum value, not the string, to work with.
                    obs[0].DoConversions();
                    return obs[0];
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {

                // As in every loader here, failure is reported only through the log and a null
                // result, never by rethrowing.
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// Builds the first Item element of the loaded document, with its Event list gathered from
        /// the whole document. It runs Item.DoConversions on that item before returning it, and
        /// returns null if anything fails.
        /// </summary>
        public static Util.Classes.Item LoadItem()
        {
            try
            {
                // Width, Height, Offset and Efficiency are doubles here, unlike the int sizes of
                // Obstacle. A missing element still throws and returns null.
                var items = from query in _XML.Descendants("Item")
                            select new Util.Classes.Item
                            {
                                // The item's Name is the name attribute and is null when the
                                // attribute is absent. ActionTypeString, HasState2 and ItemState2
                                // are read as they appear in the XML, and HasState2 must be a
                                // valid boolean.
                                Name = (String)query.Attribute("name"),
                                Width = (double)query.Element("Width"),
                                Height = (double)query.Element("Height"),
                                Offset = (double)query.Element("Offset"),
                                Efficiency = (double)query.Element("Efficiency"),
                                VisibleInInventory = (Boolean)query.Element("VisibleInInventory"),
                                ActionTypeString = (String)query.Element("Action"),
                                HasState2 = (Boolean)query.Element("HasState2"),
                                ItemState2 = (String)query.Element("ItemState2"),
                                TextureName = (String)query.Element("TextureName"),
                                Event = (from query2 in _XML.Descendants("Event")
                                         select new Util.Classes.Event()
                                         {
                                             // The Event property receives a list with one entry
                                             // for every Event element in the file. Each entry
                                             // gets only the Parameter values nested inside that
                                             // Event.
                                             Method = (String)query2.Element("Method"),
                                             EventTypeString = (String)query2.Element("Type"),
                                             Parameters = (from pQuery in query2.Descendants("Parameter")
                                                           select new EventParameter()
                                                           {
                                                               ParameterString = (String)pQuery.Element("Value")
                                                           }).ToList<EventParameter>()
                                         }).ToList<Util.Classes.Event>()
                            };
                // A missing Width, Height, Offset or Efficiency throws at this ToList. So does
                // text that is not a number in XML format, such as 2,5 instead of 2.5.
                List<Util.Classes.Item> i = items.ToList<Util.Classes.Item>();
                if (i[0] != null)
                {
                    // DoConversions runs on the first item only, and only after all of its fields
                    // and events have been read, so it sees the complete object.
                    i[0].DoConversions();
                    return i[0];
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                // Any failure above is logged here and turned into a null item for the caller.
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// Builds the first Bomb element together with every Event, Shuffle and Wire element in the
        /// document. It runs Bomb.DoConversions on that bomb and returns it, or returns null on any
        /// failure.
        /// </summary>
        public static Util.Classes.Bomb LoadBomb()
        {
            try
            {
                var bombs = from query in _XML.Descendants("Bomb")
                            select new Util.Classes.Bomb
                            {
                                // The bomb's Name is its name attribute.
                                // TimeToSubtractOnBombFailed is read from the element
                                // TimeToTakeAwayOnFail, so data files must use that element name,
                                // not the property name. BonusTime and Difficulty are required
                                // ints.
                                Name = (String)query.Attribute("name"),
                                Texture = (String)query.Element("TextureName"),
                                TextureInactive = (String)query.Element("InactiveTextureName"),
                                Width = (Double)query.Element("Width"),
                                Height = (Double)query.Element("Height"),
                                ExplosionTypeString = (String)query.Element("Explosion"),
                                BonusTime = (int)query.Element("BonusTime"),
                                Difficulty = (int)query.Element("Difficulty"),
                                DefusingWireGracePeriod = (Double)query.Element("DefusingWireGracePeriod"),
                                TimeToSubtractOnBombFailed = (Double)query.Element("TimeToTakeAwayOnFail"),
                                Events = (from query2 in _XML.Descendants("Event")
                                          select new Util.Classes.Event()
                                          {
                                              // Bomb events have the same shape as obstacle and
                                              // item events: Method and Type as strings, and
                                              // parameters scoped to each Event element.
                                              Method = (String)query2.Element("Method"),
                                              EventTypeString = (String)query2.Element("Type"),
                                              Parameters = (from pQuery in query2.Descendants("Parameter")
                                                            select new EventParameter()
                                                            {
                                                                ParameterString = (String)pQuery.Element("Value")
                                                            }).ToList<EventParameter>()
                                          }).ToList<Util.Classes.Event>(),
                                ShuffleHelperList = (from query2 in _XML.Descendants("Shuffle") // The helper, which we will assign to the event when we do the conversions
                                                     select new Util.Classes.BombWireShuffle()
                                                     {
                                                         // ShufflePeriod is an int and ShuffleSpeed a double.
                                                         // Turns are scoped to this Shuffle element, and each
                                                         // turn's Moves to that ShuffleTurn, so the nesting
                                                         // in the XML decides which moves belong to which
                                                         // turn. For example, a Shuffle with two sibling
                                                         // ShuffleTurn children holding three moves and one
                                                         // move gives two turns with 3 and 1 moves.
                                                         ShufflePeriod = (int)query2.Element("ShufflePeriod"),
                                                         ShuffleSpeed = (Double)query2.Element("ShuffleSpeed"),
                                                         Turns = (from tQuery in query2.Descendants("ShuffleTurn")
                                                                  select new BombWireShuffleTurn()
                                                                  {
                                                                      //A turn is here
                                                                      Moves = (from mQuery in tQuery.Descendants("Move")
                                                                               select new BombWireShuffleMove()
                                                                               {
                                                                                   //A move is here
                                                                                   MoveTypeString = (String)mQuery.Element("Text")
                                                                               }).ToList<BombWireShuffleMove>()
                                                                  }).ToList<BombWireShuffleTurn>()

                                                     }).ToList<BombWireShuffle>(),
                                Wires = (from wQuery in _XML.Descendants("Wire")
                                         select new BombWire()
                                         {
                                             // Wires come from every Wire element in the file, in
                                             // document order. Width and Height are doubles and
                                             // DissolveSpeed is an int; all three are required.
                                             Color = (String)wQuery.Element("Color"),
                                             Texture = (String)wQuery.Element("Texture"),
                                             Width = (Double)wQuery.Element("Width"),
                                             Height = (Double)wQuery.Element("Height"),
                                             DissolveSpeed = (int)wQuery.Element("DissolveSpeed"),
                                         }).ToList<BombWire>()
                            };
                // Every nested list, down to each shuffle Move, is built at this call. A bad value
                // anywhere in the tree makes the whole bomb load return null.
                List<Util.Classes.Bomb> b = bombs.ToList<Util.Classes.Bomb>();
                if (b[0] != null)
                {
                    // DoConversions is called once, on the first bomb only, after all of its lists
                    // exist.
                    b[0].DoConversions();
                    return b[0];
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// This returns a single NPC.
        /// </summary>
        /// <returns></returns>
        public static NPC LoadNPC()
        {
            try
            {
                // Unlike Obstacle, Item and Bomb, the NPC's ID comes from a Name child element,
                // not from a name attribute. NPCType stays a string at this point.
                var nps = from query in _XML.Descendants("NPC")
                          select new NPC
                          {
                              ID = (String)query.Element("Name"),
                              NPCTypeString = (String)query.Element("NPCType"),
                              Textures = (from tQuery in _XML.Descendants("Texture")
                                          select new NPCTexture()
                                          {
                                              // Textures collects every Texture element in the
                                              // document, wherever it sits. Each entry keeps ID,
                                              // Direction and the text of the lowercase type
                                              // element.
                                              ID = (String)tQuery.Element("ID"),
                                              Direction = (String)tQuery.Element("Direction"),
                                              TextureTypeString = (String)tQuery.Element("type")
                                          }).ToList<NPCTexture>(),
                              Width = (int)query.Element("Width"),
                              Height = (int)query.Element("Height"),
                              Step = (int)query.Element("Step"),
                              Map = (String)query.Element("Map"),
                              WeaponID = (String)query.Element("WeaponID"),
                              Strength = (int)query.Element("Strength"),
                              Perception = (int)query.Element("Perception"),
                              Luck = (int)query.Element("Luck"),
                              IQ = (int)query.Element("IQ"),
                              SpecialAbilityID = (String)query.Element("SpecialAbility"),
                              Events = (from query2 in _XML.Descendants("Event")
                                        select new Util.Classes.Event()
                                        {
                                            // NPC events are read the same way as the other
                                            // loaders' events, with each Event's parameters taken
                                            // from inside that Event.
                                            Method = (String)query2.Element("Method"),
                                            EventTypeString = (String)query2.Element("Type"),
                                            Parameters = (from pQuery in query2.Descendants("Parameter")
                                                          select new EventParameter()
                                                          {
                                                              ParameterString = (String)pQuery.Element("Value")
                                                          }).ToList<EventParameter>()

                                        }).ToList<Util.Classes.Event>(),
                              Health = (int)query.Element("Health")
                          };
                // Width, Height, Step, Strength, Perception, Luck, IQ and Health must all be
                // integer elements of the NPC. If any is missing or malformed, this call throws
                // and the method returns null.
                List<NPC> n = nps.ToList<NPC>();
                if (n[0] != null)
                {
                    // DoConversions runs on the first NPC only, after its textures and events are
                    // in place.
                    n[0].DoConversions();
                    return n[0];
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {

                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// Loads the world configuration from the XML.
        /// </summary>
        /// <returns></returns>
        public static WorldConfig LoadWorldConfig()
        {
            try
            {
                // The settings are read from the first WorldConfig element. The map list and every
                // placement list are gathered from matching elements anywhere in the document.
                var wc = from query in _XML.Descendants("WorldConfig")
                         select new WorldConfig
                         {
                             GameTitle = (String)query.Element("GameTitle"),
                             Maps = (from mQuery in _XML.Descendants("Map")
                                     select new MapInfo()
                                     {
                                         // A MapInfo takes its Title from the Name element, while
                                         // LoadMap reads a Map's Title from the lowercase title
                                         // element. Order and StarsNeededToUnlock are required
                                         // ints. PreviousMapID may be absent, and is then null.
                                         Title = (String)mQuery.Element("Name"),
                                         ID = (String)mQuery.Element("ID"),
                                         Path = (String)mQuery.Element("Path"),
                                         Order = (int)mQuery.Element("Order"),
                                         StarsNeededToUnlock = (int)mQuery.Element("StarsNeededToUnlock"),
                                         PreviousMapID = (String)mQuery.Element("PreviousMapID")
                                     }).ToList<MapInfo>(),
                             NpcPlacement = (from nQuery in _XML.Descendants("NPCPlacement")
                                             select new npcPlacement()
                                             {
                                                 // An NPC placement records an ID, a Number, a map ID
                                                 // and a cell name. Number is a required int, and
                                                 // nothing here checks that the IDs exist anywhere.
                                                 ID = (String)nQuery.Element("ID"),
                                                 Number = (int)nQuery.Element("Number"),
                                                 MapID = (String)nQuery.Element("MapID"),
                                                 MapCell = (String)nQuery.Element("MapCell")
                                             }).ToList<npcPlacement>(),
                             ObstaclePlacement = (from oQuery in _XML.Descendants("ObstaclePlacement")
                                                  select new ObstaclePlacement()
                                                  {
                                                      // Obstacle placements keep only three strings each,
                                                      // and any of them may be null when its element is
                                                      // missing.
                                                      ObstacleID = (String)oQuery.Element("ObstacleID"),
                                                      MapID = (String)oQuery.Element("MapID"),
                                                      MapCellID = (String)oQuery.Element("MapCellID")
                                                  }).ToList<ObstaclePlacement>(),
                             ItemPlacement = (from iQuery in _XML.Descendants("ItemPlacement")
                                              select new ItemPlacement()
                                              {
                                                  // Item placements follow the same three-string shape
                                                  // as obstacle placements.
                                                  ItemID = (String)iQuery.Element("ItemID"),
                                                  MapID = (String)iQuery.Element("MapID"),
                                                  MapCellID = (String)iQuery.Element("MapCellID")
                                              }).ToList<ItemPlacement>(),
                             TexturePlacement = (from tQuery in _XML.Descendants("TexturePlacement")
                                                 select new TexturePlacement()
                                                 {
                                                     // Texture placements also keep only IDs, so a
                                                     // missing TextureID element leaves the entry with a
                                                     // null TextureID and raises no error.
                                                     TextureID = (String)tQuery.Element("TextureID"),
                                                     MapID = (String)tQuery.Element("MapID"),
                                                     MapCellID = (String)tQuery.Element("MapCellID")
                                                 }).ToList<TexturePlacement>(),
                             BombPlacement = (from bQuery in _XML.Descendants("BombPlacement")
                                              select new BombPlacement()
                                              {
                                                  // Bomb placements are the last list. After them come
                                                  // the scalar settings, each of which is required,
                                                  // since any int, double or float cast on a missing
                                                  // element throws. The node temperature values are
                                                  // floats, parsed with XML number rules.
                                                  BombID = (String)bQuery.Element("BombID"),
                                                  MapID = (String)bQuery.Element("MapID"),
                                                  MapCellID = (String)bQuery.Element("MapCellID")
                                              }).ToList<BombPlacement>(),
                             BreathTakeawayTime = (int)query.Element("BreathTakeAwayTime"),
                             BreathTakeawayValue = (int)query.Element("BreathTakeAwayValue"),
                             InventorySlotHeight = (int)query.Element("InventorySlotHeight"),
                             InventorySlotWidth = (int)query.Element("InventorySlotWidth"),
                             InventorySlotCountFrameHeight = (int)query.Element("InventorySlotCountFrameHeight"),
                             InventorySlotNameFrameHeight = (int)query.Element("InventorySlotNameFrameHeight"),
                             BombScannerTimeElapsing = (Double)query.Element("BombScannerTimeElapsing"),
                             TimeToUncoverNextNode = (Double)query.Element("TimeToUncoverNextNode"),
                             TimeOffsetToPhase2 = (Double)query.Element("TimeOffsetToPhase2"),
                             BombUncoverAnimationTime = (Double)query.Element("BombUncoverAnimationTime"),
                             UncoverEnergyCost = (int)query.Element("UncoverEnergyCost"),
                             EnergyBarHeight = (int)query.Element("EnergyBarHeight"),
                             RedPointerFlashTimeON = (Double)query.Element("RedPointerFlashTimeON"),
                             RedPointerFlashTimeOFF = (Double)query.Element("RedPointerFlasTimeOFF"),
                             AvatarHeight = (int)query.Element("AvatarHeight"),
                             AvatarWidth = (int)query.Element("AvatarWidth"),
                             AvatarWalkSpeed = (int)query.Element("AvatarWalkSpeed"),
                             MapSelectorFrameWidth = (int)query.Element("MapSelectorFrameWidth"),
                             MapSelectorFrameHeight = (int)query.Element("MapSelectorFrameHeight"),
                             MapSelectorTitleFrameHeight = (int)query.Element("MapSelectorTitleFrameHeight"),
                             MapSelectorStatisticsFrameHeight = (int)query.Element("MapSelectorStatisticsFrameHeight"),
                             CheckpointHeight = (int)query.Element("CheckpointHeight"),
                             CheckpointWidth = (int)query.Element("CheckpointWidth"),
                             NodeWidth = (int)query.Element("NodeWidth"),
                             NodeHeight = (int)query.Element("NodeHeight"),
                             MarkerWidth = (int)query.Element("MarkerWidth"),
                             MarkerHeight = (int)query.Element("MarkerHeight"),
                             ScannerMapContextMenuButtonWidth = (int)query.Element("ScannerMapContextMenuButtonWidth"),
                             ScannerMapContextMenuButtonHeight = (int)query.Element("ScannerMapContextMenuButtonHeight"),
                             ScannerMapContextMenuWidth = (int)query.Element("ScannerMapContextMenuWidth"),
                             ScannerMapContextMenuHeight = (int)query.Element("ScannerMapContextMenuHeight"),
                             DefaultRedMarkerCount = (int)query.Element("DefaultRedMarkerCount"),
                             DefaultGreenMarkerCount = (int)query.Element("DefaultGreenMarkerCount"),
                             DefaultOrangeMarkerCount = (int)query.Element("DefaultOrangeMarkerCount"),
                             NodeVeryColdValue = (float)query.Element("NodeVeryColdValue"),
                             NodeColdValue = (float)query.Element("NodeColdValue"),
                             NodeWarmValue = (float)query.Element("NodeWarmValue"),
                             NodeHotValue = (float)query.Element("NodeHotValue"),
                             NodeVeryHotValue = (float)query.Element("NodeVeryHotValue"),
                             ScannerDifficulty = (int)query.Element("ScannerDifficulty"),
                             AutoScannerDifficulty = (int)query.Element("AutoScannerDifficulty"),
                             AutoScannerBatteryRefillTime = (int)query.Element("AutoScannerBatteryRefillTime"),
                             RefillValue = (int)query.Element("RefillValue"),
                             BatteryUsageStep = (int)query.Element("BatteryUsageStep"),
                             TakeAwayValue = (int)query.Element("TakeAwayValue"),
                             BatteryBarWidth = (int)query.Element("BatteryBarWidth"),
                             BombDefusingCancelButtonWidth = (int)query.Element("BombDefusingCancelButtonWidth"),
                             BombDefusingCancelButtonHeight = (int)query.Element("BombDefusingCancelButtonHeight"),
                             AvatarHealth = (int)query.Element("AvatarHealth"),
                             DefaultEnergyValue = (int)query.Element("DefaultEnergyValue"),
                             PointsNeededFor1Star = (int)query.Element("PointsNeededFor1Star"),
                             PointsNeededFor2Stars = (int)query.Element("PointsNeededFor2Stars"),
                             PointsNeededFor3Stars = (int)query.Element("PointsNeededFor3Stars"),
                             LetterFontFace = (String)query.Element("LetterFontFace"),
                             LetterUncoverAnimationTime = (Double)query.Element("LetterUncoverAnimationTime")                             
                         };
                // With no WorldConfig element this index throws and the catch returns null. Any
                // single missing numeric setting above has the same effect.
                List<WorldConfig> wcfg = wc.ToList<WorldConfig>();
                if (wcfg[0] != null)
                {
                    // The loop only fills Points and Stars for each map already in the list; it
                    // never adds or removes maps.
                    for (int i = 0; i < wcfg[0].Maps.Count; i++)
                    {
                        // Points and stars come from saved storage keyed by map ID, not from the
                        // XML. A map with a null ID is still passed to StorageManager.
                        wcfg[0].Maps[i].Points = StorageManager.LoadPointsForTheMap(wcfg[0].Maps[i].ID);
                        // Stars is loaded in its own call with the same map ID, so points and
                        // stars are read from storage separately.
                        wcfg[0].Maps[i].Stars = StorageManager.LoadStarsForTheMap(wcfg[0].Maps[i].ID);
                    }
                    // InitProperties runs after the saved points and stars are in place, so
                    // anything it derives from them sees the loaded values.
                    wcfg[0].InitProperties();
                    // The returned config holds the XML settings, the saved per-map values from
                    // StorageManager and whatever InitProperties set up from them.
                    return wcfg[0];
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                // Any missing setting, empty result or storage error reaches this catch, and the
                // caller gets null instead of a partly built config.
                ErrorLogging.LogError(e);
                return null;
            }
        }
    }

}
