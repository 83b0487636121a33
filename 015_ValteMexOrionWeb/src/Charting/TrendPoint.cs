/*
 * An x, y pair of doubles fixed at construction and exposed through read-only properties.
 */
namespace ValteMex.Orion.Web.Charting
{
	public class TrendPoint
	{
		private double x;
		private double y;

		public TrendPoint(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		public double X
		{
			get { return x; }
		}

		public double Y
		{
			get { return y; }
		}
	}
}
