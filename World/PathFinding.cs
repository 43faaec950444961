using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

using Levels;
using Characters;
using Characters.Helpers;
using Util;
using Util.Helpers;
using Screens;

namespace World
{
    /// <summary>
    /// All members are static and work on WorldManager.Nodes, whose entries are stored row by row,
    /// so the tile at column c, row r sits at index r × NumOfNodesHor + c; the search methods still
    /// locate tiles by comparing ID and Row rather than by index.
    /// </summary>
    public static class PathFinding
    {
        /// <summary>
        /// Frontier of the search: tiles reached but not yet expanded. The tile flagged IsParent is
        /// the next one FindAdjacentNodes expands. It is null until InitNodes or StartSearching
        /// creates it, and GeneratePath and EndPathFinding set it back to null, so a method that
        /// reads it between searches throws and only logs the error.
        /// </summary>
        public static List<Node> OpenList = null;
        /// <summary>
        /// Tiles already expanded, in expansion order. GeneratePath walks this list backwards from
        /// the end tile and removes each tile it picks, so the list is partly consumed once a path
        /// has been built.
        /// </summary>
        public static List<Node> ClosedList = null;
        /// <summary>
        /// Tiles of the finished path, collected from the end tile back to the start. GeneratePath
        /// creates it, reverses it, converts it into avatar checkpoints and then sets it to null
        /// again, and DrawNodes checks for that null before drawing.
        /// </summary>
        public static List<Node> PathNodes = null;
        /// <summary>
        /// Loop condition of SearchForThePath. It is set true once the tile expanded last was the
        /// end tile, or by CheckIfEndPointReached.
        /// </summary>
        public static bool IsPathFound = false;

        /// <summary>
        /// Cost added to G for one straight step. It stays -1 until CalculateG sets it to 10 on the
        /// first neighbour scored, and GeneratePath puts it back to -1 when a path has been built.
        /// </summary>
        public static int GRatio = -1;
        /// <summary>
        /// Cost that CalculateG adds when a tile's direction is one of the diagonals.
        /// FindAdjacentNodes only assigns Left, Up, Right or Down, so searches run from this class
        /// always take the straight-step branch.
        /// </summary>
        public static int GDiagonalRatio = -1;
        /// <summary>
        /// Reset to -1 together with the two G costs at the end of GeneratePath.
        /// </summary>
        public static int HRatio = -1;

        public static bool StartPathFinding = false;

        /// <summary>
        /// Target point in pixels from the last StartSearching call; it decides which tile becomes
        /// the end tile. The Node overload of CalculateH measures from the centre of _EndNode, so
        /// the exact point inside that tile does not change H. EndPathFinding puts it back to (-1,
        /// -1).
        /// </summary>
        private static Vector2 _EndPoint = new Vector2(-1, -1);
        /// <summary>
        /// Tile the current search started from. GetTieBreaker measures against the start-to-end
        /// line through its corner, and RestartSearch puts it back on the open list.
        /// </summary>
        private static Node _StartNode = null;
        /// <summary>
        /// Tile most recently expanded by FindAdjacentNodes. SearchForThePath tests this field, not
        /// the tile FindLowestFNode has just flagged, so the loop ends one round after the end tile
        /// has been expanded and moved to ClosedList.
        /// </summary>
        private static Node _ParentNode = null;
        /// <summary>
        /// End tile of the current search. CalculateH and GetTieBreaker dereference it, so
        /// StartSearching must set it before any scoring. GeneratePath hands it to _CurrentNode and
        /// then clears it.
        /// </summary>
        private static Node _EndNode = null;

        /// <summary>
        /// Grid size in tiles, written by InitNodes and InitNodesWithReturn from the viewport.
        /// NodeExist and VerifyIDAndRowNumbers use these counts to bound IDs and rows.
        /// </summary>
        private static int NumOfNodesVert = 0;
        private static int NumOfNodesHor = 0;
        /// <summary>
        /// Running counter that gives each tile a PathID in the order it is expanded or added to
        /// the path. It rests at -1, so the first increment gives 0, the start tile's PathID.
        /// </summary>
        private static int _PathNodeID = -1;
        /// <summary>
        /// When true, SearchForThePath calls RestartSearch before the next expansion.
        /// StartSearching and RestartSearch set it back to false.
        /// </summary>
        private static bool _SearchRestartNeeded = false;

        /// <summary>
        /// Ends the backward walk in GeneratePath. It is set when the walk reaches the start tile
        /// or finds no further closed neighbour.
        /// </summary>
        private static bool _ParentNodeReached = false;
        /// <summary>
        /// Cursor of the backward walk: the tile whose closed neighbours are examined next. It
        /// starts at the end tile.
        /// </summary>
        private static Node _CurrentNode = null;

        #region Path Finding


