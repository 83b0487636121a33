// Stand-in for the chart library primitive Text (third-party chart library, not available).
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Infragistics.UltraChart.Core.Util;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Core.Primitives
{
	/// <summary>
	/// A text drawn in its bounds with its label style. Tokens such as &lt;NAME&gt; in the text are
	/// filled from the chart's LabelHash when the scene is drawn.
	/// </summary>
	public class Text : Primitive
	{
		private static readonly Font _defaultFont = new Font(FontFamily.GenericSansSerif, 8f);

		/// <summary>Where the text is drawn; public as in the library.</summary>
		public Rectangle bounds;
		/// <summary>How the text is drawn; public as in the library.</summary>
		public LabelStyle labelStyle;
		private string _text = string.Empty;

		public Text()
		{
			labelStyle = new LabelStyle(_defaultFont, Color.Black, false, false, false, StringAlignment.Near, StringAlignment.Near, TextOrientation.Horizontal);
		}

		public Text(Rectangle bounds, string text, LabelStyle style)
		{
			this.bounds = bounds;
			labelStyle = style;
			SetTextString(text);
		}

		/// <summary>The values the tokens of the text are filled from (DATA_VALUE, ITEM_LABEL, ...).</summary>
		public Hashtable Context { get; set; }

		public void SetTextString(string text)
		{
			_text = text == null ? string.Empty : text;
		}

		public string GetTextString()
		{
			return _text;
		}

		/// <summary>Fills the tokens of the text from the label renderers.</summary>
		public void ResolveLabels(Hashtable labelHash)
		{
			_text = LabelFormatter.Format(_text, Context == null ? new Hashtable() : Context, labelHash);
		}

		public override void Render(Graphics graphics)
		{
			Font font = labelStyle.Font == null ? _defaultFont : labelStyle.Font;
			using (Brush brush = new SolidBrush(labelStyle.FontColor))
			using (StringFormat format = labelStyle.CreateStringFormat())
			{
				if (labelStyle.Orientation == TextOrientation.VerticalLeftFacing || labelStyle.Orientation == TextOrientation.VerticalRightFacing)
				{
					// Vertical text is drawn horizontally in the bounds turned about their centre.
					GraphicsState state = graphics.Save();
					graphics.TranslateTransform(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
					graphics.RotateTransform(labelStyle.Orientation == TextOrientation.VerticalLeftFacing ? -90 : 90);
					graphics.DrawString(_text, font, brush, new RectangleF(-bounds.Height / 2f, -bounds.Width / 2f, bounds.Height, bounds.Width), format);
					graphics.Restore(state);
				}
				else if (bounds.Width > 0 && bounds.Height > 0)
					graphics.DrawString(_text, font, brush, bounds, format);
				else
					graphics.DrawString(_text, font, brush, bounds.Location, format);
			}
		}

		public override bool HitTest(Point point)
		{
			return bounds.Contains(point);
		}
	}
}
