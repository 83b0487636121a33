/*
 * Renders an inline failure notice: the HTML-encoded Text in a styled div. When DataSource is set,
 * a link to its ErrorPageResolved follows, opening in a browser window named "swerror".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.UI
{
    public class ExceptionWarning : UserControl
    {
        public ErrorInspectorDetails DataSource
        {
            get;
            set;
        }

        public string Text
        {
            get;
            set;
        }

        public bool HideStackTrace
        {
            get;
            set;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            writer.Write("<div class='sw-suggestion sw-suggestion-fail'><span class='sw-suggestion-icon'></span>");
            // Null Text renders as an empty notice rather than failing.
            writer.Write(HttpUtility.HtmlEncode(Text ?? string.Empty));
            if (DataSource != null)
            {
                writer.Write(" &raquo; <a class='sw-suggestion-link' target='swerror' href='" + DataSource.ErrorPageResolved + "'>");
                // The link caption comes from the localized resources.
                writer.Write(Resources.LIBCODE_VB0_41);
                writer.Write("</a>");
            }
            writer.Write("</div>");
        }
    }
}
