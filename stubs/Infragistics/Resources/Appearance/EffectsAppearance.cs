// Stand-in for the chart library class EffectsAppearance (third-party chart library, not available).
using System.Collections.ObjectModel;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Effects applied to the fills of a chart.
	/// </summary>
	public class EffectsAppearance : ChartAppearance
	{
		private readonly Collection<GradientEffect> _effects = new Collection<GradientEffect>();

		public EffectsAppearance(IChartComponent component) : base(component)
		{
			Enabled = true;
		}

		public Collection<GradientEffect> Effects
		{
			get { return _effects; }
		}

		public bool Enabled { get; set; }

		public override bool ShouldSerialize()
		{
			return _effects.Count > 0 || !Enabled;
		}
	}
}
