// Stand-in for the chart library primitive Wedge (third-party chart library, not available).
using System.Drawing;

namespace Infragistics.UltraChart.Core.Primitives
{
	/// <summary>
	/// A pie slice.
	/// </summary>
	public class Wedge : Primitive
	{
		public Wedge(Rectangle pieBounds, float startAngle, float sweepAngle)
		{
			PieBounds = pieBounds;
			StartAngle = startAngle;
			SweepAngle = sweepAngle;
		}

		public Rectangle PieBounds { get; set; }
		public float StartAngle { get; set; }
		public float SweepAngle { get; set; }

		public override void Render(Graphics graphics)
		{
			if (SweepAngle <= 0)
				return;
			using (Brush brush = new SolidBrush(PE.GetFillColor(Color.Gray)))
				graphics.FillPie(brush, PieBounds, StartAngle, SweepAngle);
			using (Pen pen = CreatePen(Color.White))
				graphics.DrawPie(pen, PieBounds, StartAngle, SweepAngle);
		}
	}
}
