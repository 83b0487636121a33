using System.Web;
using System.Web.UI;
using ValteMex.Orion.Web.Helpers;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// A page reached with the page to return to in its "ReturnTo" parameter.
    /// </summary>
    public class ReferrerRedirectorBase : Page
    {
        public const string ReturnToParameter = "ReturnTo";

        /// <summary>
        /// The url as a "ReturnTo" value.
        /// </summary>
        public static string ReferrerEncode(string url)
        {
            return UrlHelper.ToSafeUrlParameter(url);
        }

        /// <summary>
        /// The "ReturnTo" value of the current request, to pass on as it is; empty outside a request.
        /// </summary>
        public static string GetReturnUrl()
        {
            HttpContext context = HttpContext.Current;
            return context == null ? string.Empty : context.Request.QueryString[ReturnToParameter] ?? string.Empty;
        }

    }
}
