// Stand-in for SmartThreadPool's WIGStartInfo (third-party, not served): how a work-items group starts.
namespace Amib.Threading
{
    public class WIGStartInfo
    {
        /// <summary>Items queued with arguments get those arguments, as object[], as their state.</summary>
        public bool FillStateWithArgs { get; set; }
        /// <summary>Runs after every item of the group that was queued without a callback of its own.</summary>
        public PostExecuteWorkItemCallback PostExecuteWorkItemCallback { get; set; }
        public bool StartSuspended { get; set; }
    }
}
