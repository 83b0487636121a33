using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Text.RegularExpressions;
using System.Collections.Specialized;
using ValteMex.Orion.Web.DAL;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Web.HttpModules
{
    /// <summary>
    /// Enables URL proxy processing
    /// </summary>
    public class WebProxy : IHttpModule
    {
        private static readonly Log _Log = new Log();
        /// <summary>
        /// Keyed by managed thread id, so BeginRequest and EndRequest of one request must run on
        /// the same thread. The stored cookie may be null, and an entry is never removed; each
        /// thread's next request overwrites it.
        /// </summary>
        private static Dictionary<int, HttpCookie> FormsAuthCookies = new Dictionary<int, HttpCookie>();
        private static string FormsAuthCookieName;

        #region IHttpModule Members
        /// <summary>
        /// Initializes HttpModule, loads the urls to match and adds event handlers
        /// </summary>
        /// <param name="application"></param>
        public void Init(HttpApplication application)
        {
            // These fields are static and shared by all module instances, and Init runs once per
            // HttpApplication instance.
            FormsAuthCookieName = FormsAuthentication.FormsCookieName;

            //Fills the proxy handlers
            WebProxyDAL.FetchProxyHandlers();

            //Register Event Handlers
            application.BeginRequest += new EventHandler(OnBeginRequest);
            application.EndRequest += new EventHandler(OnEndRequest);
        }

        /// <summary>
        /// Occurs when the http application begins handeling an http request
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBeginRequest(object sender, EventArgs e)
        {
            HttpApplication webApp = (HttpApplication)sender;
            HttpContext context = webApp.Context;
            //Remove existing Session cookie when Login.aspx receives a request with AccountID and Password
            if (context.Request.QueryString["AccountID"] != null && context.Request.QueryString["Password"] != null)
            {
                if (context.Request.Cookies[FormsAuthCookieName] != null)
                {
                    context.Request.Cookies.Remove(FormsAuthCookieName);
                }
            }
            //Records the value of the forms auth cookie per thread
            lock (FormsAuthCookies)
            {
                if (FormsAuthCookies.ContainsKey(System.Threading.Thread.CurrentThread.ManagedThreadId))
                {
                    FormsAuthCookies[System.Threading.Thread.CurrentThread.ManagedThreadId] = context.Request.Cookies[FormsAuthCookieName];
                }
                else
                {
                    FormsAuthCookies.Add(System.Threading.Thread.CurrentThread.ManagedThreadId, context.Request.Cookies[FormsAuthCookieName]);
                }
            }

            //Iterate through the Key/Value list to find path that matches the request path
            foreach (KeyValuePair<Regex, string> handler in WebProxyDAL.ProxyHandlers)
            {
                // Matching is against path plus query. With a cookie, the first matching handler
                // rewrites the path and stops the loop. Without one, Response.Redirect ends the
                // response.
                if (handler.Key.IsMatch(context.Request.Url.PathAndQuery))
                {
                    if (context.Request.Cookies[FormsAuthCookieName] == null)
                    {
                        string loginUrl = FormsAuthentication.LoginUrl;
                        // The check is a substring test. It keeps requests for the login page
                        // itself from redirecting to login in a loop.
                        if (!context.Request.Url.PathAndQuery.Contains(loginUrl))
                        {
                            context.Items["RequestStartTime"] = DateTime.Now;

                            //if our ReturnUrl would end up being / then strip it off.
                            string redirectTo = null;
                            // A bare "/" is not kept as a ReturnUrl. For example, "/a.aspx?x=1"
                            // becomes loginUrl + "?ReturnUrl=%2fa.aspx%3fx%3d1".
                            if (!string.IsNullOrEmpty(context.Request.Url.PathAndQuery) && context.Request.Url.PathAndQuery != "/")
                            {
                                redirectTo = (loginUrl + "?ReturnUrl=" + HttpUtility.UrlEncode(context.Request.Url.PathAndQuery));
                            }
                            else
                            {
                                redirectTo = loginUrl;
                            }
                            _Log.InfoFormat("Proxy WebRequest for '{0}' matches '{1}'.  Client redirected to '{2}'", context.Request.Url.PathAndQuery,handler.Key.ToString(),redirectTo);
                            context.Response.Redirect(redirectTo);
                        }
                    }
                    else
                    {
                        // RewritePath replaces the request path, so the path the client asked for
                        // is stored first.
                        context.Items["OriginalPathAndQuery"] = context.Request.Url.PathAndQuery;
                        _Log.InfoFormat("Proxy WebRequest for '{0}' matches '{1}'.  Client redirected to '{2}'", context.Request.Url.PathAndQuery,handler.Key.ToString(),handler.Value);
                        context.RewritePath(handler.Value);
                        break;
                    }
                }
            }
        }//End_OnBeginRequest

        /// <summary>
        /// Returns the URL our client originated from - so we can bounce back to it after login!
        /// </summary>
        /// <param name="RequestUrl">The current request URI (which should be some form of Login.aspx attempt)</param>
        /// <returns>The login URI.Query that Login.aspx will see when we redirect it</returns>
        private string ReturnUrlFromRequest(Uri RequestUrl)
        {
            string query = RequestUrl.Query;
            NameValueCollection queryKeyVal = System.Web.HttpUtility.ParseQueryString(query);
            if (queryKeyVal != null && queryKeyVal["ReturnUrl"] != null)
            {
                return queryKeyVal["ReturnUrl"];
            }
            return string.Empty;
        }

        /// <summary>
        /// Occurs when httpmodule services stop processing an http request
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEndRequest(object sender, EventArgs e)
        {
            HttpApplication webApp = (HttpApplication)sender;
            HttpContext context = webApp.Context;
            // The cookie counts as dead only when it has a value that decrypts to null or to an
            // expired ticket. An empty value, or a decrypt that throws, leaves it counted as
            // alive.
            bool deadCookie = false;
            HttpCookie formsAuthCookie = context.Request.Cookies[FormsAuthCookieName];
            if (formsAuthCookie != null)
            {
                try
                {
                    if (!string.IsNullOrEmpty(formsAuthCookie.Value))
                    {
                        FormsAuthenticationTicket decryptedTicket = FormsAuthentication.Decrypt(formsAuthCookie.Value);
                        if (decryptedTicket == null || decryptedTicket.Expired)
                        {
                            deadCookie = true;
                        }
                    }
                }
                catch (Exception) { }
            }
            //First condition, if there is no valid forms authentication cookie in the current request
            //Second condition, if there was a page that was navigated to using POST and a login response
            if (formsAuthCookie == null || deadCookie)
            {
                HttpCookie sessionAuthCookie;
                bool found;
                lock (FormsAuthCookies)
                {
                    found = FormsAuthCookies.TryGetValue(System.Threading.Thread.CurrentThread.ManagedThreadId, out sessionAuthCookie);
                }

                string loginUrl = FormsAuthentication.LoginUrl;
                if (found && sessionAuthCookie != null)
                {
                    // The login page and "/Default.aspx" are left untouched.
                    if (!context.Request.Url.PathAndQuery.Contains(loginUrl) && context.Request.Url.PathAndQuery != "/Default.aspx")
                    {
                        string redirectTo = null;
                        if (!string.IsNullOrEmpty(context.Request.Url.PathAndQuery) && context.Request.Url.PathAndQuery != "/")
                        {
                            redirectTo = (loginUrl + "?sessionTimeout=yes&ReturnUrl=" + HttpUtility.UrlEncode(context.Request.Url.PathAndQuery));
                        }
                        else
                        {
                            redirectTo = (loginUrl + "?sessionTimeout=yes");
                        }

                        //first we must determine what the request type is, as we will only redirect asp.net web forms
                        //we need to send appropriate response back for all other requests
                        string requestFilePath = context.Request.FilePath;

                        // Web service calls get 403 instead of a redirect, since a login page is
                        // no use to a script client. Only this extension test ignores case.
                        if (requestFilePath.EndsWith(".asmx", StringComparison.InvariantCultureIgnoreCase))
                        {
                            context.Response.Clear();
                            context.Response.StatusCode = 403;
                            _Log.InfoFormat("WebRequest for '{0}' occurred after the session had timed-out. '403 Forbidden' responded", context.Request.Url.ToString(), redirectTo);
                            return;
                        }

                        // && binds tighter than ||, so the 302 case applies only when the existing
                        // redirect already points at the login URL. Other file types get no
                        // change, but still return below without reaching the 401.1 handling.
                        if (requestFilePath.EndsWith(".aspx") || requestFilePath.EndsWith(".html") || requestFilePath.EndsWith(".htm") || context.Response.StatusCode == 302 && context.Response.RedirectLocation.Contains(loginUrl))
                        {
                            context.Response.Clear();
                            context.Response.AddHeader("Location", redirectTo);
                            context.Response.StatusCode = 302;
                            _Log.InfoFormat("WebRequest for '{0}' occurred after the session had timed-out.  Client redirected to {1}", context.Request.Url.ToString(), redirectTo);
                        }
                        return;
                    }
                }
            }
            // This handling is reached only when the session-timeout branch above did not return.
            if (context.Response.StatusCode == 401 && context.Response.SubStatusCode == 1)
            {
                string ReturnUrlValue = ReturnUrlFromRequest(context.Request.Url);

                // The login path is fixed here rather than taken from
                // FormsAuthentication.LoginUrl. ReturnUrl is carried over from the current
                // request's own ReturnUrl.
                string redirectTo = "/Orion/Login.aspx?ReturnUrl=" + HttpUtility.UrlEncode(ReturnUrlValue);

                //HTTP 401.1 - Unauthorized: Logon Failed

                context.Response.Clear();
                // Both a meta refresh and a script redirect are written, so either one takes the
                // browser to the login page.
                context.Response.Write("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\"><html><head><title>ValteMex Orion</title><meta http-equiv=\"REFRESH\" content=\"0;url=" +
                            redirectTo + "\"></HEAD><BODY><script>window.location = '" + redirectTo + "';</script></BODY></HTML>");

                _Log.InfoFormat("WebRequest for '{0}' resulted in HTTP 401.1-Unauthorized.  Client redirected to {1}", context.Request.Url.ToString(), redirectTo);

                return;
            }
        }//End OnEndRequest
        public void Dispose()
        {
            // noop
        }//End Dispose
        #endregion
        /// <summary>
        /// Implements a temporary HttpHandler
        /// </summary>
        public class TempHttpHandler : IHttpHandler, IRequiresSessionState
        {
            internal readonly IHttpHandler OriginalHandler;
            public TempHttpHandler(IHttpHandler originalHandler)
            {
                OriginalHandler = originalHandler;
            }
            public void ProcessRequest(HttpContext context)
            {
                throw new InvalidOperationException("ValteMex.Orion.Web.HttpModules.WebProxy.TempHttpHandler cannot process requests.");
            }
            public bool IsReusable
            {
                get { return false; }
            }
        }
    }//End Class

}//End Namespace
