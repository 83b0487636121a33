/*
 * Gathers what an error page needs to describe one failure: a random ID, the time, the request and
 * user when an HTTP context exists, and the exception. ErrorSite and ErrorType are worked out
 * lazily from the exception and cached until Error is set again.
 */
using System;
using System.Reflection;
using System.Web;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Strings;
using Resources = ValteMex.Orion.Core.Strings.Resources;

namespace ValteMex.Orion.Web
{
    [Serializable]
    public class ErrorInspectorDetails
    {
        private Exception _error;

        private string _errorSite;

        private string _errorType;

        public ErrorInspectorDetails()
        {
            Title = Resources.LIBCODE_VB1_11;
            // "N" gives 32 hex digits with no hyphens, which ErrorPageResolved puts in the query
            // string.
            Id = Guid.NewGuid().ToString("N");
            ErrorPage = "/Orion/Error.aspx";
            When = DateTime.Now;
            var context = HttpContext.Current;
            // Outside a request only the defaults above are set, and the request and user
            // properties stay null.
            if (context == null)
            {
                return;
            }

            HttpMethod = context.Request.HttpMethod;
            RequestUrl = context.Request.Url;
            ReferrerUrl = context.Request.UrlReferrer;
            // Without a profile, a resource string is used as the user name.
            User = context.Profile != null ? context.Profile.UserName : Resources.TokenSubstException_ResourceFileNotFound_HelpfulHints;
        }

        public string Id { get; private set; }

        public Exception Error
        {
            get { return _error; }
            set
            {
                // Clearing the cached values makes the next read of ErrorSite or ErrorType
                // recompute them for the new exception.
                _errorSite = _errorType = null;
                _error = value;
            }
        }

        public string Title { get; set; }

        public DateTime When { get; set; }

        public string User { get; set; }

        public Uri RequestUrl { get; set; }

        public Uri ReferrerUrl { get; set; }

        public string HttpMethod { get; set; }

        public string ErrorSite
        {
            get
            {
                this.Reinit();

                return _errorSite;
            }
        }

        public string ErrorType
        {
            get
            {
                this.Reinit();

                return _errorType;
            }
        }

        public string HtmlHelpfulHints { get; set; }

        public string ErrorPage { get; set; }

        /// <summary>
        /// URL of the error page with the GET parameter <code>id</code> (this error ID).
        /// </summary>
        public string ErrorPageResolved
        {
            // Appends the ID with '&' if the page already has a query string, and with '?'
            // otherwise: "/Orion/Error.aspx" becomes "/Orion/Error.aspx?id=" followed by the ID.
            get { return this.ErrorPage + (this.ErrorPage.Contains("?") ? "&" : "?") + "id=" + this.Id; }
        }

        private void Reinit()
        {
            if (Error == null)
            {
                _errorSite = string.Empty;
                _errorType = string.Empty;

                return;
            }

            // A non-null site means both values were already computed for the current Error.
            if (_errorSite != null)
            {
                return;
            }

            if (Error.TargetSite == null)
            {
                _errorSite = string.Empty;
            }
            else
            {
                string assembly = Error.TargetSite.DeclaringType.Assembly.GetName().Name;
                // ASP.NET gives its dynamically compiled assemblies generated suffixes. These
                // prefixes are reduced to a fixed name, so "App_Web_" followed by any suffix
                // becomes "App_Web", and the site reads App_Web.Type.Method.
                if (assembly.StartsWith("App_Code"))
                {
                    assembly = "App_Code";
                }
                else if (assembly.StartsWith("App_global.asax"))
                {
                    assembly = "App_global.asax";
                }
                else if (assembly.StartsWith("App_GlobalResource."))
                {
                    assembly = "App_GlobalResources";
                }
                else if (assembly.StartsWith("App_Web_"))
                {
                    assembly = "App_Web";
                }

                string type = Error.TargetSite.DeclaringType.Name;
                string method = Error.TargetSite.Name;
                _errorSite = assembly + "." + type + "." + method;
            }

            _errorType = Error.GetType().FullName;
        }
    }
}
