// Stand-in for the chart library class BoxSetSeries (third-party chart library, not available).
using System;
using System.Data;
using System.Globalization;
using Infragistics.UltraChart.Data.Series;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// A series of boxes (minimum, quartiles, maximum), bound from the columns of a DataTable.
	/// </summary>
	public class BoxSetSeries : SeriesBase
	{
		private readonly BoxSetDataPointCollection _points = new BoxSetDataPointCollection();
		private BoxSetSeriesDataAppearance _data;

		public BoxSetSeries() : this(null)
		{
		}

		public BoxSetSeries(IChartComponent chartComponent) : base(chartComponent)
		{
			_data = new BoxSetSeriesDataAppearance(chartComponent);
		}

		public BoxSetDataPointCollection Points
		{
			get { return _points; }
		}

		public BoxSetSeriesDataAppearance Data
		{
			get { return _data; }
			set { _data = value; }
		}

		public override IProvideDataPoints ProvidePoints()
		{
			return _points;
		}

		protected override SeriesDataAppearance GetDataAppearance()
		{
			return _data;
		}

		protected override ISeries OnClone()
		{
			BoxSetSeries copy = new BoxSetSeries(ChartComponent);
			copy.Data = Data;
			copy.Key = Key;
			copy.Label = Label;
			copy.Visible = Visible;
			copy.SetPEs(PEs.Clone());
			foreach (BoxSetDataPoint point in _points)
				copy.Points.Add(point.Clone());
			return copy;
		}

		protected override void InitializeData()
		{
			base.InitializeData();
			DataTable table = _data == null ? null : _data.DataSource as DataTable;
			if (table == null || _data.MinColumn == null || _data.MaxColumn == null)
				return;
			foreach (DataRow row in table.Rows)
			{
				if (row.RowState == DataRowState.Deleted)
					continue;
				BoxSetDataPoint point = new BoxSetDataPoint();
				point.Min = Read(row, _data.MinColumn);
				point.Max = Read(row, _data.MaxColumn);
				point.Q1 = Read(row, _data.Q1Column ?? _data.MinColumn);
				point.Q2 = Read(row, _data.Q2Column ?? _data.MinColumn);
				point.Q3 = Read(row, _data.Q3Column ?? _data.MaxColumn);
				point.Empty = double.IsNaN(point.Min) || double.IsNaN(point.Max);
				point.Label = _data.LabelColumn != null && table.Columns.Contains(_data.LabelColumn) ? row[_data.LabelColumn].ToString() : "";
				point.DataBound = true;
				_points.Add(point);
			}
		}

		private static double Read(DataRow row, string column)
		{
			object value = row[column];
			return value == null || value is DBNull ? double.NaN : Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}
	}
}
