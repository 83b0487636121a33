/*
 * A HyperLink drawn as a styled button. Its text comes from resources keyed by CommonButtonType
 * unless CustomText is chosen, and its CSS classes come from DisplayType. Configure runs on load
 * and again before rendering if the classes are still missing. An image URL skips the text and
 * styling and renders a plain link.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.UI
{
    public class LocalizableButtonLink : HyperLink
    {
        public CommonButtonType LocalizedText { get; set; }
        public ButtonType DisplayType { get; set; }

        /// <summary>
        /// Classes are appended rather than replaced, so RenderControl checks for " sw-btn" before
        /// calling this again.
        /// </summary>
        protected void Configure()
        {
            if (!string.IsNullOrEmpty(this.ImageUrl))
            {
                this.Attributes["automation"] = this.ImageUrl;
                return;
            }

            if (LocalizedText != CommonButtonType.CustomText)
            {
                // Setting Text together with a non-CustomText value is rejected only on a first,
                // non-async request. On postbacks or async pages the text is overwritten without
                // error.
                if (!string.IsNullOrEmpty(this.Text)
                    && (this.Page == null || !this.Page.IsPostBack && !this.Page.IsAsync))
                {
                    throw new ArgumentException(
                        "LocalizedText must be set to 'CustomText' if text is set.");
                }

                // The resource key is the prefix plus the enum name, so Cancel looks up
                // "CommonButtonType_Cancel".
                this.Text = Resources.ResourceManager.GetString("CommonButtonType_" + LocalizedText);
                this.Attributes["automation"] = this.Text;
            }

            switch (DisplayType)
            {
                case ButtonType.Primary:
                    CssClass += " sw-btn-primary sw-btn";
                    break;
                case ButtonType.Secondary:
                    CssClass += " sw-btn-secondary sw-btn";
                    break;
                case ButtonType.Small:
                    CssClass += " sw-btn-small sw-btn";
                    break;
                case ButtonType.Resource:
                    CssClass += " sw-btn-resource sw-btn";
                    break;
                default:
                    CssClass += " sw-btn";
                    break;
            }

            // The contains check stops a repeated Configure from adding sw-btn-cancel twice.
            if (LocalizedText == CommonButtonType.Cancel && !CssClass.Contains("sw-btn-cancel"))
            {
                CssClass += " sw-btn-cancel";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // The automation attribute is set from the current text with '>' removed. Configure
            // may then replace it with the image URL or the resource text.
            this.Attributes["automation"] = (this.Text ?? string.Empty).Replace(">", string.Empty);
            base.OnLoad(e);
            Configure();
        }

        public override void RenderControl(HtmlTextWriter writer)
        {
            this.Attributes["automation"] = (this.Text ?? string.Empty).Replace(">", string.Empty);
            if (!CssClass.Contains(" sw-btn"))
            {
                Configure();
            }
            base.RenderControl(writer);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(this.ImageUrl))
            {
                base.Render(writer);
                return;
            }

            // Non-image links are written through LocalizableButton.WriteHtml, which is handed the
            // base rendering as a delegate.
            LocalizableButton.WriteHtml(base.Render, writer, DisplayType, this.Text);
        }
    }
}
