/*
 * Holds one event argument as a string plus an untyped object value that callers fill before
 * raising the event.
 */
namespace Util.Classes
{
    public class EventParameter
    {
        public string ParameterString;
        private object _Parameter;

        public object Parameter
        {
            get { return this._Parameter; }
            set { this._Parameter = value; }
        }
    }
}
