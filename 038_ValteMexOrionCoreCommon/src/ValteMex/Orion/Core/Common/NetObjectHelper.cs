using System;
using System.Globalization;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Reads net object IDs of the form "PREFIX:ID" (e.g. "N:12" for node 12, "I:7" for interface 7).
    /// </summary>
    public static class NetObjectHelper
    {
        public static bool IsNodeNetObject(string netObjectId)
        {
            return HasPrefix(netObjectId, "N");
        }

        public static bool IsInterfaceNetObject(string netObjectId)
        {
            return HasPrefix(netObjectId, "I");
        }

        /// <summary>The numeric ID after the prefix; throws FormatException when there is none.</summary>
        public static int GetObjectID(string netObjectId)
        {
            int colon = netObjectId == null ? -1 : netObjectId.IndexOf(':');
            if (colon < 0)
                throw new FormatException(string.Format("'{0}' is not a net object ID.", netObjectId));
            return int.Parse(netObjectId.Substring(colon + 1).Trim(), CultureInfo.InvariantCulture);
        }

        private static bool HasPrefix(string netObjectId, string prefix)
        {
            return netObjectId != null && netObjectId.StartsWith(prefix + ":", StringComparison.OrdinalIgnoreCase);
        }
    }
}
