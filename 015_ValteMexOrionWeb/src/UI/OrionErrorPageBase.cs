using System.Web;
using System.Web.UI;

namespace ValteMex.Orion.Web.UI
{
    /// <summary>
    /// The error page: shows the error that was cached for the request. The ErrorInspector sends
    /// it "nosql=true" when the database is at fault, so that nothing asks the database again.
    /// </summary>
    public class OrionErrorPageBase : Page
    {
        private const string ErrorKey = "OrionError";

        /// <summary>
        /// Whether the current request is the error page of a database fault.
        /// </summary>
        public static bool IsSqlFaulted
        {
            get
            {
                HttpContext context = HttpContext.Current;
                return context != null
                       && string.Equals(context.Request.QueryString["nosql"], "true", System.StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Keeps the error for the error page the request goes on to.
        /// </summary>
        public static void CacheError(HttpContext context, ErrorInspectorDetails details)
        {
            context.Items[ErrorKey] = details;
            if (context.Session != null)
                context.Session[ErrorKey] = details;
        }

        /// <summary>
        /// Keeps the error and hands the request over to its error page.
        /// </summary>
        public static void TransferToErrorPage(HttpContext context, ErrorInspectorDetails details)
        {
            CacheError(context, details);
            context.Server.Transfer(details.ErrorPageResolved);
        }

    }
}
