using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;

namespace ValteMex.Tests.NetflowWeb
{
    /// <summary>
    /// A request context with its own in-process session, as one user of the site has.
    /// </summary>
    internal static class Sessions
    {
        public static HttpContext NewContext()
        {
            var context = new HttpContext(new SimpleWorkerRequest("/", Path.GetTempPath(), "page.aspx", "", new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            return context;
        }
    }
}
