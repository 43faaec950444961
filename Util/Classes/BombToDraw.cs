/*
 * Holds one bomb's placement, state flags and on-screen drawing. SetPosition fixes Position from
 * AvailablePositions, and Dimensions must be filled before Draw runs. Draw checks
 * IsAvatarNearTheBomb to pick an active or inactive texture and stores the result in
 * AvatarNearTheBomb. It then overlays a lock or unlock sign, chosen by whether the current map's
 * secret word is solved and offset by the map's bomb width from GetBombWidth. Each method catches
 * exceptions, logs them and falls back to doing nothing, false or 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Util.Classes
{
    /// <summary>
    /// Defines a bomb obstacle that agent can place at the designated area.
    /// </summary>
    public class BombToDraw
    {

        /// <summary>
        /// Matched case-insensitively against the current map's bomb names, and used as a texture
        /// key; the key with "Inactive" appended is the texture drawn when the avatar is away.
        /// </summary>
        public string BombID;

        //determines where the bombs can be positioned in the current map.
        public List<BombPosition> AvailablePositions;

        /// <summary>
        /// Top-left pixel corner, used both as the drawing origin and as the middle node of the
        /// proximity area.
        /// </summary>
        public Vector2 Position;

        /// <summary>
        /// When true, Draw draws nothing for this bomb and leaves AvatarNearTheBomb unchanged.
        /// </summary>
        public bool IsHidden = false;


        public bool MustBeVisibleToDefuse = false;

        public bool Found = false;
        public bool Defused = false;

        /// <summary>
        /// Rewritten on each Draw of a visible, undefused bomb, so it reflects the last frame
        /// drawn.
        /// </summary>
        public bool AvatarNearTheBomb = false;
        public int Tries = 3;
        public bool Trackable;

        /// <summary>
        /// Read as width then height; if null, Draw throws, logs the error and draws nothing.
        /// </summary>
        public int[] Dimensions;
        public bool DimensionsSet = false;

        public BombToDraw()
        {
            this.Trackable = false;
        }


        /// <summary>
        /// Only a list with exactly one entry sets Position; with zero or several entries Position
        /// keeps its value, and a null list is logged.
        /// </summary>
        public void SetPosition()
        {
            //This method sets the direct Position of bomb ... i.e. the area from the given list of available positions
            try
            {
                if (AvailablePositions.Count == 1)
                {
                    Position = new Vector2(AvailablePositions[0].X, AvailablePositions[0].Y);
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }


        public double GetBombWidth()
        {
            try
            {
                // Linear search; the first name matching case-insensitively wins, and no match or
                // an error gives 0.
                for (int i = 0; i < Levels.LevelManager.CurrentMap.AvailableBombs.Count; i++)
                {
                    if (Levels.LevelManager.CurrentMap.AvailableBombs[i].Name.ToLower() == this.BombID.ToLower())
                    {
                        return Levels.LevelManager.CurrentMap.AvailableBombs[i].Width;
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return 0;
            }
        }

        /// <summary>
        /// Same lookup as GetBombWidth but returns the matching bomb's Height.
        /// </summary>
        public double GetBombHeight()
        {
            try
            {
                for (int i = 0; i < Levels.LevelManager.CurrentMap.AvailableBombs.Count; i++)
                {
                    if (Levels.LevelManager.CurrentMap.AvailableBombs[i].Name.ToLower() == this.BombID.ToLower())
                    {
                        return Levels.LevelManager.CurrentMap.AvailableBombs[i].Height;

                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return 0;
            }
        }

        public bool IsAvatarNearTheBomb()
        {
            int[] bombArea = null;
            try
            {
                // The area starts one node up and left of Position and spans three nodes each way.
                // For example, with 32x32 nodes and Position (100,64) it is (68,32,96,96). XNA
                // Intersects needs a real overlap, so touching edges alone are not "near".
                bombArea = new int[] { (int)Position.X - World.WorldManager.WorldConfig.NodeWidth, (int)Position.Y - World.WorldManager.WorldConfig.NodeHeight, World.WorldManager.WorldConfig.NodeWidth * 3, World.WorldManager.WorldConfig.NodeHeight * 3 };
                Rectangle avatarCharacteristics = new Rectangle((int)Cache.Avatar.CurrentPosition.X, (int)Cache.Avatar.CurrentPosition.Y, Cache.Avatar.Width, Cache.Avatar.Height);
                if (avatarCharacteristics.Intersects(new Rectangle(bombArea[0], bombArea[1], bombArea[2], bombArea[3])))
                {
                    bombArea = null;
                    return true;
                }
                else
                {
                    bombArea = null;
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                bombArea = null;
                return false;
            }

        }

        public void Draw()
        {
            try
            {
                // A hidden or defused bomb gets neither its body nor the lock sign drawn.
                if (!this.IsHidden && !this.Defused)
                {
                    if (this.IsAvatarNearTheBomb())
                    {

                        Cache.Draw(Cache.GetTexture(this.BombID).Text2D, new int[] { (int)this.Position.X, (int)this.Position.Y, this.Dimensions[0], this.Dimensions[1] }, Color.White);


                        this.AvatarNearTheBomb = true;
                    }
                    else
                    {
                        Cache.Draw(Cache.GetTexture(this.BombID + "Inactive").Text2D, new int[] { (int)this.Position.X, (int)this.Position.Y, this.Dimensions[0], this.Dimensions[1] }, Color.White);
                        this.AvatarNearTheBomb = false;
                    }
                    // The sign sits to the right of the bomb at half the bomb's Dimensions. It is
                    // offset by the map's bomb width rather than Dimensions[0]: with Position.X
                    // 100 and map width 40, it is drawn at x 140.
                    if (Levels.LevelManager.CurrentMap.ChosenSecretWord.Solved)
                    {
                        //draw bomb unlock sign
                        Cache.Draw(Cache.GetTexture(
                            "BombUnlocked").Text2D,
                            new int[] {
                                (int)this.Position.X+(int)this.GetBombWidth(), 
                                (int)this.Position.Y,
                                this.Dimensions[0]/2,
                                this.Dimensions[1]/2},
                            Color.White);
                    }
                    else
                    {
                        //draw bomb lock sign
                        Cache.Draw(Cache.GetTexture(
                            "BombLocked").Text2D,
                            new int[] { 
                                (int)this.Position.X+(int)this.GetBombWidth(), 
                                (int)this.Position.Y ,
                                this.Dimensions[0]/2,
                                this.Dimensions[1]/2},
                            Color.White);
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
