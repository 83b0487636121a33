// Stand-in for the chart library class LabelStyle (third-party chart library, not available).
using System.ComponentModel;
using System.Drawing;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.TypeConverters;

namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>
	/// Font, colour, alignment and direction of a text.
	/// </summary>
	[TypeConverter(typeof(LabelStyleConverter))]
	public class LabelStyle
	{
		private IChartComponent _component;

		public LabelStyle(Font font, Color fontColor, bool wrapText, bool clipText, bool fontSizeBestFit,
			StringAlignment horizontalAlign, StringAlignment verticalAlign, TextOrientation orientation)
		{
			Font = font;
			FontColor = fontColor;
			WrapText = wrapText;
			ClipText = clipText;
			FontSizeBestFit = fontSizeBestFit;
			HorizontalAlign = horizontalAlign;
			VerticalAlign = verticalAlign;
			Orientation = orientation;
		}

		public Font Font { get; set; }
		public Color FontColor { get; set; }
		public bool WrapText { get; set; }
		public bool ClipText { get; set; }
		public bool FontSizeBestFit { get; set; }
		public StringAlignment HorizontalAlign { get; set; }
		public StringAlignment VerticalAlign { get; set; }
		public TextOrientation Orientation { get; set; }

		public void SetComponent(IChartComponent component)
		{
			_component = component;
		}

		public LabelStyle Clone()
		{
			LabelStyle copy = (LabelStyle)MemberwiseClone();
			copy._component = null;
			return copy;
		}

		public bool Match(LabelStyle other)
		{
			return other != null && Equals(Font, other.Font) && FontColor == other.FontColor && WrapText == other.WrapText
				&& ClipText == other.ClipText && FontSizeBestFit == other.FontSizeBestFit && HorizontalAlign == other.HorizontalAlign
				&& VerticalAlign == other.VerticalAlign && Orientation == other.Orientation;
		}

		/// <summary>The string format the text is drawn with.</summary>
		public StringFormat CreateStringFormat()
		{
			StringFormat format = new StringFormat();
			format.Alignment = HorizontalAlign;
			format.LineAlignment = VerticalAlign;
			if (!WrapText)
				format.FormatFlags |= StringFormatFlags.NoWrap;
			if (!ClipText)
				format.FormatFlags |= StringFormatFlags.NoClip;
			return format;
		}
	}
}
