/*
 * Two plain data classes for the scanner map. Marker records a colored marker placed on a map
 * node. ScannerNode records per-node scan state, which MapScanner matches back to world nodes by
 * rectangle X, Y and map cell ID.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Util.Classes;
using Microsoft.Xna.Framework.Graphics;
using Util.Helpers;

namespace World
{
    namespace Classes
    {
        public class Marker
        {
            public PublicEnums.MarkerType Type;
            public int[] Rect; // x and y only. We find out the width and height from Cache.
            /// <summary>
            /// Holds the X and Y of the node that owns the marker. RemoveMarker finds a marker by
            /// comparing these two values.
            /// </summary>
            public int[] ParentNodePos;
            public bool RedMarkerSetWithoutBomb;

            /// <summary>
            /// RedMarkerSetWithoutBomb always starts false. MapScanner passes the node's X,Y as
            /// both rect and parentNodePos.
            /// </summary>
            public Marker(PublicEnums.MarkerType type, int[] rect, int[] parentNodePos)
            {
                this.Type = type;
                this.Rect = rect;
                this.ParentNodePos = parentNodePos;
                this.RedMarkerSetWithoutBomb = false;
            }

        }

        public class ScannerNode
        {
            public int ScannerID;
            public bool DrawPhase1;
            public bool DrawPhase2;
            public PublicEnums.NodeType NodeType;
            public BombToDraw BombToDrawInstance;
            public int NodeID;
            public int RowID;
            public bool Selected;
            public Rectangle Rectangle;
            /// <summary>
            /// Cache.ProcessedNodes holds these, and ShowScannerMap reads this flag back into
            /// matching world nodes.
            /// </summary>
            public bool Processed; //scanned and finished drawing the letter
            public Letter LetterInstance;
            public bool HasLetter;
            public string MapCellID;
            public PublicEnums.NodeWarmth Warmth;
        }

    }
}
