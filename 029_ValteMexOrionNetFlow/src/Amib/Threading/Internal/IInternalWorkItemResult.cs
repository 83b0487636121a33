/*
 * Exposes start and completion events, and each passes the affected WorkItem to a
 * WorkItemStateCallback.
 */
namespace Amib.Threading.Internal
{
    internal interface IInternalWorkItemResult
    {
        event WorkItemStateCallback OnWorkItemStarted;
        event WorkItemStateCallback OnWorkItemCompleted;
    }

    internal delegate void WorkItemStateCallback(WorkItem workItem);
}
