/*
 * A rectangular link placed on a map cell. When the avatar's rectangle intersects PortalRectangle,
 * Map.IsFreeToGo either passes the portal to LevelManager.SetCurrentMapCell or, when IsEnd is set,
 * runs the end-of-map scoring. CreateRectangle must run before the rectangle is tested or drawn.
 * Draw fetches its two textures once and picks one by IsEnd.
 */
using Characters;
using System;
using Util;
using Util.Classes;
using Util.Helpers;
using World;
using Levels;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace Levels
{
    /// <summary>
    /// used for defining Portals on the map cells. defines a next map cell link
    /// </summary>
    public class Portal
    {
        public string ID;

        public int X;

        public int Y;

        public string NextCell;

        public Rectangle PortalRectangle;

        public bool IsEnd;

        public int[] AvatarPosInNextMapCell;

        public string XString;

        public string YString;

        public bool RectPrepared;

        private bool _TextureSet;

        public Portal()
        {
            this.RectPrepared = false;
            this.IsEnd = false;
        }

        /// <summary>
        /// creating a Portal rectangle
        /// </summary>
        public void CreateRectangle()
        {
            try
            {
                if (Cache.Avatar != null)
                {
                    // The portal size comes from WorldConfig, and X and Y give the top-left
                    // corner. While Cache.Avatar is null, nothing is built, RectPrepared stays
                    // false and PortalRectangle keeps its default empty value.
                    PortalRectangle = new Rectangle(this.X, this.Y, WorldManager.WorldConfig.PortalWidth, WorldManager.WorldConfig.PortalHeight);
                    this.RectPrepared = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// rendering the Portal sprite
        /// </summary>
        private Texture2D _TextureEndOfMapPortal;
        private Texture2D _TextureRegular;
        public void Draw()
        {
            try
            {
                // _TextureSet makes the two Cache.GetTexture lookups run only on the first Draw;
                // later calls reuse the stored textures.
                if (!_TextureSet)
                {
                    _TextureEndOfMapPortal = Cache.GetTexture("HUDNextPartEndOfMap").Text2D;
                    _TextureRegular = Cache.GetTexture("HUDNextPart").Text2D;
                    _TextureSet = true;
                }

                if (IsEnd)
                {
                    Cache.Draw(_TextureEndOfMapPortal, PortalRectangle, Color.White);
                }
                else
                {
                    Cache.Draw(_TextureRegular, PortalRectangle, Color.White);
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
    }
}
