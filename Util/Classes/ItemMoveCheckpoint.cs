using Characters.Helpers;

namespace Util.Classes
{
    /// <summary>
    /// Determines the Points that specifies how Item should be moved.
    /// </summary>
    public class ItemMoveCheckpoint : MovePatternCheckpoint
    {
        /// <summary>
        /// Initializes  a new ItemMoveCheckpoint
        /// </summary>
        public ItemMoveCheckpoint()
        {

        }
    }
}
