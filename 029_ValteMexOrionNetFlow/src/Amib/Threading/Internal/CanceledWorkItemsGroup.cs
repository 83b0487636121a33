/*
 * Holds one cancellation flag that starts false and can be set or cleared through IsCanceled.
 */
namespace Amib.Threading.Internal
{
    /// <summary>
    /// Summary description for CanceledWorkItemsGroup.
    /// </summary>
    public class CanceledWorkItemsGroup
    {
        /// <summary>
        /// Shared static instance; its setter is public, so any holder can flip it for everyone.
        /// </summary>
        public static readonly CanceledWorkItemsGroup NotCanceledWorkItemsGroup = new CanceledWorkItemsGroup();

        private bool _isCanceled = false;

        public bool IsCanceled
        {
            get { return _isCanceled; }
            set { _isCanceled = value; }
        }
    }
}
