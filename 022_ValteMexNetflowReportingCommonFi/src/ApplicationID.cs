using System;
using System.Globalization;

namespace ValteMex.Netflow.Reporting.Common
{
    /// <summary>
    /// Application key "port", "port.T" (TCP only) or "port.U" (UDP only); a key without a suffix
    /// stands for both protocols. A key with no usable port gives Port -1, the unknown application.
    /// </summary>
    public class ApplicationID
    {
        public ApplicationID(string appID)
        {
            string[] parts = (appID ?? string.Empty).Trim().Split('.');
            int port;
            Port = int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out port) ? port : -1;

            string suffix = parts.Length > 1 ? parts[1].ToUpperInvariant() : string.Empty;
            TCP = suffix != "U";
            UDP = suffix != "T";
        }

        public int Port { get; private set; }

        public bool TCP { get; private set; }

        public bool UDP { get; private set; }
    }
}
