using System;
using System.Collections.Generic;
using Util;
using Util.Helpers;

namespace Characters.Helpers
{
    /// <summary>
    /// One field-of-view step: a set of vision circles with an order and a duration. Call
    /// DetermineFOVDirection after setting Direction so FOVDirection matches it.
    /// </summary>
    public class MasterFOV
    {
        public List<FOVCircle> Circles;
        public int OrderNumber;
        public int Time;
        public string Direction;

        public PublicEnums.FieldOfViewDirection FOVDirection;


        public void DetermineFOVDirection()
        {
            try
            {
                // Reset first so a Direction with no matching case, including null, leaves None
                // rather than the value from an earlier call.
                FOVDirection = PublicEnums.FieldOfViewDirection.None;
                // Matching is exact and case-sensitive; "right" or "Right " falls through to
                // None. The "Cross" names map to the diagonal values.
                switch (Direction)
                {
                    case "Right":
                        FOVDirection = PublicEnums.FieldOfViewDirection.Right;
                        break;
                    case "Left":
                        FOVDirection = PublicEnums.FieldOfViewDirection.Left;
                        break;
                    case "CrossUpRight":
                        FOVDirection = PublicEnums.FieldOfViewDirection.CrossUpRight;
                        break;
                    case "CrossUpLeft":
                        FOVDirection = PublicEnums.FieldOfViewDirection.CrossUpLeft;
                        break;
                    case "CrossDownRight":
                        FOVDirection = PublicEnums.FieldOfViewDirection.CrossDownRight;
                        break;
                    case "CrossDownLeft":
                        FOVDirection = PublicEnums.FieldOfViewDirection.CrossDownLeft;
                        break;
                    case "Up":
                        FOVDirection = PublicEnums.FieldOfViewDirection.Up;
                        break;
                    case "Down":
                        FOVDirection = PublicEnums.FieldOfViewDirection.Down;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and the direction falls back to None instead of
                // propagating.
                ErrorLogging.LogError(ex);
                FOVDirection = PublicEnums.FieldOfViewDirection.None;
            }
        }
    }

   
}
