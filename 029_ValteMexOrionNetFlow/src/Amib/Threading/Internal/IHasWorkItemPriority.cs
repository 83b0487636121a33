/*
 * Lets an item expose a read-only WorkItemPriority that a queue can use to order it.
 */
namespace Amib.Threading.Internal
{
    public interface IHasWorkItemPriority
    {
        WorkItemPriority WorkItemPriority
        {
            get;
        }
    }
}
