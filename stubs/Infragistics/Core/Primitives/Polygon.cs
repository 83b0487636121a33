// Stand-in for the chart library primitive Polygon (third-party chart library, not available).
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Infragistics.UltraChart.Core.Primitives
{
	/// <summary>
	/// A filled area: a top edge (straight or curved) closed by a bottom edge.
	/// </summary>
	public class Polygon : Primitive
	{
		public Polygon(PointF[] top, PointF[] bottom)
		{
			Top = top;
			Bottom = bottom;
		}

		public PointF[] Top { get; set; }
		public PointF[] Bottom { get; set; }
		public float Tension { get; set; }

		public override void Render(Graphics graphics)
		{
			if (Top.Length < 2)
				return;
			using (GraphicsPath path = new GraphicsPath())
			{
				if (Tension > 0)
					path.AddCurve(Top, Tension);
				else
					path.AddLines(Top);
				PointF[] back = (PointF[])Bottom.Clone();
				System.Array.Reverse(back);
				path.AddLines(back);
				path.CloseFigure();
				using (Brush brush = new SolidBrush(PE.GetFillColor(Color.Gray)))
					graphics.FillPath(brush, path);
			}
		}
	}
}
