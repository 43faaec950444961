/*
 * Keeps per-map progress as Map elements under a Maps root in one XML file in the assembly's
 * isolated user store. A save reads the whole document, lets a callback change the chosen map's
 * element, and writes everything back. A load reads attributes of the element for the given ID,
 * and a missing attribute becomes 0 or false. Every public method catches and logs exceptions, and
 * those with results return 0 or false on failure. Marker counts are taken from config defaults,
 * not from storage.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Linq;
using Characters;
using Levels;
using Util;

namespace World
{
    public static class StorageManager
    {
        /// <summary>
        /// Each map's points, stars and awarded-star flags, kept by map ID in isolated storage.
        /// </summary>
        private const string MapStatesFile = "MapStates.xml";

        /// <summary>
        /// With no file yet, an empty Maps root is returned in memory and nothing is written until
        /// a save.
        /// </summary>
        private static XDocument LoadMapStates()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (!store.FileExists(MapStatesFile))
                {
                    return new XDocument(new XElement("Maps"));
                }

                using (IsolatedStorageFileStream stream = store.OpenFile(MapStatesFile, FileMode.Open))
                {
                    return XDocument.Load(stream);
                }
            }
        }

        /// <summary>
        /// The stored state of a map, or an empty one that is added to the document.
        /// </summary>
        private static XElement GetMapState(XDocument states, string mapID)
        {
            // The ID match is an exact string compare and the first match wins, so later Map
            // elements with the same ID are never read or changed.
            XElement map = states.Root.Elements("Map").FirstOrDefault(m => (string)m.Attribute("ID") == mapID);
            if (map == null)
            {
                // The new element only reaches disk when a save writes the document; loads add it
                // too but never write.
                map = new XElement("Map", new XAttribute("ID", mapID));
                states.Root.Add(map);
            }

            return map;
        }

        /// <summary>
        /// Changes the stored state of the map being played (the chosen map's ID) and writes it.
        /// </summary>
        private static void SaveCurrentMapState(Action<XElement> change)
        {
            XDocument states = LoadMapStates();
            // First throws when no map is marked ChosenMap. The public callers catch this and log
            // it, so the file is left as it was.
            change(GetMapState(states, WorldManager.WorldConfig.Maps.First(m => m.ChosenMap).ID));
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            using (IsolatedStorageFileStream stream = store.CreateFile(MapStatesFile))
            {
                states.Save(stream);
            }
        }

        public static void SaveWordInitialData()
        {
            try
            {
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }

        public static void SaveWordStateForTheMap()
        {
            try
            {
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }

        public static void SaveLettersPositionedFlag(string mapCellID)
        {
            try
            {
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }

        public static void SaveWorldInfo()
        {
            try
            {
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }

        /// <summary>
        /// Stores the map's points and star count and returns the stars. Each threshold check
        /// overwrites the last, so the result is the highest tier reached, assuming thresholds rise
        /// from 1 to 3. Points below the 1-star threshold give 0.
        /// </summary>
        public static int SavePointsAndStarsForTheMap()
        {
            // With thresholds of 100, 200 and 300 and 250 points, the first check sets 1, the
            // second sets 2 and the third fails, giving 2.
            int awardStars = 0;

            try
            {
                if (LevelManager.CurrentMap.Points >= WorldManager.WorldConfig.PointsNeededFor1Star)
                {
                    awardStars = 1;
                }
                if (LevelManager.CurrentMap.Points >= WorldManager.WorldConfig.PointsNeededFor2Stars)
                {
                    awardStars = 2;
                }
                if (LevelManager.CurrentMap.Points >= WorldManager.WorldConfig.PointsNeededFor3Stars)
                {
                    awardStars = 3;
                }

                // The lambda captures awardStars after the checks are done, and it reads Points
                // from CurrentMap again when the save runs.
                SaveCurrentMapState(map =>
                {
                    map.SetAttributeValue("Points", LevelManager.CurrentMap.Points);
                    map.SetAttributeValue("Stars", awardStars);
                });
                return awardStars;
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
                // Any failure, including having no chosen map, reports 0 stars, even if the checks
                // had already found a higher tier.
                return 0;
            }
        }

        public static void SaveBombStateForTheMap()
        {
            try
            {
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }

        public static void SaveAwardedStarsForTheMap()
        {
            try
            {
                // SetAttributeValue replaces any existing attribute, so saving again updates the
                // three flags instead of adding duplicates.
                SaveCurrentMapState(map =>
                {
                    map.SetAttributeValue("StarsAwardedForAllLetters", LevelManager.CurrentMap.StarsAwardedForAllLetters);
                    map.SetAttributeValue("StarsAwardedForBombDefused", LevelManager.CurrentMap.StarsAwardedForBombDefused);
                    map.SetAttributeValue("StarsAwardedForSolvingSecretWord", LevelManager.CurrentMap.StarsAwardedForSolvingSecretWord);
                });
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }

        }

        public static void LoadInitialWordData(string mapID)
        {
            try
            {
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }


        public static void LoadWordState(string mapID)
        {
            try
            {
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }

        public static void LoadBombState(string mapID)
        {
            try
            {
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }

        public static void LoadAwardedStarsStateForTheMap(string mapID)
        {
            try
            {
                XElement map = GetMapState(LoadMapStates(), mapID);
                // A missing attribute casts to a null bool? and reads as false. Text that is not
                // an XML boolean throws, and the flags after that one keep their earlier values.
                LevelManager.CurrentMap.StarsAwardedForAllLetters = (bool?)map.Attribute("StarsAwardedForAllLetters") ?? false;
                LevelManager.CurrentMap.StarsAwardedForBombDefused = (bool?)map.Attribute("StarsAwardedForBombDefused") ?? false;
                LevelManager.CurrentMap.StarsAwardedForSolvingSecretWord = (bool?)map.Attribute("StarsAwardedForSolvingSecretWord") ?? false;
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }

        /// <summary>
        /// Returns the stars stored for the map ID; a map never finished has 0.
        /// </summary>
        public static int LoadStarsForTheMap(string mapID) 
        {
            try
            {
                // A missing attribute gives 0. Text that is not an integer throws, is logged, and
                // also gives 0.
                return (int?)GetMapState(LoadMapStates(), mapID).Attribute("Stars") ?? 0;
                
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
                return 0;
            }
        }

        /// <summary>
        /// Returns the points stored for the map ID; a map never finished has 0.
        /// </summary>
        public static int LoadPointsForTheMap(string mapID)
        {
            try
            {
                // Points are read from the same element as the stars, so a map with no entry reads
                // 0 for both.
                return (int?)GetMapState(LoadMapStates(), mapID).Attribute("Points") ?? 0;

            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
                return 0;
            }
        }

        public static bool LoadLetterPositionedFlag(string mapCellID)
        {
            try
            {
                return false;
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
                return false;
            }
        }

        public static void LoadWorldInfo()
        {
            try
            {
                    // Each call resets the three marker counts to the config defaults.
                    WorldManager.GreenMarkerCount = WorldManager.WorldConfig.DefaultGreenMarkerCount;
                    WorldManager.OrangeMarkerCount = WorldManager.WorldConfig.DefaultOrangeMarkerCount;
                    WorldManager.RedMarkerCount = WorldManager.WorldConfig.DefaultRedMarkerCount;
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }
    }
}
