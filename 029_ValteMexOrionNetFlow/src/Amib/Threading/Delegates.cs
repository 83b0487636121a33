/*
 * Callback signatures for work items: completion handlers that receive a result, thread start and
 * stop hooks, and an idle notice for a group.
 */
namespace Amib.Threading
{
    public delegate void PostExecuteWorkItemCallback(IWorkItemResult wir);

    public delegate void PostExecuteWorkItemCallback<TResult>(IWorkItemResult<TResult> wir);

    public delegate void ThreadInitializationHandler();

    public delegate void ThreadTerminationHandler();

    public delegate object WorkItemCallback(object state);

    public delegate void WorkItemsGroupIdleHandler(IWorkItemsGroup workItemsGroup);
}