        /// <summary>
        /// Builds WorldManager.Nodes once for the current viewport and map, and creates empty open
        /// and closed lists. Later calls return at once while the grid exists. Walkability changes
        /// therefore need CheckIfNodesAreWalkable, and a new grid needs WorldManager.Nodes set to
        /// null first.
        /// </summary>
        public static void InitNodes()
        {
            try
            {
                if (WorldManager.Nodes != null) return;

                Node node = null;
                int currentNodeXPosition = 0;
                int currentNodeYPosition = 0;

                WorldManager.Nodes = null;
                WorldManager.Nodes = new List<Node>();

                // Empty lists are created here as well, so a search can start right after the grid
                // is built. PathNodes is left null for GeneratePath to create.
                PathFinding.OpenList = new List<Node>();
                PathFinding.ClosedList = new List<Node>();
                PathFinding.PathNodes = null;
                PathFinding.IsPathFound = false;

                // Node Initialization
                NumOfNodesHor = (Cache.GraphicsDevice.Viewport.Width + WorldManager.WorldConfig.NodeWidth) / WorldManager.WorldConfig.NodeWidth;
                // The column count adds one tile width before dividing, while the row count
                // divides the height alone. With an 800×600 viewport and 32-pixel tiles, (800 +
                // 32) / 32 = 26 columns, the last starting at x 800. The rows come to 600 / 32 =
                // 18 after integer division, leaving the bottom 24 pixels without tiles.
                NumOfNodesVert = (Cache.GraphicsDevice.Viewport.Height) / WorldManager.WorldConfig.NodeHeight;

                // Rows form the outer loop, so tiles are stored row by row. Each row restarts at x
                // = 0, and y grows by one tile height per row.
                for (int i = 0; i < NumOfNodesVert; i++)
                {
                    currentNodeXPosition = 0;

                    for (int j = 0; j < NumOfNodesHor; j++)
                    {
                        node = new Node();
                        node.NodeType = PublicEnums.NodeType.Node;
                        // ID is the column index and Row the row index, and every neighbour test
                        // compares these two values. UniqueID joins the two numbers as text with
                        // nothing between them; for example, column 3, row 7 gives "37".
                        node.ID = j;
                        node.Row = i;
                        node.UniqueID = j + "" + i;
                        // Rectangle is the tile's area in pixels. Its top-left corner is what
                        // avatar positions are compared against.
                        node.Rectangle = new Rectangle(currentNodeXPosition, currentNodeYPosition, WorldManager.WorldConfig.NodeWidth, WorldManager.WorldConfig.NodeHeight);

                        // Determine if node is walkable
                        if (LevelManager.CurrentMap.IsFreeToGoSimulation(new int[] { node.Rectangle.X, node.Rectangle.Y, WorldManager.WorldConfig.NodeWidth, WorldManager.WorldConfig.NodeHeight }))
                        {
                            // The map check receives the tile's x, y, width and height as an int
                            // array. A false result makes the tile blocked for every later
                            // neighbour search until walkability is read again.
                            node.IsWalkable = true;
                        }
                        else {
                            node.IsWalkable = false;
                        }
                        WorldManager.Nodes.Add(node);

                        currentNodeXPosition += WorldManager.WorldConfig.NodeWidth;
                    }
                    currentNodeYPosition += WorldManager.WorldConfig.NodeHeight;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown. WorldManager.Nodes is already non-null at
                // that point, so it keeps the tiles built so far, and later InitNodes calls return
                // without rebuilding.
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Builds the same grid as InitNodes into a new list and returns it, leaving
        /// WorldManager.Nodes and the search lists untouched.
        /// </summary>
        public static List<Node> InitNodesWithReturn()
        {
            Node node = null;
            List<Node> retNodes = null;

            int currentNodeXPosition = 0;
            int currentNodeYPosition = 0;

            try
            {
                retNodes = new List<Node>();
                // Node Initialization
                NumOfNodesHor = (Cache.GraphicsDevice.Viewport.Width + WorldManager.WorldConfig.NodeWidth) / WorldManager.WorldConfig.NodeWidth;
                // NumOfNodesHor and NumOfNodesVert are shared with InitNodes, so this call
                // overwrites the bounds that NodeExist and VerifyIDAndRowNumbers use for the main
                // grid.
                NumOfNodesVert = (Cache.GraphicsDevice.Viewport.Height) / WorldManager.WorldConfig.NodeHeight;

                for (int i = 0; i < NumOfNodesVert; i++)
                {
                    currentNodeXPosition = 0;

                    for (int j = 0; j < NumOfNodesHor; j++)
                    {
                        node = new Node();
                        node.NodeType = PublicEnums.NodeType.Node;
                        node.ID = j;
                        node.Row = i;
                        node.UniqueID = j + "" + i;

                        node.Rectangle = new Rectangle(currentNodeXPosition, currentNodeYPosition, WorldManager.WorldConfig.NodeWidth, WorldManager.WorldConfig.NodeHeight);

                        // Determine if node is walkable
                        if (LevelManager.CurrentMap.IsFreeToGoSimulation(new int[] { node.Rectangle.X, node.Rectangle.Y, WorldManager.WorldConfig.NodeWidth, WorldManager.WorldConfig.NodeHeight }))
                        {
                            node.IsWalkable = true;
                        }
                        else {
                            node.IsWalkable = false;
                        }
                        retNodes.Add(node);
                        currentNodeXPosition += WorldManager.WorldConfig.NodeWidth;
                    }
                    currentNodeYPosition += WorldManager.WorldConfig.NodeHeight;
                }

                return retNodes;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                // On an error the tiles built so far are returned, so a caller can receive a
                // shorter list than the grid size.
                return retNodes;
            }
        }

        /// <summary>
        /// Re-reads walkability for every existing tile from the current map without rebuilding the
        /// grid. This also undoes the end tile that StartSearching forced to walkable and the tiles
        /// RestartSearch marked blocked. WorldManager.Nodes must exist; if it is null, the error is
        /// only logged.
        /// </summary>
        public static void CheckIfNodesAreWalkable()
        {
            try
            {
                for (int i = 0; i < WorldManager.Nodes.Count; i++)
                {
                    if (LevelManager.CurrentMap.IsFreeToGoSimulation(new int[] { WorldManager.Nodes[i].Rectangle.X, WorldManager.Nodes[i].Rectangle.Y, WorldManager.WorldConfig.NodeWidth, WorldManager.WorldConfig.NodeHeight }))
                    {
                        WorldManager.Nodes[i].IsWalkable = true;
                    }
                    else {
                        WorldManager.Nodes[i].IsWalkable = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Runs a full search from the avatar's tile to the tile containing endPoint and writes the
        /// result into Cache.Avatar.MovePoints. Returns true when both tiles were found and a path
        /// joins them.
        /// </summary>
        public static bool StartSearching(Vector2 endPoint)
        {
            bool IsEndNodeFound = false;
            bool isParentNodeFound = false;

            try
            {
                // Each search starts from fresh lists. PathNodes is set to null so GeneratePath
                // creates a new one.
                PathFinding.OpenList = new List<Node>();
                PathFinding.ClosedList = new List<Node>();
                PathFinding.PathNodes = null;
                PathFinding.IsPathFound = false;

                _EndPoint = endPoint;

                // A single pass over the grid looks for both tiles and stops as soon as both are
                // known.
                for (int i = 0; i < WorldManager.Nodes.Count; i++)
                {
                    if (!IsEndNodeFound)
                    {
                        // Both edges are inclusive, so a point on the border between two tiles
                        // matches whichever comes first in row-by-row order. With 32-pixel tiles,
                        // x = 32 lies in tile 0 (x 0 to 32) and in tile 1 (x 32 to 64), and tile 0
                        // wins.
                        if (endPoint.X >= WorldManager.Nodes[i].Rectangle.X && endPoint.X <= (WorldManager.Nodes[i].Rectangle.X + WorldManager.Nodes[i].Rectangle.Width)
                                && (endPoint.Y >= WorldManager.Nodes[i].Rectangle.Y && endPoint.Y <= (WorldManager.Nodes[i].Rectangle.Y + WorldManager.Nodes[i].Rectangle.Height)))
                        {
                            // The end tile is made walkable even if the map blocks it, so
                            // neighbour searches can step onto it.
                            WorldManager.Nodes[i].IsWalkable = true;
                            WorldManager.Nodes[i].IsEndPoint = true;
                            IsEndNodeFound = true;
                            _EndNode = WorldManager.Nodes[i];
                        }
                    }

                    if (!isParentNodeFound)
                    {
                        // The avatar's position has to equal a tile's top-left corner exactly. An
                        // avatar between tiles matches none, and the method returns false.
                        if (Cache.Avatar.CurrentPosition.X == WorldManager.Nodes[i].Rectangle.X
                            && Cache.Avatar.CurrentPosition.Y == WorldManager.Nodes[i].Rectangle.Y)
                        {
                            WorldManager.Nodes[i].IsParent = true;
                            WorldManager.Nodes[i].IsStartNode = true;
                            WorldManager.Nodes[i].IsPartOfPath = true;
                            // With the counter at -1, the start tile gets PathID 0. IsParent and
                            // the open-list entry make it the first tile FindAdjacentNodes
                            // expands.
                            _PathNodeID++; WorldManager.Nodes[i].PathID = _PathNodeID;
                            _StartNode = WorldManager.Nodes[i];
                            OpenList.Add(WorldManager.Nodes[i]);
                            isParentNodeFound = true;
                        }
                    }

                    if ((isParentNodeFound && IsEndNodeFound))
                        break;
                }

                if (isParentNodeFound && IsEndNodeFound)
                {
                    PathFinding.IsPathFound = false;
                    _SearchRestartNeeded = false;

                    // The first expansion happens here, so SearchForThePath begins with the start
                    // tile on ClosedList and its walkable neighbours scored on OpenList.
                    FindAdjacentNodes();

                    // A failed search builds no path, and its node flags are cleared.
                    if (!SearchForThePath())
                    {
                        foreach (Node n in WorldManager.Nodes)
                        {
                            n.ResetNode();
                        }

                        return false;
                    }

                    // GeneratePath writes the checkpoints to the avatar and resets every node, so
                    // no search flags remain after a path is found.
                    GeneratePath();

                    return true;
                }

                // Reached when either tile was not found. No nodes are reset on this branch, so
                // flags already set on a found start or end tile stay until the next reset.
                return false;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs the same search as the Vector2 overload, but the start is the tile that wholly
        /// contains startPointRect rather than the avatar's tile. A failed search behaves
        /// differently too: nodes are not reset, and the result is true whenever
        /// Cache.Avatar.IsFollowing, although no path was generated and MovePoints stays as it was.
        /// </summary>
        public static bool StartSearching(Rectangle startPointRect, Vector2 endPoint)
        {
            bool IsEndNodeFound = false;
            bool isParentNodeFound = false;

            try
            {
                PathFinding.OpenList = new List<Node>();
                PathFinding.ClosedList = new List<Node>();
                PathFinding.PathNodes = null;
                PathFinding.IsPathFound = false;

                _EndPoint = endPoint;

                for (int i = 0; i < WorldManager.Nodes.Count; i++)
                {
                    if (!IsEndNodeFound)
                    {
                        if (endPoint.X >= WorldManager.Nodes[i].Rectangle.X && endPoint.X <= (WorldManager.Nodes[i].Rectangle.X + WorldManager.Nodes[i].Rectangle.Width)
                                && (endPoint.Y >= WorldManager.Nodes[i].Rectangle.Y && endPoint.Y <= (WorldManager.Nodes[i].Rectangle.Y + WorldManager.Nodes[i].Rectangle.Height)))
                        {
                            WorldManager.Nodes[i].IsWalkable = true;
                            WorldManager.Nodes[i].IsEndPoint = true;
                            IsEndNodeFound = true;
                            _EndNode = WorldManager.Nodes[i];
                        }
                    }

                    if (!isParentNodeFound)
                    {
                        // Containment test: the rectangle's left and right edges must both lie
                        // within the tile's x range, and likewise for y. For a tile spanning x 64
                        // to 96, a rectangle at x 70 with width 20 fits (70 ≥ 64, 90 ≤ 96). One at
                        // x 80 with width 20 ends at 100, fits no tile, and the method returns
                        // false.
                        if ((startPointRect.X >= WorldManager.Nodes[i].Rectangle.X && startPointRect.X + startPointRect.Width <= WorldManager.Nodes[i].Rectangle.X + WorldManager.Nodes[i].Rectangle.Width)
                            && (startPointRect.Y >= WorldManager.Nodes[i].Rectangle.Y && startPointRect.Y + startPointRect.Height <= WorldManager.Nodes[i].Rectangle.Y + WorldManager.Nodes[i].Rectangle.Height))
                        {
                            WorldManager.Nodes[i].IsParent = true;
                            WorldManager.Nodes[i].IsStartNode = true;
                            WorldManager.Nodes[i].IsPartOfPath = true;
                            _PathNodeID++; WorldManager.Nodes[i].PathID = _PathNodeID;
                            _StartNode = WorldManager.Nodes[i];
                            OpenList.Add(WorldManager.Nodes[i]);
                            isParentNodeFound = true;
                        }
                    }

                    if ((isParentNodeFound && IsEndNodeFound))
                        break;
                }

                if (isParentNodeFound && IsEndNodeFound)
                {
                    PathFinding.IsPathFound = false;
                    _SearchRestartNeeded = false;
                    // As in the other overload, the start tile is expanded before the loop begins.
                    FindAdjacentNodes();

                    if (!SearchForThePath())
                    {
                        if (Cache.Avatar.IsFollowing)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    GeneratePath();

                    return true;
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
        /// Main loop of the search. Each round, FindLowestFNode flags the open tile with the lowest
        /// F. If the tile expanded in the previous round was not the end tile, the flagged tile is
        /// expanded; otherwise the path is marked found. An empty open list means every reachable
        /// tile was expanded without reaching the end, and the method returns false; an error also
        /// returns false.
        /// </summary>
        public static bool SearchForThePath()
        {

            try
            {
                while (!PathFinding.IsPathFound)
                {
                    if (PathFinding.OpenList.Count == 0)
                        return false;


                    if (FindLowestFNode())
                    {
                        // _ParentNode still refers to the tile expanded last round. The end tile
                        // is therefore detected only after it has been expanded and placed on
                        // ClosedList, which is where GeneratePath expects to begin its walk.
                        if (!_ParentNode.IsEndPoint)
                        {
                            // A restart discards everything expanded so far before expanding again
                            // from the start tile.
                            if (_SearchRestartNeeded)
                            {
                                RestartSearch();
                            }

                            FindAdjacentNodes();
                        }
                        else {
                            PathFinding.IsPathFound = true;
                            break;
                        }
                    }
                    else {
                        break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Turns the finished search into avatar movement. It walks from the end tile back to the
        /// start, choosing at each step the adjacent closed tile with the lowest G, then reverses
        /// that list and appends one checkpoint per tile to Cache.Avatar.MovePoints. OpenList must
        /// still exist when this is called. The method ends by clearing the per-search fields and
        /// resetting every node.
        /// </summary>
        public static void GeneratePath()
        {
            MovePatternCheckpoint pathCheckpoint = null;
            MovePatternCheckpoint currCheckpoint = null;
            bool nodeAlreadyAdded = false;

            try
            {
                // The open list is dropped here, so SearchForThePath or FindAdjacentNodes cannot
                // continue this search afterwards. A new StartSearching call creates it again.
                OpenList.Clear();
                OpenList = null;

                GRatio = -1; HRatio = -1; GDiagonalRatio = -1;

                _StartNode = null;
                _ParentNode = null;
                _ParentNodeReached = false;
                // _EndNode is copied into the walk cursor before being cleared. From here on,
                // CalculateH would throw until StartSearching sets a new end tile.
                _CurrentNode = _EndNode;
                _EndNode = null;
                _PathNodeID = -1;

                if (PathFinding.PathNodes == null)
                {
                    PathFinding.PathNodes = new List<Node>();
                }

                // The path list begins with the end tile, so it is built in reverse order.
                PathFinding.PathNodes.Add(_CurrentNode);

                // Each pass either moves one tile from ClosedList to PathNodes or sets
                // _ParentNodeReached. The walk therefore finishes in at most one pass more than
                // ClosedList holds.
                while (!_ParentNodeReached)
                {
                    FindAdjacentNodesOnTheClosedListAndGetLowestF();
                }

                if (PathNodes.Count > 0)
                {
                    // When the avatar is following, its current and target checkpoints are kept at
                    // the front with their start and end flags cleared, and the path is appended
                    // after them. Otherwise MovePoints is replaced with an empty list.
                    if (Cache.Avatar.IsFollowing)
                    {
                        Cache.Avatar.MovePoints.Clear();

                        Cache.Avatar.CurrentMoveCheckpoint.IsStartOfPath = false;
                        Cache.Avatar.CurrentMoveCheckpoint.IsEndOfPath = false;

                        Cache.Avatar.TargetMoveCheckpoint.IsStartOfPath = false;
                        Cache.Avatar.TargetMoveCheckpoint.IsEndOfPath = false;

                        Cache.Avatar.MovePoints.Add(Cache.Avatar.CurrentMoveCheckpoint);
                        Cache.Avatar.MovePoints.Add(Cache.Avatar.TargetMoveCheckpoint);
                    }
                    else {
                        Cache.Avatar.MovePoints = new List<MovePatternCheckpoint>();
                    }

                    pathCheckpoint = null;
                    // Reversing puts the start tile first and the end tile last.
                    PathFinding.PathNodes.Reverse();

                    foreach (Node n in PathFinding.PathNodes)
                    {
                        pathCheckpoint = new MovePatternCheckpoint();
                        pathCheckpoint.Pos = n.Rectangle;
                        pathCheckpoint.Visible = true;
                        // For tiles picked by the backward walk, the direction is
                        // ComputeOppositeDirection of the side on which the tile lay relative to
                        // the tile after it. The end tile keeps the direction it was given when it
                        // was scored during the search.
                        pathCheckpoint.FollowDirection = PublicEnums.ConvertDirectionToMovePatternDirection(n.DirectionAgainstParent);
                        pathCheckpoint.IsEndOfPath = false;
                        // Only the start tile carries IsStartOfPath. If the walk stopped before
                        // reaching it, no checkpoint of this path is flagged as the start.
                        pathCheckpoint.IsStartOfPath = n.IsStartNode;
                        pathCheckpoint.ID = n.ID;
                        pathCheckpoint.Row = n.Row;
                        Cache.Avatar.MovePoints.Add(pathCheckpoint);
                    }

                    if (Cache.Avatar.MovePoints.Count > 0)
                    {
                        // The last checkpoint, the end tile, is marked as the end of the path.
                        Cache.Avatar.MovePoints[Cache.Avatar.MovePoints.Count - 1].IsEndOfPath = true;
                    }

                    PathFinding.PathNodes.Clear();
                    PathFinding.PathNodes = null;
                    // Every node is reset so that flags and costs from this search do not carry
                    // into the next.
                    foreach (Node n in WorldManager.Nodes)
                    {
                        n.ResetNode();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Reports whether any tile on ClosedList is the end tile, and sets IsPathFound when one
        /// is. The outer loop only needs some grid tile with the same ID and Row, which every
        /// closed tile has, so the result depends on the IsEndPoint flag alone. The cost is grid
        /// size times closed-list size in comparisons.
        /// </summary>
        public static bool CheckIfEndPointReached()
        {
            try
            {
                foreach (Node NODE in WorldManager.Nodes)
                {

                    foreach (Node n in ClosedList)
                    {

                        if (NODE.ID == n.ID && NODE.Row == n.Row && n.IsEndPoint)
                        {
                            PathFinding.IsPathFound = true;

                            return true;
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
        /// Clears IsParent on the first closed tile that has it. FindAdjacentNodes moves the
        /// expanded tile to ClosedList with the flag still set, and this call removes the flag
        /// before a new tile is flagged, so at most one tile carries it.
        /// </summary>
        public static void DisableCurrentParentNode()
        {
            try
            {
                foreach (Node n in ClosedList)
                {
                    if (n.IsParent)
                    {
                        n.IsParent = false;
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
        /// Flags the open tile with the lowest F as the next to expand. For each tile it asks
        /// IsThereLowerF whether any other unflagged open tile has a strictly lower F, so the
        /// comparisons grow with the square of the open-list size. Every tile that passes the test
        /// overwrites the choice, so ties go to the last such tile: with F values 50, 40, 40, the
        /// third tile is chosen.
        /// </summary>
        public static bool FindLowestFNode()
        {
            Node lowestFNode = null;
            try
            {
                for (int i = 0; i < OpenList.Count; i++)
                {
                    if (!IsThereLowerF(OpenList[i].F))
                    {
                        lowestFNode = OpenList[i];
                    }

                }

                // A choice exists whenever OpenList is not empty. False is returned only for an
                // empty list or after errors in the comparisons.
                if (lowestFNode != null)
                {
                    // The previous parent loses its flag before the new one gains it.
                    // FindAdjacentNodes expands the first flagged open tile, so it picks the new
                    // choice.
                    DisableCurrentParentNode();
                    lowestFNode.IsParent = true;
                    lowestFNode.IsAdjacentToCurrent = false;

                    return true;
                }
                else {

                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Four-way neighbour test on column and row only: true when n is directly left of, above,
        /// right of or below parent. The tiles need not exist in the grid, and a tile is not
        /// adjacent to itself. For parent (5, 3), the neighbours are (4, 3), (5, 2), (6, 3) and (5,
        /// 4); the diagonal (6, 2) gives false.
        /// </summary>
        public static bool IsAdjacent(Node parent, Node n)
        {
            try
            {
                if (n.ID == parent.ID - 1 && n.Row == parent.Row)
                {
                    return true;
                }
                else if (n.ID == parent.ID && n.Row == parent.Row - 1)
                {
                    return true;
                }
                else if (n.ID == parent.ID + 1 && n.Row == parent.Row)
                {
                    return true;
                }
                else if (n.ID == parent.ID && n.Row == parent.Row + 1)
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Compares strictly against every unflagged open tile, so equal F values do not count as
        /// lower and several tied tiles can each pass. On an error it answers true, which makes
        /// FindLowestFNode pass over the tile being tested.
        /// </summary>
        public static bool IsThereLowerF(float F)
        {
            try
            {
                foreach (Node n in OpenList)
                {
                    if (n.IsParent)
                        continue;
                    if (n.F < F)
                        return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return true;
            }
        }

        /// <summary>
        /// Re-parents an open node under currentNode when the step from currentNode gives it a
        /// lower G. Nothing changes when currentNode is the start node.
        /// </summary>
        public static void CheckIfExistingNodeHasBetterG(Node adjacentNode, Node currentNode)
        {
            try
            {
                if (!currentNode.IsStartNode)
                {
                    // The new route costs the parent's G plus one straight step. With parent G 20
                    // and GRatio 10, a neighbour holding G 50 drops to 30, and its F is recomputed
                    // from the new G and a fresh H; a neighbour at G 30 or less keeps its cost.
                    // GRatio is already 10 here, because a neighbour is only on the open list
                    // after CalculateG has scored it.
                    if (currentNode.G + GRatio < adjacentNode.G)
                    {
                        adjacentNode.IsAdjacentToCurrent = true;
                        adjacentNode.ParentRow = currentNode.Row;
                        adjacentNode.ParentID = currentNode.ID;
                        // The direction is recomputed as the side of currentNode on which the tile
                        // lies. DetermineDirectionAgainstParent gives None when the tile is
                        // blocked or is not a four-way neighbour.
                        adjacentNode.DirectionAgainstParent = DetermineDirectionAgainstParent(adjacentNode, currentNode);
                        adjacentNode.G = currentNode.G + GRatio;
                        CalculateH(adjacentNode, _EndPoint);
                        adjacentNode.F = (adjacentNode.G + adjacentNode.H);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Returns the side of parentNode on which adjacentNode lies, checking left, up, right and
        /// down in that order. A blocked tile, the parent itself or a diagonal tile gives None. For
        /// parent (5, 3), a walkable tile at (5, 2) gives Up and one at (6, 3) gives Right.
        /// </summary>
        public static PublicEnums.Direction DetermineDirectionAgainstParent(Node adjacentNode, Node parentNode)
        {
            int id = -1;
            int row = -1;

            try
            {
                #region Left

                id = parentNode.ID - 1; row = parentNode.Row;
                if (adjacentNode.Row == row && adjacentNode.ID == id && adjacentNode.IsWalkable)
                    return PublicEnums.Direction.Left;

                #endregion
                #region Up

                id = parentNode.ID; row = parentNode.Row - 1;
                if (adjacentNode.Row == row && adjacentNode.ID == id && adjacentNode.IsWalkable)
                    return PublicEnums.Direction.Up;

                #endregion
                #region Right

                id = parentNode.ID + 1; row = parentNode.Row;
                if (adjacentNode.Row == row && adjacentNode.ID == id && adjacentNode.IsWalkable)
                    return PublicEnums.Direction.Right;

                #endregion
                #region Down

                id = parentNode.ID; row = parentNode.Row + 1;
                if (adjacentNode.Row == row && adjacentNode.ID == id && adjacentNode.IsWalkable)
                    return PublicEnums.Direction.Down;

                #endregion

                return PublicEnums.Direction.None;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return PublicEnums.Direction.None;
            }
        }

        /// <summary>
        /// Performs one step of the backward walk in GeneratePath. It gathers the walkable closed
        /// tiles that are four-way neighbours of _CurrentNode and not yet on the path, picks the
        /// one with the lowest G, appends it to PathNodes and removes it from ClosedList. Reaching
        /// the start tile, or finding no candidate, ends the walk. For example, from (5, 3) with
        /// closed neighbours (4, 3) at G 30 and (5, 2) at G 20, the walk moves to (5, 2).
        /// </summary>
        public static void FindAdjacentNodesOnTheClosedListAndGetLowestF()
        {
            int id = 0;
            int row = 0;
            List<Node> adjacentNodes = new List<Node>();
            try
            {
                foreach (Node n in ClosedList)
                {
                    // The end tile is added to PathNodes without leaving ClosedList, so this check
                    // and the next one keep it from being chosen again. Tiles picked later are
                    // also removed from ClosedList.
                    if (PathNodes.Contains(n))
                        continue;

                    if (n.UniqueID == _CurrentNode.UniqueID)
                    {
                        continue;
                    }

                    #region Left
                    id = _CurrentNode.ID - 1; row = _CurrentNode.Row;
                    if (n.Row == row && n.ID == id && n.IsWalkable)
                    {
                        // A candidate on the current tile's left stores
                        // ComputeOppositeDirection(Left). After the path is reversed, this tile
                        // comes before the current one, and GeneratePath turns the stored value
                        // into its FollowDirection.
                        n.DirectionAgainstParent = PublicEnums.ComputeOppositeDirection(PublicEnums.Direction.Left);
                        adjacentNodes.Add(n);
                        continue;
                    }
                    #endregion
                    #region Up
                    id = _CurrentNode.ID; row = _CurrentNode.Row - 1;
                    if (n.Row == row && n.ID == id && n.IsWalkable)
                    {
                        n.DirectionAgainstParent = PublicEnums.ComputeOppositeDirection(PublicEnums.Direction.Up);
                        adjacentNodes.Add(n);
                        continue;
                    }
                    #endregion
                    #region Right
                    id = _CurrentNode.ID + 1; row = _CurrentNode.Row;
                    if (n.Row == row && n.ID == id && n.IsWalkable)
                    {
                        n.DirectionAgainstParent = PublicEnums.ComputeOppositeDirection(PublicEnums.Direction.Right);
                        adjacentNodes.Add(n);
                        continue;
                    }
                    #endregion
                    #region Down
                    id = _CurrentNode.ID; row = _CurrentNode.Row + 1;
                    if (n.Row == row && n.ID == id && n.IsWalkable)
                    {
                        n.DirectionAgainstParent = PublicEnums.ComputeOppositeDirection(PublicEnums.Direction.Down);
                        adjacentNodes.Add(n);
                        continue;
                    }
                    #endregion
                }

                // Removal from ClosedList happens in this second loop, after the enumeration of
                // ClosedList has finished, so the list is not changed while it is being iterated.
                bool hasNodeWithLowerGWasFound = false;
                if (adjacentNodes.Count > 0)
                {
                    hasNodeWithLowerGWasFound = false;
                    foreach (Node nn in adjacentNodes)
                    {
                        hasNodeWithLowerGWasFound = false;
                        foreach (Node no in adjacentNodes)
                        {
                            // A candidate is taken only if no candidate has a strictly lower G.
                            // Among candidates tied at the lowest G, the first in ClosedList order
                            // wins.
                            if (no.G < nn.G)
                            {
                                hasNodeWithLowerGWasFound = true; break;
                            }
                        }
                        if (!hasNodeWithLowerGWasFound)
                        {
                            _CurrentNode = nn;
                            _PathNodeID += 1;
                            nn.PathID = _PathNodeID;
                            PathNodes.Add(nn);
                            ClosedList.Remove(nn);
                            // Reaching the start tile completes the walk.
                            if (_CurrentNode.IsStartNode)
                            {
                                _ParentNodeReached = true;
                            }
                            break;
                        }
                    }
                }
                else
                {
                    // No closed neighbour is left, so the walk stops here and the path begins at
                    // this tile instead of the start tile.
                    _ParentNodeReached = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Expands the first open tile flagged IsParent. Each walkable grid tile that is its left,
        /// upper, right or lower neighbour and not yet closed is either scored and added to
        /// OpenList or, if already open, offered the cheaper route through this parent. The
        /// expanded tile is then moved to ClosedList. Each expansion scans the whole grid, stopping
        /// early once all four neighbours are found; if no open tile is flagged, nothing happens.
        /// </summary>
        public static void FindAdjacentNodes()
        {
            int id = 0;
            int row = 0;

            bool leftNodeFound = false;
            bool rightNodeFound = false;
            bool upNodeFound = false;
            bool downNodeFound = false;

            int openListCount;

            try
            {

                for (int i = 0; i < OpenList.Count; i++)
                {
                    if (OpenList[i].IsParent)
                    {
                        _ParentNode = OpenList[i];
                        openListCount = OpenList.Count;
                        for (int j = 0; j < WorldManager.Nodes.Count; j++)
                        {
                            // Closed tiles are never scored again, and the flagged parent is
                            // skipped so it cannot become its own neighbour.
                            if (ClosedList.Contains(WorldManager.Nodes[j]))
                                continue;

                            if (WorldManager.Nodes[j].IsParent)
                                continue;

                            #region Left
                            if (!leftNodeFound)
                            {
                                id = _ParentNode.ID - 1; row = _ParentNode.Row;
                                // NodeExist only rules out coordinates outside the grid bounds.
                                // The tile found must still match the exact column and row and be
                                // walkable.
                                if (NodeExist(id, row))
                                {
                                    if (WorldManager.Nodes[j].Row == row && WorldManager.Nodes[j].ID == id && WorldManager.Nodes[j].IsWalkable)
                                    {
                                        WorldManager.Nodes[j].IsAdjacentToCurrent = true;
                                        // The direction records the side of the parent on which
                                        // this tile lies, the same meaning
                                        // DetermineDirectionAgainstParent uses.
                                        WorldManager.Nodes[j].DirectionAgainstParent = PublicEnums.Direction.Left;
                                        // The parent fields are written before the open-list
                                        // check, for new and already open tiles alike.
                                        WorldManager.Nodes[j].ParentID = _ParentNode.ID;
                                        WorldManager.Nodes[j].ParentRow = _ParentNode.Row;
                                        WorldManager.Nodes[j].ParentUniqueID = _ParentNode.UniqueID;
                                        // A new tile gets H, G and F from CalculateFGH before it
                                        // is added. An open tile keeps its place in the list, and
                                        // only its cost may drop.
                                        if (!OpenList.Contains(WorldManager.Nodes[j]))
                                        {
                                            CalculateFGH(WorldManager.Nodes[j], _ParentNode, _StartNode);
                                            PathFinding.OpenList.Add(WorldManager.Nodes[j]);
                                        }
                                        else {
                                            CheckIfExistingNodeHasBetterG(WorldManager.Nodes[j], _ParentNode);
                                        }

                                        // The flag stops the left case from being tested again for
                                        // the rest of the scan. The other three directions use
                                        // their own flags the same way.
                                        leftNodeFound = true;
                                    }
                                }
                            }
                            #endregion

                            #region Up
                            if (!upNodeFound)
                            {
                                id = _ParentNode.ID; row = _ParentNode.Row - 1;
                                if (NodeExist(id, row))
                                {
                                    if (WorldManager.Nodes[j].Row == row && WorldManager.Nodes[j].ID == id && WorldManager.Nodes[j].IsWalkable)
                                    {
                                        WorldManager.Nodes[j].IsAdjacentToCurrent = true;
                                        WorldManager.Nodes[j].DirectionAgainstParent = PublicEnums.Direction.Up;
                                        WorldManager.Nodes[j].ParentID = _ParentNode.ID;
                                        WorldManager.Nodes[j].ParentRow = _ParentNode.Row;
                                        WorldManager.Nodes[j].ParentUniqueID = _ParentNode.UniqueID;
                                        if (!OpenList.Contains(WorldManager.Nodes[j]))
                                        {
                                            CalculateFGH(WorldManager.Nodes[j], _ParentNode, _StartNode);
                                            PathFinding.OpenList.Add(WorldManager.Nodes[j]);
                                        }
                                        else {
                                            CheckIfExistingNodeHasBetterG(WorldManager.Nodes[j], _ParentNode);
                                        }

                                        upNodeFound = true;
                                    }
                                }
                            }
                            #endregion

                            #region Right
                            if (!rightNodeFound)
                            {
                                id = _ParentNode.ID + 1; row = _ParentNode.Row;
                                if (NodeExist(id, row))
                                {
                                    if (WorldManager.Nodes[j].Row == row && WorldManager.Nodes[j].ID == id && WorldManager.Nodes[j].IsWalkable)
                                    {
                                        WorldManager.Nodes[j].IsAdjacentToCurrent = true;
                                        WorldManager.Nodes[j].DirectionAgainstParent = PublicEnums.Direction.Right;
                                        WorldManager.Nodes[j].ParentID = _ParentNode.ID;
                                        WorldManager.Nodes[j].ParentRow = _ParentNode.Row;
                                        WorldManager.Nodes[j].ParentUniqueID = _ParentNode.UniqueID;
                                        if (!OpenList.Contains(WorldManager.Nodes[j]))
                                        {
                                            CalculateFGH(WorldManager.Nodes[j], _ParentNode, _StartNode);
                                            PathFinding.OpenList.Add(WorldManager.Nodes[j]);
                                        }
                                        else {
                                            CheckIfExistingNodeHasBetterG(WorldManager.Nodes[j], _ParentNode);
                                        }

                                        rightNodeFound = true;
                                    }
                                }
                            }
                            #endregion

                            #region Down
                            if (!downNodeFound)
                            {
                                id = _ParentNode.ID; row = _ParentNode.Row + 1;
                                if (NodeExist(id, row))
                                {
                                    if (WorldManager.Nodes[j].Row == row && WorldManager.Nodes[j].ID == id && WorldManager.Nodes[j].IsWalkable)
                                    {
                                        WorldManager.Nodes[j].IsAdjacentToCurrent = true;
                                        WorldManager.Nodes[j].DirectionAgainstParent = PublicEnums.Direction.Down;
                                        WorldManager.Nodes[j].ParentID = _ParentNode.ID;
                                        WorldManager.Nodes[j].ParentRow = _ParentNode.Row;
                                        WorldManager.Nodes[j].ParentUniqueID = _ParentNode.UniqueID;
                                        if (!OpenList.Contains(WorldManager.Nodes[j]))
                                        {
                                            CalculateFGH(WorldManager.Nodes[j], _ParentNode, _StartNode);
                                            PathFinding.OpenList.Add(WorldManager.Nodes[j]);
                                        }
                                        else {
                                            CheckIfExistingNodeHasBetterG(WorldManager.Nodes[j], _ParentNode);
                                        }

                                        downNodeFound = true;
                                    }
                                }
                            }
                            #endregion

                            // All four neighbours are settled, so the rest of the grid need not be
                            // scanned.
                            if (leftNodeFound && upNodeFound && rightNodeFound && downNodeFound)
                                break;

                        }

                        // The guard keeps a tile from appearing twice on ClosedList. The tile
                        // receives the next PathID, leaves OpenList, and keeps IsParent until
                        // DisableCurrentParentNode clears it in the next round.
                        if (!ClosedList.Contains(_ParentNode))
                        {
                            _ParentNode.IsPartOfPath = true;
                            _PathNodeID++;
                            _ParentNode.PathID = _PathNodeID;
                            ClosedList.Add(_ParentNode);
                            PathFinding.OpenList.Remove(_ParentNode);
                        }

                        // Only one tile is expanded per call.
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
        /// Searches ClosedList linearly by column and row rather than by reference.
        /// </summary>
        public static bool DoesClosedListContainNode(int ID, int row)
        {
            try
            {
                foreach (Node n in ClosedList)
                {
                    if (n.ID == ID && n.Row == row)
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
        /// Bounds test for grid coordinates. Negative values fail, and the upper bounds are
        /// inclusive: with 26 columns and 18 rows, id 26 and row 18 still pass, and the caller's
        /// exact column and row comparison then finds no tile there.
        /// </summary>
        public static bool NodeExist(int id, int row)
        {
            try
            {
                if (id < 0)
                    return false;

                if (row < 0)
                    return false;

                if (id > NumOfNodesHor)
                    return false;

                if (row > NumOfNodesVert)
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Clamps id to 0..NumOfNodesHor-1 and row to 0..NumOfNodesVert-1. For example, with 26
        /// columns, id -3 becomes 0 and id 40 becomes 25.
        /// </summary>
        public static void VerifyIDAndRowNumbers(int id, int row, out int ID, out int Row)
        {
            try
            {
                // The out values start as the inputs so that every path assigns them. Each bound
                // is checked separately, so the column and the row can both be clamped in one
                // call; with 18 rows, row 20 becomes 17.
                ID = id;
                Row = row;

                if (id < 0)
                {
                    ID = 0;
                }

                if (row < 0)
                {
                    Row = 0;
                }

                if (id > NumOfNodesHor - 1)
                {
                    ID = NumOfNodesHor - 1;
                }

                if (row > NumOfNodesVert - 1)
                {
                    Row = NumOfNodesVert - 1;
                }
                return;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                // C# requires out parameters to be assigned before the method leaves through the
                // catch, so on an error the raw inputs are returned unchanged.
                ID = id;
                Row = row;
            }
        }

        #region A* Calculations

        /// <summary>
        /// Scores a newly found neighbour: first H toward the end tile, then G from the parent,
        /// then F = G + H. _StartNode and _EndNode must be set, because H uses both.
        /// </summary>
        public static void CalculateFGH(Node adjacentNode, Node parentNode, Node startNode)
        {
            try
            {
                CalculateH(adjacentNode, _EndPoint);



                CalculateG(parentNode, adjacentNode);

                adjacentNode.F = (adjacentNode.G + adjacentNode.H);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// G is the parent's G plus one step cost. GRatio is set to 10 on every call, so when the
        /// start tile has G 0, its neighbours get G 10, and a tile n straight steps out along its
        /// parent chain gets 10n.
        /// </summary>
        public static void CalculateG(Node parent, Node adjacentNode)
        {
            try
            {
                GRatio = 10;

                if (adjacentNode.DirectionAgainstParent == PublicEnums.Direction.DiagonalLeftUp ||
                    adjacentNode.DirectionAgainstParent == PublicEnums.Direction.DiagonalRightUp ||
                    adjacentNode.DirectionAgainstParent == PublicEnums.Direction.DiagonalRightDown ||
                    adjacentNode.DirectionAgainstParent == PublicEnums.Direction.DiagonalLeftDown)
                {
                    adjacentNode.G = parent.G + GDiagonalRatio;
                }
                else {
                    adjacentNode.G = parent.G + GRatio;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// H is the Manhattan distance in pixels from the tile's top-left corner to the centre of
        /// the end tile, plus GetTieBreaker, all times 10. With 32-pixel tiles, an end tile at
        /// (320, 160) has its centre at (336, 176). A tile at (256, 160) is 80 + 16 = 96 away, so H
        /// = (96 + tie-breaker) × 10, which is 960 when the tile lies on the start-to-end line.
        /// </summary>
        public static void CalculateH(Node n, Vector2 endPoint)
        {
            try
            {
                n.H = Math.Abs(n.Rectangle.X - (_EndNode.Rectangle.X + (_EndNode.Rectangle.Width / 2)))
                            + Math.Abs(n.Rectangle.Y - (_EndNode.Rectangle.Y + (_EndNode.Rectangle.Height / 2)));

                n.H += (float)GetTieBreaker(n);

                // H grows by 10 per pixel, while a step adds only 10 to G. With 32-pixel tiles,
                // one tile of remaining distance therefore outweighs 32 steps already taken, so
                // the order of expansion is decided mostly by closeness to the end tile.
                n.H *= 10;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Array form for callers outside the search: n and endPoint each hold an x and a y in
        /// pixels, with endPoint being a tile's top-left corner. The distance to that tile's centre
        /// is truncated to a whole number and multiplied by 10, with no tie-breaker. With 32-pixel
        /// tiles, n (0, 0) and endPoint (64, 32) give |0 − 80| + |0 − 48| = 128, so H = 1280.
        /// Arrays with fewer than two entries make it log the error and return -1.
        /// </summary>
        public static float CalculateH(float[] n, float[] endPoint)
        {
            float H = -1;
            try
            {
                H = (int)((Math.Abs(n[0] - (endPoint[0] + (WorldManager.WorldConfig.NodeWidth / 2)))
                            + Math.Abs(n[1] - (endPoint[1] + (WorldManager.WorldConfig.NodeHeight / 2)))));

                H *= 10;

                return H;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);

                return -1;
            }
        }

        /// <summary>
        /// Takes the same measure as the array overload above, but from the avatar's current
        /// position instead of a given point.
        /// </summary>
        public static float CalculateH(float[] endPoint)
        {
            float H = -1;
            try
            {
                H = (int)((Math.Abs(Cache.Avatar.CurrentPosition.X - (endPoint[0] + (WorldManager.WorldConfig.NodeWidth / 2)))
                            + Math.Abs(Cache.Avatar.CurrentPosition.Y - (endPoint[1] + (WorldManager.WorldConfig.NodeHeight / 2)))));

                H *= 10;

                return H;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);

                return -1;
            }
        }

        /// <summary>
        /// Returns 0.01 times the absolute cross product of two vectors: from the end tile to this
        /// tile, and from the end tile to the start tile, all measured between top-left corners. It
        /// is zero on the straight line through start and end and grows with distance from that
        /// line. Start (0, 0), end (320, 0) and tile (128, 64) give |−192 × 0 − (−320 × 64)| =
        /// 20480, so 204.8. There is no error handling here, so a null start or end tile throws to
        /// CalculateH.
        /// </summary>
        public static double GetTieBreaker(Node n)
        {
            int dx1 = n.Rectangle.X - _EndNode.Rectangle.X;
            int dy1 = n.Rectangle.Y - _EndNode.Rectangle.Y;
            int dx2 = _StartNode.Rectangle.X - _EndNode.Rectangle.X;
            int dy2 = _StartNode.Rectangle.Y - _EndNode.Rectangle.Y;
            int cross = Math.Abs((dx1 * dy2) - (dx2 * dy1));

            return cross * 0.01;
        }

        #endregion

        #region Get Node

        /// <summary>
        /// Finds the tile in nodes whose top-left corner equals the avatar's position exactly. It
        /// returns null when nodes is null or the avatar is between tiles.
        /// </summary>
        public static Node GetAvatarNode(List<Node> nodes)
        {
            try
            {
                if (nodes != null)
                {
                    foreach (Node node in nodes)
                    {
                        if (Cache.Avatar.CurrentPosition.X == node.Rectangle.X
                            && Cache.Avatar.CurrentPosition.Y == node.Rectangle.Y)
                        {
                            return node;
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// While the avatar moves and the auto scanner is on, the tile is found from the avatar's
        /// leading edge, because the position then need not equal a tile corner. Otherwise this is
        /// the exact corner match on WorldManager.Nodes, and it returns null when nothing matches.
        /// </summary>
        public static Node GetAvatarNode()
        {
            try
            {
                if (Cache.Avatar.IsMoving && ScannerManager.AutoScannerON)
                {
                    return GetMovingAvatarNode();
                }

                if (WorldManager.Nodes != null)
                {
                    foreach (Node node in WorldManager.Nodes)
                    {
                        if (Cache.Avatar.CurrentPosition.X == node.Rectangle.X
                            && Cache.Avatar.CurrentPosition.Y == node.Rectangle.Y)
                        {
                            return node;
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Performs the same lookup but returns { ID, Row }, the array form the int-array adjacency
        /// tests take. The bool only selects this overload; its value is not read.
        /// </summary>
        public static int[] GetAvatarNode(bool returnIntArray)
        {
            try
            {
                if (Cache.Avatar.IsMoving && ScannerManager.AutoScannerON)
                {
                    return GetMovingAvatarNode(true);
                }

                if (WorldManager.Nodes != null)
                {
                    foreach (Node node in WorldManager.Nodes)
                    {
                        if (Cache.Avatar.CurrentPosition.X == node.Rectangle.X
                            && Cache.Avatar.CurrentPosition.Y == node.Rectangle.Y)
                        {
                            return new int[] { node.ID, node.Row};
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Picks the tile the moving avatar is entering, judged by the edge facing its direction of
        /// travel: the right edge for the two right-moving states, the left edge for left, the top
        /// for up and the bottom for down. Horizontal cases also need the tile's Y to equal the
        /// avatar's Y, and vertical cases need its X to equal the avatar's X. Any other state
        /// matches nothing and gives null.
        /// </summary>
        public static Node GetMovingAvatarNode()
        {
            try
            {
                if (WorldManager.Nodes != null)
                {
                    Rectangle avatarRect = new Rectangle((int)Cache.Avatar.CurrentPosition.X, (int)Cache.Avatar.CurrentPosition.Y, Cache.Avatar.Width, Cache.Avatar.Height);
                    foreach (Node n in WorldManager.Nodes)
                    {
                        switch (Cache.Avatar.CurrentState)
                        {
                            case Avatar.States.GoRight1:
                                // The right edge lies in the tile when it is past the tile's left
                                // side and at most at its right side. With 32-pixel tiles, an
                                // avatar at x 40 that is 32 wide has Right = 72 and falls in the
                                // tile spanning 64 to 96. At x 32, Right = 64 still belongs to the
                                // tile spanning 32 to 64.
                                if (avatarRect.Right > n.Rectangle.X && avatarRect.Right <= n.Rectangle.X + n.Rectangle.Width && n.Rectangle.Y == avatarRect.Y)
                                {
                                    return n;
                                }
                                break;
                            case Avatar.States.RIGHTRUNNING:
                                if (avatarRect.Right > n.Rectangle.X && avatarRect.Right <= n.Rectangle.X + n.Rectangle.Width && n.Rectangle.Y == avatarRect.Y)
                                {
                                    return n;
                                }
                                break;
                            case Avatar.States.GoLeft1:
                                // The left edge uses the opposite bounds: inclusive at the tile's
                                // left side and exclusive at its right side. So x 64 belongs to
                                // the tile spanning 64 to 96.
                                if (avatarRect.Left >= n.Rectangle.X && avatarRect.Left < n.Rectangle.X + n.Rectangle.Width && n.Rectangle.Y == avatarRect.Y)
                                {
                                    return n;
                                }
                                break;
                            case Avatar.States.LEFTRUNNING:
                                if (avatarRect.Left >= n.Rectangle.X && avatarRect.Left < n.Rectangle.X + n.Rectangle.Width && n.Rectangle.Y == avatarRect.Y)
                                {
                                    return n;
                                }
                                break;
                            case Avatar.States.GoUp1:
                                // The top edge is inclusive at the tile's top and exclusive at its
                                // bottom, and the column must match exactly.
                                if (avatarRect.Top < n.Rectangle.Y + n.Rectangle.Height && avatarRect.Top >= n.Rectangle.Y && avatarRect.X == n.Rectangle.X)
                                {
                                    return n;
                                }
                                break;
                            case Avatar.States.UPRUNNING:
                                if (avatarRect.Top < n.Rectangle.Y + n.Rectangle.Height && avatarRect.Top >= n.Rectangle.Y && avatarRect.X == n.Rectangle.X)
                                {
                                    return n;
                                }
                                break;
                            case Avatar.States.GoDown1:
                                // The bottom edge is exclusive at the tile's top and inclusive at
                                // its bottom, so a bottom of 64 lies in the tile spanning y 32 to
                                // 64.
                                if (avatarRect.Bottom <= n.Rectangle.Y + n.Rectangle.Height && avatarRect.Bottom > n.Rectangle.Y && n.Rectangle.X == avatarRect.X)
                                {
                                    return n;
                                }
                                break;
                            case Avatar.States.DOWNRUNNING:
                                if (avatarRect.Bottom <= n.Rectangle.Y + n.Rectangle.Height && avatarRect.Bottom > n.Rectangle.Y && n.Rectangle.X == avatarRect.X)
                                {
                                    return n;
                                }
                                break;
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Performs the same leading-edge lookup as GetMovingAvatarNode but returns { ID, Row }.
        /// The bool only selects this overload.
        /// </summary>
        public static int[] GetMovingAvatarNode(bool returnIntArray)
        {
            try
            {
                if (WorldManager.Nodes != null)
                {
                    Rectangle avatarRect = new Rectangle((int)Cache.Avatar.CurrentPosition.X, (int)Cache.Avatar.CurrentPosition.Y, Cache.Avatar.Width, Cache.Avatar.Height);
                    foreach (Node n in WorldManager.Nodes)
                    {
                        switch (Cache.Avatar.CurrentState)
                        {
                            case Avatar.States.GoRight1:
                                if (avatarRect.Right > n.Rectangle.X && avatarRect.Right <= n.Rectangle.X + n.Rectangle.Width && n.Rectangle.Y == avatarRect.Y)
                                {
                                    return new int[2] { n.ID, n.Row };
                                }
                                break;
                            case Avatar.States.RIGHTRUNNING:
                                if (avatarRect.Right > n.Rectangle.X && avatarRect.Right <= n.Rectangle.X + n.Rectangle.Width && n.Rectangle.Y == avatarRect.Y)
                                {
                                    return new int[2] { n.ID, n.Row };
                                }
                                break;
                            case Avatar.States.GoLeft1:
                                if (avatarRect.Left >= n.Rectangle.X && avatarRect.Left < n.Rectangle.X + n.Rectangle.Width && n.Rectangle.Y == avatarRect.Y)
                                {
                                    return new int[2] { n.ID, n.Row };
                                }
                                break;
                            case Avatar.States.LEFTRUNNING:
                                if (avatarRect.Left >= n.Rectangle.X && avatarRect.Left < n.Rectangle.X + n.Rectangle.Width && n.Rectangle.Y == avatarRect.Y)
                                {
                                    return new int[2] { n.ID, n.Row };
                                }
                                break;
                            case Avatar.States.GoUp1:
                                if (avatarRect.Top < n.Rectangle.Y + n.Rectangle.Height && avatarRect.Top >= n.Rectangle.Y && avatarRect.X == n.Rectangle.X)
                                {
                                    return new int[2] { n.ID, n.Row };
                                }
                                break;
                            case Avatar.States.UPRUNNING:
                                if (avatarRect.Top < n.Rectangle.Y + n.Rectangle.Height && avatarRect.Top >= n.Rectangle.Y && avatarRect.X == n.Rectangle.X)
                                {
                                    return new int[2] { n.ID, n.Row }; ;
                                }
                                break;
                            case Avatar.States.GoDown1:
                                if (avatarRect.Bottom <= n.Rectangle.Y + n.Rectangle.Height && avatarRect.Bottom > n.Rectangle.Y && n.Rectangle.X == avatarRect.X)
                                {
                                    return new int[2] { n.ID, n.Row };
                                }
                                break;
                            case Avatar.States.DOWNRUNNING:
                                if (avatarRect.Bottom <= n.Rectangle.Y + n.Rectangle.Height && avatarRect.Bottom > n.Rectangle.Y && n.Rectangle.X == avatarRect.X)
                                {
                                    return new int[2] { n.ID, n.Row };
                                }
                                break;
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// True only for a standing avatar whose position equals this tile's top-left corner. A
        /// moving avatar always gives false.
        /// </summary>
        public static bool IsThisNodeAvatars(Node n)
        {
            try
            {
                if (!Cache.Avatar.IsMoving)
                {
                    if (Cache.Avatar.CurrentPosition.X == n.Rectangle.X
                            && Cache.Avatar.CurrentPosition.Y == n.Rectangle.Y)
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
        /// Runs the leading-edge test of GetMovingAvatarNode against one tile, but only along the
        /// axis of travel. The row is not compared for horizontal moves, nor the column for
        /// vertical ones, so a right-moving avatar matches every tile, on any row, whose x range
        /// holds its right edge. States other than the eight moving ones give false.
        /// </summary>
        public static bool IsThisNodeMovingAvatars(Node n)
        {
            try
            {
                Rectangle avatarRect = new Rectangle((int)Cache.Avatar.CurrentPosition.X, (int)Cache.Avatar.CurrentPosition.Y, Cache.Avatar.Width, Cache.Avatar.Height);
                switch (Cache.Avatar.CurrentState)
                {
                    case Avatar.States.GoRight1:
                        if (avatarRect.Right > n.Rectangle.X && avatarRect.Right <= n.Rectangle.X + n.Rectangle.Width)
                        {
                            return true;
                        }
                        break;
                    case Avatar.States.RIGHTRUNNING:
                        if (avatarRect.Right > n.Rectangle.X && avatarRect.Right <= n.Rectangle.X + n.Rectangle.Width)
                        {
                            return true;
                        }
                        break;
                    case Avatar.States.GoLeft1:
                        if (avatarRect.Left >= n.Rectangle.X && avatarRect.Left < n.Rectangle.X + n.Rectangle.Width)
                        {
                            return true;
                        }
                        break;
                    case Avatar.States.LEFTRUNNING:
                        if (avatarRect.Left >= n.Rectangle.X && avatarRect.Left < n.Rectangle.X + n.Rectangle.Width)
                        {
                            return true;
                        }
                        break;
                    case Avatar.States.GoUp1:
                        if (avatarRect.Top < n.Rectangle.Y + n.Rectangle.Height && avatarRect.Top >= n.Rectangle.Y)
                        {
                            return true;
                        }
                        break;
                    case Avatar.States.UPRUNNING:
                        if (avatarRect.Top < n.Rectangle.Y + n.Rectangle.Height && avatarRect.Top >= n.Rectangle.Y)
                        {
                            return true;
                        }
                        break;
                    case Avatar.States.GoDown1:
                        if (avatarRect.Bottom <= n.Rectangle.Y + n.Rectangle.Height && avatarRect.Bottom > n.Rectangle.Y)
                        {
                            return true;
                        }
                        break;
                    case Avatar.States.DOWNRUNNING:
                        if (avatarRect.Bottom <= n.Rectangle.Y + n.Rectangle.Height && avatarRect.Bottom > n.Rectangle.Y)
                        {
                            return true;
                        }
                        break;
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
        /// Eight-way neighbour test on column and row: the four sides plus the four diagonals. A
        /// tile is not adjacent to itself, and the tiles need not exist in the grid.
        /// </summary>
        public static bool AreNodesAdjacent(Node parentNode, Node node2)
        {
            try
            {
                #region Left
                if (node2.ID == parentNode.ID - 1 && node2.Row == parentNode.Row)
                {
                    return true;
                }
                #endregion
                #region Up
                if (node2.ID == parentNode.ID && node2.Row == parentNode.Row - 1)
                {
                    return true;
                }
                #endregion
                #region Right
                if (node2.ID == parentNode.ID + 1 && node2.Row == parentNode.Row)
                {
                    return true;
                }
                #endregion
                #region Down
                if (node2.ID == parentNode.ID && node2.Row == parentNode.Row + 1)
                {
                    return true;
                }
                #endregion
                #region Right/Up
                if (node2.ID == parentNode.ID + 1 && node2.Row == parentNode.Row - 1)
                {
                    return true;
                }
                #endregion
                #region Left/Up
                if (node2.ID == parentNode.ID - 1 && node2.Row == parentNode.Row - 1)
                {
                    return true;
                }
                #endregion
                #region Left/Down
                if (node2.ID == parentNode.ID - 1 && node2.Row == parentNode.Row+ 1)
                {
                    return true;
                }
                #endregion
                #region Right/Down
                if (node2.ID == parentNode.ID + 1 && node2.Row == parentNode.Row + 1)
                {
                    return true;
                }
                #endregion

                return false;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Adjacency test on { ID, Row } arrays, where the accepted offsets of node2 from
        /// parentNode depend on the scanner difficulty. Easy accepts left only, VeryEasy left and
        /// right; Medium adds up, Hard adds down, VeryHard adds up-right, Impossible adds up-left,
        /// Expert adds down-left, and Nightmare accepts all eight. Any other difficulty value gives
        /// false. For parentNode { 5, 3 } and node2 { 6, 2 }, the result is true from VeryHard on
        /// and false below.
        /// </summary>
        public static bool AreNodesAdjacent(int[] parentNode, int[] node2)
        {
            try
            {
                // While nodes are being chosen and the avatar moves, the same table is applied
                // using AutoScannerDifficulty instead.
                if (ScannerManager.ChoosingNodes && Cache.Avatar.IsMoving)
                {
                    return AreNodesAdjacentForMovingAvatar(parentNode, node2);
                }

                if (WorldManager.WorldConfig.ScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.Easy)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                }
                if (WorldManager.WorldConfig.ScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.VeryEasy)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Right
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                }
                if (WorldManager.WorldConfig.ScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.Medium)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Up
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                }
                if (WorldManager.WorldConfig.ScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.Hard)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Up
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Down
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
                }
                if (WorldManager.WorldConfig.ScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.VeryHard)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Up
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Down
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right/Up
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                }
                if (WorldManager.WorldConfig.ScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.Impossible)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Up
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Down
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right/Up
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Left/Up
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                }
                if (WorldManager.WorldConfig.ScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.Expert)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Up
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Down
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right/Up
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Left/Up
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Left/Down
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
                }
                if (WorldManager.WorldConfig.ScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.Nightmare)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Up
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Down
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right/Up
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Left/Up
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Left/Down
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right/Down
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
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
        /// Eight-way neighbour test on { ID, Row } arrays that ignores difficulty settings; it is
        /// the array counterpart of the Node overload of AreNodesAdjacent.
        /// </summary>
        public static bool AreNodesAdjacentAllNodes(int[] parentNode, int[] node2)
        {
            try
            {
                #region Left
                if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                {
                    return true;
                }
                #endregion
                #region Up
                if (node2[0] == parentNode[0] && node2[1] == parentNode[1] - 1)
                {
                    return true;
                }
                #endregion
                #region Right
                if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                {
                    return true;
                }
                #endregion
                #region Down
                if (node2[0] == parentNode[0] && node2[1] == parentNode[1] + 1)
                {
                    return true;
                }
                #endregion
                #region Right/Up
                if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1] - 1)
                {
                    return true;
                }
                #endregion
                #region Left/Up
                if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1] - 1)
                {
                    return true;
                }
                #endregion
                #region Left/Down
                if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1] + 1)
                {
                    return true;
                }
                #endregion
                #region Right/Down
                if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1] + 1)
                {
                    return true;
                }
                #endregion

                return false;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Uses the same offset table as AreNodesAdjacent but keyed on AutoScannerDifficulty: left
        /// only for Easy, growing to all eight neighbours for Nightmare. Arrays with fewer than two
        /// entries are logged and give false.
        /// </summary>
        public static bool AreNodesAdjacentForMovingAvatar(int[] parentNode, int[] node2)
        {
            try
            {
                if (WorldManager.WorldConfig.AutoScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.Easy)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                }
                if (WorldManager.WorldConfig.AutoScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.VeryEasy)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Right
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                }
                if (WorldManager.WorldConfig.AutoScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.Medium)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Up
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                }
                if (WorldManager.WorldConfig.AutoScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.Hard)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Up
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Down
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
                }
                if (WorldManager.WorldConfig.AutoScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.VeryHard)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Up
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Down
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right/Up
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                }
                if (WorldManager.WorldConfig.AutoScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.Impossible)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Up
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Down
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right/Up
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Left/Up
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                }
                if (WorldManager.WorldConfig.AutoScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.Expert)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Up
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Down
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right/Up
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Left/Up
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Left/Down
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
                }
                if (WorldManager.WorldConfig.AutoScannerDifficulty == (int)ScannerManager.ScannerDifficultyLevels.Nightmare)
                {
                    #region Left
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Up
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1])
                    {
                        return true;
                    }
                    #endregion
                    #region Down
                    if (node2[0] == parentNode[0] && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right/Up
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Left/Up
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1] - 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Left/Down
                    if (node2[0] == parentNode[0] - 1 && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
                    #region Right/Down
                    if (node2[0] == parentNode[0] + 1 && node2[1] == parentNode[1] + 1)
                    {
                        return true;
                    }
                    #endregion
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
        /// Removes the first open tile with the same column and row as node, matching by
        /// coordinates rather than by reference. Nothing happens when no tile matches.
        /// </summary>
        public static void RemoveFromOpenList(Node node)
        {
            try
            {
                for (int i = 0; i < OpenList.Count; i++)
                {
                    if (node.Row == OpenList[i].Row && node.ID == OpenList[i].ID)
                    {
                        PathFinding.OpenList.RemoveAt(i);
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
        /// Searches OpenList by coordinates but skips the flagged parent, so the tile about to be
        /// expanded counts as absent.
        /// </summary>
        public static bool DoesOpenListContainNode(Node node)
        {
            try
            {
                for (int i = 0; i < OpenList.Count; i++)
                {
                    if (OpenList[i].IsParent)
                        continue;

                    if (node.Row == OpenList[i].Row && node.ID == OpenList[i].ID)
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

        #endregion

        public static void DrawNodes()
        {
            try
            {
                if (PathFinding.PathNodes != null)
                    for (int i = 0; i < PathFinding.PathNodes.Count; i++)
                    {
                        Cache.Draw(Cache.GetTexture("redRect").Text2D, PathFinding.PathNodes[i].Rectangle, Color.White);
                        Cache.DrawString(Cache.GetFont("small").FontFace, PathFinding.PathNodes[i].Row.ToString() + PathFinding.PathNodes[i].ID.ToString(), new Vector2(PathFinding.PathNodes[i].Rectangle.X, PathFinding.PathNodes[i].Rectangle.Y), 3, Color.Black);
                        Cache.DrawString(Cache.GetFont("small").FontFace, PathFinding.PathNodes[i].ParentRow.ToString() + PathFinding.PathNodes[i].ParentID.ToString(), new Vector2(PathFinding.PathNodes[i].Rectangle.X, PathFinding.PathNodes[i].Rectangle.Y + 10), 5, Color.Black);
                        Cache.DrawString(Cache.GetFont("small").FontFace, PathFinding.PathNodes[i].F.ToString(), new Vector2(PathFinding.PathNodes[i].Rectangle.X, PathFinding.PathNodes[i].Rectangle.Y + 20), 5, Color.Black);
                        Cache.DrawString(Cache.GetFont("small").FontFace, PathFinding.PathNodes[i].G.ToString(), new Vector2(PathFinding.PathNodes[i].Rectangle.X, PathFinding.PathNodes[i].Rectangle.Y + 30), 5, Color.Black);
                        Cache.DrawString(Cache.GetFont("small").FontFace, PathFinding.PathNodes[i].H.ToString(), new Vector2(PathFinding.PathNodes[i].Rectangle.X, PathFinding.PathNodes[i].Rectangle.Y + 40), 5, Color.Black);
                    }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Starts the search over from the start tile, treating every expanded tile as a dead end.
        /// Each closed tile except the start is marked DeadEndMarker, made unwalkable and stripped
        /// of its parent, path and costs, so later expansions route around it. Those tiles stay
        /// unwalkable until something re-reads walkability, such as CheckIfNodesAreWalkable. The
        /// open list is emptied, and only the start tile is put back, as the flagged parent.
        /// </summary>
        public static void RestartSearch()
        {
            try
            {
                PathFinding.OpenList.Clear();
                foreach (Node n in ClosedList)
                {
                    if (!n.IsStartNode)
                    {
                        n.DeadEndMarker = true; n.IsWalkable = false; n.IsAdjacentToCurrent = false; n.IsPartOfPath = false;
                        n.ParentID = -1; n.ParentRow = -1; n.PathID = -1; n.F = 0; n.G = 0; n.H = 0;
                    }
                }
                ClosedList.Clear();
                // Setting the counter to -1 and incrementing it once gives the start tile PathID 0
                // again, as in StartSearching.
                _PathNodeID = -1;
                _PathNodeID++;
                _StartNode.PathID = _PathNodeID;
                _StartNode.IsParent = true;
                PathFinding.OpenList.Add(_StartNode);

                _SearchRestartNeeded = false;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Ends path finding: resets every tile and drops the search lists and the start tile. The
        /// grid itself stays, so InitNodes remains a no-op, and StartSearching recreates the lists
        /// on its next call.
        /// </summary>
        public static void EndPathFinding()
        {
            try
            {
                if (WorldManager.Nodes != null)
                {
                    for (int i = 0; i < WorldManager.Nodes.Count; i++)
                    {
                        WorldManager.Nodes[i].ResetNode();
                    }
                }
                PathFinding.OpenList = null;
                PathFinding.ClosedList = null;
                _EndPoint = new Vector2(-1, -1);
                _StartNode = null;
                _PathNodeID = -1;

            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
        #endregion
    }
}
