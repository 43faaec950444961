/*
 * Holds the avatar's start position and facing on a map. The facing is kept as text, and
 * ConvertAvatarState turns it into an Avatar.States value, so it must run after AvatarStateString
 * is filled.
 */
using Characters;
using System;
using Util;
using Util.Classes;
using Util.Helpers;
using World;
using Levels;
using Microsoft.Xna.Framework;

namespace Levels
{
    /// <summary>
    /// used to place the avatar / player character on the map and save the current position into the maps xml for saved game
    /// </summary>
    public class AvatarPlacement
    {
        public int AvatarStartX;

        public int AvatarStartY;

        public Avatar.States AvatarState;

        public string AvatarStateString;

        public void ConvertAvatarState()
        {
            try
            {
                // Only the four idle names match, and the match is case-sensitive. Any other text,
                // null included, leaves AvatarState as it was; for example "idleright" changes
                // nothing.
                switch (AvatarStateString)
                {
                    case "IdleRight":

                        AvatarState = Avatar.States.IdleRight;

                        break;
                    case "IdleLeft":

                        AvatarState = Avatar.States.IdleLeft;

                        break;
                    case "IdleUp":

                        AvatarState = Avatar.States.IdleUp;

                        break;
                    case "IdleDown":

                        AvatarState = Avatar.States.IdleDown;

                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
    }
}
