using System;
using System.Web.UI;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.UI
{
    /// <summary>
	/// This user control is used on WebResource.ascx 
	/// to inform the user that there is no content for the resource, and that adding the necessary properties
    /// - such as a device or a report - will complete the control.
	/// </summary>   
    public class WebResourceWantsEdit : UserControl
    {
        /// <summary>
        /// Gets or sets the URL to redirect to when editing the resource.
        /// </summary>
        public string EditUrl { get; set; }

        /// <summary>
        /// Gets or sets the text to be displayed giving the user information on how to use the resource.
        /// </summary>	
        public string HelpfulHtml { get; set; }

        /// <summary>
        /// Gets or sets the URL of the watermark image to be displayed behind the text
        /// </summary>
        public string WatermarkImage { get; set; }
        /// <summary>
        /// Gets or sets the watermark height, if none is specified the height will be equal to your image height.
        /// </summary>
        public int? WatermarkHeight { get; set; }
        /// <summary>
        /// Gets or sets the watermark width, if none is specified the width will be equal to your image width.
        /// </summary>
        public int? WatermarkWidth { get; set; }
        /// <summary>
        /// Gets or sets the watermark background color
        /// </summary>
        public string WatermarkBackgroundColor { get; set; }
        /// <summary>
        /// Gets or sets the background position (x axis)
        /// </summary>
        public string BackgroundPosition { get; set; }
        /// <summary>
        /// Builds the text to place onto the resource.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            // The class attribute is left open here. The next Write appends an optional class and
            // then closes the quote.
            writer.Write("<div class=\"sw-text-reset sw-resource-wantedit");
            var noWatermark = String.IsNullOrEmpty(WatermarkImage);
            // Background image, padding and colour are emitted only when WatermarkImage is set.
            // The padding-right reserves the watermark width. BackgroundPosition is emitted
            // whenever it is not null, even without a watermark, and an empty string yields an
            // empty declaration.
            writer.Write("{0}\" style=\"{1}{2}{3}{4}\">",
                         noWatermark ? " sw-resource-wantedit-nowatermark" : string.Empty,
                         noWatermark ? string.Empty : "background-image:url(" + WatermarkImage + ");",
                         (!noWatermark && WatermarkWidth.HasValue) ? "padding-right:" + WatermarkWidth + "px;" : string.Empty,
                         (noWatermark || String.IsNullOrEmpty(WatermarkBackgroundColor)) ? string.Empty : "background-color:" + WatermarkBackgroundColor + ";",
                         BackgroundPosition == null ? "" : "background-position:" + BackgroundPosition + ";"
                         );
            // A minimum height is set from WatermarkHeight only when a watermark is shown.
            writer.Write("<div{0}><div>", (!noWatermark && WatermarkHeight.HasValue) ? " style=\"min-height:" + WatermarkHeight.Value + "px;\"" : string.Empty);
            // HelpfulHtml is written verbatim as markup. Null writes nothing.
            writer.Write(this.HelpfulHtml ?? string.Empty);
            // The edit link appears only for a non-empty EditUrl, which is inserted into href as
            // given.
            if (!string.IsNullOrEmpty(this.EditUrl))
            {
                writer.Write("<div class=\"sw-resource-wantedit-link\">&raquo; <a class=\"sw-link\" href=\"" + this.EditUrl + "\">" + Resources.LIBCODE_PCC_28 + "</a></div>");
            }
            // Closes the outer div and the two inner divs opened above, in that nesting order.
            writer.Write("</div></div></div>");
        }
    }
}
