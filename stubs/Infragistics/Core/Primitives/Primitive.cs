// Stand-in for the chart library base class Primitive (third-party chart library, not available).
using System.Drawing;
using Infragistics.UltraChart.Resources.Appearance;

namespace Infragistics.UltraChart.Core.Primitives
{
	/// <summary>
	/// An element of the scene of a chart that draws itself; Row and Column name its data point (-1 for none).
	/// </summary>
	public abstract class Primitive
	{
		protected Primitive()
		{
			Row = -1;
			Column = -1;
			Visible = true;
			PE = new PaintElement();
		}

		public PaintElement PE { get; set; }
		public int Row { get; set; }
		public int Column { get; set; }
		public double Value { get; set; }
		public bool Visible { get; set; }

		public abstract void Render(Graphics graphics);

		/// <summary>True when the point lies on the primitive.</summary>
		public virtual bool HitTest(Point point)
		{
			return false;
		}

		protected Pen CreatePen(Color fallback)
		{
			Color color = PE.Stroke.IsEmpty ? fallback : PE.Stroke;
			return new Pen(Color.FromArgb(PE.StrokeOpacity * color.A / 255, color), PE.StrokeWidth);
		}
	}
}
