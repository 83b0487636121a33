using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Models;
using ValteMex.Orion.Web.Charting.MultipleSourceCharts;
using ValteMex.Orion.Web.Helpers;
using ValteMex.Orion.Web.InformationService;


using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.DAL
{
    public static class OrionChartingDAL
    {
        private static readonly Log log = new Log();
        /// <summary>
        /// Provides the chart data of the objects, one table per object
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static DataSet MultiObjectChartData(MultiSourceChartInfo info)
        {
            // Prepare the parameters for the select query
            string table = info.DataTableName;
            string dataColumn = info.DataColumnName;
            string nodeIds = info.ElementList;
            DateTime start = info.StartTime;
            DateTime end = info.EndTime;
            string agg = info.AggregationType.ToString();
            // The caller's Where text is inserted as-is, wrapped in parentheses and joined with
            // AND.
            string extraWhere = string.IsNullOrEmpty(info.Where) ? string.Empty : string.Format("AND ({0})", info.Where);
            string dataIdColumn = string.IsNullOrEmpty(info.DataIdColumnName) ? "NodeID" : info.DataIdColumnName;

            DataSet data = new DataSet();
            // Ids are normalized to invariant integer text, and non-numeric entries are dropped:
            // "3, x,12" → ["3","12"].
            var ids = ParseIds(nodeIds);
            if (ids.Count == 0)
                return data; // we treat empty string as valid input if there is chart model
            string obj = dataColumn.Split('.').First(); // We need Object name, e.g. n from n.CPULoad
            // Rows with a null timestamp are kept so an object without history still yields a row.
            // The time bounds are passed as UTC parameters.
            string sql = string.Format(
                    @"
		SELECT n.{0} AS Label, n.{1}, n.{2}.{7} AS DateTime, n.{4} AS ObjectID
		FROM {3} n
		WHERE (n.{4} IN ({5})) {6} AND (( n.{2}.{7} >= @startTime AND n.{2}.{7} <= @endTime ) OR n.{2}.{7} IS NULL)
		ORDER BY n.{2}.{7}",
                    string.IsNullOrEmpty(info.DataNameColumn) ? "DisplayName" : info.DataNameColumn, //orion models has this
                    dataColumn, obj, table, dataIdColumn, string.Join(",", ids.ToArray()), extraWhere, info.DateTimeColumn);

            //we need all the data at once - we have to decide the color for child object by var index
            //GroupBy later in code stopped working on data.Tables
            DataTable dtChartData = null;
             using(var proxy=InformationServiceProxy.CreateV3())
                dtChartData = proxy.Query(sql, new Dictionary<string, object> { { "startTime", start.ToUniversalTime() }, { "endTime", end.ToUniversalTime() } });


            if (dtChartData != null && dtChartData.Rows.Count > 0)
            {
                int nullTimeValues = 0;
                foreach (string id in ids)
                {
                    string objectFilter = string.Format("ObjectID={0}", id);
                    // Clone copies only the schema. One table is produced per id in the order of
                    // ids, and an id with no rows adds no table.
                    DataTable objectData = dtChartData.Clone();
                    //after the IS update DateTime is no longer tz aware. It is safer to sort client-side, it is faster then converting string to datetime in IS query
                    foreach (DataRow drObject in dtChartData.Select(objectFilter, "DateTime ASC"))
                    {
                        // A missing or MinValue timestamp is replaced with the range start so the
                        // point plots at the left edge, and it is counted.
                        if (drObject["DateTime"] == null || drObject["DateTime"] is DBNull || drObject["DateTime"].Equals(DateTime.MinValue))
                        {
                            drObject["DateTime"] = start;
                            nullTimeValues++;
                        }
                        objectData.ImportRow(drObject);
                    }
                    if (objectData != null && objectData.Rows.Count > 0)
                        data.Tables.Add(objectData);
                }

                // Return the ADO.NET data set
                if (dtChartData.Rows.Count == nullTimeValues)
                    return new DataSet();

            }

            return data;
        }

        public static int GetMaxObjectStatsInterval(string entityName, string objectIds)
        {
            // -1 means there were no valid ids or no StatCollection value was found.
            if (string.IsNullOrEmpty(objectIds))
                return -1;

            var ids = ParseIds(objectIds);
            if (ids.Count == 0)
                return -1;

            string sql = string.Format(@"SELECT MAX(StatCollection) AS MaxStatCollection FROM {0} WHERE {1} IN ({2})",
                    entityName,
                    NetObjectTypeToSWISEntityMapper.GetIdColumn(entityName),
                    string.Join(",", ids.ToArray()));

            DataTable resultTable = null;

            using (var proxy = InformationServiceProxy.CreateV3())
                resultTable = proxy.Query(sql);

            if (resultTable != null && resultTable.Rows.Count > 0 && !(resultTable.Rows[0][0] is DBNull))
            {
                // The cast requires MAX(StatCollection) to arrive as a boxed int.
                return (int)resultTable.Rows[0][0];
            }

            return -1;
        }

        // Prepare the node list for SQL
        internal static IList<string> ParseIds(string commaSeparatedIds)
        {
            // Null or empty input gives an empty list.
            if (!string.IsNullOrEmpty(commaSeparatedIds))
            {
                string[] items = commaSeparatedIds.Split(',');
                if (items != null)
                {
                    var query = from item in items
                                let id = ParseId(item)
                                where id != null
                                select id;
                    return query.ToList();
                }

            }
            return new List<string>();
        }

        private static string ParseId(string item)
        {
            long value;
            // Surrounding spaces are trimmed and the invariant culture is used, so " 007" → "7".
            // Text that is outside the long range or not an integer gives null and is dropped.
            return long.TryParse(item.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)
                ? value.ToString(CultureInfo.InvariantCulture)
                : null;
        }

        internal static string DateTimeToSwisString(DateTime datetime)
        {
            // Uses the round-trip "o" format inside single quotes, followed by a trailing space.
            return string.Format("'{0:o}' ", datetime);
        }

        public static DataSet NodeCpuMultiLoadChartData(MultiSourceChartInfo info)
        {
            var start = info.StartTime;
            var end = info.EndTime;
            string extraWhere = string.IsNullOrEmpty(info.Where) ? string.Empty : string.Format("AND ({0})", info.Where);

            DataSet data = new DataSet();
            var ids = ParseIds(info.ElementList);
            if (ids.Count == 0)
                return data; // we treat empty string as valid input if there is chart model

            // The query is not restricted to the requested ids. Rows for other nodes are fetched
            // but never selected below.
            string sql = string.Format(@"
		SELECT n.DisplayName As Label, n.CPUMultiLoadHistory.CPUIndex AS Index, n.{0}, n.CPUMultiLoadHistory.TimeStampUTC AS DateTime, n.NodeID AS ObjectID
		FROM Orion.Nodes n
		WHERE (( n.CPUMultiLoadHistory.TimeStampUTC >= @startTime AND n.CPUMultiLoadHistory.TimeStampUTC <= @endTime ) 
					OR n.CPUMultiLoadHistory.TimeStampUTC IS NULL) {1}
		ORDER BY n.CPUMultiLoadHistory.TimeStampUTC",
            info.DataColumnName,
            //I split labels by CPU Index and Gropu by NodeID
            extraWhere);
            //we need all the data at once - we have to decide the color for child object by var index
            //GroupBy later in code stopped working on data.Tables
            DataTable dtChartData=null;
            using (var proxy = InformationServiceProxy.CreateV3())
                dtChartData = proxy.Query (sql, new Dictionary<string, object> { { "startTime", start.ToUniversalTime() }, { "endTime", end.ToUniversalTime() } });

            if (dtChartData != null && dtChartData.Rows.Count > 0)
            {
                int nullTimeValues = 0;


                foreach (string id in ids)
                {
                    string objectFilter = string.Format("ObjectID={0}", id);
                    DataTable objectData = dtChartData.Clone();
                    // prevIndex starts at 0, so rows with CPU index 0 go into the first table.
                    // Each change of index starts a new table: indexes 0,0,1,1 give two tables.
                    int prevIndex = 0;
                    //after the IS update DateTime is no longer tz aware. It is safer to sort client-side, it is faster then converting string to datetime in IS query
                    foreach (DataRow drObject in dtChartData.Select(objectFilter, "Index ASC, DateTime ASC"))
                    {
                        // A row with an empty Index never starts a new table.
                        if (!string.IsNullOrEmpty(drObject["Index"].ToString()) && int.Parse(drObject["Index"].ToString()) != prevIndex)
                        {
                            if (objectData.Rows.Count > 0)
                                data.Tables.Add(objectData);
                            objectData = dtChartData.Clone();
                            prevIndex = int.Parse(drObject["Index"].ToString());
                        }
                        if (string.IsNullOrEmpty(drObject["DateTime"].ToString()) || drObject["DateTime"].Equals(DateTime.MinValue))
                        {
                            drObject["DateTime"] = start;
                            nullTimeValues++;
                        }
                        // The CPU number shown is index + 1, e.g. index 2 → 3. Rows without an
                        // index use 1.
                        int cpuNumber = String.IsNullOrEmpty(drObject["Index"].ToString()) ? 1 : prevIndex + 1;

                        if (drObject["Label"] != null)
                            drObject["Label"] = string.Format(Resources.LIBCODE_IB0_2, drObject["Label"], cpuNumber);
                        objectData.ImportRow(drObject);
                    }
                    if (objectData.Rows.Count > 0)
                        data.Tables.Add(objectData);
                }

                // Return the ADO.NET data set
                if (dtChartData.Rows.Count == nullTimeValues)
                    return new DataSet();
            }
            return data;
        }
    }
}
