/*
 * Plain data holder pairing a numeric ID with a title; both properties read and write their
 * backing fields without any checks.
 */
namespace Characters.Helpers
{
    public class SpecialAbility
    {
        #region Variables
        private int _ID;
        public int ID 
        { 
            get { return _ID; } 
            set { _ID = value; }
        }

        private string _Title;
        public string  Title
        { 
            get { return _Title; } 
            set { _Title = value; }
        }
        #endregion
    }
}
