/*
 * Table cell that draws a horizontal percentage bar: an inner div, wrapped in an h4, whose CSS
 * width equals Percentage. The cell's class combines "InlineBar" with the threshold level name, so
 * a style sheet can pick a look for each level. CreateChildControls builds the div once, and
 * OnPreRender makes sure it exists before setting its width, so changes to Percentage made up to
 * pre-render are shown.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace ValteMex.Netflow.Web.UI
{
	public class InlineBar : HtmlTableCell
	{
		public enum ThresholdLevel
		{
			Normal = 0,
			Warning = 1,
			Error = 2
		};

		public double Percentage { get; set; }

		/// <summary>
		/// Serves both as the width for out-of-range values and as the marker that hides the div.
		/// </summary>
		private const string ZERO = "0%";
		private HtmlGenericControl div;

		public InlineBar() {}

		public InlineBar(string tagName) : base("td") {}

		public bool HideBorder { get; set; }

		public ThresholdLevel ThresholdLevelValue { get; set; }

		public int Width { get; set; }

		protected override void CreateChildControls()
		{
			base.CreateChildControls();

			div = new HtmlGenericControl("div");
			div.Style[HtmlTextWriterStyle.Height] = "10px";
			div.Style[HtmlTextWriterStyle.FontSize] = "7px";

			if (HideBorder)
			{
				Style[HtmlTextWriterStyle.BorderStyle] = "none";
			}

			if (Width > 0)
			{
				Style[HtmlTextWriterStyle.Width] = Width.ToString() + "px";
			}

			div.Controls.Add(new LiteralControl("&nbsp;"));
			HtmlGenericControl h4 = new HtmlGenericControl("h4");
			h4.Controls.Add(div);

			Controls.Add(h4);

			// Both attributes show the same formatted percentage, or "N/A" when Percentage lies
			// outside 0 to 100.
			Attributes["title"] = Tooltip;
			Attributes["alt"] = Tooltip;
		}

		private string Tooltip
		{
			get
			{
				if (Percentage >= 0 && Percentage <= 100)
				{
					// Percentage is divided by 100 because the "P" format multiplies by 100; for
					// example 42.5 becomes "42.50 %" under the invariant culture.
					return (Percentage / 100).ToString("P", CultureInfo.InvariantCulture);
				}

				return "N/A";
			}
		}

		private string CountWidth
		{
			get
			{
				if (Percentage >= 0 && Percentage <= 100)
				{
					// Rounds to a whole percent, e.g. 42.4 gives "42%".
					return String.Format("{0:0}%", Percentage);
				}

				return ZERO;
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			Attributes["class"] = "InlineBar " + ThresholdLevelValue.ToString();

			EnsureChildControls();

			div.Style[HtmlTextWriterStyle.Width] = CountWidth;

			// A percentage below 0.5 also rounds to "0%", so such a bar is hidden in the same way
			// as an out-of-range value.
			if (CountWidth == ZERO)
			{
				div.Style["visibility"] = "hidden";
			}
		}
	}
}
