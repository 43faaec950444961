/*
 * Places an item in the level and detects when the avatar picks it up. Each call to
 * IsAvatarGettingThisItem tests the avatar's bounds against the item's Position and Dimensions. On
 * the first overlap it marks the item collected and raises the onItemCollected event of the
 * matching Item definition, passing this placement's Count. Later calls return at once, so the
 * event fires at most once per placement.
 */
namespace Util.Classes
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using Util.Helpers;
    using World;

    public class ItemToDraw
    {
        public string ItemID;
        public Vector2 Position;
        public bool Collected;
        /// <summary>
        /// Amount granted on pickup, 1 by default, passed as parameter 0 of the collected event.
        /// </summary>
        public int Count;
        
        public string PosXString;
        public string PosYString;
        /// <summary>
        /// Width then height; it needs at least two entries before IsAvatarGettingThisItem runs, or
        /// the indexing throws and the exception is logged.
        /// </summary>
        public int[] Dimensions;
        public bool DimensionsSet;
        public bool TextureSet;
        public Texture2D TextureInstance;
        public string TextureName;
        
        public ItemToDraw()
        {
            this.Collected = false;
            this.Count = 1;
        }

        public void IsAvatarGettingThisItem() 
        { 
            Item item = null;

            try
            {
                if (this.Collected)
                {
                    return;
                }

                if (Cache.Avatar != null)
                {
                    // Both boxes use the layout {x, y, width, height}, with positions truncated to
                    // int.
                    int[] a1 = new int[] { (int)this.Position.X, (int)this.Position.Y, this.Dimensions[0], this.Dimensions[1] };
                    int[] a2 = new int[] { (int)Cache.Avatar.CurrentPosition.X, (int)Cache.Avatar.CurrentPosition.Y, Cache.Avatar.Width, Cache.Avatar.Height };

                    if (WorldManager.IsObstacleTouched(a1, a2))
                    {
                        // Mark the item as collected and raise its collected event
                        this.Collected = true;
                        
                        // Collected is set before this lookup, so an unknown ItemID still stops
                        // further checks and raises nothing.
                        item = Levels.LevelManager.GetItemByName(this.ItemID);

                        if (item != null)
                        {
                            // Only the first onItemCollected event is raised. It must carry at
                            // least two parameters, since indexes 0 and 1 are written; otherwise
                            // the exception is logged.
                            for (int i = 0; i < item.Event.Count; i++)
                            {
                                if (item.Event[i].EventType == PublicEnums.EventType.onItemCollected)
                                {
                                    // Give event the count parameter so it knows how much to increase the inventory's item by
                                    // and the item itself
                                    item.Event[i].Parameters[0].Parameter = this.Count;
                                    item.Event[i].Parameters[1].Parameter = item;
                                    World.EventHandler.RaiseEvent(item.Event[i]);
                                    break;
                                }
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
    }
}
