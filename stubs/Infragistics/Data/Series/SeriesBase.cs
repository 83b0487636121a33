// Stand-in for the chart library base class SeriesBase (third-party chart library, not available).
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;

namespace Infragistics.UltraChart.Data.Series
{
	/// <summary>
	/// Base of the series kinds: key, label, paint elements and binding of points from data.
	/// </summary>
	public abstract class SeriesBase : ChartAppearance, ISeries
	{
		private PaintElementCollection _pes;

		protected SeriesBase(IChartComponent chartComponent) : base(chartComponent)
		{
			_pes = new PaintElementCollection(chartComponent);
			Visible = true;
		}

		public string Key { get; set; }
		public string Label { get; set; }
		public bool Visible { get; set; }

		public PaintElementCollection PEs
		{
			get { return _pes; }
		}

		protected void SetPEs(PaintElementCollection pes)
		{
			_pes = pes;
		}

		public abstract IProvideDataPoints ProvidePoints();

		protected abstract SeriesDataAppearance GetDataAppearance();

		protected abstract ISeries OnClone();

		/// <summary>Fills the points again from the data settings.</summary>
		public void DataBind()
		{
			InitializeData();
		}

		/// <summary>Removes the points bound earlier; the kinds then add the points of the data.</summary>
		protected virtual void InitializeData()
		{
			IProvideDataPoints points = ProvidePoints();
			for (int i = points.Count - 1; i >= 0; i--)
			{
				if (points.GetDataPoint(i).DataBound)
					points.RemoveAt(i);
			}
		}
	}
}
