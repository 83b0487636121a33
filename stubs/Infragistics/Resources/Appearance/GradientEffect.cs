// Stand-in for the chart library class GradientEffect (third-party chart library, not available).
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Turns the solid fills of columns, boxes and areas into gradients.
	/// </summary>
	public class GradientEffect
	{
		public GradientEffect()
		{
			Enabled = true;
			Style = GradientStyle.Vertical;
		}

		public bool Enabled { get; set; }
		public GradientStyle Style { get; set; }
		public GradientColoringStyle Coloring { get; set; }
	}
}
