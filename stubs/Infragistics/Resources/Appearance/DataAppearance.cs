// Stand-in for the chart library class DataAppearance (third-party chart library, not available).
using System.Collections;
using System.Data;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// The data a (non-composite) chart shows, bound from a DataTable, DataView or list of rows.
	/// </summary>
	public class DataAppearance : ChartAppearance
	{
		private readonly EmptyAppearance _emptyStyle;
		private TableChartData _boundData;

		public DataAppearance(IChartComponent component) : base(component)
		{
			_emptyStyle = new EmptyAppearance(component);
		}

		public object DataSource { get; set; }
		public string DataMember { get; set; }
		/// <summary>Makes the columns the series instead of the rows.</summary>
		public bool SwapRowsAndColumns { get; set; }
		/// <summary>Makes the value axis start at zero.</summary>
		public bool ZeroAligned { get; set; }

		public EmptyAppearance EmptyStyle
		{
			get { return _emptyStyle; }
		}

		/// <summary>The data taken at the last DataBind; null before it.</summary>
		public IChartData BoundData
		{
			get { return _boundData; }
		}

		/// <summary>Takes the rows of the data source as the chart's data.</summary>
		public void DataBind()
		{
			DataTable table = DataSource as DataTable;
			if (DataSource is DataSet)
			{
				DataSet set = (DataSet)DataSource;
				table = string.IsNullOrEmpty(DataMember) ? set.Tables[0] : set.Tables[DataMember];
			}
			else if (DataSource is DataView)
			{
				table = ((DataView)DataSource).ToTable();
			}
			else if (table == null && DataSource is IEnumerable)
			{
				table = TableChartData.TableFromRows((IEnumerable)DataSource);
			}
			_boundData = table == null ? null : new TableChartData(table, SwapRowsAndColumns);
			UpdateAll(false, true);
		}
	}
}
