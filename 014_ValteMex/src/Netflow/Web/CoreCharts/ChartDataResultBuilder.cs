/*
 * Turns report DataTables into chart series. BuildPieChartDataSeries produces one pie series with
 * a point per top-table row. BuildFirstDetailDataSeries creates one series per drawn top row, pads
 * each with null points from a zero-fill table up to the earliest detail sample, and then appends
 * the real detail points. BuildDetailDataSeries puts later detail batches into fresh series. Both
 * detail builders share AddDetailSeries and SortDataTableByTime, which returns a time-sorted copy
 * rather than reordering the input. For CBQoS resources, rows are drawn in key-column order
 * instead of table order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common;
using ValteMex.Netflow.Strings;
using ValteMex.Netflow.Web.UI;
using ValteMex.Orion.Web.Charting.v2;
using ValteMex.Logging;
using ValteMex.Netflow.Web.Reporting;
using ValteMex.Orion.Web.DisplayTypes;

namespace ValteMex.Netflow.Web.CoreCharts
{
    public class ChartDataResultBuilder
    {
        private static Log log = new Log();

        #region PieChart
        /// <summary>
        /// Returns an empty list when the table has no rows, otherwise a list holding exactly one
        /// series with a point per row. The table must implement IReportBaseTable; descriptor is
        /// only read when rows exist.
        /// </summary>
        public IEnumerable<PieChartDataSeries> BuildPieChartDataSeries(DataTable topTable, TopResourceDescriptor descriptor, string tagName)
        {
            if (topTable == null)
            {
                throw new ArgumentNullException("topTable");
            }

            if (!(topTable is IReportBaseTable))
            {
                throw new ArgumentException("topTable does not implement IReportBaseTable interface");
            }

            log.DebugFormat("Begin build Pie chart result for table '{0}', Row count={1}, TagName={2}.",
                topTable.TableName,
                topTable.Rows.Count,
                tagName
                );

            // These flags are computed once per table. A direction's figure reaches a point's
            // tooltip only when its column exists and that row's value is not null.
            bool includeIngressBytes = topTable.Columns.Contains("TotalBytesIngress");
            bool includeEgressBytes = topTable.Columns.Contains("TotalBytesEgress");
            bool includeIngressPackets = topTable.Columns.Contains("TotalPacketsIngress");
            bool includeEgressPackets = topTable.Columns.Contains("TotalPacketsEgress");

            List<PieChartDataSeries> pieChartResult = new List<PieChartDataSeries>();


            if (topTable.Rows.Count > 0)
            {
                PieChartDataSeries series1 = new PieChartDataSeries();
                series1.TagName = tagName;
                pieChartResult.Add(series1);

                //for CBQoS do not draing according data in DataTable, 
                //cause data in DataTable was be changed for several times
                //we should draw pie char according to configure_compare_qos_aggregate
                IEnumerable drawRows = null;
                if (descriptor.ResourceType == TopResourceBase.ResourceType.CBQoS)
                {
                    string keyColName = (topTable as IReportBaseTable).KeyColumn;
                    // An empty filter selects every row, sorted ascending by the table's key
                    // column.
                    drawRows = topTable.Select("", keyColName + " ASC");
                }
                else
                {
                    drawRows = topTable.Rows;
                }

                foreach (DataRow row in drawRows)
                {
                    series1.AddPoint(CreatePieChartDataPoint(
                        row,
                        includeIngressBytes,
                        includeEgressBytes,
                        includeIngressPackets,
                        includeEgressPackets));
                }
            }

            log.DebugFormat("End build Pie chart results for table '{0}', Pie chart series = {1}, Points in 1st serie = {2}.",
                topTable.TableName, pieChartResult.Count,
                pieChartResult.Count > 0 ? pieChartResult[0].Data.Count.ToString() : "NA"
                );

            return pieChartResult;
        }

        /// <summary>
        /// Builds one pie point from the row's name, its key as text, its total bytes as the value,
        /// and an HTML fragment of up to four "label: &lt;b&gt;value&lt;/b&gt;" entries. Throws if
        /// the row does not implement IReportRow.
        /// </summary>
        private PieChartDataPoint CreatePieChartDataPoint(
            DataRow topTableRow,
            bool includeIngressBytes,
            bool includeEgressBytes,
            bool includeIngressPackets,
            bool includeEgressPackets)
        {
            IReportRow reportRow = topTableRow as IReportRow;
            if (reportRow == null)
            {
                throw new InvalidOperationException("row in top table doesn't implement IReportRow exception");
            }

            StringBuilder sbTagParams = new StringBuilder();

            if (includeIngressBytes && !topTableRow.IsNull("TotalBytesIngress"))
            {
                sbTagParams.AppendFormat(
                    "{0}: <b>{1}</b><br />",
                    Resources.Ingress_Bytes,
                    (new Bytes(topTableRow["TotalBytesIngress"])).ToString());            
            }

            if (includeEgressBytes && !topTableRow.IsNull("TotalBytesEgress"))
            {
                sbTagParams.AppendFormat(
                    "{0}: <b>{1}</b><br />",
                    Resources.Egress_Bytes,
                    (new Bytes(topTableRow["TotalBytesEgress"])).ToString());             
            }

            if (includeIngressPackets && !topTableRow.IsNull("TotalPacketsIngress"))
            {
                sbTagParams.AppendFormat(
                    "{0}: <b>{1}</b><br />",
                    Resources.Ingress_Packets,
                    (new Dimensionless(topTableRow["TotalPacketsIngress"])).ToString());
            }

            if (includeEgressPackets && !topTableRow.IsNull("TotalPacketsEgress"))
            {
                sbTagParams.AppendFormat(
                    "{0}: <b>{1}</b><br />",
                    Resources.Egress_Packets,
                    (new Dimensionless(topTableRow["TotalPacketsEgress"])).ToString());
            }

            // Removes the "<br />" appended after the last entry; the length guard leaves an empty
            // builder alone. Example: "A: <b>1</b><br />B: <b>2</b><br />" becomes "A: <b>1</b><br
            // />B: <b>2</b>".
            int len = "<br />".Length;
            if (sbTagParams.Length >= len)
            {
                sbTagParams.Remove(sbTagParams.Length - len, len);
            }

            return new PieChartDataPoint(
                reportRow.Name,
                reportRow.Key.ToString(),
                reportRow.TotalBytes,
                sbTagParams.ToString());

        }
        #endregion

        #region BarChart FirstDetail
        /// <summary>
        /// With an empty top table this returns an empty list and a null navigatorSeriesKey before
        /// zeroFillTable is checked, so a null zero-fill table is accepted only in that case. Only
        /// series for the drawn top rows are returned; detail points for other keys go into series
        /// added to the local dictionary, not to the result.
        /// </summary>
        public IEnumerable<DataSeries> BuildFirstDetailDataSeries(
            DataTable topTable,
            DataTable detailTable,
            DataTable zeroFillTable,
            TopResourceDescriptor descriptor,
            int dataSeiresLimit,
            string tagName,
            string navigatorTagName,
            out string navigatorSeriesKey)
        {
            if (topTable == null)
            {
                throw new ArgumentNullException("topTable");
            }

            if (!(topTable is IReportBaseTable))
            {
                throw new ArgumentException("topTable does not implement IReportBaseTable interface");
            }

            // create data series for entities in top table
            Dictionary<string, DataSeries> detailSeries = new Dictionary<string, DataSeries>();
            List<DataSeries> barChartResult = new List<DataSeries>();
            navigatorSeriesKey = null;

            if (topTable.Rows.Count == 0)
            {
                return barChartResult;
            }

            if (zeroFillTable == null)
            {
                throw new ArgumentNullException("zeroFillTable");
            }

            // The ascending order lets InsertNullPointsUpToTime add padding in time order and stop
            // at the first row that reaches the end time.
            zeroFillTable = SortDataTableByTime(zeroFillTable, true);

            //for CBQoS do not draing according to data in top DataTable, 
            //cause data in DataTable was be changed for several times
            //we should draw bar char according to configure_compare_qos_aggregate
            IEnumerable<DataRow> drawRows = null;
            

            if (descriptor.ResourceType == TopResourceBase.ResourceType.CBQoS)
            {
                string keyColName = (topTable as IReportBaseTable).KeyColumn;
                // The navigator key is the key of the first row in table order, read before the
                // rows are re-sorted by key.
                navigatorSeriesKey = ((topTable.Rows[0] as IReportRow).Key).ToString();

                drawRows = topTable.Select("", keyColName + " ASC");
            }
            else
            {
                // Non-CBQoS tables keep only the first dataSeiresLimit rows; a limit of zero or
                // less yields no series. The CBQoS branch ignores the limit.
                drawRows = topTable.AsEnumerable().Take(dataSeiresLimit);
            }


            foreach (DataRow row in drawRows)
            {
                IReportRow rowTop = row as IReportRow;
                if (rowTop == null)
                {
                    throw new InvalidOperationException("Top table row does not implement IReportRow interface.");
                }

                string entityKey = (rowTop.Key).ToString();
                var newSeries = new DataSeries();

                //if this is the serie that cannot be cut off while adjusting,
                //it shold be set TagName and add into navigation panel
                newSeries.TagName = navigatorSeriesKey != null && entityKey == navigatorSeriesKey ? navigatorTagName : tagName;
                
                newSeries.Label = rowTop.Name;
                newSeries.NetObjectId = entityKey;
                barChartResult.Add(newSeries);
                // Dictionary.Add throws if two drawn rows share a key.
                detailSeries.Add(entityKey, newSeries);
            }

            // endTime is the earliest detail time. It stays null when there are no detail rows,
            // and then every zero-fill row becomes a null point.
            DateTime? endTime = null;
            if (detailTable != null && detailTable.Rows.Count > 0)
            {
                DataRow firstRow = detailTable.Select("", "StartTime ASC")[0];
                IReportDetailRow rowFirstDetail = firstRow as IReportDetailRow;
                if (rowFirstDetail == null)
                {
                    throw new InvalidOperationException("Detail table row does not implement IReportDetailRow interface.");
                }

                endTime = rowFirstDetail.Time;
            }

            // Padding must come before the detail points so that each series starts with null
            // placeholders that are earlier than its first real sample.
            InsertNullPointsUpToTime(detailSeries, endTime, zeroFillTable);

            AddDetailSeries(detailSeries, detailTable, descriptor, tagName, 
                navigatorSeriesKey, navigatorTagName);
            return barChartResult;
        }
        #endregion

        #region BarChart Detail
        /// <summary>
        /// Each call builds new series, so only keys present in this detail table appear. The
        /// result is empty when detailTable is null or has no rows. Series created here get a tag
        /// but no label.
        /// </summary>
        public IEnumerable<DataSeries> BuildDetailDataSeries(
            DataTable detailTable,
            TopResourceDescriptor descriptor,
            string tagName,
            string navigatorSeriesKey,
            string navigatorTagName)
        {
            Dictionary<string, DataSeries> detailSeries = new Dictionary<string, DataSeries>();
            AddDetailSeries(detailSeries, detailTable, descriptor, tagName,
                navigatorSeriesKey, navigatorTagName);
            return detailSeries.Values;
        }
        #endregion

        #region common code of BuildFirstDetailDataSeries and BuildDetailDataSeries

        /// <summary>
        /// Appends one point per detail row to the series for that row's key, creating the series
        /// when the key is new. The navigator tag goes only to the series whose key equals
        /// navigatorSeriesKey.
        /// </summary>
        private void AddDetailSeries(
            Dictionary<string, DataSeries> detailSeries,
            DataTable detailTable,
            TopResourceDescriptor descriptor,
            string tagName,
            string navigatorSeriesKey,
            string navigatorTagName
            )
        {
            if (detailTable == null || detailTable.Rows.Count == 0)
            {
                return;
            }

            // The descending copy is what the calculator receives. Points are still added in
            // ascending time order, because the rows are selected again by StartTime ASC below.
            detailTable = SortDataTableByTime(detailTable, false);

            // calculate rates and time intervals for detail table
            ReportTableCalculator reportCalc = new ReportTableCalculator();
            detailTable = reportCalc.CalculateDetailTableUnits(detailTable, descriptor);
            // The column to plot is taken from the table setting after units are calculated, so it
            // can name a derived column.
            string chartColumn = (detailTable as IReportTableDetail).TableSetting.ChartColumnName;

            // create chart points from datatable
            var rows = detailTable.Select("", "StartTime ASC");
            foreach (DataRow row in rows)
            {
                IReportDetailRow rowDetail = row as IReportDetailRow;
                string entityKey = (rowDetail as IReportRow).Key.ToString();
                DateTime time = rowDetail.Time;
                DataSeries series = null;
                if (!detailSeries.ContainsKey(entityKey))
                {
                    series = new DataSeries();
                    series.NetObjectId = entityKey;
                    series.TagName = navigatorSeriesKey != null && navigatorSeriesKey == entityKey ? navigatorTagName : tagName;
                    detailSeries.Add(entityKey, series);
                }
                else
                {
                    series = detailSeries[entityKey];
                }

                double point = Convert.ToDouble(row[chartColumn]);
                series.AddPoint(DataPoint.CreatePoint(time, point));
            }
        }

        /// <summary>
        /// Walks the zero-fill rows in their current order and adds a null point to each row's
        /// entity series while that row's time is earlier than endTime. It breaks at the first row
        /// at or after endTime. Example: endTime 10:15 and rows at 10:00, 10:05, 10:10 and 10:15
        /// give three null points, and the loop stops at 10:15. Each zero-fill key must already
        /// have a series, or the dictionary indexer throws.
        /// </summary>
        private void InsertNullPointsUpToTime(
            Dictionary<string, DataSeries> detailSeries,
            DateTime? endTime,
            DataTable zeroFill
            )
        {
            //insert NULL points
            foreach (DataRow row in zeroFill.Rows)
            {
                IReportDetailRow rowDetail = row as IReportDetailRow;
                if (rowDetail == null)
                {
                    throw new InvalidOperationException("Detail table row does not implement IReportDetailRow interface.");
                }

                string entityKey = (rowDetail as IReportRow).Key.ToString();
                DateTime time = rowDetail.Time;
                if (!endTime.HasValue || time < endTime.Value)
                {
                    detailSeries[entityKey].Data.Add(DataPoint.CreateNullPoint(time));
                }

                if (endTime.HasValue && time >= endTime.Value)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns a new table holding the rows ordered by StartTime; the input table is left as it
        /// is. The input must have a StartTime column and implement IReportTableDetail.
        /// </summary>
        private DataTable SortDataTableByTime(DataTable dataTable, bool ascending)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }

            if (!dataTable.Columns.Contains("StartTime"))
            {
                throw new ArgumentException("dataTable does not contain StartTime columne");
            }

            var dataTableDetail = dataTable as IReportTableDetail;
            if (dataTableDetail == null)
            {
                throw new ArgumentException("dataTable does not implement IReportTableDetail interface");
            }

            // Clone copies the schema without rows. The casts below rely on the copy being of the
            // same table type as the source.
            DataTable dtSorted = dataTable.Clone();

            //To upper code allow null value in Key column
            dtSorted.Columns[dataTableDetail.KeyColumn].AllowDBNull = true;

            dataTable.Select("", "StartTime " + (ascending ? "ASC" : "DESC")).CopyToDataTable(
                dtSorted, LoadOption.OverwriteChanges);


            // Period is set on the copy explicitly so the sorted table keeps the source table's
            // period.
            if (dataTable is IReportBaseTable)
            {
                ((IReportBaseTable)dtSorted).Period = ((IReportBaseTable)dataTable).Period;
            }

            return dtSorted;
        }
        #endregion
    }
}
