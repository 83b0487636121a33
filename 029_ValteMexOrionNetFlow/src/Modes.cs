
namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Defines flags for optional features.
    /// </summary> 
    internal static class Modes
    {
        /// <summary>
        /// Indicates whether this instance of notification server will process notifications for unmanaged nodes. 
        /// </summary>
        public static bool ProcessUnmanagedNodes
        {
            get { return _processUnmanagedNodes; }
        }

        /// <summary>
        /// Read once when the type is initialized, so later changes to the setting need a restart
        /// to take effect.
        /// </summary>
        private static bool _processUnmanagedNodes = Settings.ProcessUnmanagedNodes;

    }
}
