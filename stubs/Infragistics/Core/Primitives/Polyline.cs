// Stand-in for the chart library primitive Polyline (third-party chart library, not available).
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Infragistics.UltraChart.Core.Primitives
{
	/// <summary>
	/// A line through points, straight or curved (a tension above 0), drawn with the stroke of its paint element.
	/// </summary>
	public class Polyline : Primitive
	{
		public Polyline(PointF[] points)
		{
			Points = points;
		}

		public PointF[] Points { get; set; }
		public float Tension { get; set; }
		public DashStyle DashStyle { get; set; }

		public override void Render(Graphics graphics)
		{
			if (Points.Length < 2)
				return;
			using (Pen pen = CreatePen(Color.Black))
			{
				pen.DashStyle = DashStyle;
				if (Tension > 0)
					graphics.DrawCurve(pen, Points, Tension);
				else
					graphics.DrawLines(pen, Points);
			}
		}
	}
}
