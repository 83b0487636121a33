/*
 * Compares SWIS uris by their path after the host, ignoring case. Equals and GetHashCode both go
 * through Path, so uris that compare equal also hash equal and can key a dictionary or set.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// Compares SWIS uris ("swis://host/Orion/Orion.Nodes/NodeID=1") by the entity path, whatever
    /// the host and the case.
    /// </summary>
    public class SwisUriComparer : IEqualityComparer<string>
    {
        public static bool SwisUriEquals(string x, string y)
        {
            return string.Equals(Path(x), Path(y), StringComparison.OrdinalIgnoreCase);
        }

        public bool Equals(string x, string y)
        {
            return SwisUriEquals(x, y);
        }

        public int GetHashCode(string uri)
        {
            string path = Path(uri);
            return path == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(path);
        }

        private static string Path(string uri)
        {
            if (uri == null || !uri.StartsWith("swis://", StringComparison.OrdinalIgnoreCase))
                return uri;
            int slash = uri.IndexOf('/', "swis://".Length);
            return slash < 0 ? string.Empty : uri.Substring(slash);
        }
    }
}
