namespace ValteMex.NPM.Common.Helpers
{
    /// <summary>
    /// Turns SNMP interface states into the product's statuses (0 unknown, 1 up, 2 down, 3 warning,
    /// 4 shutdown, 9 unmanaged) and their pictures.
    /// </summary>
    public static class StatusHelper
    {
        public const int Unknown = 0;
        public const int Up = 1;
        public const int Down = 2;
        public const int Shutdown = 4;
        public const int Unmanaged = 9;

        /// <summary>
        /// The status of the interface from its ifOperStatus: unmanaged when asked, unknown while its
        /// node is down ("2"), else up for 1, down for 2 and unknown for the rest (testing, dormant, ...).
        /// </summary>
        public static int CalculateOperStatusFromString(bool unmanaged, int operStatus, string nodeStatus)
        {
            if (unmanaged)
                return Unmanaged;
            if (nodeStatus == Down.ToString())
                return Unknown;
            return operStatus == Up || operStatus == Down ? operStatus : Unknown;
        }

        /// <summary>
        /// The administrative status: shutdown when ifAdminStatus is 2 (down), else the status.
        /// </summary>
        public static int CalculateAdminStatusFromInt(int status, int adminStatus)
        {
            return adminStatus == 2 ? Shutdown : status;
        }

        /// <summary>
        /// The overall status: shutdown wins over the operational status.
        /// </summary>
        public static int CalculateInterfaceStatusFromInt(int adminStatus, int operStatus)
        {
            return adminStatus == Shutdown ? Shutdown : operStatus;
        }

        public static string GetStatusLED(int status)
        {
            switch (status)
            {
                case Up: return "up.gif";
                case Down: return "down.gif";
                case Shutdown: return "shutdown.gif";
                case Unmanaged: return "unmanaged.gif";
                default: return "unknown.gif";
            }
        }
    }
}
