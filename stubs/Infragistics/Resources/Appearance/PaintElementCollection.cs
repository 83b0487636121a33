// Stand-in for the chart library class PaintElementCollection (third-party chart library, not available).
using System.Collections.ObjectModel;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Paint elements of a series, one per point in turn.
	/// </summary>
	public class PaintElementCollection : Collection<PaintElement>
	{
		public PaintElementCollection(IChartComponent component)
		{
			ChartComponent = component;
		}

		public IChartComponent ChartComponent { get; set; }

		public PaintElementCollection Clone()
		{
			PaintElementCollection copy = new PaintElementCollection(ChartComponent);
			foreach (PaintElement pe in this)
				copy.Add(pe.Clone());
			return copy;
		}
	}
}
