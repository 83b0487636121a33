using System.Globalization;

namespace ValteMex.Orion.Web.Helpers
{
    /// <summary>
    /// Reads the last step of a SWIS uri, e.g. "Interfaces" and 5 from
    /// "swis://host/Orion/Orion.Nodes/NodeID=1/Interfaces/InterfaceID=5".
    /// </summary>
    public static class UriHelper
    {
        /// <summary>
        /// The value of the uri's last key; throws when it is not a number.
        /// </summary>
        public static int GetId(string uri)
        {
            string[] segments = Segments(uri);
            string key = segments[segments.Length - 1];
            return int.Parse(key.Substring(key.IndexOf('=') + 1), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The entity the uri's last key belongs to, or an empty string when there is none.
        /// </summary>
        public static string GetUriType(string uri)
        {
            string[] segments = Segments(uri);
            return segments.Length > 1 ? segments[segments.Length - 2] : string.Empty;
        }

        private static string[] Segments(string uri)
        {
            return uri.TrimEnd('/').Split('/');
        }
    }
}
