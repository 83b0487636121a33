// Stand-in for the chart library class ChartDataInvalidEventArgs (third-party chart library, not available).
using System;

namespace Infragistics.UltraChart.Shared.Events
{
	/// <summary>
	/// Raised when the bound data cannot be drawn as the chart type needs.
	/// </summary>
	public class ChartDataInvalidEventArgs : EventArgs
	{
		public ChartDataInvalidEventArgs(string text)
		{
			Text = text;
		}

		public string Text { get; set; }
	}
}
