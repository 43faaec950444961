/*
 * Holds one dialog entry as a plain record of six values: an ID, text, a dialog type, a level, a
 * previous-level ID and a required IQ. Each is read and written through a property that passes the
 * value through unchanged, with no validation.
 */
using Util.Helpers;

namespace Characters.Helpers
{
    public class Dialog
    {
        private string _ID;
        private string _Text;
        private PublicEnums.DialogType _dialogType;
        private int _level;
        private string _previousLevelID;
        private int _requiredIQ;

        public string ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }

        public string Text
        {
            get { return this._Text; }
            set { this._Text = value; }
        }

        public PublicEnums.DialogType DialogType
        {
            get { return this._dialogType; }
            set { this._dialogType = value; }
        }

        public int Level
        {
            get { return this._level; }
            set { this._level = value; }
        }

        public string PreviousLevelID
        {
            get { return this._previousLevelID; }
            set { this._previousLevelID = value; }
        }

        /// <summary>
        /// The class assigns no defaults, so unset strings stay null and unset integers stay zero.
        /// </summary>
        public int RequiredIQ
        {
            get { return this._requiredIQ; }
            set { this._requiredIQ = value; }
        }
    }
}
