// Stand-in for the chart library class PaintElement (third-party chart library, not available).
using System.Drawing;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// How a chart element is filled and outlined.
	/// </summary>
	public class PaintElement : ChartAppearance
	{
		public PaintElement()
		{
			Fill = Color.Empty;
			FillStopColor = Color.Empty;
			Stroke = Color.Empty;
			FillOpacity = 255;
			StrokeOpacity = 255;
			StrokeWidth = 1;
		}

		public PaintElement(Color fill) : this()
		{
			Fill = fill;
			ElementType = PaintElementType.SolidFill;
		}

		public PaintElement(Color fill, Color fillStopColor, GradientStyle fillGradientStyle) : this(fill)
		{
			FillStopColor = fillStopColor;
			FillGradientStyle = fillGradientStyle;
			ElementType = PaintElementType.Gradient;
		}

		public PaintElementType ElementType { get; set; }
		public Color Fill { get; set; }
		public Color FillStopColor { get; set; }
		public GradientStyle FillGradientStyle { get; set; }
		public byte FillOpacity { get; set; }
		public Color Stroke { get; set; }
		public byte StrokeOpacity { get; set; }
		public int StrokeWidth { get; set; }

		public PaintElement Clone()
		{
			PaintElement copy = (PaintElement)MemberwiseClone();
			copy.SetComponent(null);
			return copy;
		}

		public bool Match(PaintElement other)
		{
			return other != null && ElementType == other.ElementType && Fill == other.Fill && FillStopColor == other.FillStopColor
				&& FillGradientStyle == other.FillGradientStyle && FillOpacity == other.FillOpacity && Stroke == other.Stroke
				&& StrokeOpacity == other.StrokeOpacity && StrokeWidth == other.StrokeWidth;
		}

		/// <summary>The fill colour with its opacity.</summary>
		public Color GetFillColor(Color fallback)
		{
			Color color = Fill.IsEmpty ? fallback : Fill;
			return Color.FromArgb(FillOpacity * color.A / 255, color);
		}
	}
}
