/*
 * Changes a page's header controls at runtime by finding a stylesheet link by its href and
 * removing it. It also reads the Internet Explorer version from the request's browser
 * capabilities.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;

namespace ValteMex.Netflow.Web.Utility
{
    /// <summary>
    /// This class is for doing some dynamic operations on the html header block
    /// Useful for finding and removing CSS stylesheet references, etc.
    /// </summary>
    public static class CSSUtils
    {		
		#region BLL
		internal static HtmlLink FindCSSLink(string style, Page page)
		{
            foreach (var controlInHeader in page.Header.Controls)
            {
                HtmlLink existingLink = controlInHeader as HtmlLink;
                // Both attributes must equal "text/css" and "stylesheet" exactly, so a link
                // without them is never found, while the href comparison ignores case. The first
                // match wins.
                if (existingLink != null && existingLink.Attributes["type"] == "text/css" && existingLink.Attributes["rel"] == "stylesheet" && existingLink.Href.Equals(style, StringComparison.InvariantCultureIgnoreCase))
                {
                    return existingLink;
                }
            }

			return null;
		}


		public static void RemoveStylesheet(string style, Page page)
		{
			HtmlLink link = FindCSSLink(style, page);
			// Nothing is removed when no matching link exists.
			if( link != null)
			{
				page.Header.Controls.Remove( link );
			}
		}

		public static float GetInternetExplorerVersion(HttpRequest request)
		{
			const float VERSION_NOT_DETERMINED = -1f;
			float ieVersion = VERSION_NOT_DETERMINED;
			HttpBrowserCapabilities browser = request.Browser;
			if(browser.Browser == "IE")
			{
				// The version is the major and minor parts added together, e.g. major 7 and minor
				// 0.5 give 7.5. Any other browser gets -1.
				ieVersion = (float)(browser.MajorVersion + browser.MinorVersion);
			}
			return ieVersion;
		}
		#endregion
    }
}
