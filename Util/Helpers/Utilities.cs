/*
 * Static helpers for layout and level lookups. ValidateAndConvertMeasurements turns four text
 * specs into a Measurement and resolves "max" forms against the viewport held in
 * Cache.GraphicsDevice. ListContainsMapCell scans a list for a map cell id. GetBombX and GetBombY
 * look up the bomb named by World.WorldManager.BombBeingDefused in the current map cell. Each
 * method logs any exception through ErrorLogging and returns a fallback instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Util.Classes;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Util.Helpers
{
    public static class Utilities
    {
        /// <summary>
        /// All four strings follow the same rules. Null or empty leaves that field as the new
        /// Measurement set it; "max" in any case gives the full viewport size; "max-N" subtracts N;
        /// "max/N" divides by N with integer division; anything else must parse as an integer. X
        /// and Width use the viewport width, Y and Height its height.
        /// </summary>
        public static Measurement ValidateAndConvertMeasurements(string XString, string YString, string WidthString, string HeightString)
        {

            Measurement _Measurement = null;
            string temp;
            int maxIndex = -1;

            try
            {
                // Fields are filled in the order X, Y, Width, Height. If one throws, the fields
                // before it are kept and the ones after it stay unset in the returned object. Null
                // comes back only if constructing the Measurement itself fails.
                _Measurement = new Measurement();
                if (XString != null && XString != string.Empty)
                {
                    // Only the bare word max is matched case-insensitively. The "max-" and "max/"
                    // tests are case-sensitive, so "MAX-20" falls through to integer parsing,
                    // throws FormatException and is logged.
                    if (XString.ToLower() == "max")
                    {
                        _Measurement.X = Cache.GraphicsDevice.Viewport.Width;
                    }
                    else if (XString.Contains("max-"))
                    {
                        // Example with a viewport 800 wide: "max-20" finds '-' at index 3, the
                        // substring "-20" loses every '-' to become "20", and X becomes 800 - 20 =
                        // 780.
                        maxIndex = XString.IndexOf('-');
                        temp = XString.Substring(maxIndex, XString.Length - maxIndex);
                        if (temp.Contains('-'))
                        {
                            temp = temp.Replace("-", "");
                        }
                        _Measurement.X = Cache.GraphicsDevice.Viewport.Width - Convert.ToInt32(temp.Trim());
                        maxIndex = -1;
                        temp = null;
                    }
                    else if (XString.Contains("max/"))
                    {
                        // Example: "max/3" with width 800 gives 800 / 3 = 266, with the remainder
                        // dropped; "max/0" throws DivideByZeroException, which the catch logs.
                        maxIndex = XString.IndexOf('/');
                        temp = XString.Substring(maxIndex, XString.Length - maxIndex);
                        if (temp.Contains('/'))
                        {
                            temp = temp.Replace("/", "");
                        }
                        _Measurement.X = Cache.GraphicsDevice.Viewport.Width / Convert.ToInt32(temp.Trim());
                        maxIndex = -1;
                        temp = null;
                    }
                    else
                    {
                        // Plain numbers need no viewport, and a negative value such as "-5" lacks
                        // the "max-" prefix, so it parses here as -5.
                        _Measurement.X = Convert.ToInt32(XString);
                    }

                }

                if (YString != null && YString != string.Empty)
                {
                    if (YString.ToLower() == "max")
                    {
                        _Measurement.Y = Cache.GraphicsDevice.Viewport.Height;
                    }
                    else if (YString.Contains("max-"))
                    {
                        maxIndex = YString.IndexOf('-');
                        // The Y branch applies the X rules to the viewport height: "max-30" on a
                        // viewport 480 high gives 450.
                        temp = YString.Substring(maxIndex, YString.Length - maxIndex);
                        if (temp.Contains('-'))
                        {
                            temp = temp.Replace("-", "");
                        }
                        _Measurement.Y = Cache.GraphicsDevice.Viewport.Height - Convert.ToInt32(temp.Trim());
                        maxIndex = -1;
                        temp = null;
                    }
                    else if (YString.Contains("max/"))
                    {
                        maxIndex = YString.IndexOf('/');
                        temp = YString.Substring(maxIndex, YString.Length - maxIndex);
                        if (temp.Contains('/'))
                        {
                            temp = temp.Replace("/", "");
                        }
                        _Measurement.Y = Cache.GraphicsDevice.Viewport.Height / Convert.ToInt32(temp.Trim());
                        maxIndex = -1;
                        temp = null;
                    }
                    else
                    {
                        _Measurement.Y = Convert.ToInt32(YString);
                    }

                }

                // Width and Height follow the same three forms; "max/2" on an 800 by 480 viewport
                // gives a Width of 400 and a Height of 240.
                if (WidthString != null && WidthString != string.Empty)
                {
                    if (WidthString.ToLower() == "max")
                    {
                        _Measurement.Width = Cache.GraphicsDevice.Viewport.Width;
                    }
                    else if (WidthString.Contains("max-"))
                    {
                        maxIndex = WidthString.IndexOf('-');
                        temp = WidthString.Substring(maxIndex, WidthString.Length - maxIndex);
                        if (temp.Contains('-'))
                        {
                            temp = temp.Replace("-", "");
                        }
                        _Measurement.Width = Cache.GraphicsDevice.Viewport.Width - Convert.ToInt32(temp.Trim());
                        maxIndex = -1;
                        temp = null;
                    }
                    else if (WidthString.Contains("max/"))
                    {
                        maxIndex = WidthString.IndexOf('/');
                        temp = WidthString.Substring(maxIndex, WidthString.Length - maxIndex);
                        if (temp.Contains('/'))
                        {
                            temp = temp.Replace("/", "");
                        }
                        _Measurement.Width = Cache.GraphicsDevice.Viewport.Width / Convert.ToInt32(temp.Trim());
                        maxIndex = -1;
                        temp = null;
                    }
                    else
                    {
                        _Measurement.Width = Convert.ToInt32(WidthString);
                    }
                }

                if (HeightString != null && HeightString != string.Empty)
                {
                    if (HeightString.ToLower() == "max")
                    {
                        _Measurement.Height = Cache.GraphicsDevice.Viewport.Height;
                    }
                    else if (HeightString.Contains("max-"))
                    {
                        maxIndex = HeightString.IndexOf('-');
                        temp = HeightString.Substring(maxIndex, HeightString.Length - maxIndex);
                        if (temp.Contains('-'))
                        {
                            temp = temp.Replace("-", "");
                        }
                        _Measurement.Height = Cache.GraphicsDevice.Viewport.Height - Convert.ToInt32(temp.Trim());
                        maxIndex = -1;
                        temp = null;
                    }
                    else if (HeightString.Contains("max/"))
                    {
                        maxIndex = HeightString.IndexOf('/');
                        temp = HeightString.Substring(maxIndex, HeightString.Length - maxIndex);
                        if (temp.Contains('/'))
                        {
                            temp = temp.Replace("/", "");
                        }
                        _Measurement.Height = Cache.GraphicsDevice.Viewport.Height / Convert.ToInt32(temp.Trim());
                        maxIndex = -1;
                        temp = null;
                    }
                    else
                    {
                        _Measurement.Height = Convert.ToInt32(HeightString);
                    }
                }
                return _Measurement;
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
                return _Measurement;
            }
        }


        /// <summary>
        /// Linear scan comparing ids with ordinal, case-sensitive string equality. Returns true at
        /// the first match, false for an empty list, and false after logging if the list is null.
        /// </summary>
        public static bool ListContainsMapCell(string mapCellID, List<Levels.MapCellInfo> mapCellInfos)
        {
            try
            {
                for (int i = 0; i < mapCellInfos.Count; i++)
                {
                    if (mapCellInfos[i].MapCellID == mapCellID)
                        return true;
                }

                return false;
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
                return false;
            }
        }

      
        /// <summary>
        /// Returns the X of the first bomb in the current map cell whose BombID equals
        /// BombBeingDefused, ignoring case through ToLower. Returns -1 when none matches or a
        /// lookup fails, for example on a null map, cell or id.
        /// </summary>
        public static float GetBombX()
        {
            try
            {
                for (int i = 0; i < Levels.LevelManager.CurrentMap.CurrentMapCell.Bombs.Count; i++)
                {
                    if (Levels.LevelManager.CurrentMap.CurrentMapCell.Bombs[i].BombID.ToLower() == World.WorldManager.BombBeingDefused.ToLower())
                    {
                        return Levels.LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Position.X;
                    }
                }
                return -1;
            }
            catch (Exception exc)
            { 
                ErrorLogging.LogError(exc);
                return -1;
            }
        }
        /// <summary>
        /// Same search as GetBombX, returning Position.Y, with -1 again as the not-found value.
        /// </summary>
        public static float GetBombY()
        {
            try
            {
                for (int i = 0; i < Levels.LevelManager.CurrentMap.CurrentMapCell.Bombs.Count; i++)
                {
                    if (Levels.LevelManager.CurrentMap.CurrentMapCell.Bombs[i].BombID.ToLower() == World.WorldManager.BombBeingDefused.ToLower())
                    {
                        return Levels.LevelManager.CurrentMap.CurrentMapCell.Bombs[i].Position.Y;
                    }
                }
                return -1;
            }
            catch (Exception exc)
            { 
                ErrorLogging.LogError(exc);
                return -1;
            }
        }

    }
}
