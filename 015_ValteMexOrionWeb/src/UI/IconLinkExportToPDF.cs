/*
 * Registers ExportToPdf.js at the bottom of the page during init and renders a single export link.
 * The link calls ExportToPDF(), or ExportToPDFFromUrl with PageUrl when PageUrl is set.
 */
using System;
using System.Web.UI;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.UI
{
    public class IconLinkExportToPDF : Control
    {
        [PersistenceMode(PersistenceMode.Attribute)]
        public string PageUrl { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            OrionInclude.CoreFile("ExportToPdf.js", OrionInclude.Section.Bottom);
        }
        
		private static void MakeMarkup(HtmlTextWriter writer, string pageUrl)
		{
            // Returning false from onclick keeps the browser from following the '#' href. Both
            // render overrides write only this markup.
            writer.Write(
				string.Format(
				@"<a href='#' id='ExportToPdf' class='exportToPdf sw-hdr-links-export' onclick='{0} return false;'>{1}</a>", 
                string.IsNullOrEmpty(pageUrl) ? "ExportToPDF();" : string.Format(@"ExportToPDFFromUrl(""{0}"");", pageUrl),
                Resources.LIBCODE_PCC_27));
        }
        
        public override void RenderControl(HtmlTextWriter writer)
		{
			MakeMarkup(writer, this.PageUrl);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			MakeMarkup(writer, this.PageUrl);
		}
    }
}
