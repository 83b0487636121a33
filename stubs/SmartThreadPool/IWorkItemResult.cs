// Stand-in for SmartThreadPool's IWorkItemResult (third-party, not served): the result of a queued work item.
namespace Amib.Threading
{
    public interface IWorkItemResult
    {
        bool IsCompleted { get; }
        bool IsCanceled { get; }
        /// <summary>The state the item was queued with (the arguments, as object[], when the group fills state with args).</summary>
        object State { get; }
        /// <summary>Waits for the item and gives its result; an exception it threw comes as <see cref="WorkItemResultException"/>.</summary>
        object Result { get; }
        /// <summary>The exception the item threw, or null.</summary>
        object Exception { get; }
        WorkItemPriority WorkItemPriority { get; }
    }
}
