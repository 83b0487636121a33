using System;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace ValteMex.Orion.Web.UI
{
    /// <summary>
    /// For pages with master pages, that would other have an empty white line above forms and breadcrumbs in the space
    /// left for the page link gutter, this is a content place holder which functions like a page link gutter, but will only
    /// produce its contents if they are not strictly white space
    /// </summary>
    public class PageLinkMasterGutter : ContentPlaceHolder
    {
        // Hiding viewstate makes it a little faster and more predictable for consumers
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.EnableViewState = false;
        }

        // These child elements need to be wrapped in a div
        // Since we don't want an empty div, check to see if there is content beforehand
        protected override void Render(HtmlTextWriter writer)
        {
            // Uses the same buffered test as PageLinkGutter, so an all-whitespace content region
            // renders nothing, not an empty div.
            PageLinkGutter.OptionallyRender(this.RenderChildren, writer);
        }
    }
}
