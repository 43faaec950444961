/*
 * A 40x40 tappable icon tied to an obstacle through ObstacleID. Draw shows an enabled or disabled
 * texture according to IsActive. DoSomethingIfPressed handles a tap on an active icon by matching
 * the obstacle's interacting items against the world inventory. If any match, it picks the
 * highest-efficiency one and raises the obstacle's first OnInteraction event with it. Otherwise it
 * shows a message listing the required items. ItemUsed blocks repeat handling after a successful
 * interaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Util.Helpers;

namespace Util.Classes
{
    public class ObstacleToolIcon
    {
        /// <summary>
        /// Top-left corner of the 40x40 square, shared by Draw and the tap hit test.
        /// </summary>
        private Microsoft.Xna.Framework.Vector2 _position;
        public Microsoft.Xna.Framework.Vector2 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        /// <summary>
        /// Taps only register while true; a hit clears it and nothing in this class sets it back.
        /// </summary>
        private bool _isActive;
        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        private Microsoft.Xna.Framework.Vector2 _motherObstaclePos;
        public Microsoft.Xna.Framework.Vector2 MotherObstaclePos
        {
            get { return _motherObstaclePos; }
            set { _motherObstaclePos = value; }
        }

        /// <summary>
        /// Name passed to LevelManager.GetObstacleByName to find the obstacle whose items and
        /// events are used.
        /// </summary>
        private string _obstacleID;
        public string ObstacleID
        {
            get { return _obstacleID; }
            set { _obstacleID = value; }
        }

        /// <summary>
        /// Set after a hit and left true only when the interaction succeeds, so later taps return
        /// false at once.
        /// </summary>
        private bool _itemUsed;
        public bool ItemUsed
        {
            get { return _itemUsed; }
            set { _itemUsed = value; }
        }

        public ObstacleToolIcon()
        {
            this.ItemUsed = false;
        }

        public void Draw()
        {
            try
            {
                if (this.IsActive)
                {
                    Cache.Draw(Cache.GetTexture("interactionIconEnabled").Text2D, new Microsoft.Xna.Framework.Rectangle((int)Position.X, (int)Position.Y,40,40), Color.White);
                }
                else
                {
                    Cache.Draw(Cache.GetTexture("interactionIconDisabled").Text2D, new Microsoft.Xna.Framework.Rectangle((int)Position.X, (int)Position.Y, 40, 40), Color.White);
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Returns true only for a hit on an active, unused icon when the agent holds at least one
        /// matching item. It returns true even if the obstacle has no OnInteraction event to raise.
        /// </summary>
        public bool DoSomethingIfPressed(Microsoft.Xna.Framework.Vector2 tapPos, ObstacleToDraw otd)
        {
            try
            {
                if (this.ItemUsed)
                {
                    return false;
                }
                // Only an active icon reacts. Bounds are inclusive on both edges, so a tap at
                // exactly Position + 40 still counts as a hit.
                if (this.IsActive && tapPos.X >= this.Position.X && tapPos.X <= this.Position.X + 40 && tapPos.Y >= this.Position.Y && tapPos.Y <= this.Position.Y + 40)
                {
                    // Cleared before the item lookup, so a failed attempt still leaves the icon
                    // inactive.
                    this.IsActive = false;
                    this.ItemUsed = true;

                    bool possessBreakingItems = false;
                    List<Item> agentsAvailableItems = new List<Item>();
                    List<double> efficiency = null;
                    double nextMax = -1;
                    Item toolUsedFor = null;
                    Obstacle currentObstacle = Levels.LevelManager.GetObstacleByName(ObstacleID);
                    for (int i = 0; i < currentObstacle.ItemsInteracting.Count; i++)
                    {
                        for (int j = 0; j < World.WorldManager.Inventory.Count; j++)
                        {

                            // Names are compared trimmed and lowercased. An inventory entry
                            // matching several interacting entries is added once per match, which
                            // does not change which item is chosen.
                            if (currentObstacle.ItemsInteracting[i].InteractingItem.ToLower().Trim() == World.WorldManager.Inventory[j].ID.ToLower().Trim())
                            {
                                agentsAvailableItems.Add(World.WorldManager.Inventory[j].ItemInstance);
                            }
                        }
                    }

                    if (agentsAvailableItems.Count > 0)
                    {
                        possessBreakingItems = true;
                        efficiency = new List<double>();
                        for (int e = 0; e < agentsAvailableItems.Count; e++)
                        {
                            efficiency.Add(agentsAvailableItems[e].Efficiency);
                        }
                        // The first item whose efficiency equals the maximum wins, in
                        // obstacle-entry then inventory order. For efficiencies 0.5, 0.8, 0.8, the
                        // second item is chosen.
                        nextMax = efficiency.Max();
                        for (int n = 0; n < agentsAvailableItems.Count; n++)
                        {
                            if (agentsAvailableItems[n].Efficiency == nextMax)
                            {
                                toolUsedFor = agentsAvailableItems[n];
                                break;
                            }
                        }
                    }


                    if (possessBreakingItems)
                    {
                        for (int i = 0; i < currentObstacle.Events.Count; i++)
                        {
                            // Only the first OnInteraction event is raised. It must carry at least
                            // two parameters: slot 0 gets the drawn obstacle and slot 1 the chosen
                            // item. Otherwise the error is logged and false is returned while
                            // ItemUsed stays true.
                            if (currentObstacle.Events[i].EventType == PublicEnums.EventType.OnInteraction)
                            {
                                currentObstacle.Events[i].Parameters[0].Parameter = otd;
                                currentObstacle.Events[i].Parameters[1].Parameter = toolUsedFor;
                                World.EventHandler.RaiseEvent(currentObstacle.Events[i]);
                                break;
                            }
                        }
                        agentsAvailableItems = null;
                        efficiency = null;
                        nextMax = -1;
                        World.WorldManager.ObstacleInteractionButtonPressed = true;
                        return true;
                    }
                    else
                    {
                        // Starts null, which C# concatenation treats as empty, so two items give
                        // "rope axe " with a trailing space.
                        string items = null;
                        for (int i = 0; i < currentObstacle.ItemsInteracting.Count; i++)
                        {
                            items += currentObstacle.ItemsInteracting[i].InteractingItem.ToLower() + " ";
                        }
                        MessageBox.ShowMessage("You do not have a required Items: " + items);
                        items = null;
                        // Reset so the icon is not marked used, though IsActive stays false, so
                        // later taps still miss.
                        this.ItemUsed = false;
                        agentsAvailableItems = null;
                        efficiency = null;
                        nextMax = -1;
                        return false;
                    }

                }
                else
                {
                    // Reached on a miss or an inactive icon; ItemUsed is already false here
                    // because the check above returned otherwise.
                    this.ItemUsed = false;
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return false;
            }
        }
    }
}
