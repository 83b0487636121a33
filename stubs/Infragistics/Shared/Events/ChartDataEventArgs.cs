// Stand-in for the chart library class ChartDataEventArgs (third-party chart library, not available).
using System;

namespace Infragistics.UltraChart.Shared.Events
{
	/// <summary>
	/// The data point a click landed on.
	/// </summary>
	public class ChartDataEventArgs : EventArgs
	{
		public ChartDataEventArgs(int dataRow, int dataColumn, double dataValue, string locationIndex, string xLocation, string yLocation)
		{
			DataRow = dataRow;
			DataColumn = dataColumn;
			DataValue = dataValue;
			LocationIndex = locationIndex;
			XLocation = xLocation;
			YLocation = yLocation;
		}

		public int DataRow { get; private set; }
		public int DataColumn { get; private set; }
		public double DataValue { get; private set; }
		public string LocationIndex { get; private set; }
		public string XLocation { get; private set; }
		public string YLocation { get; private set; }
	}
}
