/*
 * Uses a session flag to record that the user left the Discovery Central page, so Return can send
 * them back there. Leave sets the flag, and every Return overload clears it and then redirects.
 */
using System.Web;
using System.Web.SessionState;

namespace ValteMex.Orion.Web.Helpers
{
    public static class DiscoveryCentralHelper
    {
        #region Members

        public const string DiscoveryCentralPageKey = "DiscoveryCentralPage";

        private static HttpSessionState Session
        {
            get { return HttpContext.Current.Session; }
        }

        #endregion

        #region Methods

        public static void Leave()
        {
            Session[DiscoveryCentralPageKey] = true;
        }

        public static void Return()
        {
            Return(string.Empty);
        }

        public static void Return(string url)
        {
            Return(url, false);
        }

        public static void Return(string url, bool endResponse)
        {
            // Because && binds tighter than ||, the target becomes Discovery Central when the flag
            // is true or the url is null or empty; otherwise the given url is kept. Return() with
            // no arguments therefore always goes to Discovery Central.
            if (Session[DiscoveryCentralPageKey] != null && (bool)Session[DiscoveryCentralPageKey] || string.IsNullOrEmpty(url))
            {
                url = "~/Orion/Admin/DiscoveryCentral.aspx";
            }
            // The flag is cleared before redirecting, so a later Return without a new Leave uses
            // the url it is given.
            Session[DiscoveryCentralPageKey] = false;
            // The overloads pass endResponse false, so the request carries on after the redirect
            // is issued.
            HttpContext.Current.Response.Redirect(url, endResponse);
        }

        #endregion
    }
}
