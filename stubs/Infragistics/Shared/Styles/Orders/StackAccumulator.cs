// Stand-in for the chart library's stacking order of series (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles.Orders
{
	/// <summary>
	/// Stacks series in their order: the first lies on the baseline, each next one on the one before.
	/// Missing values (NaN) add nothing.
	/// </summary>
	public static class StackAccumulator
	{
		/// <summary>The top of each series at each point, given the values by series and point.</summary>
		public static double[][] Accumulate(double[][] values)
		{
			double[][] tops = new double[values.Length][];
			for (int s = 0; s < values.Length; s++)
			{
				tops[s] = new double[values[s].Length];
				for (int p = 0; p < values[s].Length; p++)
				{
					double below = s == 0 || p >= tops[s - 1].Length ? 0 : tops[s - 1][p];
					tops[s][p] = below + (double.IsNaN(values[s][p]) ? 0 : values[s][p]);
				}
			}
			return tops;
		}
	}
}
