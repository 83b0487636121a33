/*
 * Runs reports on one shared background STA thread, so only one report is generated at a time.
 * Execute packs the request into a Parameters record, queues it, starts the worker or wakes it,
 * and then blocks until the worker marks the record finished. WorkerProc dequeues each record,
 * sets the caller's HttpContext, chooses how to fetch data, optionally re-sorts rows by the layout
 * groupings through a DataTable, and stores the formatted output or exception text. After five
 * idle minutes the worker clears reportThread and exits, and the next Execute starts a new thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Data;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.i18n;
using System.Runtime.Remoting;
using NetObjectFactory = ValteMex.Orion.Web.NetObjectFactory;

namespace ValteMex.Orion.Web.Reporting
{
    public static class ReportRunner
    {
        /// <summary>
        /// Read and written only while holding the queue lock. It is null whenever no worker is
        /// running.
        /// </summary>
        private static Thread reportThread;
        /// <summary>
        /// Holds pending requests and also serves as the monitor the worker waits on.
        /// </summary>
        private static Queue<Parameters> queue = new Queue<Parameters>();

        private class Parameters
        {
            public readonly OrionReport report;
            public readonly OrionReportFormatter formatter;
            public readonly HttpContext context;
            public readonly string sort;
            public readonly string grouping;
            public readonly string filter;
            public readonly Dictionary<string,object> macroContext;
            /// <summary>
            /// finished and content are written by the worker under the lock on this record and
            /// read by Execute after its wait.
            /// </summary>
            public bool finished;
            public string content;

            public Parameters(OrionReport report, OrionReportFormatter formatter, HttpContext context, string sort, string grouping, string filter, Dictionary<string,object> macroContext)
            {
                this.report = report;
                this.formatter = formatter;
                this.context = context;
                this.sort = sort;
                this.grouping = grouping;
                this.filter = filter;
                this.macroContext = macroContext;
            }
        }

        /// <summary>
        /// A non-empty netObjectId is resolved to that object's property dictionary, which is used
        /// as the macro context; otherwise the context stays null. The return value is either the
        /// report text or an exception's text.
        /// </summary>
        public static string Execute(OrionReport report, OrionReportFormatter formatter, string sort, string grouping, string filter, string netObjectId)
        {
            Dictionary<string, object> macroContext = null;
            if (!string.IsNullOrEmpty(netObjectId))
            {
                NetObject obj = NetObjectFactory.Create(netObjectId);
                macroContext = obj.ObjectProperties;
            }
            Parameters parameters = new Parameters(report, formatter, HttpContext.Current, sort, grouping, filter, macroContext);
            lock (queue)
            {
                queue.Enqueue(parameters);
                if (reportThread == null)
                {
                    reportThread = new Thread(WorkerProc);
                    reportThread.SetApartmentState(ApartmentState.STA);
                    // The worker takes the requesting thread's culture, so formatting follows the
                    // caller's locale.
                    reportThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                    reportThread.Start();
                }
                else
                {
                    reportThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                    // Wakes the worker if it is waiting on the queue for new work.
                    Monitor.Pulse(queue);
                }
            }
            // The worker may finish before this lock is taken. Checking finished under the lock
            // avoids waiting for a pulse that has already happened, and Wait releases the lock
            // while blocked.
            lock (parameters)
            {
                if (!parameters.finished)
                {
                    Monitor.Wait(parameters);
                }
            }            
            return parameters.content;
        }

        private static void WorkerProc()
        {
            LocaleThreadState.EnsurePrimaryLocale();
            TimeSpan timeout = TimeSpan.FromMinutes(5);

            while(true)
            {
                Parameters parameters;
                lock (queue)
                {
                    // With an empty queue, the worker waits up to five minutes. It exits only when
                    // the wait times out and the queue is still empty. Clearing reportThread
                    // inside the same lock means any later Execute sees null and starts a new
                    // worker, so no request is left unserved.
                    if (queue.Count == 0 && !Monitor.Wait(queue, timeout) && queue.Count == 0)
                    {
                        reportThread = null;
                        break;
                    }
                    parameters = queue.Dequeue();
                }

                // The record stays locked for the whole run, so Execute cannot test finished
                // halfway through.
                lock (parameters)
                {
                    try
                    {
                        // Report code running here sees the caller's request through
                        // HttpContext.Current. It is reset to null after each report.
                        HttpContext.Current = parameters.context;
                        IDataReader reader;
                        if (string.Equals(parameters.report.ReportType, "History",StringComparison.InvariantCultureIgnoreCase))
                        {
                            reader = parameters.report.GetData(parameters.sort, parameters.grouping, parameters.filter, parameters.macroContext, "COUNT(Nodes.", "COUNT(DISTINCT Nodes.");
                        }
                        else if (parameters.report.TopMode == OrionReportTopMode.Count && !string.IsNullOrEmpty(parameters.sort) && !string.IsNullOrEmpty(parameters.report.Sql))
                        {
                            // Count-limited reports that have their own SQL and a requested sort
                            // are read through GetSortedReader. All other reports, apart from
                            // History, use plain GetData.
                            reader = parameters.report.GetSortedReader(parameters.report.Sql, parameters.sort, parameters.grouping, parameters.filter, parameters.macroContext);
                        }
                        else
                        {
                            reader = parameters.report.GetData(parameters.sort, parameters.grouping, parameters.filter, parameters.macroContext);
                        }
                        // group results by sorting
                        if (parameters.report.LayoutGroupings.Count > 0)
                        {
                            if (reader != null)
                            {
                                IDataReader sortedReader = reader;
                                DataTable dataTable = null;
                                try
                                {
                                    // because IDataReader does not offer any sorting,
                                    // we move the reader into DataTable
                                    // and sort DataView
                                    dataTable = GetTableFromReader(sortedReader);
                                    if (dataTable != null)
                                    {
                                        // Builds a multi-key sort. For example, groupings "Vendor"
                                        // then "Status" give " Vendor ASC", then " Vendor ASC,
                                        // Status ASC".
                                        string tableGrouping = string.Empty;
                                        foreach (OrionReportLayoutGroup grouping in parameters.report.LayoutGroupings)
                                        {
                                            dataTable.DefaultView.Sort =
                                                    string.Format("{0}{1} {2} ASC",
                                                    dataTable.DefaultView.Sort,
                                                    tableGrouping,
                                                    grouping.Field);
                                            tableGrouping = ",";
                                        }
                                        // Copies the rows in view order into a new table, so the
                                        // reader handed to the formatter returns them sorted.
                                        sortedReader = CreateTableFromView(dataTable.DefaultView).CreateDataReader();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    new Log(typeof(ReportRunner)).Warn("Report group by sorting failed.", ex);
                                    // If sorting fails after the rows were copied, the copied table
                                    // is used unsorted; if the copy itself failed, the reader may
                                    // already have been read partly, so the report fails.
                                    if (dataTable == null)
                                    {
                                        throw;
                                    }
                                    sortedReader = dataTable.CreateDataReader();
                                }
                                reader = sortedReader;
                            }
                        }

                        // The formatter's inputs are set before GetReport, which produces the
                        // final content.
                        parameters.formatter.Report = parameters.report;
                        parameters.formatter.Reader = reader;
                        parameters.formatter.Sort = parameters.sort;
                        parameters.content = parameters.formatter.GetReport();
                    } 
                    catch (Exception ex)
                    {
                        // Any failure becomes the content, so the waiting caller is still released
                        // and receives the error text.
                        parameters.content = ex.ToString();
                    }
                    HttpContext.Current = null;
                    parameters.finished = true;
                    // Wakes the Execute call waiting on this record.
                    Monitor.PulseAll(parameters);
                }
            }
        }

        /// <summary>
        /// Builds one column per schema row, with its type and constraints, then copies every row
        /// positionally. This reads the reader to its end.
        /// </summary>
        private static DataTable GetTableFromReader(IDataReader reader)
        {
            DataTable schemaTable = reader.GetSchemaTable();
            DataTable resultTable = new DataTable();

            for (int i = 0; i < schemaTable.Rows.Count; i++)
            {
                DataColumn dataColumn = new DataColumn();
                // A column name that repeats gets a generated name, so the table keeps one column
                // per reader field and the positional copy below stays in line.
                if (!resultTable.Columns.Contains(schemaTable.Rows[i]["ColumnName"].ToString()))
                {
                    dataColumn.ColumnName = schemaTable.Rows[i]["ColumnName"].ToString();
                }
                // Copying IsUnique means duplicate values in such a column make Rows.Add throw.
                // Because dataTable is still null at that point, the caller rethrows.
                dataColumn.Unique = Convert.ToBoolean(schemaTable.Rows[i]["IsUnique"]);
                dataColumn.AllowDBNull = Convert.ToBoolean(schemaTable.Rows[i]["AllowDBNull"]);
                dataColumn.ReadOnly = Convert.ToBoolean(schemaTable.Rows[i]["IsReadOnly"]);
                dataColumn.DataType = (Type)schemaTable.Rows[i]["DataType"];
                resultTable.Columns.Add(dataColumn);
            }

            while (reader.Read())
            {
                DataRow dataRow = resultTable.NewRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dataRow[i] = reader.GetValue(i);
                }
                resultTable.Rows.Add(dataRow);
            }

            return resultTable;
        }

        /// <summary>
        /// Copies the view's rows, in view order, into a table with the same columns, matching
        /// values by column name.
        /// </summary>
        public static DataTable CreateTableFromView(DataView obDataView)
        {
            //Check if DataView Oject is passed properly
            if (obDataView == null)
            {
                throw new ArgumentNullException("DataView", "Invalid DataView object specified");
            }

            DataTable tblNewDataTable = obDataView.Table.Clone();
            int icolcount = 0;
            string[] strdataarray = new string[tblNewDataTable.Columns.Count];

            foreach (DataColumn col in tblNewDataTable.Columns)
            {
                strdataarray[icolcount++] = col.ColumnName;
            }
            {

                foreach (DataRowView dr in obDataView)
                {
                    DataRow drNewRow = tblNewDataTable.NewRow();
                    foreach (string strcolname in strdataarray)
                    {
                        drNewRow[strcolname] = dr[strcolname];
                    }
                    tblNewDataTable.Rows.Add(drNewRow);
                }
                return tblNewDataTable;
            }
        }

    }

}
