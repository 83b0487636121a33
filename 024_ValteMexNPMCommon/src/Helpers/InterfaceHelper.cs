namespace ValteMex.NPM.Common.Helpers
{
    public static class InterfaceHelper
    {
        /// <summary>
        /// "node caption - interface caption".
        /// </summary>
        public static string GetFullName(string nodeCaption, string interfaceCaption)
        {
            return string.Format("{0} - {1}", nodeCaption, interfaceCaption);
        }

        /// <summary>
        /// How bad a status is for alerting: 0 up or unmanaged, 1 unknown, 2 shutdown, 3 down.
        /// </summary>
        public static int InterfaceStatusIntToSeverity(int status)
        {
            switch (status)
            {
                case StatusHelper.Up:
                case StatusHelper.Unmanaged: return 0;
                case StatusHelper.Shutdown: return 2;
                case StatusHelper.Down: return 3;
                default: return 1;
            }
        }
    }
}
