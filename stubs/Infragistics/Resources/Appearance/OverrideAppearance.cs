// Stand-in for the chart library class OverrideAppearance (third-party chart library, not available).
using System.Collections.ObjectModel;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Paint elements that replace the usual ones at given rows and columns.
	/// </summary>
	public class OverrideAppearance : ChartAppearance
	{
		private readonly Collection<Override> _overrides = new Collection<Override>();

		public OverrideAppearance(IChartComponent component) : base(component)
		{
			Enabled = true;
		}

		public Collection<Override> Overrides
		{
			get { return _overrides; }
		}

		public bool Enabled { get; set; }

		public void Add(Override item)
		{
			_overrides.Add(item);
		}

		/// <summary>The paint element that overrides a point, or null.</summary>
		public PaintElement Find(int row, int column)
		{
			if (!Enabled)
				return null;
			foreach (Override item in _overrides)
			{
				if ((item.Row == -2 || item.Row == row) && (item.Column == -2 || item.Column == column))
					return item.PE;
			}
			return null;
		}
	}
}
