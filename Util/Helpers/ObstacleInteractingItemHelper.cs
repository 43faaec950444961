/*
 * Holds a single public string field, InteractingItem, and no behaviour.
 */
namespace Util.Helpers
{
    public class ObstacleInteractingItemHelper
    {
        public string InteractingItem;
    }
}
