using System;
using Characters;
using Levels;
using Util;

namespace World
{
    public static class StorageManager
    {
        /// <summary>
        /// Save and load methods with empty bodies do nothing; the try blocks only log if that ever
        /// changes.
        /// </summary>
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
        /// Returns the star count only; nothing is stored. Each threshold check overwrites the
        /// last, so the result is the highest tier reached, assuming thresholds rise from 1 to 3.
        /// Points below the 1-star threshold give 0.
        /// </summary>
        public static int SavePointsAndStarsForTheMap()
        {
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
                // The checks are not exclusive, so if a higher threshold were configured below a
                // lower one, the higher tier still wins once passed.
                if (LevelManager.CurrentMap.Points >= WorldManager.WorldConfig.PointsNeededFor3Stars)
                {
                    awardStars = 3;
                }

                return awardStars;
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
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
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }

        /// <summary>
        /// Always returns 0 for any map ID, so callers see every map as unstarred.
        /// </summary>
        public static int LoadStarsForTheMap(string mapID) 
        {
            try
            {
                return 0;
                
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
                return 0;
            }
        }

        /// <summary>
        /// Always returns 0 points regardless of the map ID.
        /// </summary>
        public static int LoadPointsForTheMap(string mapID)
        {
            try
            {
                return 0;

            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
                return 0;
            }
        }

        /// <summary>
        /// Always returns false, so every cell reads as not yet positioned.
        /// </summary>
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

        /// <summary>
        /// Marker counts are always reset to the configured defaults here; no saved values are
        /// read.
        /// </summary>
        public static void LoadWorldInfo()
        {
            try
            {
                    WorldManager.GreenMarkerCount = WorldManager.WorldConfig.DefautlGreenMarkerCount;
                    WorldManager.OrangeMarkerCount = WorldManager.WorldConfig.DefautlOrangeMarkerCount;
                    WorldManager.RedMarkerCount = WorldManager.WorldConfig.DefaultRedMarkerCount;
            }
            catch (Exception err)
            {
                ErrorLogging.LogError(err);
            }
        }
    }
}
