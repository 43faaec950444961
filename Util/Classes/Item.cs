/*
 * Holds an item definition together with the runtime state of using and throwing it. DoConversions
 * must run after the fields and the Event list are filled, because UseItem and ThrowItem read the
 * enum ActionType and each event's EventType. UseItem raises the first onItemUsed event for Active
 * and Passive items, with the item itself as parameter 0. ThrowItem works in two phases across
 * calls: first it shows direction arrows and registers itself in WorldManager, then, once a
 * direction is chosen, it computes the reach rectangle and resets WorldManager's throw state.
 */
namespace Util.Classes
{
    using Microsoft.Xna.Framework;
    using System;
    using System.Collections.Generic;
    using Util.Helpers;
    using World;
    
    /// <summary>
    /// Item definition read from level files; the string fields are raw settings that DoConversions
    /// turns into typed values.
    /// </summary>
    public class Item
    {
        public string Name;
        public double Width;
        public double Height;
        public double Offset;
        public string TextureName;
        /// <summary>
        /// Scales the throw reach rectangle in ThrowItem: 20 pixels per unit along the throw
        /// direction and 10 across it.
        /// </summary>
        public double Efficiency;
        public bool VisibleInInventory;
        public PublicEnums.ItemAction ActionType;
        public bool HasState2;
        public string ItemState2;
        /// <summary>
        /// DoConversions, UseItem and ThrowItem's callers index this list directly, so it must be
        /// non-null before they run.
        /// </summary>
        public List<Event> Event;
        /// <summary>
        /// Text forms of size and offset; DoConversions does not convert these.
        /// </summary>
        public string WidthString;
        public string HeightString;
        public string OffsetString;
        public string Type;
        public string ActionTypeString;
        /// <summary>
        /// Game time in milliseconds at which the throw animation started, set at the end of
        /// ThrowItem's second phase.
        /// </summary>
        public double AnimationStartTime;
        public bool ThrowInProgress;
        /// <summary>
        /// ThrowItem reads this only once WorldManager.ThrowDirectionChosen is true; any other
        /// value leaves the reach rectangle unchanged.
        /// </summary>
        public PublicEnums.ItemMoveDirection ThrowDirection;

