/*
 * Shared base for the NPM chart types: loads history rows, then groups them into fixed-width time
 * samples. LoadData tries three sources in order: configured SQL text, a custom poller adapter, or
 * a generated query on DataTableName, and each path ends in ReformatDataSet. ReformatDataSet
 * builds one row per sample interval between StartTime and EndTime, feeds each source row to every
 * Subset, and writes the per-bucket values while widening each subset's RangeMin and RangeMax. The
 * count returned by GetValidSamples is reset by LoadData and raised by ReformatDataSet.
 */
using System;
using System.Xml.XPath;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Core.Layout;
using System.Drawing;
using System.Xml.Schema;
using ValteMex.NPM.Common.Models;
using ValteMex.Orion.Common;
using ValteMex.Orion.Web.NpmAdapters;


namespace ValteMex.Orion.Web.Charting
{
    [Serializable]
    public abstract class NPMChartInfo : ChartInfo
    {
        /// <summary>
        /// DisplayName is copied from Name when the object is built, so later changes to Name do
        /// not reach it.
        /// </summary>
        public NPMChartInfo()
        {
            this.DisplayName = this.Name;
        }

        public override DataSet LoadData(bool chartDataPage)
        {
            DataSet result = new DataSet();
            string sql = string.Empty;
            bool parameterize = false;
            // Reset before each load; ReformatDataSet adds one for each source row it consumes.
            _samples = 0;

            if (!string.IsNullOrEmpty(this.SQL))
            {
                sql = this.SQL;
                // Placeholders are replaced as plain text; the period bounds use the sortable "s"
                // format (yyyy-MM-ddTHH:mm:ss) inside single quotes.
                sql = sql.Replace("${SampleSize}", this.SampleSizeInMinutes.ToString());
                sql = sql.Replace("${PeriodBegin}", " '" + this.StartTime.ToString("s") + "' ");
                sql = sql.Replace("${PeriodEnd}", " '" + this.EndTime.ToString("s") + "' ");

                // ParseMacro runs only when "${" still appears after the first character of the
                // text.
                if (sql.IndexOf("${") > 0)
                {
                    sql = ParseMacro(sql);
                }
                // The final text goes through Limitation.LimitSQL before it runs.
                sql = Limitation.LimitSQL(sql);
            }
            else if (null != this.CustomPoller)
            {
                using (INpmCustomPollerAdapter customPollerAdapter = NpmAdapterFactory.CreateCustomPollerAdapter())
                {
                    // The adapter receives this object and is disposed as soon as the data has
                    // been read.
                    result = customPollerAdapter.LoadCustomPollerData(this);
                }
                // The custom poller path adds the Label column and compares bucket times in UTC.
                DataSet formatted = this.ReformatDataSet(result, true, chartDataPage);
                // Assigned after ReformatDataSet, so the row count of the first raw table replaces
                // the count that method accumulated.
                if (result.Tables.Count != 0)
                    _samples = result.Tables[0].Rows.Count;
                return formatted;
            }
            else
            {
                // Where is macro-expanded into the text while the time range goes in as
                // parameters; the ORDER BY matters because ReformatDataSet walks the rows once in
                // time order.
                sql = "Select * From " + this.DataTableName + " ";
                sql += " Where " + ParseMacro(this.Where);
                sql += " AND DateTime >= @StartTime AND DateTime <= @EndTime";
                sql += " Order By DateTime";
                parameterize = true;
            }

            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                // Only the generated query uses @StartTime and @EndTime; the configured SQL text
                // already has its dates inlined.
                if (parameterize)
                {
                    cmd.Parameters.Add("@StartTime", SqlDbType.DateTime).Value = this.StartTime;
                    cmd.Parameters.Add("@EndTime", SqlDbType.DateTime).Value = this.EndTime;
                }
                DataTable dt = SqlHelper.ExecuteDataTable(cmd);
                result.Tables.Add(dt);
                return this.ReformatDataSet(result, false, chartDataPage);
            }
        }

