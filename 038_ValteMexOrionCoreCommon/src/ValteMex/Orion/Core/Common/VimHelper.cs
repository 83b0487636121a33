namespace ValteMex.Orion.Core.Common
{
    public static class VimHelper
    {
        /// <summary>
        /// VMware polling comes with the VIM module; true when it is installed.
        /// </summary>
        public static bool VMwarePollingAvailable
        {
            get { return ModuleManager.ModuleManager.InstanceWithCache.IsThereModule("VIM"); }
        }
    }
}
