/*
 * Builds an area chart and loads its data by pivoting one query result into one column per source
 * ID. LoadData runs the table query and takes the first configured subset as a template for the
 * name column, value column and subset type. It then replaces Subsets with one generated subset
 * per distinct ID and passes the pivoted rows to the base ReformatDataSet, which groups them into
 * time buckets. CreateChart hands the chart whatever Subsets holds when it runs, so the series
 * match the pivot only after LoadData has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using ValteMex.Orion.Common;
using System.Linq;
using ValteMex.NPM.Common;
using ValteMex.NPM.Common.Models;

namespace ValteMex.Orion.Web.Charting
{
      [Serializable]
    public class NPMAreaChartInfo : NPMChartInfo
    {
        public override ChartBase CreateChart()
        {
            AreaChart chart = new AreaChart(this);
            chart.ChartSubsets = Subsets;

            // Every axis named YAxis is applied in turn, so when several exist the last one sets
            // the final label, color, unit and range.
            foreach (var ax in this.Axis)
            {
                if (ax.AxisName == "YAxis")
                {
                    // The unit is the text after the last '|' of LabelFormat, trimmed and then
                    // macro-expanded; for "{0:N1}|ms" the text passed to ParseMacro is "ms", and a
                    // format with no '|' is used whole because LastIndexOf returns -1.
                    chart.YAxisLabel = ax.Label;
                    if (!ax.Color.IsEmpty)
                        chart.YAxisLabelsColor = ax.Color;
                    // should only be one entry, but iterate to be safe
                    chart.Unit = ParseMacro(ax.LabelFormat.Substring(ax.LabelFormat.LastIndexOf('|') + 1).Trim());
                    // Only the bounds named by the scale mode are set; any other mode leaves the
                    // chart's range untouched.
                    switch (ax.ManualScale)
                    {
                        case EManualScaleControl.MINMAX:
                            chart.RangeMax = ax.Max;
                            chart.RangeMin = ax.Min;
                            break;
                        case EManualScaleControl.MAX:
                            chart.RangeMax = ax.Max;
                            break;
                        case EManualScaleControl.MIN:
                            chart.RangeMin = ax.Min;
                            break;
                    }
                }
            }

            // CP information
            if (null != this.CustomPoller)
            {
                chart.IsCPChart = true;
                chart.CustomPollerAssignment = this.CustomPollerAssignment;
                if (!string.IsNullOrEmpty(this.CustomPoller.Unit))
                {
                    // Array pollers use the overloads called with true for both the abbreviation
                    // and the full unit in the "abbreviation = unit" text.
                    if (this.CustomPoller.PollerType == CustomPollerType.ARRAY)
                        chart.ChartUnitText = this.CustomPoller.UnitAbbv(true) + " = " + this.CustomPoller.GetUnit(true);
                    else
                        chart.ChartUnitText = this.CustomPoller.UnitAbbv() + " = " + this.CustomPoller.GetUnit();
                }
                if (!string.IsNullOrEmpty(this.PlotColor))
                {
                    // PlotColor is read as a hex Win32 color by GetColorFromString; only custom
                    // poller charts get a line color this way.
                    chart.LineColor = GetColorFromString(PlotColor);
                }
            }
            else
            {
                chart.IsCPChart = false;
            }

            chart.PercentileValue = this.HorzLineAnnotations;
            chart.PercentileLineLabel = this.HorzLineAnnotationText;
            chart.CustomAnnotationValues = this.CustomHorzLineAnnotations;
            chart.CustomAnnotationTexts = this.CustomHorzLineAnnotationsText;
            chart.PlotStyle = this.PlotStyle;

            return chart;
        }

        /// <summary>
        /// Template values copied from the first subset during LoadData; as fields they keep their
        /// values between calls, including when a later call finds Subsets empty.
        /// </summary>
        private string _nameField = string.Empty;
        private string _valueField = string.Empty;
        private string _subsetType = string.Empty;

        /// <summary>
        /// Compares two cells by value: two DBNull values match, one DBNull does not, and the rest
        /// use Equals, so two boxed ints of the same value match where == on object would not.
        /// </summary>
        private bool ColumnEqual(object A, object B)
        {
            if (A == DBNull.Value && B == DBNull.Value) //  both are DBNull.Value
                return true;
            if (A == DBNull.Value || B == DBNull.Value) //  only one is DBNull.Value
                return false;
            return (A.Equals(B));  // value type standard comparison
        }

        public override DataSet LoadData(bool chartDataPage)
        {
            DataSet result = new DataSet();

            // DataTableName here holds query text with a {where} placeholder, filled with the
            // macro-expanded Where clause; the time range is passed as the @StartTime and @EndTime
            // parameters below.
            string sql = DataTableName.Replace("{where}", ParseMacro(this.Where));

            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.Add("@StartTime", SqlDbType.DateTime).Value = StartTime;
                cmd.Parameters.Add("@EndTime", SqlDbType.DateTime).Value = EndTime;

                DataTable dt = SqlHelper.ExecuteDataTable(cmd);

                // The first subset is read before Subsets is cleared; any other configured subsets
                // are discarded.
                if (this.Subsets.Count > 0)
                {
                    _nameField = this.Subsets[0].Name;
                    _valueField = this.Subsets[0].Field;
                    _subsetType = this.Subsets[0].SubsetType;
                }

                this.Subsets.Clear();

                // now loop to split data by Metric type
                dt.PrimaryKey = new DataColumn[] { dt.Columns["ID"], dt.Columns["DateTime"] };

                // The key set just above requires each ID and DateTime pair to be unique, or that
                // assignment throws. prevID and prevCol hold the current ID and the output column
                // its values go to.
                object prevID = null;
                string prevCol = string.Empty;

                // newTable has one row per distinct timestamp, keyed by DateTime, so values from
                // different IDs at the same time land in the same row.
                DataTable newTable = new DataTable();
                newTable.Columns.Add("DateTime", dt.Columns["DateTime"].DataType);
                newTable.PrimaryKey = new DataColumn[] { newTable.Columns["DateTime"] };

                // Counts how many IDs share a display name, so each gets its own column.
                Dictionary<string, int> groupCounts = new Dictionary<string, int>();
                // Sorting by ID keeps each ID's rows together, so each ID opens exactly one
                // subset; rows inside an ID need no time order because of the DateTime lookup
                // below.
                foreach (DataRow dr in dt.Select(string.Empty, "ID"))  // sort by ID for faster splitting
                {
                    // A change of ID starts a new subset; prevID is null only on the first row.
                    if (prevID == null || !ColumnEqual(prevID, dr["ID"]))
                    {
                        // new subset
                        prevID = dr["ID"];
                        string groupKey = dr[_nameField].ToString();
                        if (groupCounts.ContainsKey(groupKey))
                        {
                            groupCounts[groupKey] += 1;
                        }
                        else
                        {
                            groupCounts.Add(groupKey, 0);
                        }

                        // The first ID with a name uses the bare name and later ones append the
                        // count: three IDs named "eth0" give columns "eth0", "eth01" and "eth02".
                        prevCol = string.Format("{0}{1}", groupKey, groupCounts[groupKey] > 0 ? groupCounts[groupKey].ToString() : string.Empty);
                        Subset s = new Subset();
                        s.Name = groupKey;
                        s.SetField(prevCol, false);
                        s.SubsetType = _subsetType;
                        this.Subsets.Add(s);
                        // Each new column takes the data type of the source value column.
                        newTable.Columns.Add(prevCol, dt.Columns[_valueField].DataType);
                    }

                    // Find reuses the row another ID already created for this time, so a timestamp
                    // present for only some IDs leaves the other columns empty.
                    DataRow dr0 = newTable.Rows.Find(dr["DateTime"]);
                    if (dr0 == null)
                    {
                        dr0 = newTable.NewRow();
                        dr0["DateTime"] = dr["DateTime"];
                        newTable.Rows.Add(dr0);
                    }

                    dr0[prevCol] = dr[_valueField];
                }

                result.Tables.Add(newTable);
            }

            // The pivoted table goes through the non-custom-poller path, which compares local
            // times.
            DataSet ret = ReformatDataSet(result, false, chartDataPage);

            // With no pivoted rows a Clone is returned: the same tables and columns, but no data.
            if (result.Tables[0].Rows.Count > 0)
                return ret;
            else
                return ret.Clone();
        }

        #region ChartAPI

        public override string GetChartType()
        {
            return "Area";
        }

        #endregion
    }
}
