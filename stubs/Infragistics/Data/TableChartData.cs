// Stand-in for the chart library's table data model (third-party chart library, not available).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Infragistics.UltraChart.Data
{
	/// <summary>
	/// Chart data taken from a DataTable: the first text column labels the rows, the numeric
	/// columns are the points; swapped, the columns become the series.
	/// </summary>
	public class TableChartData : IChartData
	{
		private readonly List<string> _rowLabels = new List<string>();
		private readonly List<string> _columnLabels = new List<string>();
		private readonly List<double[]> _values = new List<double[]>();

		public TableChartData(DataTable table, bool swapRowsAndColumns)
		{
			List<DataColumn> numeric = new List<DataColumn>();
			DataColumn labelColumn = null;
			foreach (DataColumn column in table.Columns)
			{
				if (IsNumeric(column.DataType))
					numeric.Add(column);
				else if (labelColumn == null)
					labelColumn = column;
			}
			int rows = swapRowsAndColumns ? numeric.Count : table.Rows.Count;
			int columns = swapRowsAndColumns ? table.Rows.Count : numeric.Count;
			for (int r = 0; r < table.Rows.Count; r++)
			{
				string label = labelColumn == null ? "Row " + (r + 1) : Convert.ToString(table.Rows[r][labelColumn], CultureInfo.CurrentCulture);
				(swapRowsAndColumns ? _columnLabels : _rowLabels).Add(label);
			}
			foreach (DataColumn column in numeric)
				(swapRowsAndColumns ? _rowLabels : _columnLabels).Add(column.Caption);
			for (int i = 0; i < rows; i++)
			{
				double[] line = new double[columns];
				for (int j = 0; j < columns; j++)
				{
					object value = swapRowsAndColumns ? table.Rows[j][numeric[i]] : table.Rows[i][numeric[j]];
					line[j] = value == null || value is DBNull ? double.NaN : Convert.ToDouble(value, CultureInfo.InvariantCulture);
				}
				_values.Add(line);
			}
		}

		public int RowCount { get { return _values.Count; } }
		public int ColumnCount { get { return _columnLabels.Count; } }

		public string GetRowLabel(int row)
		{
			return _rowLabels[row];
		}

		public string GetColumnLabel(int column)
		{
			return _columnLabels[column];
		}

		public double GetValue(int row, int column)
		{
			return _values[row][column];
		}

		/// <summary>A table with a column per public property of the rows.</summary>
		public static DataTable TableFromRows(IEnumerable rows)
		{
			DataTable table = new DataTable();
			foreach (object row in rows)
			{
				if (table.Columns.Count == 0)
				{
					foreach (System.Reflection.PropertyInfo property in row.GetType().GetProperties())
						table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
				}
				DataRow dataRow = table.NewRow();
				foreach (DataColumn column in table.Columns)
					dataRow[column] = row.GetType().GetProperty(column.ColumnName).GetValue(row, null) ?? DBNull.Value;
				table.Rows.Add(dataRow);
			}
			return table;
		}

		private static bool IsNumeric(Type type)
		{
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}
	}
}
