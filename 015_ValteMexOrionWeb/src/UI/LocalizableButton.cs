/*
 * LinkButton that takes its caption from a resource string keyed by LocalizedText and its CSS
 * classes from DisplayType. Configure applies both. OnLoad calls it, and RenderControl calls it
 * again when the classes show it has not run yet. Render keeps only the opening anchor tag that
 * the base control produces, then writes its own nested spans holding the HTML-encoded text and
 * closes the anchor itself.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.IO;
using System.Text;
using System.Web;
using ValteMex.Orion.Core.Common.i18n;

namespace ValteMex.Orion.Web.UI
{
    /// <summary>
    /// Allows localization of common buttons for Orion modules.
    /// </summary>
    public class LocalizableButton : LinkButton
    {
        /// <summary>
        /// Gets or sets the type of the localized text.
        /// </summary>
        /// <value>The type of the localized text.</value>
        public CommonButtonType LocalizedText { get; set; }

        /// <summary>
        /// Gets or sets the type of the display.
        /// </summary>
        /// <value>The type of the display.</value>
        public ButtonType DisplayType { get; set; }

        /// <summary>
        /// Configures this instance.
        /// </summary>
        protected void Configure ()
        {
            // With a predefined LocalizedText, a Text set in markup throws on a first, non-async
            // request or when there is no page. On postbacks and async pages the existing Text is
            // overwritten instead.
            if (LocalizedText != CommonButtonType.CustomText)
            {
                if (!String.IsNullOrEmpty(Text))
                    if (Page == null ||
                        (!Page.IsPostBack && !Page.IsAsync))
                        throw new ArgumentException("LocalizedText must be set to 'CustomText' if text is set.");
                // The key is "CommonButtonType_" plus the enum name; Cancel looks up
                // "CommonButtonType_Cancel".
                this.Text = ValteMex.Orion.Core.Strings.Resources.ResourceManager.GetString("CommonButtonType_" + this.LocalizedText);
                Attributes ["automation"] = Text;
            }
            

            switch (DisplayType)
            {
                case ButtonType.Primary:
                    this.CssClass += " sw-btn-primary sw-btn";
                    break;
                case ButtonType.Secondary:
                    this.CssClass += " sw-btn-secondary sw-btn";
                    break;
                case ButtonType.SmallNeutral:
                case ButtonType.Small:
                    this.CssClass += " sw-btn-small sw-btn";
                    break;
                case ButtonType.Resource:
                    this.CssClass += " sw-btn-resource sw-btn";
                    break;
                default:
                    this.CssClass += " sw-btn";
                    break;
            }
            // The Contains check keeps a second Configure call from adding sw-btn-cancel twice.
            if (this.LocalizedText == CommonButtonType.Cancel && !this.CssClass.Contains("sw-btn-cancel"))
            {
                this.CssClass += " sw-btn-cancel";
            }
        }

        protected override void OnLoad (EventArgs e)
        {
            // Set from the raw Text with '>' removed. For predefined text, Configure then replaces
            // it with the resource string.
            Attributes ["automation"] = (Text ?? "").Replace (">", "");
            base.OnLoad (e);
            Configure ();
        }

        public override void RenderControl(HtmlTextWriter writer)
        {
            Attributes["automation"] = (Text ?? "").Replace(">", "");

            // Every branch of Configure appends " sw-btn", so a missing token means Configure has
            // not run, for example when OnLoad was skipped.
            if (!CssClass.Contains(" sw-btn"))
            {
                Configure (); 
            }

            if (!Enabled)
            {
                CssClass += " sw-btn-disabled";
            }
            else
            {
                // Removes only the class name; the space before it stays in CssClass.
                CssClass = CssClass.Replace("sw-btn-disabled", string.Empty);
            }

            base.RenderControl(writer);
        }

        /// <summary>
        /// Renders the base control into a buffer and keeps everything up to and including the
        /// first '&gt;', which is the anchor's opening tag with its attributes. If the output has
        /// no '&gt;', nothing from it is kept. The text is HTML-encoded, so markup in Text appears
        /// literally.
        /// </summary>
        internal static void WriteHtml(Action<HtmlTextWriter> renderer, HtmlTextWriter writer, ButtonType DisplayType, string Text)
        {
            string html = "";
            StringBuilder sb = new StringBuilder ();
            using (StringWriter sw = new StringWriter (sb))
            using (HtmlTextWriter widgetWriter = new HtmlTextWriter (sw))
            {
                renderer(widgetWriter);
                widgetWriter.Flush ();
                html = widgetWriter.InnerWriter.ToString ();
            }
            html = html.Substring (0, html.IndexOf (">") + 1);
            var text = html;

            writer.Write (text);
            writer.Write ("<span class=\"sw-btn-c\"><span class=\"sw-btn-t\">");
            
            writer.Write(HttpUtility.HtmlEncode(Text));
            
            writer.Write ("</span></span>");
            writer.Write ("</a>");
            }

        protected override void Render(HtmlTextWriter writer)
        {
            // Passes the base LinkButton rendering so that its id, href and classes survive in the
            // kept opening tag.
            WriteHtml(base.Render, writer, DisplayType, Text);
        }
    }
}
