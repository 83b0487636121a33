/*
 * Lets an internal waitable object hand back the IWorkItemResult it wraps.
 */
namespace Amib.Threading.Internal
{
    internal interface IInternalWaitableResult
    {
        IWorkItemResult GetWorkItemResult();
    }
}
