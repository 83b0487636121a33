/*
 * Reshapes report tables for charts and legends. AdjustAreaChartData pivots a detail table with
 * one row per key and time into one row per time, with a column per top-table key, and then
 * renames those columns to the keys' display names. CalculateLegendColor sorts the top table,
 * optionally drops small rows, and writes a palette color into a Color column. GenerateColorBox
 * later turns that color into an HTML legend swatch pointing at an image handler URL.
 */
namespace ValteMex.Netflow.Web.Utility
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Collections.Generic;

    using ValteMex.Netflow.Web.Reporting;
    using ValteMex.Netflow.Web.Chart2;

    public class DataTransformationHelper
    {
        /// <summary>
        /// Keeps the legend columns in the top table's row order.
        /// </summary>
        public static DataTable AdjustAreaChartData(DataTable topTable, DataTable ntaTable)
        {
            DataTable retval = AdjustAreaChartData(topTable, ntaTable, false);
            return retval;
        }

        /// <summary>
        /// Both tables must implement the report interfaces, or ArgumentException is thrown. An
        /// empty top table returns a table with no columns, and an empty detail table returns the
        /// columns with no rows.
        /// </summary>
        public static DataTable AdjustAreaChartData(DataTable topTable, DataTable ntaTable, bool orderLegendByName)
        {
            if (!(topTable is IReportTable))
            {
                throw new ArgumentException("Unsupported input top table");
            }

            if (!(ntaTable is IReportTableDetail))
            {
                throw new ArgumentException("Unsupported input detail table");
            }

            DataTable retval = null;

            IReportTableDetail ntaTypedTable = (ntaTable as IReportTableDetail);
            retval = new DataTable();
            if (topTable.Rows.Count == 0)
            {
                return retval; // empty table
            }

            retval.Columns.Add("DT", typeof(DateTime));
            // DT is the primary key, so each timestamp may appear in only one output row.
            retval.PrimaryKey = new DataColumn[] { retval.Columns[0] };

            var orderedKeys = new List<object>();
            foreach (IReportRow row in topTable.Rows)
            {
                orderedKeys.Add(row.Key);  // original order
            }

            // Changed Utility report legend sorting from original order to ascending order (by name).
            if (orderLegendByName)
            {
                // Sorts the key values themselves, which must be comparable with one another.
                orderedKeys.Sort();
            }

            Type resultType = ntaTable.Columns[ntaTypedTable.TableSetting.ChartColumnName].DataType;
            var chartColumnName = ntaTypedTable.TableSetting.ChartColumnName;

            string columnName;

            foreach (object key in orderedKeys)
            {
                columnName = key.ToString();
                // Each column defaults to 0, so a time with no detail row for a key charts as
                // zero.
                if (!retval.Columns.Contains(columnName))
                {
                    DataColumn column = retval.Columns.Add(columnName, resultType);
                    column.DefaultValue = 0;
                }
            }

            // Detail rows with a null key carry a total, so a Total column is added only when such
            // rows exist.
            if (ntaTable.Select(string.Format("{0} IS NULL", ntaTypedTable.KeyColumn)).Length > 0)
            {
                DataColumn column = retval.Columns.Add("Total", resultType);
                column.DefaultValue = 0;
            }

            if ((topTable.Rows.Count == 0) || (ntaTable.Rows.Count == 0))
            {
                return retval; // empty table
            }

            // A new output row starts whenever the second column changes between consecutive rows.
            // Sorting by StartTime keeps the rows of one time together, which the DT key requires.
            DataRow[] ntaRows = ntaTable.Select(string.Empty, "StartTime");

            var newRow = retval.NewRow();
            newRow[0] = ntaRows[0][1];
            for (var i = 0; i < ntaRows.Length; i++)
            {
                DataRow ntaRow = ntaRows[i];
                if (!newRow[0].Equals(ntaRow[1]))
                {
                    retval.Rows.Add(newRow);
                    newRow = retval.NewRow();
                    newRow[0] = ntaRow[1];
                }

                var columnKey = ntaRow[0].ToString();

                if (string.IsNullOrEmpty(columnKey))
                {
                    // DataColumnCollection lookups ignore case when there is no exact match, so
                    // "total" finds the Total column added above.
                    columnKey = "total";
                }

                // due to input limiting (during SmartFolders phase) we are only trying
                // to fill those columns that exist. See comment for TopFilters.GetTopFilters(...)
                if (newRow.Table.Columns.Contains(columnKey))
                {
                    // Keys that are absent from the top table have no column, so their values are
                    // dropped.
                    newRow[columnKey] = ntaRow[chartColumnName];
                }
            }
            retval.Rows.Add(newRow);

            var dictionary = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
            var renamedKeys = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            // Renaming happens only after filling, because the loop above finds columns by key. A
            // repeated name gets a counter: three distinct keys all named "Web" become "Web", "Web
            // (2)" and "Web (3)".
            foreach (IReportRow row in topTable.Rows)
            {
                // Duplicate keys share one column, which is renamed only once.
                if (!renamedKeys.Add(row.Key.ToString()))
                {
                    // Skipping also avoids looking up an already renamed column by its old key,
                    // which would no longer be found.
                    continue;
                }

                if (dictionary.ContainsKey(row.Name))
                {
                    dictionary[row.Name]++;
                    retval.Columns[row.Key.ToString()].ColumnName = row.Name + " (" + dictionary[row.Name] + ")";
                }
                else
                {
                    retval.Columns[row.Key.ToString()].ColumnName = row.Name;
                    dictionary[row.Name] = 1;
                }
            }
            return retval;
        }

        // Adds the legend "Color" for legend to top table data.
        public static void CalculateLegendColor(DataTable topTable, bool areaChart, string columnKey, string additionalSelect, bool orderByASC)
        {
            if (topTable == null)
            {
                throw new ArgumentNullException("topTable");
            }

            if (string.IsNullOrEmpty(columnKey))
            {
                throw new ArgumentNullException("columnKey");
            }

            if (topTable.Columns.IndexOf(columnKey) == -1)
            {
                throw new ArgumentException(string.Format("column {0} not found", columnKey));
            }

            if (topTable.Columns.IndexOf("TotalBytes") == -1)
            {
                throw new ArgumentException("column TotalBytes not found");
            }
            if (additionalSelect == null)
            {
                throw new ArgumentNullException("additionalSelect  can be null only empty");
            }
            string sortColumn = "DESC";
            if (orderByASC)
            {
                sortColumn = "ASC";
            }
            // additionalSelect must not be null, but an empty string selects every row. The chosen
            // rows are sorted by columnKey in the requested direction.
            DataRow[] selectedRows = topTable.Select(additionalSelect, string.Format("{0} {1}", columnKey, sortColumn));
            if (!areaChart)
            {
                // For non-area charts, rows below 3% of the selected TotalBytes are dropped. For
                // example, totals 900, 70 and 30 give a sum of 1000; 30/1000 = 0.03 stays, while
                // 29 would be dropped.
                var sum = selectedRows.AsEnumerable().Sum(r => (double)r.Field<long>("TotalBytes"));
                var filteredRows = selectedRows.AsEnumerable().Where(r => (r.Field<long>("TotalBytes") / sum) >= 0.03);
                selectedRows = filteredRows.ToArray();
            }
            if (selectedRows.Length == 0)
            {
                // If no rows are left, which includes the case where every total is 0 and each
                // ratio is NaN, all rows are colored and additionalSelect is not applied.
                selectedRows = topTable.Select(string.Empty, string.Format("{0} {1}", columnKey, sortColumn));
            }
            if (topTable.Columns.IndexOf("Color") == -1)
            {
                topTable.Columns.Add(new DataColumn("Color"));
            }

            // Colors follow sorted position, so the first row gets palette entry 0. Rows that are
            // not selected keep their previous Color, or none.
            for (int i = 0; i < selectedRows.Length; i++)
            {
                selectedRows[i]["Color"] = System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(Chart.LegendColor(i).ToArgb()));
            }
        }

        /// <summary>
        /// Accepts a DataRow or a DataRowView. Anything else, or a row without a Color column,
        /// gives an empty string, and an empty color gives a non-breaking space. The alt text comes
        /// from the row's second column.
        /// </summary>
        public static string GenerateColorBox(object dataItem, bool lighter)
        {
            DataRow dataRow = null;
            if (dataItem is DataRow)
            {
                dataRow = (DataRow)dataItem;
            }
            else if (dataItem is DataRowView)
            {
                dataRow = ((DataRowView)dataItem).Row;
            }

            if ((dataRow != null) && (dataRow.Table.Columns.Contains("Color")))
            {
                string colorValue = dataRow["Color"].ToString();
                if (string.IsNullOrEmpty(colorValue))
                {
                    return "&nbsp;";
                }
                string altText = dataRow[1].ToString();
                return GenerateColorBox(colorValue, altText, lighter);
            }

            return "";
        }

        public static string GenerateColorBox(string color, string altText, bool lighter)
        {
            if (string.IsNullOrEmpty(color)) return "&nbsp;";

            return string.Format(@"<div class='ChartLegendBox'><img src='{0}' alt='{1}' title='{1}' width='15' height='15'/></div>", System.Web.HttpUtility.HtmlEncode(ConvertColorToImage(color,lighter)), System.Web.HttpUtility.HtmlEncode(altText));
        }

        private static string ConvertColorToImage(string pHexColor, bool lighter)
        {
            string sUrlFormat = "/Orion/TrafficAnalysis/Utils/ColorImageGenerator.ashx?color={0}&lighter={1}";
            // Drops the first character. In values written by CalculateLegendColor this is the
            // "#", since ToHtml renders a FromArgb color as "#RRGGBB".
            return (string.Format(sUrlFormat, System.Web.HttpUtility.UrlEncode(pHexColor.Substring(1)), lighter));
        }
    }
}
