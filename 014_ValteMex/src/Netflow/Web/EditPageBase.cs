/*
 * Base for edit pages that remember where to send the user when editing ends. On the first request
 * OnLoad takes the return path from the ViewPath query value, keeps it only if IsLocalUrl accepts
 * it, and stores it in ViewState so it survives postbacks. DoRedirect later sends the response
 * there.
 */
using System;
using System.Web.UI;

namespace ValteMex.Netflow.Web
{
    public abstract class EditPageBase : Page
    {
        protected override void OnLoad(EventArgs e)
        {
            if (!IsPostBack)
            {
                string viewPath = Request.QueryString["ViewPath"];
                // An empty query string or a ViewPath that is not local falls back to the NetFlow
                // settings page. For example, ViewPath=//other/x leads to the settings page.
                ViewState["pathToRedirect"] = (Request.QueryString.ToString() == String.Empty || !IsLocalUrl(viewPath) ? "/Orion/TrafficAnalysis/Admin/NetflowSettings.aspx" : viewPath);
            }
            base.OnLoad(e);
        }

        private bool IsLocalUrl(string url)
        {
            if (String.IsNullOrEmpty(url))
                return false;
            // Rejects paths that start with two slashes or backslashes in any mix, such as
            // "//host/page", which browsers treat as links to another host.
            if (url.Length > 1 && (url[0] == '/' || url[0] == '\\') && (url[1] == '/' || url[1] == '\\'))
                return false;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out uri))
                return false;
            // Relative URIs such as "/Orion/View.aspx" pass. Absolute ones must use http or https
            // and name the current request's host, compared without regard to case.
            if (!uri.IsAbsoluteUri)
                return true;
            return (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                && String.Equals(uri.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase);
        }

        protected virtual void DoRedirect()
        {
            // Relies on OnLoad having stored the path on the first request.
            Response.Redirect((string)ViewState["pathToRedirect"]);
        }
    }
}
