using System;
using Util;
using Util.Helpers;

namespace Levels
{
    /// <summary>
    /// A condition of a map cell, read from the cell's xml: which entity must have which action done to it.
    /// </summary>
    public class Requirement
    {
        public string Description;

        public string EntityID;

        public string EntityTypeString;

        public string RequiredActionString;

        public int value;

        public PublicEnums.EntityType EntityType;

        public PublicEnums.RequirementAction RequiredAction;

        /// <summary>
        /// Turns the helper strings into the enum members of the same name; an unknown name leaves None.
        /// The helper strings are cleared afterwards.
        /// </summary>
        public void ConvertHelpersToValues()
        {
            try
            {
                Enum.TryParse<PublicEnums.EntityType>(this.EntityTypeString, out this.EntityType);
                Enum.TryParse<PublicEnums.RequirementAction>(this.RequiredActionString, out this.RequiredAction);
                this.EntityTypeString = null;
                this.RequiredActionString = null;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
    }
}