        protected DataSet ReformatDataSet(DataSet dataSet, bool UDPChart, bool chartDataPage)
        {
            DataSet chartDataSet = new DataSet();

            foreach (DataTable dataTable0 in dataSet.Tables)
            {
                int j = 0;
                DateTime end1 = this.EndTime;
                TimeSpan span1 = end1.Subtract(this.StartTime);
                // The sample count is span divided by sample size, plus one when it does not
                // divide evenly, and the loop below runs up to its whole part. A 60-minute span
                // with 15-minute samples gives 4 buckets; 70 minutes gives 70/15 + 1 ≈ 5.67, so 5
                // buckets.
                if (span1.TotalMinutes % (double)this.SampleSizeInMinutes == 0)
                    _numberOfSamples = this.EndTime.Subtract(this.StartTime).TotalMinutes / this.SampleSizeInMinutes;
                else
                    _numberOfSamples = this.EndTime.Subtract(this.StartTime).TotalMinutes / this.SampleSizeInMinutes + 1;

                DataTable dataTable1 = new DataTable();
                dataTable1.Columns.Add("DateTime", typeof(System.DateTime));

                // All value columns are strings; each subset adds its Field, an optional Field2
                // and an optional status column.
                foreach (Subset subset in this.Subsets)
                {
                    dataTable1.Columns.Add(subset.Field, typeof(string));

                    if (!string.IsNullOrEmpty(subset.Field2))
                        dataTable1.Columns.Add(subset.Field2, typeof(string));

                    if (subset.StatusColorInfo != null)
                        dataTable1.Columns.Add(subset.StatusColorInfo.StatusField, typeof (string));
                }

                if (UDPChart)
                {
                    dataTable1.Columns.Add("Label", typeof(string));
                }

                // The cursor j carries over between buckets, so input must be sorted by DateTime
                // ascending; rows earlier than StartTime fall into the first bucket.
                for (int i = 1; i <= _numberOfSamples; i++)
                {
                    DataRow dataRow1 = dataTable1.NewRow();

                    dataTable1.Rows.Add(dataRow1);
                    int k = 0;

                    DateTime dateTime1 = this.StartTime.AddMinutes(this.SampleSizeInMinutes * i);
                    // The row is stamped with the bucket start: with StartTime 10:00 and 15-minute
                    // samples, bucket 2 shows 10:15 and takes the remaining rows before 10:29:59.
                    dataRow1["DateTime"] = dateTime1.AddMinutes(-1 * this.SampleSizeInMinutes);

                    if (UDPChart && j < dataTable0.Rows.Count)
                    {
                        // The label comes from the first unconsumed row, read before this bucket's
                        // rows are taken.
                        dataRow1["Label"] = dataTable0.Rows[j]["Label"];
                    }

                    dateTime1 = dateTime1.AddSeconds(-1);

                    foreach (Subset subset in this.Subsets)
                    {
                        // Each subset starts a new period before this bucket's rows are fed to it.
                        subset.NewPeriod();
                    }

                    while (j < dataTable0.Rows.Count)
                    {
                        // The custom poller path compares against the cutoff converted to UTC; the
                        // other path compares local times as they are.
                        if ((UDPChart && Convert.ToDateTime(dataTable0.Rows[j]["DateTime"]) >= dateTime1.ToUniversalTime())
                           || (!UDPChart && Convert.ToDateTime(dataTable0.Rows[j]["DateTime"]) >= dateTime1))
                            break;

                        // k counts rows in this bucket; _samples counts rows across all buckets.
                        k++;
                        _samples++;

                        foreach (Subset sub in this.Subsets)
                        {
                            sub.LoadFromDataReader(dataTable0.Rows[j]);
                            if (sub.StatusColorInfo != null)
                                sub.LoadStatusValue(dataRow1, dataTable0.Rows[j]);
                        }
                        j++;
                    }

                    foreach (Subset subset in this.Subsets)
                    {
                        // A bucket with no rows, or a value equal to -126000, leaves the cell
                        // null; any other value is written as text and widens the subset's range.
                        if (subset.Value != -126000d && k != 0)
                        {
                            dataRow1[subset.Field] = subset.Value.ToString();
                            if (subset.Value < subset.RangeMin)
                                subset.RangeMin = (double)subset.Value;
                            if (subset.Value > subset.RangeMax)
                                subset.RangeMax = (double)subset.Value;
                        }
                        else
                            dataRow1[subset.Field] = null;
                        // Field2 follows the same rules and widens the same range as Field.
                        if (!string.IsNullOrEmpty(subset.Field2))
                        {
                            if (subset.Value2 != -126000d && k != 0)
                            {
                                dataRow1[subset.Field2] = subset.Value2.ToString();
                                if (subset.Value2 < subset.RangeMin)
                                    subset.RangeMin = (double)subset.Value2;
                                if (subset.Value2 > subset.RangeMax)
                                    subset.RangeMax = (double)subset.Value2;
                            }
                            else
                                dataRow1[subset.Field2] = null;
                        }
                    }
                }
                // Area charts drop the final bucket when every subset's last cell is empty, unless
                // Period contains "~".
                if (this.PlotStyle == EPlotStyle.AREA || this.GetChartType() == "Area")
                {
                    if (!Period.Contains("~"))
                    {
                        int i = 0;
                        foreach (Subset subset in this.Subsets)
                        {
                            // A subset counts as empty when Field is empty, or when Field is set
                            // but a Field2 exists and is empty.
                            if (dataTable1.Rows[dataTable1.Rows.Count - 1][subset.Field] == DBNull.Value)
                            {
                                i++;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(subset.Field2) && dataTable1.Rows[dataTable1.Rows.Count - 1][subset.Field2] == DBNull.Value)
                                    i++;
                            }
                        }
                        if (i == this.Subsets.Count)
                        {
                            dataTable1.Rows.RemoveAt(dataTable1.Rows.Count - 1);
                        }
                    }
                }
                chartDataSet.Tables.Add(dataTable1);
            }
            chartDataSet.DataSetName = "HistoryDataset";
            return chartDataSet;
        }

        public override int GetValidSamples()
        {
            return _samples;
        }

        /// <summary>
        /// Parses a hex string and reads it as a Win32 color, whose byte order is blue, green, red,
        /// so "0000FF" gives red. A string that fails to parse leaves argb at 0, which gives black.
        /// </summary>
        public Color GetColorFromString(string color)
        {
            int argb;
            Int32.TryParse(color, System.Globalization.NumberStyles.HexNumber, null, out argb);
            return ColorTranslator.FromWin32(argb);
        }

        /// <summary>
        /// Number of buckets, possibly fractional; the loop in ReformatDataSet stops at its whole
        /// part.
        /// </summary>
        protected double _numberOfSamples;
        int _samples;
    }
}
