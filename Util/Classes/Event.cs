/*
 * Holds a game event: a method name, an ordered parameter list, and an event type parsed from its
 * string form. ConvertEventTypeStringIntoEnum maps a recognised string onto the enum and then
 * clears the string.
 */
namespace Util.Classes
{
    using System;
    using System.Collections.Generic;
    using Util.Helpers;
    
    public class Event
    {
        public string Method;
        public List<EventParameter> Parameters;
        public PublicEnums.EventType EventType;
        public string EventTypeString;

        public Event() 
        {
            try
            {
                this.Parameters = new List<EventParameter>();
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        public void ConvertEventTypeStringIntoEnum()
        {
            try
            {
                // Only onAvatarSpotted is handled here, and any other value leaves both fields
                // unchanged. Nulling the string stops the conversion from running again.
                switch (this.EventTypeString)
                {
                    case "onAvatarSpotted":
                        this.EventType = PublicEnums.EventType.onAvatarSpotted;
                        this.EventTypeString = null;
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
