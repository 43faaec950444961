/*
 * Draws the map selection grid from WorldManager.WorldConfig.Maps and turns a tap on a tile into
 * the chosen map. Draw clears the screen and writes a centred heading. For each map it draws a
 * frame, a title bar, a star image and the map icon, and works out MapUnlocked from the stars
 * earned on the map named by PreviousMapID. Each tile's inner rectangle and map ID go into
 * MapSelectorItems, which IsMapChosen later scans, so taps are tested against the layout of the
 * last Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Screens.Classes;
using Util;
using World;
using Microsoft.Xna.Framework.Media;
using Levels;

namespace Screens
{
    public static class MapSelector
    {
        /// <summary>
        /// Hit areas for the map tiles, rebuilt by every Draw call. Draw clears it without
        /// creating it, so it must be set to a list before the first Draw.
        /// </summary>
        public static List<MapSelectorItem> MapSelectorItems;
        /// <summary>
        /// Set to true by IsMapChosen when an unlocked map is picked; nothing in this class sets it
        /// back to false.
        /// </summary>
        public static bool MapHasBeenChosen;

        /// <summary>
        /// Flag shared across loop passes that turns true once the current map's lock state is
        /// settled, and which gates drawing its icon.
        /// </summary>
        private static bool _LockedUnlockedDetermined;

        public static void Draw()
        {
            // Layout cursor for the next tile's frame. The first tile starts at (70, 90), leaving
            // room above it for the title bar.
            int yOffSet = 90;
            int xOffSet = 70;

            try
            {
                Cache.GraphicsDevice.Clear(Color.Black);

                // The heading is centred by subtracting half its measured width from half the
                // viewport width; for example, a viewport 800 wide and a 200-pixel string give x =
                // 300.
                Cache.DrawString(Cache.GetFont("AwardPointsFont").FontFace, "Choose Level", new Vector2(Cache.GraphicsDevice.Viewport.Width / 2 - Cache.GetFont("AwardPointsFont").FontFace.MeasureString("Choose Level").X / 2, 10), 25f, Color.White);
                MapSelectorItems.Clear();
                
                for (int i = 0; i < WorldManager.WorldConfig.Maps.Count; i++)
                {
                    MapSelectorItem mapSelectorItem = new MapSelectorItem();
                    // The lock state is worked out for each map in turn.
                    _LockedUnlockedDetermined = false;

                    //MAP FRAME
                    Cache.Draw(Cache.GetTexture("MapSelectorFrame").Text2D,
                    new Rectangle(xOffSet, yOffSet, WorldManager.WorldConfig.MapSelectorFrameWidth, WorldManager.WorldConfig.MapSelectorFrameHeight),
                    Color.White);

                    // The hit and icon rectangle is inset 2 pixels from the frame's corner and is
                    // 5 pixels smaller, so a 100x100 frame at (70, 90) gives (72, 92, 95, 95).
                    mapSelectorItem.Rectangle = new Rectangle(xOffSet + 2, yOffSet + 2, WorldManager.WorldConfig.MapSelectorFrameWidth - 5, WorldManager.WorldConfig.MapSelectorFrameHeight - 5);

                    //TITLE FRAME
                    Rectangle titleFrame = new Rectangle(xOffSet, yOffSet - WorldManager.WorldConfig.MapSelectorTitleFrameHeight - 3, WorldManager.WorldConfig.MapSelectorFrameWidth, WorldManager.WorldConfig.MapSelectorTitleFrameHeight);
                    Cache.Draw(Cache.GetTexture("MessageBox").Text2D, titleFrame, Color.White);
                    Cache.DrawString(Cache.GetFont("small").FontFace, WorldManager.WorldConfig.Maps[i].Title, new Vector2(titleFrame.X + 10, titleFrame.Y + 2), 18f, Color.White);

                    //STATISTICS FRAME
                    Rectangle statisticsFrame = new Rectangle(xOffSet, yOffSet + mapSelectorItem.Rectangle.Height + 10, WorldManager.WorldConfig.MapSelectorFrameWidth, WorldManager.WorldConfig.MapSelectorStatisticsFrameHeight);
                    // Star counts other than 0 to 3 match no case, so no statistics image is drawn
                    // for them.
                    switch (WorldManager.WorldConfig.Maps[i].Stars)
                    {
                        case 0: Cache.Draw(Cache.GetTexture("MapStars").Text2D, statisticsFrame, Color.White);
                        break;

                        case 1: Cache.Draw(Cache.GetTexture("MapStars1").Text2D, statisticsFrame, Color.White);
                       break;

                        case 2: Cache.Draw(Cache.GetTexture("MapStars2").Text2D, statisticsFrame, Color.White);
                       break;

                        case 3: Cache.Draw(Cache.GetTexture("MapStars3").Text2D, statisticsFrame, Color.White);
                       break;
                    }

                    //DETERMINE IF MAP IS LOCKED OR UNLOCKED:
                    //IF ID = FIRST ID THEN IT'S FIRST (DON;T NEED PREVIOUS) -> UNLOCKED
                    //IF ID != FIRST ID => CHECK IF PREVIOUS HAS BEEN FINISHED WITH MIN STARS

                    if (!_LockedUnlockedDetermined)
                    {
                        // The literal string "NULL" marks a map with no predecessor, and such a
                        // map is set unlocked.
                        if (WorldManager.WorldConfig.Maps[i].PreviousMapID != "NULL")
                        {
                            // Searches all maps for the predecessor by ID. If none matches, the
                            // flag stays false, MapUnlocked keeps its earlier value and no icon is
                            // drawn for this map.
                            for (int j = 0; j < WorldManager.WorldConfig.Maps.Count; j++)
                            {
                                if (WorldManager.WorldConfig.Maps[j].ID == WorldManager.WorldConfig.Maps[i].PreviousMapID)
                                {
                                    // The map unlocks when the predecessor's stars reach the
                                    // threshold: 2 stars against a StarsNeededToUnlock of 2
                                    // unlocks it, while 1 star leaves it locked.
                                    if (WorldManager.WorldConfig.Maps[j].Stars >= WorldManager.WorldConfig.Maps[i].StarsNeededToUnlock)
                                    {
                                        WorldManager.WorldConfig.Maps[i].MapUnlocked = true;
                                        _LockedUnlockedDetermined = true;
                                        break;
                                    }
                                    else
                                    {
                                        WorldManager.WorldConfig.Maps[i].MapUnlocked = false;
                                        _LockedUnlockedDetermined = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            WorldManager.WorldConfig.Maps[i].MapUnlocked = true;
                            _LockedUnlockedDetermined = true;
                        }
                    }

                    //ADD MAP CELLS

                    if (_LockedUnlockedDetermined)
                    {
                        if (WorldManager.WorldConfig.Maps[i].MapUnlocked)
                        {
                            Cache.Draw(Cache.GetTexture(WorldManager.WorldConfig.Maps[i].ID + "_MapIcon").Text2D, 
                                mapSelectorItem.Rectangle, Color.White);
                        }
                        else
                        {
                            Cache.Draw(Cache.GetTexture(WorldManager.WorldConfig.Maps[i].ID + "_MapIcon").Text2D,
                                mapSelectorItem.Rectangle, Color.White);


                        }
                    }

                    // The item is recorded even when its lock state was not settled, so the tile
                    // can still be tapped and IsMapChosen decides from MapUnlocked.
                    mapSelectorItem.MapID = WorldManager.WorldConfig.Maps[i].ID;
                    MapSelectorItems.Add(mapSelectorItem);
                    
                    // Tiles step 80 pixels right while the next one still fits within the viewport
                    // width. Otherwise x resets to 80 and y drops by the icon, statistics and
                    // title heights plus 15, for example 95 + 30 + 20 + 15 = 160.
                    if (xOffSet + 80 + mapSelectorItem.Rectangle.Width < Cache.GraphicsDevice.Viewport.Width)
                    {
                        xOffSet += 80;
                    }
                    else
                    {
                        xOffSet = 80;
                        yOffSet += mapSelectorItem.Rectangle.Height + statisticsFrame.Height + titleFrame.Height + 15;
                    }

                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Returns true and switches to the LoadMap screen when the tap lands strictly inside the
        /// tile of an unlocked map. An ID with no MapInfo is logged and returns false.
        /// </summary>
        public static bool IsMapChosen(Vector2 tapPos)
        {
            try
            {
                // Where tiles overlap, the earliest item in the list wins, because the method
                // returns on the first hit.
                for (int i = 0; i < MapSelectorItems.Count; i++)
                {
                    // Edges are exclusive: a tap exactly on Left, Top, Left + Width or Top +
                    // Height misses.
                    if (tapPos.X > MapSelectorItems[i].Rectangle.Left && tapPos.X < MapSelectorItems[i].Rectangle.Left + MapSelectorItems[i].Rectangle.Width)
                    {
                        if (tapPos.Y > MapSelectorItems[i].Rectangle.Top && tapPos.Y < MapSelectorItems[i].Rectangle.Top + MapSelectorItems[i].Rectangle.Height)
                        {
                            //ADD BOOL TO MAP AND RETRIEVE IT IN SPLASH SCREEN
                            MapInfo mapInfo = LevelManager.GetMapInfoByID(MapSelectorItems[i].MapID);
                            // The MapInfo is fetched through LevelManager by the ID stored during
                            // Draw, and its MapUnlocked flag decides the result.
                            if (mapInfo != null)
                            {
                                // A locked map is not chosen.
                                if (!mapInfo.MapUnlocked)
                                {
                                    return false;
                                }

                                // Both the map's own ChosenMap flag and the class-wide
                                // MapHasBeenChosen are set before the switch to the LoadMap
                                // screen.
                                mapInfo.ChosenMap = true;
                                MapHasBeenChosen = true;
                                Cache.SetCurrentScreen(Cache.Screen.LoadMap);
                                return true;
                            }
                            else
                            {
                                throw new Exception("NO SUCH MAP!");
                            }

                        }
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
    }
}
