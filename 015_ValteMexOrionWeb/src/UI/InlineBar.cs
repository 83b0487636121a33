/*
 * Renders a bar inside a table cell as five segments in order: normal, warning, error, unknown,
 * and a background filling the rest to 100 percent. Each segment is a span holding an image whose
 * width is its percentage and whose height is BarHeight pixels. InlineBar fills one of the first
 * three percentages from a single value and threshold level before the same segments are built.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace ValteMex.Orion.Web.UI
{
    public class InlineMultiBar : HtmlTableCell
    {
        private const int DefaultBarHeight = 9;
        public int NormalPercentage { get; set; }
        public int WarningPercentage { get; set; }
        public int ErrorPercentage { get; set; }
        public int UnknownPercentage { get; set; }
        public int BarHeight { get; set; }

        public InlineMultiBar() : base()
        {
        }

        /// <summary>
        /// tagName is not used; the cell is always a td.
        /// </summary>
        public InlineMultiBar(string tagName) : base("td")
        {

        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            // Zero, the unset value, falls back to 9 pixels.
            if (BarHeight == 0)
            {
                BarHeight = DefaultBarHeight;
            }

            // The remainder is floored at zero: 50/20/10/0 leaves 20, while 70 and 40 give -10 and
            // so 0. The four given percentages are not clamped, so their widths can total over
            // 100%.
            int backgroundPercentage = 100 - NormalPercentage - WarningPercentage - ErrorPercentage - UnknownPercentage;
            backgroundPercentage = Math.Max(0, backgroundPercentage);
            HtmlGenericControl normalBar = GenerateBar("NormalBar", BarHeight, NormalPercentage);
            HtmlGenericControl warningBar = GenerateBar("WarningBar", BarHeight, WarningPercentage);
            HtmlGenericControl errorBar = GenerateBar("ErrorBar", BarHeight, ErrorPercentage);
            HtmlGenericControl unknownBar = GenerateBar("UnknownBar", BarHeight, UnknownPercentage);
            HtmlGenericControl backgroundBar = GenerateBar("BackgroundBar", BarHeight, backgroundPercentage);
            HtmlGenericControl wrapperDiv = new HtmlGenericControl("div");
            this.Controls.Add(wrapperDiv);
            wrapperDiv.Controls.Add(normalBar);
            wrapperDiv.Controls.Add(warningBar);
            wrapperDiv.Controls.Add(errorBar);
            wrapperDiv.Controls.Add(unknownBar);
            wrapperDiv.Controls.Add(backgroundBar);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
           
            // Overwrites any class set earlier, so the InlineMultiBar class applies to both this
            // control and InlineBar.
            Attributes["class"] = "InlineMultiBar";

            // Call CreateChildControls early so that it's available in OnLoad or CreateChildControls of the parent.
            EnsureChildControls();
        }

        private static HtmlGenericControl GenerateBar(string className, int height, int width)
        {
            HtmlGenericControl eventRendered = new HtmlGenericControl("span");
            // Height 1em with a font size equal to the bar height makes the span BarHeight pixels
            // tall as well, e.g. 9px.
            eventRendered.Style[HtmlTextWriterStyle.Height] = string.Format("{0}em", 1);
            eventRendered.Style[HtmlTextWriterStyle.FontSize] = string.Format("{0}px", height);
            eventRendered.Style[HtmlTextWriterStyle.Margin] = "0 0 0 0";
            eventRendered.Attributes["class"] = className;

            HtmlImage image = new HtmlImage();
            image.Src = "/Orion/js/extjs/resources/images/default/s.gif";
            image.Style[HtmlTextWriterStyle.Height] = string.Format("{0}px", height);
            image.Style[HtmlTextWriterStyle.Width] = string.Format("{0}%", width);
            eventRendered.Controls.Add(image);
            return eventRendered;
        }
    }

    public class InlineBar : InlineMultiBar
    {
        public enum ThresholdLevel
        {
            Normal,
            Warning,
            Error
        }

        public double Percentage { get; set; }
        public ThresholdLevel ThresholdLevelValue { get; set; }

        public InlineBar() : base()
        {
        }

        public InlineBar(string tagName) : base("td")
        {
        }

        /// <summary>
        /// The cast truncates: 42.9 fills 42%, leaving 58 for the background. Only the chosen
        /// level's field is set; the others keep whatever values they already hold, 0 by default.
        /// </summary>
        protected override void CreateChildControls()
        {
            switch (ThresholdLevelValue)
            {
                case ThresholdLevel.Warning:
                    WarningPercentage = (int)Percentage;
                    break;
                case ThresholdLevel.Error:
                    ErrorPercentage = (int)Percentage;
                    break;
                // Normal is the enum's default, so an unset level lands here, as does any value
                // outside the three names.
                default:    //ThresholdLevel.Normal
                    NormalPercentage = (int)Percentage;
                    break;
            }
            base.CreateChildControls();
        }
    }
}
