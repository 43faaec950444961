/*
 * Describes an obstacle's size, edge offsets, type, shield and events, and tests whether a
 * rectangle touches it at a given position. Two IsObstacleTouched overloads enlarge the obstacle
 * rectangle by the offsets and call Rectangle.Intersects. The third runs four inclusive edge
 * checks, and each of them resets the shared Cache.Avatar's FuturePosition to CurrentPosition on a
 * hit. DoConversions turns loaded strings into enum values and event parameters. Every public
 * member catches and logs its exceptions, then returns false or leaves state partly updated.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Util.Helpers;

namespace Util.Classes
{
    public class Obstacle
    {
        public string ID;
        public int Width;
        public int Height;
        public PublicEnums.ObstacleType Type;
        public double DynamicChangeTime;
        public int HarmMultiplier;
        public string TextureName;
        /// <summary>
        /// IsObstacleTouched adds OffsetLeft and OffsetUp to the position and OffsetRight and
        /// OffsetDown to the size, whereas the edge checks compare against edges moved inward by
        /// these offsets.
        /// </summary>
        public int OffsetRight;
        public int OffsetLeft;
        public int OffsetDown;
        public int OffsetUp;
        public bool IsWater;
        public bool Walkable;
        public Util.Helpers.PublicEnums.ShieldType ShieldType;

        public List<ObstacleInteractingItemHelper> ItemsInteracting;
        /// <summary>
        /// Null after either constructor; DoConversions needs it and every event's Parameters to be
        /// filled, or it logs the exception and skips the shield conversion.
        /// </summary>
        public List<Event> Events;

        public Obstacle()
        {
            try
            {
                this.ID = "NewObstacle";
                this.Type = Util.Helpers.PublicEnums.ObstacleType.StaticNoHarm;
                this.HarmMultiplier = 0;
                this.ObstacleTypeString = null;
                this.ShieldType = Util.Helpers.PublicEnums.ShieldType.None;
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
            }
        }

        /// <summary>
        /// Sets identity, type and harm multiplier with no shield; size and offsets stay 0 until
        /// assigned.
        /// </summary>
        public Obstacle(string name, Vector2 location, PublicEnums.ObstacleType type, int harmMultiplier)
        {
            try
            {
                this.ID = name;
                this.Type = type;
                this.HarmMultiplier = harmMultiplier;
                this.ShieldType = Util.Helpers.PublicEnums.ShieldType.None;
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
            }
        }

        /// <summary>
        /// True when the tested rectangle's right edge lies between the obstacle's left edge plus
        /// OffsetLeft and its right edge, inclusive, and the two overlap vertically inside the top
        /// and bottom insets. Example: for an obstacle at x 100, width 40, OffsetLeft 5, right
        /// edges from 105 to 140 count and 104 does not.
        /// </summary>
        private bool _IsCollisionFromLeft(Vector2 ObstaclePos, Rectangle avatarRect, Rectangle obstacleRect)
        {
            try
            {
                if ((avatarRect.Right >= obstacleRect.Left + this.OffsetLeft && avatarRect.Right <= (obstacleRect.Right)) && (avatarRect.Bottom >= obstacleRect.Top + this.OffsetUp && avatarRect.Top <= (obstacleRect.Bottom - this.OffsetDown)))
                {
                    // A hit sets FuturePosition back to CurrentPosition, even when the rectangle
                    // tested is not the avatar's own; with no cached avatar this line throws and
                    // the method reports false.
                    Cache.Avatar.FuturePosition = Cache.Avatar.CurrentPosition;
                    return true;
                }
                else
                    return false;
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
                return false;
            }
        }

        /// <summary>
        /// Mirror of the left check on the tested rectangle's left edge, which must lie from the
        /// obstacle's left edge to its right edge less OffsetRight.
        /// </summary>
        private bool _IsCollisionFromRight(Vector2 ObstaclePos, Rectangle avatarRect, Rectangle obstacleRect)
        {
            try
            {
                if (avatarRect.Left <= (obstacleRect.Right - this.OffsetRight) && avatarRect.Left >= obstacleRect.Left && (avatarRect.Bottom >= obstacleRect.Top + this.OffsetUp && avatarRect.Top <= (obstacleRect.Bottom-this.OffsetDown)))
                {
                    Cache.Avatar.FuturePosition = Cache.Avatar.CurrentPosition;
                    return true;
                }
                else
                    return false;
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
                return false;
            }
        }

        /// <summary>
        /// Tests the rectangle's bottom edge against the span from the obstacle's top plus OffsetUp
        /// to its bottom, with a horizontal overlap inside the side insets.
        /// </summary>
        private bool _IsCollisionFromUp(Vector2 ObstaclePos, Rectangle avatarRect, Rectangle obstacleRect)
        {
            try
            {
                
                if (avatarRect.Bottom >= obstacleRect.Top + this.OffsetUp && avatarRect.Bottom <= obstacleRect.Bottom && (avatarRect.Right >= obstacleRect.Left + this.OffsetLeft && avatarRect.Left <= (obstacleRect.Right- this.OffsetRight)))
                {
                    Cache.Avatar.FuturePosition = Cache.Avatar.CurrentPosition;
                    return true;
                }
                else
                    return false;
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
                return false;
            }
        }

        /// <summary>
        /// Tests the rectangle's top edge against the span from the obstacle's top to its bottom
        /// less OffsetDown, with the same horizontal overlap.
        /// </summary>
        private bool _IsCollisionFromDown(Vector2 ObstaclePos, Rectangle avatarRect, Rectangle obstacleRect)
        {
            try
            {

                if (avatarRect.Top <= obstacleRect.Bottom - this.OffsetDown && avatarRect.Top >= obstacleRect.Top && (avatarRect.Right >= obstacleRect.Left + this.OffsetLeft && avatarRect.Left <= (obstacleRect.Right-this.OffsetRight)))
                {
                    Cache.Avatar.FuturePosition = Cache.Avatar.CurrentPosition;
                    return true;
                }
                else
                    return false;
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
                return false;
            }
        }
        /// <summary>
        /// Uses the cached avatar's FuturePosition rather than CurrentPosition, with the avatar's
        /// width and height; returns false when no avatar is cached.
        /// </summary>
        public bool IsObstacleTouched(Vector2 ObstaclePos)
        {
            try
            {
                if (Cache.Avatar == null)
                    return false;

                Rectangle avatarRect = new Rectangle((int)Cache.Avatar.FuturePosition.X, (int)Cache.Avatar.FuturePosition.Y, Cache.Avatar.Width, Cache.Avatar.Height);
                Rectangle obstacleRect = new Rectangle((int)ObstaclePos.X, (int)ObstaclePos.Y, this.Width, this.Height);

                // Example: position (100, 50), size 40x30 and offsets left 5, right 10, up 2, down
                // 4 give a box spanning x 105 to 155 and y 52 to 86, because OffsetLeft shifts the
                // whole box before OffsetRight widens it.
                obstacleRect.X = obstacleRect.X + this.OffsetLeft;
                obstacleRect.Width = obstacleRect.Width + this.OffsetRight;
                obstacleRect.Y = obstacleRect.Y + this.OffsetUp;
                obstacleRect.Height = obstacleRect.Height + this.OffsetDown;

                // Intersects requires strict overlap, so boxes that only share an edge do not
                // count as touching.
                if (obstacleRect.Intersects(avatarRect))
                {
                   return true;
                }
                else
                    return false;
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
                return false;
            }
        }

        /// <summary>
        /// Each array holds x, y, width and height; a null array or one with fewer than four
        /// elements is logged and gives false.
        /// </summary>
        public bool IsObstacleTouched(int[] ObstaclePos, int[] avatarPos)
        {
            try
            {
                Rectangle avatarRect = new Rectangle(avatarPos[0], avatarPos[1], avatarPos[2], avatarPos[3]);
                Rectangle obstacleRect = new Rectangle(ObstaclePos[0], ObstaclePos[1], ObstaclePos[2], ObstaclePos[3]);

                obstacleRect.X = obstacleRect.X + this.OffsetLeft;
                obstacleRect.Width = obstacleRect.Width + this.OffsetRight;
                obstacleRect.Y = obstacleRect.Y + this.OffsetUp;
                obstacleRect.Height = obstacleRect.Height + this.OffsetDown;

                if (obstacleRect.Intersects(avatarRect))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
                return false;
            }
        }

        /// <summary>
        /// Uses the obstacle's Width and Height without the offset enlargement, and the inclusive
        /// edge checks instead of Intersects, so edge contact counts here.
        /// </summary>
        public bool IsObstacleTouched(Vector2 ObstaclePos, Vector2 point, 
                                    int objectWidth = -1, int objectHeight = -1)
        {
            try
            {
                Rectangle pointRect = new Rectangle((int)point.X, (int)point.Y, objectWidth, objectHeight);
                Rectangle obstacleRect = new Rectangle((int)ObstaclePos.X, (int)ObstaclePos.Y, 
                                                       this.Width, this.Height);


                // Checks run down, up, right, left and stop at the first hit, so FuturePosition is
                // reset at most once per call.
                if (_IsCollisionFromDown(ObstaclePos, pointRect, obstacleRect)
                   || _IsCollisionFromUp(ObstaclePos, pointRect, obstacleRect)
                   || _IsCollisionFromRight(ObstaclePos, pointRect, obstacleRect)
                   || _IsCollisionFromLeft(ObstaclePos, pointRect, obstacleRect))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
                return false;
            }
        }

        public void DoConversions()
        {
            try
            {
                for (int i = 0; i < this.Events.Count; i++)
                {
                    // Matching is case-sensitive. A matched string becomes the enum and is cleared
                    // to null, so a repeat call skips it; an unmatched string stays and EventType
                    // keeps its value.
                    switch (this.Events[i].EventTypeString)
                    {
                        case "NONE":
                            this.Events[i].EventType = PublicEnums.EventType.None;
                            this.Events[i].EventTypeString = null;
                            break;
                        case "onInteraction":
                            this.Events[i].EventType = PublicEnums.EventType.OnInteraction;
                            this.Events[i].EventTypeString = null;
                            break;
                        case "onLandmineStepped":
                            this.Events[i].EventType = PublicEnums.EventType.onLandmineStepped;
                            this.Events[i].EventTypeString = null;
                            break;
                        default:
                            break;
                    }

                    for (int j = 0; j < this.Events[i].Parameters.Count; j++)
                    {
                        // "this" binds the parameter to this obstacle and "NULL" sets it to null;
                        // ParameterString is kept, so every call binds again.
                        switch (this.Events[i].Parameters[j].ParameterString)
                        {
                            case "this":
                                this.Events[i].Parameters[j].Parameter = this;
                                break;
                            case "NULL":
                                this.Events[i].Parameters[j].Parameter = null;
                                break;
                            default:
                                break;
                        }
                    }

                }

                // Unlike the event strings, ShieldTypeString is cleared even when nothing matches,
                // so an unknown value is dropped and ShieldType keeps its previous value, which is
                // None after either constructor.
                switch (this.ShieldTypeString)
                {
                    case "None":
                        this.ShieldType = PublicEnums.ShieldType.None;
                        break;
                    case "Up":
                        this.ShieldType = PublicEnums.ShieldType.Up;
                        break;
                    case "Down":
                        this.ShieldType = PublicEnums.ShieldType.Down;
                        break;
                    case "UpDown":
                        this.ShieldType = PublicEnums.ShieldType.UpDown;
                        break;
                    default:
                        break;
                }
                this.ShieldTypeString = null;

            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
            }
        }

        public string ObstacleTypeString;
        public string ShieldTypeString;



    }
}
