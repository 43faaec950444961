/*
 * Dispatches game events to level, world, scanner and avatar actions. It switches first on the
 * event type and then on the method name string the event carries. Parameters are read by position
 * from Event.Parameters and cast to the type each action expects, so the index used here must
 * match the order in which the event's parameters were stored. An event whose type or method
 * matches no case does nothing. Any exception, including a failed cast or a missing parameter, is
 * logged and swallowed. GetEventByType picks the first event of a given type from a list.
 */
using System;
using System.Collections.Generic;
using Util;
using Util.Helpers;
using Util.Classes;
using Levels;
using Characters;

namespace World
{
    public static class EventHandler
    {
        /// <summary>
        /// Nothing is returned, so the caller cannot tell whether any action ran. An unknown method
        /// name under a known event type is silently ignored.
        /// </summary>
        public static void RaiseEvent(Event Event)
        {
            try
            {
                switch (Event.EventType)
                {
                    case PublicEnums.EventType.onAvatarSpotted:
                        //{ (NPC, "CallBackup"), (NPC, "KillAvatar"), (NPC, "BeatAvatar") },
                        switch (Event.Method)
                        {
                            case "CallBackup":
                                LevelManager.CallBackup((NPC)Event.Parameters[0].Parameter);
                                break;
                            // KillAvatar and BeatAvatar share one action, so both end in
                            // LevelManager.KillAvatar with the NPC taken from index 0.
                            case "KillAvatar":
                            case "BeatAvatar":
                                LevelManager.KillAvatar((NPC)Event.Parameters[0].Parameter);
                                break;
                        }
                        break;
                    case PublicEnums.EventType.onDefuseFailed:
                        //{ (), ("DefuseFailed") }
                        switch (Event.Method)
                        {
                            case "DefuseFailed":
                                // The defuse state on WorldManager is cleared before
                                // MakeAnExplosion is called.
                                WorldManager.IsDefusingBomb = false;
                                WorldManager.BombInstanceBeingDefused = null;
                                WorldManager.BombBeingDefused = null;
                                WorldManager.MakeAnExplosion();
                                break;
                        }
                        break;
                    case PublicEnums.EventType.OnInteraction:
                        //{ (ObstacleToDraw, Item) ("InteractWithItem"), }
                        switch (Event.Method)
                        {
                            case "InteractWithItem":
                                WorldManager.ItemInteractsWithObstacle((ObstacleToDraw)Event.Parameters[0].Parameter, (Item)Event.Parameters[1].Parameter);
                                break;
                        }
                        break;
                    case PublicEnums.EventType.onLandmineStepped:
                        {
                            switch (Event.Method)
                            {
                                case "LandmineTrigger":
                                    // The landmine's ObstacleID is looked up to get the
                                    // HarmMultiplier that hurts the avatar. The same obstacle then
                                    // goes through the normal item interaction with a null item.
                                    ObstacleToDraw otd = (ObstacleToDraw)Event.Parameters[0].Parameter;
                                    Cache.Avatar.HurtAvatar(LevelManager.GetObstacleByName(otd.ObstacleID).HarmMultiplier);
                                    WorldManager.ItemInteractsWithObstacle(otd, null); //null means it was stepped
                                    break;
                            }
                        }
                        break;
                    case PublicEnums.EventType.onItemCollected:
                        switch (Event.Method)
                        {
                            case "AddItemToInventory": 
                                // Parameter order differs here: index 1 is the Item and index 0 is
                                // the int. In the other collected-item cases, index 0 is the
                                // amount.
                                Cache.Avatar.AddItemToTheInventory((Item)Event.Parameters[1].Parameter, (int)Event.Parameters[0].Parameter); 
                                break;
                            // Energy, battery and lives each add the int at index 0. Each then
                            // shows an award message with a "+" prefix, the same color array and
                            // the same .001f value; only the text and the target of the addition
                            // differ.
                            case "AddEnergy": 
                                ScannerManager.AddEnergy((int)Event.Parameters[0].Parameter); 
                                WorldManager.AwardMessage("Energy Gained!", (int)Event.Parameters[0].Parameter, "+", string.Empty, new int[] { 33, 70, 255, 255 }, .001f);
                                break;
                            case "AddBattery": 
                                ScannerManager.AddBattery((int)Event.Parameters[0].Parameter); 
                                WorldManager.AwardMessage("Battery Gained!", (int)Event.Parameters[0].Parameter, "+", string.Empty, new int[] { 33, 70, 255, 255 }, .001f);
                                break;
                            case "AddLives": 
                                Cache.Avatar.AddLives((int)Event.Parameters[0].Parameter);
                                WorldManager.AwardMessage("Lives Gained!", (int)Event.Parameters[0].Parameter, "+", string.Empty, new int[] { 33, 70, 255, 255 }, .001f);
                                break;
                        }
                        break;
                    case PublicEnums.EventType.onItemUsed:
                        //(Items, "ThrowItem"), 
                        switch (Event.Method)
                        {
                            case "ThrowItem":
                                Item item = (Item)Event.Parameters[0].Parameter;
                                // The chosen direction is reset to None on both WorldManager and
                                // the item before ThrowItem runs.
                                WorldManager.ThrowDirectionChosen = false;
                                item.ThrowDirection = PublicEnums.ItemMoveDirection.None;
                                item.ThrowItem();
                                break;
                        }
                        break;
                }
               
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so one bad event does not stop the
                // caller.
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Scans the list in order and returns the first event whose EventType matches. It returns
        /// null when nothing matches or the list is empty. If listOfEvents is null, the Count
        /// access throws, the error is logged and null is returned.
        /// </summary>
        public static Event GetEventByType(PublicEnums.EventType eventType, List<Event> listOfEvents)
        {
            Event e = null;
            try
            {

                for (int i = 0; i < listOfEvents.Count; i++)
                {
                    if (listOfEvents[i].EventType == eventType)
                    {
                        e = listOfEvents[i];
                        break;
                    }
                }
                return e;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return null;
            }
        }
    }
}
