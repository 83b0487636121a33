/*
 * Base for report data layers: public methods build SQL text through the derived class's
 * BuildTopQuery or BuildDetailQuery, add a comment header, and run it with
 * SqlReportingHelper.GetData. Detail calls first apply the id rules set by IdsRequired. Static
 * helpers run parameterized scalar queries for derived classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Data.SQL;
using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    /// <summary>
    /// Derived classes supply the report SQL; this class validates input, labels the query and
    /// executes it.
    /// </summary>
    public abstract class ReportingDALBase
    {
        protected IWhereClauseBuilder WhereClauseBuilder = new WhereClauseBuilder();
        
        private static readonly Log log = new Log();

        /// <summary>
        /// Convenience overload that passes an empty custom-argument dictionary.
        /// </summary>
        public IEnumerable<IDataRecord> GetTopData(IFilterCollection filters, int count, bool tx, bool rx, bool isAbsolute, string topKey)
        {
            return GetTopData(filters, count, tx, rx, new Dictionary<string, string>(), isAbsolute, topKey);
        }
        public IEnumerable<IDataRecord> GetTopData(IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
            return SqlReportingHelper.GetData(GetTopQuery(filters, count, tx, rx, customArguments, isAbsolute, topKey));
        }
        public IEnumerable<IDataRecord> GetDetailData(IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, ArrayList ids)
        {
            return GetDetailData(filters, includeAbsolute, tx, rx, ids, new Dictionary<string, string>());
        }
        /// <summary>
        /// For a required, empty id list, returns no records and runs no query. A null list is
        /// replaced with an empty one only when ids are optional; a null list with IdsRequired true
        /// reaches GetDetailQuery, which throws ArgumentNullException.
        /// </summary>
        public IEnumerable<IDataRecord> GetDetailData(IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, ArrayList ids, Dictionary<string, string> customArguments)
        {
            if (IdsRequired && ids != null && ids.Count == 0)
            {
                return new IDataRecord[] { };
            }

            if (!IdsRequired && ids == null)
            {
                ids = new ArrayList();
            }

            return SqlReportingHelper.GetData(GetDetailQuery(filters, includeAbsolute, tx, rx, ids, customArguments));
        }

        protected abstract string BuildTopQuery(
            IFilterCollection filters,
            int count, bool tx, bool rx,
            Dictionary<string, string> customArguments,
            bool isAbsolute, string topKey);

        protected abstract string BuildDetailQuery(
            IFilterCollection filters,
            bool includeAbsolute,
            bool tx, bool rx,
            ArrayList ids,
            Dictionary<string, string> customArguments);

        private string GetTopQuery(
            IFilterCollection filters,
            int count, bool tx, bool rx,
            Dictionary<string, string> customArguments,
            bool isAbsolute, string topKey)
        {
            // The leading SQL comments name the concrete type and the call's arguments, so the
            // query can be identified in server traces; they do not change results.
            string query = String.Format(
                    "-- NTA Reporting TOP Query - {0}\r\n-- Count: {1}, Rx: {2}, Tx: {3}, Absolute: {4}, TopKey: {5}\r\n-- FilterID: {6}\r\n-- Time period: {7}\r\n{8}",
                    GetType().Name, count, rx, tx, isAbsolute, topKey, filters.FilterID, filters.PeriodFilter,
                    BuildTopQuery(filters, count, tx, rx, customArguments, isAbsolute, topKey)
                );
            return query;
        }

        private string GetDetailQuery(
            IFilterCollection filters,
            bool includeAbsolute,
            bool tx, bool rx,
            ArrayList ids,
            Dictionary<string, string> customArguments)
        {
            // Validated before BuildDetailQuery, so derived builders can use filters and ids
            // without null checks.
            if (filters == null)
            {
                throw new ArgumentNullException("filters");
            }
            if (ids == null)
            {
                throw new ArgumentNullException("ids");
            }

            string query = String.Format(
                    "-- NTA Reporting DETAIL Query - {0}\r\n-- IdsCount: {1}, Rx: {2}, Tx: {3}\r\n-- FilterID: {4}\r\n-- Time period: {5}\r\n{6}",
                    GetType().Name, ids.Count, rx, tx, filters.FilterID, filters.PeriodFilter, 
                    BuildDetailQuery(filters, includeAbsolute, tx, rx, ids, customArguments)
                );
            return query;
        }
        /// <summary>
        /// Runs a text command and returns its first column of the first row; the command is
        /// disposed when the call returns.
        /// </summary>
        protected static object GetSingleParameter(string query)
        {
            using(var cmd = SqlHelper.GetTextCommand(query))
            {
                return SqlHelper.ExecuteScalar(cmd);
            }
        }
        protected static object GetSingleParameter(string query, params SqlParameter[] parameters)
        {
            using(var cmd = SqlHelper.GetTextCommand(query))
            {
                // Parameters are added to the new command before execution.
                cmd.Parameters.AddRange(parameters);
                return SqlHelper.ExecuteScalar(cmd);
            }
        }
        /// <summary>
        /// Default true: detail queries need explicit ids, and an empty list gives an empty result.
        /// </summary>
        protected virtual bool IdsRequired { get { return true; } }
    }
}