        /// <summary>
        /// Converts string properties that were set through xml files to actual Enum properties.
        /// </summary>
        public void DoConversions() 
        {            
            try
            {
                // A null or unrecognised string leaves ActionType at its current value.
                switch (this.ActionTypeString)
                {
                    case "None":
                        this.ActionType = PublicEnums.ItemAction.None; break;
                    case "Active":
                        this.ActionType = PublicEnums.ItemAction.Active; break;
                    case "Passive":
                        this.ActionType = PublicEnums.ItemAction.Passive; break;
                    case "Interaction":
                        this.ActionType = PublicEnums.ItemAction.Interaction; break;
                }

                // Each matched type string is cleared after conversion, so calling this again
                // leaves converted events as they are. A null Event list throws here, and the
                // exception is logged, which also opens the error screen.
                for (int i = 0; i < this.Event.Count; i++)
                {
                    switch (this.Event[i].EventTypeString)
                    {
                        case "NONE":
                            this.Event[i].EventType = PublicEnums.EventType.None;
                            this.Event[i].EventTypeString = null;
                            break;
                        case "onItemCollected":
                            this.Event[i].EventType = PublicEnums.EventType.onItemCollected;
                            this.Event[i].EventTypeString = null;
                            break;
                        case "onItemUsed":
                            this.Event[i].EventType = PublicEnums.EventType.onItemUsed;
                            this.Event[i].EventTypeString = null;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        public void UseItem() 
        {
            try
            {
                // Interaction and any other action type do nothing.
                switch (this.ActionType)
                {
                    case PublicEnums.ItemAction.Active:

                        // Only the first onItemUsed event is raised, because the loop breaks after
                        // it. That event needs at least one parameter, since index 0 receives this
                        // item; if it has none, the indexing throws and the exception is logged.
                        for (int i = 0; i < this.Event.Count; i++)
                        {
                            if (this.Event[i].EventType == PublicEnums.EventType.onItemUsed)
                            {
                                this.Event[i].Parameters[0].Parameter = this;
                                World.EventHandler.RaiseEvent(this.Event[i]);
                                break;
                            }
                        }

                        break;
                    case PublicEnums.ItemAction.Interaction:
                        break;
                    // Passive items follow the same path as Active ones.
                    case PublicEnums.ItemAction.Passive:
                        for (int i = 0; i < this.Event.Count; i++)
                        {
                            if (this.Event[i].EventType == PublicEnums.EventType.onItemUsed)
                            {
                                this.Event[i].Parameters[0].Parameter = this;
                                World.EventHandler.RaiseEvent(this.Event[i]);
                                break;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }

        }

        public void ThrowItem()
        {
            try
            {
                // check if throw direction has been chosen
                if (!WorldManager.ThrowDirectionChosen)
                {
                    // Activate the arrows
                    Cache.Avatar.DisposeThrowArrows();
                    Cache.Avatar.ShowThrowArrows();
                    WorldManager.ThrownItem = this;

                }
                else
                {
                    // The reach rectangle runs Efficiency*20 long in the throw direction and
                    // Efficiency*10 wide, centred on the avatar's other axis, with casts
                    // truncating. Example: Efficiency 5 and an avatar at (100,200) sized 40x60,
                    // thrown Up, gives X = 100+20-25 = 95, Y = 200+60-100 = 160 and size 50x100,
                    // so it ends at the avatar's bottom edge and extends 100 pixels up.
                    switch (this.ThrowDirection)
                    {
                        case Util.Helpers.PublicEnums.ItemMoveDirection.Up:
                            WorldManager.FieldOfThrowReachRect
                                = new Rectangle(
                                    (int)(Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width / 2 - this.Efficiency * 10 / 2),
                                    (int)(Cache.Avatar.CurrentPosition.Y + Cache.Avatar.Height - this.Efficiency * 20),
                                    (int)(this.Efficiency * 10),
                                    (int)(this.Efficiency * 20));
                            break;
                        // Down starts at the avatar's top edge and extends downward by the same
                        // length.
                        case Util.Helpers.PublicEnums.ItemMoveDirection.Down:
                            WorldManager.FieldOfThrowReachRect
                                    = new Rectangle(
                                        (int)(Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width / 2 - this.Efficiency * 10 / 2),
                                        (int)(Cache.Avatar.CurrentPosition.Y),
                                        (int)(this.Efficiency * 10),
                                        (int)(this.Efficiency * 20));
                            break;
                        // Left ends at the avatar's right edge and stretches Efficiency*20
                        // leftward, while Right starts at the avatar's left edge.
                        case Util.Helpers.PublicEnums.ItemMoveDirection.Left:
                            WorldManager.FieldOfThrowReachRect
                                    = new Rectangle(
                                                (int)(Cache.Avatar.CurrentPosition.X + Cache.Avatar.Width - this.Efficiency * 20),
                                                (int)(Cache.Avatar.CurrentPosition.Y + Cache.Avatar.Height / 2 - this.Efficiency * 10 / 2),
                                                (int)(this.Efficiency * 20),
                                                (int)(this.Efficiency * 10));
                            break;
                        case Util.Helpers.PublicEnums.ItemMoveDirection.Right:
                            WorldManager.FieldOfThrowReachRect
                                    = new Rectangle(
                                                (int)(Cache.Avatar.CurrentPosition.X),
                                                (int)(Cache.Avatar.CurrentPosition.Y + Cache.Avatar.Height / 2 - this.Efficiency * 10 / 2),
                                                (int)(this.Efficiency * 20),
                                                (int)(this.Efficiency * 10));
                            break;
                    }

                    // Set the target throw position to an invalid location
                    World.WorldManager.ThrowPosition = new Vector2(-1, -1);
                    // All throw state is reset together: new NPC and FOV backup lists, the reach
                    // field flagged for drawing but not yet ready, the throw not complete, and the
                    // completion time at -1.
                    World.WorldManager.NPCToDistract = new List<Characters.NPC>();
                    World.WorldManager.DrawThrowFieldOfReachFlag = true;
                    World.WorldManager.ThrowFieldOfReachReady = false;
                    World.WorldManager.ThrowComplete = false;
                    World.WorldManager.CurrentElapsedTimeUponThrowComplete = -1;
                    World.WorldManager.StoredFOVs = new List<FieldOfViewBackup>();
                    this.ThrowInProgress = false;

                    // Animate the throw
                    this.AnimationStartTime = Cache.GameTime.TotalGameTime.TotalMilliseconds;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }

        }
    }
}
