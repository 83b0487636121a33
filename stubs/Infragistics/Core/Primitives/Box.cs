// Stand-in for the chart library primitive Box (third-party chart library, not available).
using System.Drawing;

namespace Infragistics.UltraChart.Core.Primitives
{
	/// <summary>
	/// A filled rectangle with an outline.
	/// </summary>
	public class Box : Primitive
	{
		public Box(Rectangle rect)
		{
			Rect = rect;
		}

		public Rectangle Rect { get; set; }

		public override void Render(Graphics graphics)
		{
			using (Brush brush = new SolidBrush(PE.GetFillColor(Color.Transparent)))
				graphics.FillRectangle(brush, Rect);
			if (!PE.Stroke.IsEmpty && PE.StrokeWidth > 0)
			{
				using (Pen pen = CreatePen(Color.Black))
					graphics.DrawRectangle(pen, Rect);
			}
		}

		public override bool HitTest(Point point)
		{
			return Rect.Contains(point);
		}
	}
}
