/*
 * Holds one map cell's content: background textures, obstacles, collectable items, portals,
 * markers and NPC move patterns, plus bonus minutes and energy. DrawCell draws the cell each frame
 * and DrawMarkersToDraw draws its markers in a separate call. Both fetch textures from Cache
 * lazily on first use and flag them so later frames skip the lookup. PrepareState2OfObstacles
 * builds the second-state obstacles and the help rectangles and tool icons that DrawCell uses for
 * interactive obstacles, so it belongs before the first draw. Every public method catches its own
 * exceptions and passes them to ErrorLogging instead of throwing.
 */
using System;
using System.Collections.Generic;
using Characters;
using Characters.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Util;
using World;
using Util.Classes;
using Microsoft.Xna.Framework.Audio;
using Util.Helpers;
using World.Classes;

namespace Levels
{
    public class MapCell
    {
        public string ID;
        public double Minutes; // bonus minutes
        public int Energy; // bonus energy
        public List<ObstacleToDraw> Obstacles;
        public List<TextureToDraw> TexturesToDraw;
        public List<MovePattern> MovePatterns;
        public List<NPC> NPCs;
        public List<Requirement> Requirements;
        public List<BombToDraw> Bombs;
        public List<ItemToDraw> CollectableItems;
        public List<Portal> Portals;
        public List<AvatarPlacement> AvatarPlacement;
        // marker things
        public List<Marker> MarkersToDraw;
        // helpers
        public bool HasAnyTrackableBombs;
        public bool LettersPlaced;
        public bool NPCsSet = false;
        /* marker stuff */
        private bool _MarkerTexturesObtained = false;
        private Texture2D _GreenMarkerTexture = null;
        private Texture2D _OrangeMarkerTexture = null;
        private Texture2D _RedMarkerTexture = null;

