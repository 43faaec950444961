/*
 * Runs the scanner map overlay. In this modal view of the world nodes, the player taps a node,
 * picks a colored marker from a context menu, then closes the map. State is shared through static
 * fields. ShowContextMenu routes taps to MarkNode or ContextMenuItemClicked, and SelectedNode and
 * ContextMenuPosition carry the choice between them. Opening pauses the game and restores each
 * node's Processed flag from Cache.ProcessedNodes; closing unpauses and saves world info. Markers
 * live in the current map cell's MarkersToDraw list and are balanced against ScannerManager stock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Util;
using Util.Helpers;
using Util.Classes;
using Levels;
using Microsoft.Xna.Framework.Graphics;

namespace World
{
    public static class MapScanner
    {
        #region cache
        /// <summary>
        /// These textures are fetched from Cache once, on the first DrawMapNodes call while shown,
        /// and kept in these fields for later frames. _TexturesFoundInDraw records that the fetch
        /// has happened.
        /// </summary>
        private static Texture2D _UNSelectedScannerNodeTexture;
        private static Texture2D _SelectedScannerNodeTexture;
        private static Texture2D _DisabledNodeTexture;
        private static Texture2D _AvatarNodeTexture;
        private static Texture2D _RedMarkerTexture;
        private static Texture2D _OrangeMarkerTexture;
        private static Texture2D _GreenMarkerTexture;
        private static Texture2D _ScannerNodePhase2Texture;
        private static bool _TexturesFoundInDraw;
        #endregion cache
        /// <summary>
        /// True while the map is open. ShowScannerMap, CloseScannerMap, MarkNode,
        /// ContextMenuItemClicked and both draw methods check it first.
        /// </summary>
        public static bool IsShown;
        /// <summary>
        /// While true, taps are handled by ContextMenuItemClicked instead of MarkNode, and
        /// CloseScannerMap will not close the map.
        /// </summary>
        public static bool ShowContextMenu;
        /// <summary>
        /// CloseScannerMap resets this to (-1, -1, -1, -1).
        /// </summary>
        public static Rectangle ContextMenuPosition; // X,y,width, height  of context menu containing the buttons
        /// <summary>
        /// Set by MarkNode together with ShowContextMenu. ContextMenuItemClicked and
        /// DrawContextMenu read it while the menu is open.
        /// </summary>
        public static Node SelectedNode;

        /// <summary>
        /// Opens the map only if it is not already shown and WorldManager.Nodes exists. If Nodes is
        /// null, the map stays closed and the game is not paused.
        /// </summary>
        public static void ShowScannerMap()
        {
            try
            {
                if (!IsShown)
                {
                    if (WorldManager.Nodes != null)
                    {
                        if (Cache.ProcessedNodes != null)
                        {
                            // In each inner pass, Processed is reset to false. It is set true on
                            // the first ScannerNode with the same rectangle X and Y and the
                            // current map cell ID, and then the inner loop stops. With an empty or
                            // null ProcessedNodes, every node keeps its previous flag.
                            for (int i = 0; i < WorldManager.Nodes.Count; i++)
                            {
                                foreach (Classes.ScannerNode node in Cache.ProcessedNodes)
                                {
                                    WorldManager.Nodes[i].Processed = false;
                                    if (node.Rectangle.X == WorldManager.Nodes[i].Rectangle.X && node.Rectangle.Y == WorldManager.Nodes[i].Rectangle.Y && node.MapCellID == LevelManager.CurrentMap.CurrentMapCell.ID)
                                    {
                                        WorldManager.Nodes[i].Processed = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // The game is paused and IsShown set only after the Processed flags are
                        // restored.
                        WorldManager.PauseON = true;
                        IsShown = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        public static void CloseScannerMap()
        {
            try
            {
                // Closing is refused while the context menu is open. That is why the menu's Exit
                // button clears ShowContextMenu before calling this.
                if (IsShown && !ShowContextMenu)
                {
                    ContextMenuPosition = new Rectangle(-1, -1, -1, -1);
                    SelectedNode = null;
                    IsShown = false;
                    WorldManager.PauseON = false;
                    // World info is saved on each successful close, after the selection is cleared
                    // and the game unpaused.
                    StorageManager.SaveWorldInfo();
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Hit-tests a tap against the walkable nodes in list order. On the first hit, it selects
        /// the node, opens the context menu beside it and returns true. It returns false when the
        /// map is hidden, the menu is already open, no walkable node contains the tap, or an
        /// exception occurs.
        /// </summary>
        public static bool MarkNode(int[] tapPos)
        {
            try
            {
                if (IsShown && !ShowContextMenu)
                {
                    for (int i = 0; i < WorldManager.Nodes.Count; i++)
                    {
                        if (WorldManager.Nodes[i].IsWalkable) // if not disabled
                        {
                            // Bounds are strict, so a tap exactly on an edge misses. For example,
                            // a node at X=100 with width 40 accepts tap X from 101 to 139.
                            if (tapPos[0] > WorldManager.Nodes[i].Rectangle.X && tapPos[0] < WorldManager.Nodes[i].Rectangle.X + WorldManager.Nodes[i].Rectangle.Width
                                && tapPos[1] > WorldManager.Nodes[i].Rectangle.Y && tapPos[1] < WorldManager.Nodes[i].Rectangle.Y + WorldManager.Nodes[i].Rectangle.Height)
                            {
                                MapScanner.SelectedNode = WorldManager.Nodes[i];
                                MapScanner.ShowContextMenu = true;
                                // The menu starts just right of the node, at node X plus
                                // NodeWidth, level with the node's top. The checks below move it
                                // if it would cross the viewport's bottom or right edge.
                                MapScanner.ContextMenuPosition = new Rectangle(WorldManager.Nodes[i].Rectangle.X + WorldManager.WorldConfig.NodeWidth, WorldManager.Nodes[i].Rectangle.Y, WorldManager.WorldConfig.ScannerMapContextMenuWidth, WorldManager.WorldConfig.ScannerMapContextMenuHeight); ; //clicked-on-node.X + node.width, mousePos.y
                                // Bottom-right example: with an 800x480 viewport, a node at (760,
                                // 450), NodeWidth 40 and a 200x300 menu, the first rectangle is at
                                // (800, 450) and overflows both ways. It moves to X = 800-200-40 =
                                // 560, left of the node, and Y = 480-300 = 180, flush with the
                                // bottom.
                                if (MapScanner.ContextMenuPosition.Y + MapScanner.ContextMenuPosition.Height > Cache.GraphicsDevice.Viewport.Height && MapScanner.ContextMenuPosition.X + MapScanner.ContextMenuPosition.Width > Cache.GraphicsDevice.Viewport.Width) //bottom right
                                {
                                    MapScanner.ContextMenuPosition = new Rectangle(MapScanner.ContextMenuPosition.X - MapScanner.ContextMenuPosition.Width - WorldManager.WorldConfig.NodeWidth, Cache.GraphicsDevice.Viewport.Height - WorldManager.WorldConfig.ScannerMapContextMenuHeight, MapScanner.ContextMenuPosition.Width, MapScanner.ContextMenuPosition.Height);
                                }
                                else if (MapScanner.ContextMenuPosition.Y + MapScanner.ContextMenuPosition.Height > Cache.GraphicsDevice.Viewport.Height) //bottom left
                                {
                                    // Only the bottom overflows. X is kept and the menu is pushed
                                    // up until its bottom meets the viewport's bottom.
                                    MapScanner.ContextMenuPosition = new Rectangle(MapScanner.ContextMenuPosition.X, Cache.GraphicsDevice.Viewport.Height - WorldManager.WorldConfig.ScannerMapContextMenuHeight, MapScanner.ContextMenuPosition.Width, MapScanner.ContextMenuPosition.Height);
                                }
                                else if (MapScanner.ContextMenuPosition.X + MapScanner.ContextMenuPosition.Width > Cache.GraphicsDevice.Viewport.Width) //top right
                                {
                                    // Only the right side overflows. Moving left by the menu's own
                                    // width puts its right edge at the node's right edge, and it
                                    // stays level with the node's top.
                                    MapScanner.ContextMenuPosition = new Rectangle(MapScanner.ContextMenuPosition.X - MapScanner.ContextMenuPosition.Width, MapScanner.SelectedNode.Rectangle.Y, MapScanner.ContextMenuPosition.Width, MapScanner.ContextMenuPosition.Height);
                                }
                                // DrawMapNodes highlights this node until the menu is cancelled,
                                // exited or a marker is chosen.
                                WorldManager.Nodes[i].MarkedInMap = true;
                                return true;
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

        /// <summary>
        /// Appends the marker to the current map cell's list, creating the list on first use. It
        /// then takes one marker of that type from ScannerManager's stock. Duplicates are not
        /// checked here; ContextMenuItemClicked removes any marker already on the node before
        /// adding.
        /// </summary>
        public static void AddMarker(Classes.Marker marker)
        {
            try
            {
                if (LevelManager.CurrentMap.CurrentMapCell.MarkersToDraw == null)
                {
                    LevelManager.CurrentMap.CurrentMapCell.MarkersToDraw = new List<Classes.Marker>();
                }
                LevelManager.CurrentMap.CurrentMapCell.MarkersToDraw.Add(marker);
                ScannerManager.TakeAwayMarker(marker.Type, 1);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Removes the first marker whose ParentNodePos matches the given X,Y and gives one of its
        /// type back to ScannerManager. Returning right after Remove stops the foreach before it
        /// moves on over the changed list. Nothing happens when the list is null or no marker
        /// matches.
        /// </summary>
        public static void RemoveMarker(Vector2 parentNode) //x = node.Rectangle.X, y = node.Rectangle.Y for z parentNode
        {
            try
            {
                if (LevelManager.CurrentMap.CurrentMapCell.MarkersToDraw != null)
                {
                    foreach (Classes.Marker m in LevelManager.CurrentMap.CurrentMapCell.MarkersToDraw)
                    {
                        if (m.ParentNodePos[0] == parentNode.X && m.ParentNodePos[1] == parentNode.Y)
                        {
                            LevelManager.CurrentMap.CurrentMapCell.MarkersToDraw.Remove(m);
                            ScannerManager.AddMarker(m.Type, 1);
                            return;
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
        /// Maps a tap inside the open menu to a button by vertical band. Each button is
        /// ScannerMapContextMenuButtonWidth wide. Green, Orange and Red start 1, 2 and 3 button
        /// heights down, Cancel starts 4.5 down, and Exit takes any tap from 5.5 down to the menu's
        /// bottom.
        /// </summary>
        public static void ContextMenuItemClicked(int[] tapPos)
        {
            try
            {
                if (IsShown && ShowContextMenu)
                {
                    // Zero means no marker. Both the tap result and DoesHaveMarker use 0 for none.
                    PublicEnums.MarkerType markerType = 0;
                    PublicEnums.MarkerType nodeHasMarkerType = 0;

                    // With a button height of 40, Green accepts Y offsets 41 to 79, Orange 81 to
                    // 119 and Red 121 to 159. The top row from 0 to 40 holds the counts and picks
                    // nothing.
                    if (tapPos[0] > ContextMenuPosition.X && tapPos[0] < ContextMenuPosition.X + WorldManager.WorldConfig.ScannerMapContextMenuButtonWidth
                        && tapPos[1] > ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight && tapPos[1] < ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 2)
                    {
                        markerType = PublicEnums.MarkerType.Green;
                    }
                    if (tapPos[0] > ContextMenuPosition.X && tapPos[0] < ContextMenuPosition.X + WorldManager.WorldConfig.ScannerMapContextMenuButtonWidth
                && tapPos[1] > ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 2 && tapPos[1] < ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 3)
                    {
                        markerType = PublicEnums.MarkerType.Orange;
                    }
                    if (tapPos[0] > ContextMenuPosition.X && tapPos[0] < ContextMenuPosition.X + WorldManager.WorldConfig.ScannerMapContextMenuButtonWidth
                    && tapPos[1] > ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 3 && tapPos[1] < ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 4)
                    {
                        markerType = PublicEnums.MarkerType.Red;
                    }
                    // For a height of 40, Cancel accepts offsets 181 to 219, where DrawContextMenu
                    // draws it. It only hides the menu and unhighlights the node; the map stays
                    // open.
                    if (tapPos[0] > ContextMenuPosition.X && tapPos[0] < ContextMenuPosition.X + WorldManager.WorldConfig.ScannerMapContextMenuButtonWidth
                    && tapPos[1] > ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 4 + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight / 2 &&
                    tapPos[1] < ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 4 + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight / 2 + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight)//cancel
                    {
                        ShowContextMenu = false;
                        SelectedNode.MarkedInMap = false;
                        return;
                    }

                    // Exit accepts offsets from 221 (height 40) down to the menu's bottom edge,
                    // while DrawContextMenu draws the Exit button from 6 heights down.
                    // ShowContextMenu is cleared first because CloseScannerMap does nothing while
                    // it is set.
                    if (tapPos[0] > ContextMenuPosition.X && tapPos[0] < ContextMenuPosition.X + WorldManager.WorldConfig.ScannerMapContextMenuButtonWidth
                        && tapPos[1] > ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 5 + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight / 2
                        && tapPos[1] < ContextMenuPosition.Bottom)
                    {
                        //exit scanner map
                        ShowContextMenu = false;
                        SelectedNode.MarkedInMap = false;
                        MapScanner.CloseScannerMap();
                        return;
                    }

                    // A tap on the count row or outside every button leaves markerType at 0, so
                    // the menu stays open. Otherwise, choosing the node's current color removes
                    // that marker, choosing another color swaps it, and an empty node gets a new
                    // one.
                    if (markerType != 0)
                    {
                        nodeHasMarkerType = SelectedNode.DoesHaveMarker();
                        if (nodeHasMarkerType != 0)
                        {
                            if (nodeHasMarkerType == markerType)
                            {
                                // Same color tapped again, so the marker is removed and returned
                                // to stock, and no new one is added.
                                MapScanner.RemoveMarker(new Vector2(SelectedNode.Rectangle.X, SelectedNode.Rectangle.Y));
                            }
                            else
                            {
                                MapScanner.RemoveMarker(new Vector2(SelectedNode.Rectangle.X, SelectedNode.Rectangle.Y));
                                // RemoveMarker has already returned the old marker to stock before
                                // AddMarker takes the new one. Both the rect and the parent
                                // position are the node's X,Y.
                                MapScanner.AddMarker(new Classes.Marker(markerType, new int[] { SelectedNode.Rectangle.X, SelectedNode.Rectangle.Y }, new int[] { SelectedNode.Rectangle.X, SelectedNode.Rectangle.Y }));
                            }
                        }
                        else
                        {
                            //item from inventory is automatically removed by the next method, Called inside next method
                            MapScanner.AddMarker(new Classes.Marker(markerType, new int[] { SelectedNode.Rectangle.X, SelectedNode.Rectangle.Y }, new int[] { SelectedNode.Rectangle.X, SelectedNode.Rectangle.Y }));

                        }
                        // Every marker choice ends by hiding the menu and unhighlighting the node,
                        // with the map left open.
                        ShowContextMenu = false;
                        SelectedNode.MarkedInMap = false;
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
        /// While shown, draws each world node in layers. First comes a base tile: avatar,
        /// processed, walkable or disabled. Next comes the selection highlight if MarkedInMap is
        /// set. Last comes a marker sprite at the node's top-left corner, sized MarkerWidth by
        /// MarkerHeight.
        /// </summary>
        public static void DrawMapNodes()
        {
            PublicEnums.MarkerType markerType = 0;
            try
            {
                if (IsShown)
                {
                    #region Cache
                    // Texture lookups by name happen once; every later frame reuses the static
                    // fields.
                    if (!_TexturesFoundInDraw)
                    {
                        _ScannerNodePhase2Texture = Cache.GetTexture("ScannerNodePhase2").Text2D;
                        _UNSelectedScannerNodeTexture = Cache.GetTexture("UNSelectedScannerNode").Text2D;
                        _DisabledNodeTexture = Cache.GetTexture("DisabledNode").Text2D;
                        _SelectedScannerNodeTexture = Cache.GetTexture("SelectedScannerNode").Text2D;
                        _GreenMarkerTexture = Cache.GetTexture("GreenMarker").Text2D;
                        _OrangeMarkerTexture = Cache.GetTexture("OrangeMarker").Text2D;
                        _RedMarkerTexture = Cache.GetTexture("RedMarker").Text2D;
                        _AvatarNodeTexture = Cache.GetTexture("AvatarNode").Text2D;
                        _TexturesFoundInDraw = true;
                    }
                    #endregion
                    for (int i = 0; i < WorldManager.Nodes.Count; i++)
                    {
                        // The avatar's node always gets the avatar tile, ahead of the Processed
                        // and walkability checks.
                        if (!PathFinding.IsThisNodeAvatars(WorldManager.Nodes[i]))
                        {
                            // A processed node gets the phase-2 tile whether or not it is
                            // walkable.
                            if (WorldManager.Nodes[i].Processed)//draw it if its processed
                            {
                                Cache.Draw(_ScannerNodePhase2Texture, WorldManager.Nodes[i].Rectangle, Color.White);
                            }
                            else
                            {
                                if (WorldManager.Nodes[i].IsWalkable)
                                {
                                    Cache.Draw(_UNSelectedScannerNodeTexture, WorldManager.Nodes[i].Rectangle, Color.White); //draw UNselected node
                                }
                                else
                                {
                                    Cache.Draw(_DisabledNodeTexture, WorldManager.Nodes[i].Rectangle, Color.White);
                                }
                            }
                        }
                        else
                        {
                            Cache.Draw(_AvatarNodeTexture, WorldManager.Nodes[i].Rectangle, Color.White);
                        }

                        // The highlight is drawn over the base tile, so both stay visible.
                        if (WorldManager.Nodes[i].MarkedInMap)
                        {
                            Cache.Draw(_SelectedScannerNodeTexture, WorldManager.Nodes[i].Rectangle, Color.White);
                        }

                        // DoesHaveMarker returns 0 when the node has no marker, so nothing is
                        // drawn on top.
                        markerType = WorldManager.Nodes[i].DoesHaveMarker();
                        if (markerType != 0)
                        {
                            switch (markerType)
                            {
                                case PublicEnums.MarkerType.Green:
                                    Cache.Draw(_GreenMarkerTexture, new Rectangle(WorldManager.Nodes[i].Rectangle.X, WorldManager.Nodes[i].Rectangle.Y, WorldManager.WorldConfig.MarkerWidth, WorldManager.WorldConfig.MarkerHeight), Color.White);
                                    break;
                                case PublicEnums.MarkerType.Orange:
                                    Cache.Draw(_OrangeMarkerTexture, new Rectangle(WorldManager.Nodes[i].Rectangle.X, WorldManager.Nodes[i].Rectangle.Y, WorldManager.WorldConfig.MarkerWidth, WorldManager.WorldConfig.MarkerHeight), Color.White);
                                    break;
                                case PublicEnums.MarkerType.Red:
                                    Cache.Draw(_RedMarkerTexture, new Rectangle(WorldManager.Nodes[i].Rectangle.X, WorldManager.Nodes[i].Rectangle.Y, WorldManager.WorldConfig.MarkerWidth, WorldManager.WorldConfig.MarkerHeight), Color.White);                                    
                                    break;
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
        /// Draws the menu only while shown with a selected node. The menu has a background covering
        /// ContextMenuPosition and a top row of green, orange and red icons with WorldManager's
        /// counts. Below that are buttons at 1, 2, 3, 4.5 and 6 button heights down.
        /// </summary>
        public static void DrawContextMenu()
        {
            try
            {
                if (IsShown && ShowContextMenu)
                {
                    if (SelectedNode != null)
                    {
                        // Textures and fonts are fetched by name on every call, unlike
                        // DrawMapNodes, which keeps them in fields.
                        Cache.Draw(Cache.GetTexture("SkyBackground").Text2D, ContextMenuPosition, Color.White);
                        // With NodeWidth 40, the icons are 20 wide at X+5, X+85 and X+165, with
                        // their counts drawn at X+25, X+105 and X+185.
                        Cache.Draw(Cache.GetTexture("GreenMarker").Text2D, new Rectangle(ContextMenuPosition.X + 5, ContextMenuPosition.Y + 5, WorldManager.WorldConfig.NodeWidth / 2, WorldManager.WorldConfig.NodeHeight / 2), Color.White);
                        Cache.DrawString(Cache.GetFont("small").FontFace, WorldManager.GreenMarkerCount.ToString(), new Vector2(ContextMenuPosition.X + WorldManager.WorldConfig.NodeWidth / 2 + 5, ContextMenuPosition.Y + WorldManager.WorldConfig.NodeHeight / 2), 15f, Color.Black);
                        Cache.Draw(Cache.GetTexture("OrangeMarker").Text2D, new Rectangle(ContextMenuPosition.X + 2 * WorldManager.WorldConfig.NodeWidth + 5, ContextMenuPosition.Y + 5, WorldManager.WorldConfig.NodeWidth / 2, WorldManager.WorldConfig.NodeHeight / 2), Color.White);
                        Cache.DrawString(Cache.GetFont("small").FontFace, WorldManager.OrangeMarkerCount.ToString(), new Vector2(ContextMenuPosition.X + 2 * WorldManager.WorldConfig.NodeWidth + WorldManager.WorldConfig.NodeWidth / 2 + 5, ContextMenuPosition.Y + WorldManager.WorldConfig.NodeHeight / 2), 15f, Color.Black);
                        Cache.Draw(Cache.GetTexture("RedMarker").Text2D, new Rectangle(ContextMenuPosition.X + 4 * WorldManager.WorldConfig.NodeWidth + 5, ContextMenuPosition.Y + 5, WorldManager.WorldConfig.NodeWidth / 2, WorldManager.WorldConfig.NodeHeight / 2), Color.White);
                        Cache.DrawString(Cache.GetFont("small").FontFace, WorldManager.RedMarkerCount.ToString(), new Vector2(ContextMenuPosition.X + 4 * WorldManager.WorldConfig.NodeWidth + WorldManager.WorldConfig.NodeWidth / 2 + 5, ContextMenuPosition.Y + WorldManager.WorldConfig.NodeHeight / 2), 15f, Color.Black);
                        Cache.Draw(Cache.GetTexture("GreenMarkerButton").Text2D, new Rectangle(ContextMenuPosition.X, ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight, WorldManager.WorldConfig.ScannerMapContextMenuButtonWidth, WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight), Color.White);
                        Cache.DrawString(Cache.GetFont("HUDScore").FontFace, "Green Marker", new Vector2(ContextMenuPosition.X + 5, ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight + 5), 8f, Color.Black);
                        Cache.Draw(Cache.GetTexture("OrangeMarkerButton").Text2D, new Rectangle(ContextMenuPosition.X, ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 2, WorldManager.WorldConfig.ScannerMapContextMenuButtonWidth, WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight), Color.White);
                        Cache.DrawString(Cache.GetFont("HUDScore").FontFace, "Orange Marker", new Vector2(ContextMenuPosition.X + 5, ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 2 + 5), 8f, Color.Black);
                        Cache.Draw(Cache.GetTexture("RedMarkerButton").Text2D, new Rectangle(ContextMenuPosition.X, ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 3, WorldManager.WorldConfig.ScannerMapContextMenuButtonWidth, WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight), Color.White);
                        Cache.DrawString(Cache.GetFont("HUDScore").FontFace, "Red Marker", new Vector2(ContextMenuPosition.X + 5, ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 3 + 5), 8f, Color.Black);
                        // Cancel is drawn half a button below Red, matching its hit band in
                        // ContextMenuItemClicked.
                        Cache.Draw(Cache.GetTexture("ContextMenuCancelButton").Text2D, new Rectangle(ContextMenuPosition.X, ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 4 + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight / 2, WorldManager.WorldConfig.ScannerMapContextMenuButtonWidth, WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight), Color.White);
                        Cache.DrawString(Cache.GetFont("HUDScore").FontFace, "Cancel", new Vector2(ContextMenuPosition.X + 5, ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 4 + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight / 2 + 5), 8f, Color.Black);
                        // Exit is drawn 6 button heights down, inside the hit area that starts at
                        // 5.5 heights.
                        Cache.Draw(Cache.GetTexture("ExitButton").Text2D, new Rectangle(ContextMenuPosition.X, ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 5 + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight, WorldManager.WorldConfig.ScannerMapContextMenuButtonWidth, WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight), Color.White);
                        Cache.DrawString(Cache.GetFont("HUDScore").FontFace, "Exit Map", new Vector2(ContextMenuPosition.X + 5, ContextMenuPosition.Y + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight * 5 + WorldManager.WorldConfig.ScannerMapContextMenuButtonHeight + 5), 8f, Color.Black);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
    }
}
