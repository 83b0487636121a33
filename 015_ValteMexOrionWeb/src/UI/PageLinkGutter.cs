using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
namespace ValteMex.Orion.Web.UI
{
    // The "Link Gutter" will standardize the placement of links in the content area underneath
    // the title block (<h1>) at the top of most pages in Orion.
    // These links will be placed below and to the right of the <h1> on pages that have both, but will
    // be placed above the title block on pages that don't have one, such as the Getting Started
    // and Create page. (The box itself will be completely hidden if there are no links.)
    // For vertical alignment purposes, the <h1> and these links are wrapped in a div just as they
    // were before this change, so the <h1> will go first, and the links will go third
    public class PageLinkGutter : PlaceHolder
    {
	// Hiding viewstate makes it a little faster and more predictable for consumers
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Viewstate is turned off after base.OnInit, so child controls added later do not
            // persist state across postbacks.
            this.EnableViewState = false;
        }

        // These child elements need to be wrapped in a div
        // Since we don't want an empty div, check to see if there is content beforehand
        protected override void Render(HtmlTextWriter writer)
        {
            // Children are rendered into a buffer first so the wrapper div is written only when
            // they produce visible text.
            OptionallyRender(this.RenderChildren, writer);
        }

        /// <summary>
        /// Only these four characters count as blank; other whitespace such as non-breaking spaces
        /// is treated as content and causes the div to be emitted.
        /// </summary>
        const string WhiteSpaceChars = " \t\n\r";

        // Since we have the ability to find actual whitespace characters instead of doing all the triming, ... 
        // while we're at it, let's make a method that sweeps it under the rug in general.
        // We're not doing this with a regex mostly because this is the performance hotspot sometimes
        internal static void OptionallyRender(Action<HtmlTextWriter> tryrender, HtmlTextWriter final)
        {
            // The children render into a throwaway writer; nothing reaches the final writer unless
            // a non-blank character is found.
            using (StringWriter swTest = new StringWriter())
            using (HtmlTextWriter innards = new HtmlTextWriter(swTest))
            {
                tryrender(innards);
                // The flush is needed before reading swTest, or buffered output could be missing
                // from the test.
                innards.Flush();

                String innerString = swTest.ToString();

                // Stops at the first non-blank character, so the cost is proportional to the
                // leading whitespace, not the whole output. Blank or empty output writes nothing
                // at all.
                foreach (char c in innerString)
                    if (WhiteSpaceChars.IndexOf(c) < 0)
                    {
                        final.Write(@"<div class=""sw-hdr-links"">");
                        final.Write(innerString);
                        final.Write(@"</div>");
                        return;
                    }
            }
        }
    }
}
