/*
 * Holds one NPC's movement settings, which arrive as text and are turned into numbers by
 * ConvertMeasurements. The coordinate and direction strings must be filled in before that call. It
 * converts the start and end string pairs into integer X/Y values, maps the direction text to the
 * enum, and then clears the four coordinate strings. Exceptions are logged and swallowed, so
 * callers get no signal when a conversion fails.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Characters;
using Util;
using Util.Helpers;
using Levels;

namespace Characters.Helpers
{
    public class MovePattern
    {
        #region Variables
        public string NPCID = null;
        public int NPCCT;
        public bool IsMoving = false;
        public int StartX = 0;
        public int EndX = 0;
        public int StartY = 0;
        public int EndY = 0;
        public double WaitTime = 0.0d;
        /// <summary>
        /// Stays None until ConvertMeasurements finds a recognised direction string.
        /// </summary>
        public PublicEnums.NPCMoveDirection MoveDirection = PublicEnums.NPCMoveDirection.None;
        public List<MasterFOV> FieldsOfView = null;
        public string StartXString, EndXString, StartYString, EndYString, MoveDirectionString = null;
        public bool WellHiddenAcheivementDoneAlready = false;
        #endregion

        #region Functions
        /// <summary>
        /// Start and end pairs are converted one after the other, so a throw in the end conversion
        /// leaves StartX/StartY updated while EndX/EndY keep their earlier values.
        /// </summary>
        public void ConvertMeasurements()
        {
            try
            {
                Measurement StartXYValue = Utilities.ValidateAndConvertMeasurements(StartXString, StartYString, null, null);
                StartX = StartXYValue.X;
                StartY = StartXYValue.Y;

                Measurement EndXYValue = Utilities.ValidateAndConvertMeasurements(EndXString, EndYString, null, null);

                EndX = EndXYValue.X;
                EndY = EndXYValue.Y;

                // Matching is exact and case-sensitive: "right" or any other unlisted text falls
                // to default and leaves MoveDirection as it was.
                switch (MoveDirectionString)
                {
                    case "Right":
                        MoveDirection = PublicEnums.NPCMoveDirection.right;
                        break;
                    case "Left":
                        MoveDirection = PublicEnums.NPCMoveDirection.left;
                        break;
                    case "Up":
                        MoveDirection = PublicEnums.NPCMoveDirection.up;
                        break;
                    case "Down":
                        MoveDirection = PublicEnums.NPCMoveDirection.down;
                        break;
                    case "CrossDownRight":
                        MoveDirection = PublicEnums.NPCMoveDirection.crossDownRight;
                        break;
                    case "CrossDownLeft":
                        MoveDirection = PublicEnums.NPCMoveDirection.crossDownLeft;
                        break;
                    case "CrossUpRight":
                        MoveDirection = PublicEnums.NPCMoveDirection.CrossUpRight;
                        break;
                    case "CrossUpLeft":
                        MoveDirection = PublicEnums.NPCMoveDirection.crossUpLeft;
                        break;
                    case "None":
                        MoveDirection = PublicEnums.NPCMoveDirection.None;
                        break;
                    default:
                        break;
                }

                // Only the coordinate strings are nulled, while MoveDirectionString is kept; a
                // second call would pass nulls to the converter for the coordinates.
                StartXYValue = null;
                EndXYValue = null;
                StartXString = null;
                StartYString = null;
                EndXString = null;
                EndYString = null;
            }
            catch (Exception Exc) { ErrorLogging.LogError(Exc); }
        }

        public void HaveALife(Vector2 npcPosition)
        {
            try
            {
            }
            catch (Exception Exc) { ErrorLogging.LogError(Exc); }
        }
        #endregion
    }
}
