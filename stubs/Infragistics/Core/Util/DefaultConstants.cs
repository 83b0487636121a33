// Stand-in for the chart library class DefaultConstants (third-party chart library, not available).
using System.Drawing;

namespace Infragistics.UltraChart.Core.Util
{
	/// <summary>
	/// Default settings of a chart.
	/// </summary>
	public static class DefaultConstants
	{
		public static readonly Color D_TitleLayerBackgroundColor = Color.White;
	}
}
