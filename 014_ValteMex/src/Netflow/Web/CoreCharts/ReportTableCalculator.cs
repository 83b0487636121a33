/*
 * Derives per-row chart values for NetFlow report tables in place: bits per second, interface
 * utilization percentage, percentage of each interval's total bytes, and, for CBQoS top tables,
 * last-polled utilization and a limited-class marker column. The public entry points choose which
 * columns to compute from a TopResourceDescriptor's parameters. They hand back the same DataTable
 * they were given, so callers see the added columns on the object they passed in. Rate and
 * utilization share one row walker that turns TotalBytes into a value using a per-row time length
 * in seconds, while GetInterfaceBandwidth supplies the divisor. Tables and rows must implement the
 * report interfaces (IReportBaseTable, IReportRow and related types), or an ArgumentException or
 * InvalidCastException is thrown.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Netflow.Web.Utility;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Netflow.Web.UI;
using ValteMex.Netflow.Web.Reporting;
using static ValteMex.Netflow.Web.Utility.ChartDU;
using ValteMex.Orion.Web.DAL;
using ValteMex.Logging;
using Type = System.Type;

namespace ValteMex.Netflow.Web.CoreCharts
{
    public class ReportTableCalculator
    {
        private static Log log = new Log();
        /// <summary>
        /// Name of the column that top tables receive interface utilization in.
        /// </summary>
        public const string GROOM_COLUMN_UTILIZATION = "UtilizationDouble";

        /// <summary>
        /// Returns null, not an empty table, when there are no rows, and sets both flags to false
        /// in that case. Otherwise it strips the node and interface ID columns and computes
        /// utilization through the shared internal path. Both columns must exist when rows are
        /// present, because DataColumnCollection.Remove throws for a missing name.
        /// </summary>
        public DataTable CalculateTopTable(DataTable topTable, TopResourceDescriptor descriptor, out bool appendPercent, out bool appendUtilization)
        {
            if (topTable == null)
            {
                throw new ArgumentNullException("topTable");
            }

            if (topTable.Rows.Count > 0)
            {
                // remove columns which are not used
                topTable.Columns.Remove("NodeID");
                topTable.Columns.Remove("InterfaceID");
            }
            else
            {
                // Return empty table
                appendPercent = false;
                appendUtilization = false;

                return null;
            }

            var returnedTable =  CalculateTopTableIternal(topTable, descriptor, out appendPercent, out appendUtilization);
            return returnedTable;
        }

        /// <summary>
        /// Unlike CalculateTopTable, this keeps the ID columns and has no empty-table shortcut. The
        /// steps run in order: interface utilization (when enabled) plus both flags, then
        /// LastPolledUtilization for every row, then LimitedClassID. dataSeriesLimit caps the
        /// marked rows only for area charts; other chart types mark every row the post-processor
        /// returns.
        /// </summary>
        public DataTable CalculateCBQoSTopTable(DataTable topTable, TopResourceDescriptor descriptor, int dataSeriesLimit, out bool appendPercent, out bool appendUtilization)
        {
            if (topTable == null)
            {
                throw new ArgumentNullException("topTable");
            }

            DataTable returnedTable = CalculateTopTableIternal(topTable, descriptor, out appendPercent,
                                                               out appendUtilization);

            CalculateLastPolledUtilization(descriptor, returnedTable);
            // returnedTable and topTable are the same object, because the internal method returns
            // its input, so both column additions land on the returned table.
            CalculateCbqosColorIndexColumn(topTable, descriptor.Parameters.ChartType == ChartType.Area ? (int?)dataSeriesLimit : null);

            return returnedTable;
        }

        /// <summary>
        /// Only sets the two flags and, when needed, adds the utilization column to the given
        /// table, which is then returned as is. appendPercent starts from the descriptor and is
        /// turned off for interface resources when interface-bandwidth utilization is on.
        /// appendUtilization is on when the descriptor forces it, or when that setting is on and
        /// the resource is an interface. Example: AllowPercentColumn true, the setting on and an
        /// interface selected give appendPercent false and appendUtilization true.
        /// </summary>
        private DataTable CalculateTopTableIternal(DataTable topTable, TopResourceDescriptor descriptor,
                                                   out bool appendPercent, out bool appendUtilization)
        {

            // prepare some setting in order to use them in repeater
            bool isInterfaceResource = (descriptor.Parameters.NetObject.Interface != null);

            appendPercent = descriptor.AllowPercentColumn;
            if (descriptor.Parameters.UseInterfaceBandwidthUtilization)
            {
                appendPercent &= (isInterfaceResource == false);
            }

            appendUtilization = descriptor.AlwaysShowUtilizationColumn;
            if (false == appendUtilization && descriptor.Parameters.UseInterfaceBandwidthUtilization)
            {
                appendUtilization = isInterfaceResource;
            }

            if (appendUtilization)
            {
                // Utilization needs an interface bandwidth, so with AlwaysShowUtilizationColumn on
                // for a non-interface object the flag is true but no column is computed here.
                if (isInterfaceResource)
                {
                    CalculateInterfaceUtilization(topTable, descriptor.Parameters.NetObject);
                }
            }

            return topTable;
        }

        #region Detail Table calculator

        /// <summary>
        /// Writes the requested unit into a column and records that column's name in
        /// TableSetting.ChartColumnName so the chart reads from it. TransferredBytes reuses
        /// TotalBytes without computing anything, and any other unit throws
        /// InvalidOperationException. The table must implement IReportTableDetail.
        /// </summary>
        public DataTable CalculateDetailTableUnits(DataTable detailTable, TopResourceDescriptor descriptor)
        {

            // check if detail table
            var reportTableDetail = detailTable as IReportTableDetail;

            if (reportTableDetail == null)
                throw new ArgumentException("Input DataTable doesn't support interface IReportTableDetail");

            // detect requested data unit
            var requestdedCDU = descriptor.Parameters.ChartDataUnit;

            log.DebugFormat("Calculating units for {0}, requested units: {1}.", detailTable.TableName,
                            requestdedCDU.ToString());
            string chartColumnName = "chartDataColumn";
            var chartDataUnit = requestdedCDU;
            switch (chartDataUnit)
            {
                case ChartDataUnit.InterfaceUtilization:
                    CalculateInterfaceUtilization(detailTable, chartColumnName, descriptor.Parameters.NetObject);
                    reportTableDetail.TableSetting.ChartColumnName = chartColumnName;
                    break;
                case ChartDataUnit.BitRate:
                    CalculateBitrate(detailTable, chartColumnName);
                    reportTableDetail.TableSetting.ChartColumnName = chartColumnName;
                    break;
                case ChartDataUnit.PercentOfTotalBytes:
                    CalculateAbsolutePercentage(detailTable, chartColumnName);
                    reportTableDetail.TableSetting.ChartColumnName = chartColumnName;
                    break;
                case ChartDataUnit.TransferredBytes:
                    reportTableDetail.TableSetting.ChartColumnName = "TotalBytes";
                    break;
                default:
                    throw new InvalidOperationException("Unsupported data unit for calculation");
            }

            // Rows with a null key carry per-interval totals; they are removed only after the
            // calculation, because the percentage case divides by them.
            RemoveNullKeyRows(detailTable);
            log.DebugFormat("Units calculated into column {0}.", reportTableDetail.TableSetting.ChartColumnName);

            return detailTable;
        }

        /// <summary>
        /// Calculates the bitrate.
        /// </summary>
        /// <param name="table">The data table.</param>
        private void CalculateBitrate(DataTable table, string destinationColumnName)
        {
            log.DebugFormat("Calculating bitrate for table: {0} and column: {1}.", table.TableName, destinationColumnName);
            // Bits per second: TotalBytes × 8 / seconds. Example: 7,500,000 bytes over a
            // 300-second interval gives 7,500,000 × 8 / 300 = 200,000.
            this.CalculateTableColumn(table, destinationColumnName, timeLength => 1d / timeLength * 8);
            log.DebugFormat("Bitrate for table: {0} has been calculated.", table.TableName);
        }

        /// <summary>
        /// Calculates the interface utilization.
        /// </summary>
        /// <param name="topTable">The top table.</param>
        /// <param name="netObject">The net object.</param>
        private void CalculateInterfaceUtilization(DataTable topTable, NetflowObject netObject)
        {
            log.DebugFormat("Calculating interface utilization for table: {0}.", topTable.TableName);
            CalculateInterfaceUtilization(topTable, GROOM_COLUMN_UTILIZATION, netObject);
            log.DebugFormat("Interface utilization for table: {0} has been calculated.", topTable.TableName);

        }

        /// <summary>
        /// Calculates the interface utilization.
        /// </summary>
        /// <param name="table">The data table.</param>
        /// <param name="destinationColumnName">Name of the destination column.</param>
        /// <param name="netObject">The net object.</param>
        protected void CalculateInterfaceUtilization(DataTable table, string destinationColumnName, NetflowObject netObject)
        {
            log.DebugFormat("Calculating interface utilization for table: {0} and column: {1}.", table.TableName, destinationColumnName);
            var bandwidth = GetInterfaceBandwidth(netObject);
            log.DebugFormat("Bandwith calculated: {0}", bandwidth);
            // Percent of bandwidth: TotalBytes × 8 × 100 / (seconds × bandwidth). Example:
            // 7,500,000 bytes over 300 seconds with a bandwidth of 1,000,000 gives 200,000 /
            // 1,000,000 × 100 = 20. Bandwidth is read once and captured by the lambda for every
            // row.
            this.CalculateTableColumn(table, destinationColumnName, timeLength => (1d / (timeLength * bandwidth)) * 8 * 100);
            log.DebugFormat("Interface utilization for table: {0} has been calculated.", table.TableName);
        }

        /// <summary>
        /// Calculates the table column.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="destinationColumnName">Name of the destination column.</param>
        /// <param name="calculateTheValue">Function for calculation value.</param>
        private void CalculateTableColumn(DataTable table, string destinationColumnName, Func<double, double> calculateTheValue)
        {
            log.DebugFormat("Calculating table column: '{0}' for table: '{1}'", destinationColumnName, table.TableName);
            var reportTable = table as IReportBaseTable;
            if (reportTable == null)
                throw new ArgumentException("Calculate table column, input table doesn't implement IReportBaseTable interface");

            var tablePeriod = reportTable.Period;
            // Sample minutes are turned into seconds, so 5 minutes gives 300; First throws when
            // the period has no intervals. The final row uses this value, and so does each row
            // before it until the walk reaches a different time.
            var firstIntervalTimeLength = tablePeriod.Intervals.First().SampleMinutes * 60;

            CalculateTableColumn(table, destinationColumnName, calculateTheValue, tablePeriod, firstIntervalTimeLength);
            var unVisitedTable = table as IReportTable;

            if (unVisitedTable != null)
            {
                // if visitedTable, we have calculate extra Other Traffic Row, we must calculate it
                if (unVisitedTable.OtherTrafficTable != null)
                {
                    CalculateTableColumn(unVisitedTable.OtherTrafficTable, destinationColumnName, calculateTheValue, tablePeriod, firstIntervalTimeLength);
                }
            }

        }

        /// <summary>
        /// Fills destinationColumnName in every row with TotalBytes × calculateTheValue(seconds).
        /// An empty table is left untouched, without the column being added. An existing column
        /// must be of type double, or ArgumentException is thrown.
        /// </summary>
        private static void CalculateTableColumn(DataTable table, string destinationColumnName, Func<double, double> calculateTheValue,
                                                 TimePeriodUiDbInfo dbInfo, double timeLength)
        {
            // test if table has rows
            if (table.Rows.Count == 0)
                return;

            // Add column if not exist and set DefaultValue
            if (table.Columns.IndexOf(destinationColumnName) == -1)
                table.Columns.Add(new DataColumn(destinationColumnName, Type.GetType("System.Double")) { DefaultValue = 0 });
            else if (table.Columns[destinationColumnName].DataType != typeof(double))
                throw new ArgumentException(string.Format("Existing column {0} c invalid type", destinationColumnName));

            log.DebugFormat("CalculateTableColumn: Time length for first interval: {0}, rows count: {1}", timeLength, table.Rows.Count);

            // Walkout all rows and calculate data
            for (int i = table.Rows.Count - 1; i >= 0; i--) //going from very end of resultset allows proper "Other Traffic" calculation
            {
                IReportRow reportRow = table.Rows[i] as IReportRow;
                if (reportRow == null)
                    throw new InvalidCastException("Invalid DataRow type, IReportRow is required.");

                var reportDetailRow = reportRow as IReportDetailRow;
                object rowKey;
                // The key is read only for log text; if the key getter fails, an empty string is
                // used instead and the row is still processed.
                try
                {
                    rowKey = reportRow.Key;
                }
                catch (Exception)
                {
                    // Ignore errors in this case
                    rowKey = "";
                }

                try
                {
                    if (reportDetailRow != null)
                    {   //there are rows to the left (not last), so check previous time interval length
                        // For detail rows, the length is this row's Time minus the next row's
                        // Time, recomputed only when the two differ. Example: for rows at 10:10,
                        // 10:05 and 10:00, the 10:00 row uses the first interval length, 10:05
                        // gets 300 seconds from 10:05 − 10:00, and 10:10 gets 300 again.
                        if (i < table.Rows.Count - 1 && (table.Rows[i + 1] as IReportDetailRow).Time != reportDetailRow.Time)
                        {
                            timeLength = ((reportDetailRow).Time - (table.Rows[i + 1] as IReportDetailRow).Time).TotalSeconds;
                            log.VerboseFormat("CalculateTableColumn: Time length for row '{0} - {1}': {2}", reportDetailRow.Time.ToString("HH:mm:ss.fffffff"),
                                              reportRow.Key, timeLength);
                        }
                    }
                    else
                    {
                        // Rows that are not detail rows, such as top-table aggregates, divide by
                        // the length of the whole reporting period.
                        timeLength = dbInfo.TimeLength.TotalSeconds;
                        log.VerboseFormat("CalculateTableColumn: Time length for row '{0}': {1}", rowKey, timeLength);
                    }

                    double value = reportRow.TotalBytes * calculateTheValue(timeLength);

                    // Set correct value
                    ((DataRow)reportRow)[destinationColumnName] = value;
                    log.VerboseFormat("CalculateTableColumn: Value for row '{0}': {1}", rowKey, value);
                }
                catch (Exception ex)
                {
                    // Set default value
                    ((DataRow)reportRow)[destinationColumnName] = 0;
                    // If one row fails, it gets 0 and a warning is logged, so the rest of the
                    // table is still computed.
                    log.WarnFormat("Catched exception during table column calculation: {0} ", ex.Message);
                }
            }
            log.DebugFormat("CalculateTableColumn finished.", new object[] { });
        }


        /// <summary>
        /// Calculates the absolute percentage.
        /// </summary>
        /// <param name="table">data table</param>
        private void CalculateAbsolutePercentage(DataTable table, string destinationColumnName)
        {
            var reportTableBase = table as IReportBaseTable;
            if (reportTableBase == null)
                throw new ArgumentException("table doesn't support IReportBaseTable");

            // Add column if not exist and set DefaultValue
            if (table.Columns.IndexOf(destinationColumnName) == -1)
                table.Columns.Add(new DataColumn(destinationColumnName, Type.GetType("System.Double")) { DefaultValue = 0 });
            else if (table.Columns[destinationColumnName].DataType != typeof(double))
                throw new ArgumentException(string.Format("Existing column {0} c invalid type", destinationColumnName));

            if (table.Rows.Count == 0)
            {
                // no rows, just return
                return;
            }

            // find rows and total bytes
            var totalBytes = 0L;
            var totalByteRowTime = DateTime.MinValue;
            // set valid total bytes value to every row
            foreach (var row in table.Select(string.Empty, string.Format("StartTime, {0} ASC", reportTableBase.KeyColumn)))
            {
                var rowTotal = row as IReportDetailRow;
                if (rowTotal == null)
                {
                    throw new ArithmeticException("Invalid DataRow type");
                }

                if ((rowTotal.Key) == System.DBNull.Value)
                {
                    totalBytes = rowTotal.TotalBytes;
                    totalByteRowTime = rowTotal.Time;
                }

                // Example: a total row of 1,000 bytes and a row of 250 bytes at the same time give
                // 25 for that row; the total row itself gets 100.
                if (totalBytes > 0 && totalByteRowTime == rowTotal.Time)
                {
                    row[destinationColumnName] = ((double)rowTotal.TotalBytes / (double)totalBytes) * 100;
                }
            }
        }
        #endregion


        /// <summary>
        /// Computes each row's utilization from its last poll as LastPolledValue × 8 × 100 /
        /// (LastPolledIntervalLength × bandwidth). Example: 3,750,000 over 300 seconds with a
        /// bandwidth of 1,000,000 gives 3,000,000,000 / 300,000,000 = 10. Every row needs both
        /// source columns to be convertible to numbers, and the net object's interface supplies the
        /// bandwidth.
        /// </summary>
        private void CalculateLastPolledUtilization(TopResourceDescriptor descriptor, DataTable topTable)
        {
            string destinationColumnName = "LastPolledUtilization";

            NetflowObject netObject = descriptor.Parameters.NetObject;

            var reportTableBase = topTable as IReportBaseTable;
            if (reportTableBase == null)
                throw new ArgumentException("table doesn't support IReportBaseTable");

            // Add column if not exist and set DefaultValue
            if (topTable.Columns.IndexOf(destinationColumnName) == -1)
                topTable.Columns.Add(new DataColumn(destinationColumnName, Type.GetType("System.Double")) { DefaultValue = 0 });
            else if (topTable.Columns[destinationColumnName].DataType != typeof(double))
                throw new ArgumentException(string.Format("Existing column {0} c invalid type", destinationColumnName));

            // calculate
            foreach (var row in topTable.Rows.OfType<DataRow>())
            {
                var intervalLength = Convert.ToInt32(row["LastPolledIntervalLength"]);
                var lastPolledValue = Convert.ToDouble(row["LastPolledValue"]);
                // The bandwidth depends only on the net object, not on the row.
                var bandwidth = GetInterfaceBandwidth(netObject);
                double value = -1;


                value = lastPolledValue * 8 * 100 / (intervalLength * bandwidth);
                 
                row[destinationColumnName] = value;
            }
        }


        /// <summary>
        /// Marks the rows kept by the CBQoS post-processor by copying their key into
        /// LimitedClassID; rows that are not marked stay DBNull. With a limit, only the first
        /// dataSeriesLimit rows of the processed table are marked. The key column must hold int
        /// values, because both sides are cast to int.
        /// </summary>
        private void CalculateCbqosColorIndexColumn(DataTable topTable, int? dataSeriesLimit)
        {
            // Add column LimitedClassID
            const string limitedColumnName = "LimitedClassID";

            if (topTable.Columns.Contains(limitedColumnName) == false)
                topTable.Columns.Add(limitedColumnName, typeof (int));

            string keyColumnName = ((IReportBaseTable)topTable).KeyColumn;
            DataTable topDataTable = TopTablePostProcessor.PostProcessCbqosTopTable(topTable, null,null);

            IEnumerable<DataRow> trimmedRows;
            if (dataSeriesLimit.HasValue)
            {
                // ToArray materializes the Take result before any rows of the source table are
                // written.
                trimmedRows = topDataTable.Rows.OfType<DataRow>().Take(dataSeriesLimit.Value).ToArray();
            }
            else
            {
                trimmedRows = topDataTable.Rows.OfType<DataRow>();
            }

            foreach (var origingalRow in trimmedRows)
            {
                // Searches topTable linearly for each marked row, matching by key; a processed row
                // with no match in topTable is skipped.
                var row = topTable.AsEnumerable().FirstOrDefault(i => (int)i[keyColumnName] == (int)origingalRow[keyColumnName]);
                if (row!=null)
                {
                    row[limitedColumnName] = origingalRow[keyColumnName];
                }
            }
        }

        /// <summary>
        /// Removes the null key rows.
        /// </summary>
        /// <param name="data">The data.</param>
        private void RemoveNullKeyRows(DataTable data)
        {
            // Deletes every row whose key column is null and then calls AcceptChanges, which takes
            // deleted rows out of the Rows collection. AcceptChanges also commits any other
            // pending changes in the table, and it runs only when something was deleted.
            var reportTableBase = data as IReportBaseTable;
            if (reportTableBase == null)
                throw new ArgumentException("topTable doesn't support IReportBaseTable");

            var rows = data.Select(string.Format("{0} IS NULL", reportTableBase.KeyColumn));
            if (rows.Length > 0)
            {
                foreach (var row in rows)
                {
                    row.Delete();
                }
                data.AcceptChanges();
            }
        }

        
        /// <summary>
        /// Starts from the interface speed. When the interface's CustomBandwidth property is true,
        /// it uses in plus out bandwidth if both directions are filtered, or only the filtered
        /// direction otherwise. If neither direction is set, it throws InvalidExpressionException.
        /// A custom value of 0 or less is logged and the interface speed is kept. Example: custom
        /// in 10,000,000 and out 2,000,000 with both filters give 12,000,000.
        /// </summary>
        private double GetInterfaceBandwidth(NetflowObject netObject)
        {
            // get interface bandwidth
            var bandwidth = netObject.Interface.InterfaceSpeed.Value;
            var customBandwidth = ((ValteMex.Orion.Web.NetObject) netObject.Interface).GetProperty<bool>("CustomBandwidth");
            if (customBandwidth)
            {
                double? tmpBand = null;
                if (netObject.Filters.Ingress && netObject.Filters.Egress)
                {
                    tmpBand = netObject.Interface.InBandwidth.Value + netObject.Interface.OutBandwidth.Value;
                }
                else if (netObject.Filters.Ingress)
                {
                    tmpBand = netObject.Interface.InBandwidth.Value;
                }
                else if (netObject.Filters.Egress)
                {
                    tmpBand = netObject.Interface.OutBandwidth.Value;
                }
                else
                {
                    throw new System.Data.InvalidExpressionException("Ingress or Egress has to be filled");
                }

                if (tmpBand.HasValue)
                {
                    if (tmpBand.Value > 0)
                    {
                        bandwidth = tmpBand.Value;
                    }
                    else
                    {
                        log.ErrorFormat(
                            "Invalid custom bandwidth ({1}) value for InterfaceID={0}", netObject.Interface.InterfaceID, tmpBand.Value);
                    }
                }
            }
            return bandwidth;
        }
    }
}
