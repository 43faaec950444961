/*
 * Holds one placed obstacle's drawing and state data, and checks whether the cached avatar's next
 * position overlaps the obstacle's HelpRectangle.
 */
using System;
using Util.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Util.Classes
{
    public class ObstacleToDraw
    {
        public string ObstacleID;
        public Vector2 Position;
        public int CurrentState;
        public string ItemState2;
        public ObstacleToDraw State2Obstacle;
        public bool HasState2;
        public bool Interactive;
        public ObstacleToolIcon ToolIcon;
        public Rectangle HelpRectangle;

        public int[] Dimensions;
        public bool DimensionsSet;
        public bool Walkable;
        public PublicEnums.ObstacleType Type;
        public bool IsWater;

        public string TextureName;
        public bool ObstacleShieldTypeSet;
        public PublicEnums.ShieldType Shield;

        public string PosXString;

        public string PosYString;

        public bool IsSpottedByNPC;

        public double Time1;

        public Texture2D TextureInstance;

        public bool TextureSet;


        /// <summary>
        /// New instances start in state 0 with no shield; every other field keeps its type default
        /// until assigned.
        /// </summary>
        public ObstacleToDraw()
        {
            CurrentState = 0;
            Shield = PublicEnums.ShieldType.None;
        }


        /// <summary>
        /// Tests FuturePosition rather than CurrentPosition, with the avatar's width and height,
        /// and returns false when no avatar is cached or an exception is logged. Intersects is
        /// strict, so merely sharing an edge with HelpRectangle does not count.
        /// </summary>
        public bool IsAvatarNearTheObstacle()
        {
            try
            {

                if (Cache.Avatar == null)
                    return false;

                Rectangle avatarRect = new Rectangle((int)Cache.Avatar.FuturePosition.X, (int)Cache.Avatar.FuturePosition.Y, Cache.Avatar.Width, Cache.Avatar.Height);

                if (avatarRect.Intersects(this.HelpRectangle))
                {
                    avatarRect = new Rectangle(0, 0, 0, 0);
                    return true;
                }
                return false;
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
                return false;
            }
        }
    }

}
