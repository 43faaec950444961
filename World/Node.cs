using System;
using Microsoft.Xna.Framework;

using Levels;

using Util.Helpers;

using World.Classes;

namespace World
{
	public class Node
	{
		//Keeps track of the node's ID, used to identify the path while creating it! 
		public int ID;
		public string UniqueID;
		//The row number of the node, used to identify specific parent nodes in cases of intersections
		public int Row;
		//the bound rectangle of the node!
		public Rectangle Rectangle; 
		//is the node a parent ID of any node?
		public bool IsParent;
		//The onnes parent ID holder!
		public int ParentID;
		//which row its parent is in (used to identify parent nodes in case of intersections!)
		public int ParentRow;
		//Identifies if this is the Chest node
		public bool IsEndPoint;
		//Identifies if this is the start node
		public bool IsStartNode;
		//Identifies is this nodes is part of the adjacent nodes around the current node
		public bool IsAdjacentToCurrent;
		//the type of the node, can be useful to know (also for the animations)
		public PublicEnums.NodeType NodeType;
		//is this an walkable node?
		public bool IsWalkable;

		#region Path Finding

		//The direction towards the parent of this node (so when drawing a path we know which animation to use)
		public PublicEnums.Direction DirectionAgainstParent;
		//set a path id to all nodes when the path is found, for the BombScanner marker animations
		public int PathID;
		//point is in the path
		public bool IsPartOfPath;
		//point is a dead end, can be remove befor drawing the path;
		public bool DeadEndMarker;
		//Parent node's unique name
		public string ParentUniqueID;

		public bool HasLetter;

		#endregion Path Finding

		//Used for the red pointer marker fpr the warmth of the node!!
		public PublicEnums.NodeWarmth Warmth;

		#region AI Fields

		//The Cost of the path to this node
		public float G;
		//The difference in length between this node and the goal node (this is an estimate!)
		public float H;
		//F = G+H; tells us how 'desirable' this node is.
		public float F;
		public bool Processed;
		#endregion

		//helper for auto scan algorithm
		public bool MarkedInMap;

		#region Constructors
		/// <summary>
		/// A new node starts walkable, with no parent (-1) and no path (-1), and its warmth set to
		/// very cold.
		/// </summary>
		public Node()
		{
			try
			{
				G = 0;
				H = 0;
				F = 0;
				ID = 0;
				Rectangle = new Microsoft.Xna.Framework.Rectangle();
				IsParent = false;
				IsAdjacentToCurrent = false;
				ParentID = -1;
				ParentRow = -1;
				IsWalkable = true;
				IsEndPoint = false;
				IsStartNode = false;
				IsPartOfPath = false;
				PathID = -1;
				DeadEndMarker = false;
				Processed = false;
				HasLetter = false;
				NodeType = PublicEnums.NodeType.Node;
				DirectionAgainstParent = PublicEnums.Direction.None;
				Warmth = PublicEnums.NodeWarmth.VeryCold;
			}
			catch (Exception ex)
			{
				Util.ErrorLogging.LogError(ex);
			}
		}
		#endregion Constructors

		#region Methods
		//this function is faster then computing a new instance, Related to the A* algorithm with resultDictionary!
		public void ResetNode()
		{
			try
			{
				IsParent = false;
				ParentID = -1;
				ParentRow = -1;
				IsEndPoint = false;
				IsStartNode = false;
				IsAdjacentToCurrent = false;
				DirectionAgainstParent = PublicEnums.Direction.None;
				PathID = -1;
				IsPartOfPath = false;
				DeadEndMarker = false;
				ParentUniqueID = String.Empty;
				G = -1f;
				H = -1f;
				F = -1f;
			}
			catch (Exception ex)
			{
				Util.ErrorLogging.LogError(ex);
			}
		}

		//Only used to determine the type of marker on this node
		public PublicEnums.MarkerType DoesHaveMarker()
		{
			try
			{
				if (LevelManager.CurrentMap.CurrentMapCell.MarkersToDraw != null)
				{
					foreach (Marker marker in LevelManager.CurrentMap.CurrentMapCell.MarkersToDraw)
					{
						// The match uses the rectangle's top-left corner, so a marker counts only
						// when ParentNodePos holds exactly that corner.
						if (marker.ParentNodePos[0] == Rectangle.X && marker.ParentNodePos[1] == Rectangle.Y)
						{
							return marker.Type;
						}
					}
				}
				return PublicEnums.MarkerType.None;
			}
			catch (Exception ex)
			{
				// On any error, such as no current map or cell, the result is none, the same as a
				// node without a marker.
				Util.ErrorLogging.LogError(ex);
				return PublicEnums.MarkerType.None;
			}
		}

		#endregion Methods
	}
}
