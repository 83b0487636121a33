// Stand-in for the chart library class Override (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// A paint element for the points of one row and column (-2 for all).
	/// </summary>
	public class Override
	{
		private readonly PaintElement _pe = new PaintElement();

		public Override()
		{
			Row = -2;
			Column = -2;
		}

		public int Row { get; set; }
		public int Column { get; set; }

		public PaintElement PE
		{
			get { return _pe; }
		}
	}
}
