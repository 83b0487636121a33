using System;
using System.Text;
using System.Web;

namespace ValteMex.Orion.Web.Helpers
{
    /// <summary>
    /// Passes a url as a query-string parameter in a form that survives being passed on again.
    /// </summary>
    public static class UrlHelper
    {
        public static string ToSafeUrlParameter(string url)
        {
            if (string.IsNullOrEmpty(url))
                return string.Empty;
            return HttpServerUtility.UrlTokenEncode(Encoding.UTF8.GetBytes(url));
        }

        /// <summary>
        /// The url a parameter of <see cref="ToSafeUrlParameter"/> holds; empty when it holds none.
        /// </summary>
        public static string FromSafeUrlParameter(string parameter)
        {
            if (string.IsNullOrEmpty(parameter))
                return string.Empty;
            try
            {
                byte[] bytes = HttpServerUtility.UrlTokenDecode(parameter);
                return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes);
            }
            catch (FormatException)
            {
                return string.Empty;
            }
        }

        public static string AppendParameter(string url, string name, string value)
        {
            string separator = url.IndexOf('?') >= 0 ? "&" : "?";
            return url + separator + HttpUtility.UrlEncode(name) + "=" + HttpUtility.UrlEncode(value);
        }
    }
}