        /// <summary>
        /// Returns false only when an exception was caught and logged; it returns true both after a
        /// full draw and when drawing was skipped.
        /// </summary>
        public bool DrawCell()
        {
            try
            {
                // While the map scanner is shown the cell draws nothing but still reports success.
                if (MapScanner.IsShown) return true;
                foreach (TextureToDraw tex in TexturesToDraw)
                {


                    // The texture is resolved once and stored on the entry; its name is lowercased
                    // before the cache lookup.
                    if (!tex.TextureSet)
                    {
                        tex.TextureInstance = Util.Cache.GetTexture(tex.Texture.ToLower()).Text2D;
                        tex.TextureSet = true;
                    }
      




                    // Background textures come first so that obstacles, items and portals drawn
                    // afterwards appear on top of them.
                    Cache.Draw(tex.TextureInstance, new int[] { tex.X, tex.Y, tex.Width, tex.Height }, Color.White);
                }

                // While a bomb is being defused only the background textures are drawn; obstacles,
                // items and portals are hidden.
                if (!WorldManager.IsDefusingBomb)
                {
                    foreach (ObstacleToDraw obs in Obstacles)
                    {
                        if (!obs.TextureSet)
                        {
                            obs.TextureInstance = Cache.GetTexture(obs.TextureName).Text2D;
                            obs.TextureSet = true;
                        }
                        /* if the obstacle is drawn we can begin processing if the obstacle is interactive */
                        Cache.Draw(obs.TextureInstance, new int[] { (int)obs.Position.X, (int)obs.Position.Y, obs.Dimensions[0], obs.Dimensions[1] }, Color.White);

                        /* up to here draws the terrain */

                        if (obs.Interactive)
                        {
                            // The tool icon is recomputed every frame, so it turns on as the
                            // avatar approaches and off again as it leaves.
                            if (obs.IsAvatarNearTheObstacle()) obs.ToolIcon.IsActive = true;
                            else obs.ToolIcon.IsActive = false;

                            // Drawn whether active or not; the icon itself receives the IsActive
                            // flag.
                            obs.ToolIcon.Draw();
                        }

                    }
                    // Each item is drawn before its pickup check, and collected items stay in the
                    // list until RemoveItemToDrawFromItems() clears them.
                    for (int i = 0; i < CollectableItems.Count; i++)
                    {
                        if (!CollectableItems[i].TextureSet)
                        {
                            CollectableItems[i].TextureInstance = Cache.GetTexture(CollectableItems[i].TextureName).Text2D;
                            CollectableItems[i].TextureSet = true;
                        }
                        Cache.Draw(CollectableItems[i].TextureInstance, new int[] { (int)CollectableItems[i].Position.X, (int)CollectableItems[i].Position.Y, CollectableItems[i].Dimensions[0], CollectableItems[i].Dimensions[1] }, Color.White);
                        // if the avatar is near that item, then the avatar will get that item
                        CollectableItems[i].IsAvatarGettingThisItem();
                    }
                    for (int i = 0; i < Portals.Count; i++)
                    {
                        // A portal's rectangle is built on its first draw only and reused
                        // afterwards.
                        if (!Portals[i].RectPrepared) Portals[i].CreateRectangle();
                        Portals[i].Draw();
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
        /// Markers are drawn at the fixed MarkerWidth and MarkerHeight from the world config; only
        /// Rect[0] and Rect[1] of each marker are used, as the top-left corner.
        /// </summary>
        public void DrawMarkersToDraw()
        {
            try
            {
                if (!_MarkerTexturesObtained)
                {
                    _GreenMarkerTexture = Cache.GetTexture("GreenMarker").Text2D;
                    _OrangeMarkerTexture = Cache.GetTexture("OrangeMarker").Text2D;
                    _RedMarkerTexture = Cache.GetTexture("RedMarker").Text2D;
                    _MarkerTexturesObtained = true;
                }
                // A null marker list draws nothing, though the textures are still fetched on the
                // first call.
                if (MarkersToDraw != null)
                {
                    for (int i = 0; i < MarkersToDraw.Count; i++)
                    {
                        PublicEnums.MarkerType m = MarkersToDraw[i].Type;
                        // A marker type other than Green, Orange or Red falls through the switch
                        // and is not drawn.
                        switch (m)
                        {
                            case PublicEnums.MarkerType.Green:
                                Util.Cache.Draw(_GreenMarkerTexture, new Rectangle(MarkersToDraw[i].Rect[0], MarkersToDraw[i].Rect[1], WorldManager.WorldConfig.MarkerWidth, WorldManager.WorldConfig.MarkerHeight), Color.White);
                                break;
                            case PublicEnums.MarkerType.Orange:
                                Util.Cache.Draw(_OrangeMarkerTexture, new Rectangle(MarkersToDraw[i].Rect[0], MarkersToDraw[i].Rect[1], WorldManager.WorldConfig.MarkerWidth, WorldManager.WorldConfig.MarkerHeight), Color.White);
                                break;
                            case PublicEnums.MarkerType.Red:
                                Util.Cache.Draw(_RedMarkerTexture, new Rectangle(MarkersToDraw[i].Rect[0], MarkersToDraw[i].Rect[1], WorldManager.WorldConfig.MarkerWidth, WorldManager.WorldConfig.MarkerHeight), Color.White);
                                break;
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
        /// Compares IDs ignoring case and surrounding spaces and removes only the first match; a
        /// null ID throws inside the try and is logged.
        /// </summary>
        public void RemoveItemToDrawFromItems(string ID)
        {
            try
            {
                for (int i = 0; i < CollectableItems.Count; i++)
                {
                    if (CollectableItems[i].ItemID.ToLower().Trim() == ID.ToLower().Trim())
                    {
                        CollectableItems.RemoveAt(i);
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
        /// Removes every item flagged Collected in one pass.
        /// </summary>
        public void RemoveItemToDrawFromItems()
        {
            try
            {
                for (int i = 0; i < CollectableItems.Count; i++)
                {
                    if (CollectableItems[i].Collected)
                    {
                        CollectableItems.RemoveAt(i);
                        // RemoveAt shifts later items down, so stepping back rechecks the same
                        // index. With [A collected, B collected, C], i=0 removes A, i drops to -1,
                        // and the next pass checks B at index 0.
                        i--;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
        /// <summary>
        /// Collects the patterns whose NPCCT equals uniqueID and whose NPCID equals npcID exactly,
        /// which is case-sensitive.
        /// </summary>
        public List<MovePattern> GetMovePatternsByNPCUniqueID(int uniqueID, string npcID)
        {
            // Declared outside the try so that the catch can return whatever was gathered before
            // the failure.
            List<MovePattern> list = null;
            try
            {
                list = new List<MovePattern>();
                // With no move patterns the caller gets an empty list rather than null.
                if (MovePatterns != null)
                {
                    foreach (MovePattern mp in MovePatterns)
                    {
                        if (mp.NPCCT == uniqueID && mp.NPCID == npcID)
                        {
                            list.Add(mp);
                        }
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return list;

            }
        }

        /// <summary>
        /// For each obstacle, sets up its second-state obstacle and, when interactive, its help
        /// rectangle and tool icon.
        /// </summary>
        public void PrepareState2OfObstacles()
        {
            try
            {
                /******* obstacles related stuff ************/
                for (int i = 0; i < Obstacles.Count; i++)
                {
                    if (Obstacles[i].HasState2)
                    {
                        // The second-state obstacle takes the ItemState2 ID and the same position
                        // as the original.
                        Obstacles[i].State2Obstacle = new ObstacleToDraw();
                        Obstacles[i].State2Obstacle.ObstacleID = Obstacles[i].ItemState2;
                        Obstacles[i].State2Obstacle.Position = Obstacles[i].Position;
                        // Clearing HasState2 and State2Obstacle limits the chain to one extra
                        // state.
                        Obstacles[i].State2Obstacle.HasState2 = false;
                        Obstacles[i].State2Obstacle.CurrentState = -1;
                        Obstacles[i].State2Obstacle.State2Obstacle = null;
                    }
                    if (Obstacles[i].Interactive)
                    {
                        /*make the help reactangle*/
                        Obstacle mother = LevelManager.GetObstacleByName(Obstacles[i].ObstacleID);
                        // The help rectangle reaches 40 px beyond the obstacle on every side; for
                        // a 100x80 obstacle at (200,300) it spans (160,260) to (340,420).
                        Obstacles[i].HelpRectangle = new Rectangle((int)Obstacles[i].Position.X - 40, (int)Obstacles[i].Position.Y - 40, mother.Width + 80, mother.Height + 80);
                        // An interactive obstacle's size comes from the LevelManager entry that
                        // shares its ObstacleID; the tool icon and help rectangle are sized from
                        // that entry.
                        ObstacleToolIcon obs = new ObstacleToolIcon();
                        obs.IsActive = false;
                        obs.MotherObstaclePos = Obstacles[i].Position;
                        // The icon sits 20 px left of the obstacle's right edge and 40 px above
                        // its bottom edge. For a 100x80 obstacle at (200,300) it is placed at
                        // (280,340).
                        obs.Position = new Vector2(Obstacles[i].Position.X + mother.Width - 20, Obstacles[i].Position.Y + mother.Height - 40);

                        obs.ObstacleID = Obstacles[i].ObstacleID;

                        // DrawCell reads this icon for every interactive obstacle on each frame.
                        Obstacles[i].ToolIcon = obs;
                    }
                }

                /********* end of obstacles related stuff ***********/
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
    }
}
