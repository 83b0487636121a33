using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace ValteMex.Orion.Web
{
    public static class ControlHelper
    {
        /// <summary>
        /// Links the stylesheet in the page's header, once.
        /// </summary>
        public static void AddStylesheet(Page page, string stylesheetPath)
        {
            string url = page.ResolveUrl(stylesheetPath);
            if (GetCurrentStylesheets(page).Contains(url))
                return;
            var link = new HtmlLink { Href = url };
            link.Attributes["rel"] = "stylesheet";
            link.Attributes["type"] = "text/css";
            page.Header.Controls.Add(link);
        }

        /// <summary>
        /// The urls of the stylesheets linked in the page's header.
        /// </summary>
        public static List<string> GetCurrentStylesheets(Page page)
        {
            return page.Header.Controls.OfType<HtmlLink>()
                .Where(l => string.Equals(l.Attributes["rel"], "stylesheet", System.StringComparison.OrdinalIgnoreCase))
                .Select(l => page.ResolveUrl(l.Href)).ToList();
        }

        /// <summary>
        /// The control of the id in the control or anywhere below it; null when there is none.
        /// </summary>
        public static Control FindControlRecursive(Control root, string id)
        {
            if (root == null)
                return null;
            if (root.ID == id)
                return root;
            foreach (Control child in root.Controls)
            {
                Control found = FindControlRecursive(child, id);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
