/*
 * Runs SQL batches and streams their rows, using settings from the assembly's own config file: a
 * command timeout, 3600 seconds by default, and whether to capture XML query plans. When plan
 * capture is on, the batch is prefixed with SET STATISTICS XML ON, and plan result sets are held
 * back from callers. After the last row, those plans are merged into one ShowPlanXML document and
 * written to a separate logger. Both settings are read on first use and cached in nullable
 * statics.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Text;
using ValteMex.Orion.Common;
using ValteMex.Logging;

namespace ValteMex.Netflow.Reporting
{
    /// <summary>
    /// Empty type used only as the type for the plan logger, so batch text and plans log under
    /// their own name.
    /// </summary>
    internal class SqlReportingHelperQueryPlans { }
    internal static class SqlReportingHelper
    {
        private static Log log;
        private static Log sqlLog;

        static SqlReportingHelper()
        {
            msSqlCommandTimeout = null;
            logSqlQueryPlans = null;

            // The log configuration is loaded from "<assembly path>.config" before either logger
            // is created.
            Log.Configure(Assembly.GetExecutingAssembly().Location + ".config");

            log = new Log();
            sqlLog = new Log(typeof(SqlReportingHelperQueryPlans));
        }

        /// <summary>
        /// Runs a batch lazily as an iterator and yields the same reader for every row, so callers
        /// must read each record before moving on and must enumerate fully, or dispose, to close
        /// the connection. The parameters are those the batch names.
        /// </summary>
        public static IEnumerable<IDataRecord> GetData(string sqlQuery, params SqlParameter[] parameters)
        {
            var queryPlans = new List<string>();

            // NOCOUNT suppresses the row-count messages from the many statements in these batches.
            sqlQuery = "SET NOCOUNT ON;" + Environment.NewLine + sqlQuery;

            if (LogSqlQueryPlans)
            {
                // Prepended after NOCOUNT, so the statistics line becomes the first line of the
                // batch.
                sqlQuery = "SET STATISTICS XML ON -- GET QUERY PLAN for this batch" + Environment.NewLine + Environment.NewLine + sqlQuery;
            }

            sqlLog.Debug("SQL QUERY:" + Environment.NewLine + sqlQuery);

            using (var conn = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (var cmd = new SqlCommand())
                {
                    var start = DateTime.Now;
                    cmd.Connection = conn;
                    cmd.CommandText = sqlQuery;
                    cmd.Parameters.AddRange(parameters);
                    // The timeout is in seconds and is read from config on first use.
                    cmd.CommandTimeout = MsSqlCommandTimeout;
                    SqlDataReader reader = null;

                    try
                    {
                        // Only failures in ExecuteReader are wrapped with the SQL text; errors
                        // raised while later rows are read propagate unchanged.
                        reader = cmd.ExecuteReader();
                    }
                    catch (Exception ex)
                    {
                        if (reader != null)
                        {
                            reader.Dispose();
                        }

                        var msg = string.Format("Error while executing SQL: {0}\nSQL Query:\n{1} ", ex.Message, sqlQuery);
                        log.Error(msg);
                        throw new InvalidOperationException(msg);
                    }

                    do
                    {
                        // A plan result set is recognised as a single column whose name contains
                        // "XML Showplan"; only its first row is read and kept. Every other result
                        // set streams, so a caller sees the rows of all data result sets as one
                        // sequence.
                        if (LogSqlQueryPlans && reader.FieldCount == 1 && reader.GetName(0).Contains("XML Showplan"))
                        {
                            reader.Read();
                            queryPlans.Add(reader.GetString(0));
                        }
                        else
                        {
                            while (reader.Read())
                            {
                                yield return reader;
                            }
                        }
                    }
                    while (reader.NextResult());

                    // The timing runs from before execution to after the last row, so it includes
                    // time the caller spends between rows.
                    log.Debug("SQL Execution time: " + (DateTime.Now - start));
                    sqlLog.Debug("SQL Execution time: " + (DateTime.Now - start));

                    // Plan errors are logged and not thrown, so a read that has already delivered
                    // its rows does not fail.
                    if (LogSqlQueryPlans)
                    {
                        try
                        {
                            var queryPlan = MergeQueryPlans(queryPlans);
                            sqlLog.Debug("QUERY PLAN: " + Environment.NewLine + queryPlan);
                        }
                        catch (Exception ex)
                        {
                            sqlLog.Error("Error while obtaining query plan: " + ex.Message);
                        }
                    }

                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// One plan is returned unchanged. For several, the header of the first plan up to and
        /// including &lt;BatchSequence&gt; is kept, the inner content of each plan's BatchSequence
        /// is appended, and the closing tags are added once.
        /// </summary>
        private static string MergeQueryPlans(List<string> queryPlans)
        {
            if (queryPlans.Count == 1)
            {
                return queryPlans[0];
            }

            var sb = new StringBuilder();
            for (int i = 0; i < queryPlans.Count; ++i)
            {
                var queryPlan = queryPlans[i];

                if (i == 0)
                {
                    sb.Append(queryPlan.Substring(0, queryPlan.IndexOf("<BatchSequence>") + "<BatchSequence>".Length));
                }

                var startPos = queryPlan.IndexOf("<BatchSequence>") + "<BatchSequence>".Length;
                var len = queryPlan.IndexOf("</BatchSequence>") - startPos;
                sb.AppendLine(queryPlan.Substring(startPos, len));
            }

            sb.AppendLine("</BatchSequence></ShowPlanXML>");

            return sb.ToString();
        }

        private static int? msSqlCommandTimeout;
        /// <summary>
        /// The value is parsed with Convert.ToInt32, so non-numeric text throws on first use and
        /// leaves the cache unset, and the next call tries again.
        /// </summary>
        private static int MsSqlCommandTimeout
        {
            get
            {
                if (!msSqlCommandTimeout.HasValue)
                {
                    var configuration = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
                    if (configuration != null)
                    {
                        var configValue = configuration.AppSettings.Settings["MsSqlCommandTimeout"];
                        if (configValue != null)
                        {
                            msSqlCommandTimeout = Convert.ToInt32(configValue.Value);
                        }
                    }

                    if (!msSqlCommandTimeout.HasValue)
                    {
                        msSqlCommandTimeout = 3600;
                    }

                    log.Debug("MS SQL Command timeout: " + msSqlCommandTimeout);
                }

                return msSqlCommandTimeout.Value;
            }
        }

        private static bool? logSqlQueryPlans;
        /// <summary>
        /// Convert.ToBoolean accepts "true" or "false" in any case and throws on other text; a
        /// missing key gives false.
        /// </summary>
        private static bool LogSqlQueryPlans
        {
            get
            {
                if (!logSqlQueryPlans.HasValue)
                {
                    var configuration = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
                    if (configuration != null)
                    {
                        var configValue = configuration.AppSettings.Settings["LogSqlQueryPlans"];
                        if (configValue != null)
                        {
                            logSqlQueryPlans = Convert.ToBoolean(configValue.Value);
                        }
                    }

                    if (!logSqlQueryPlans.HasValue)
                    {
                        logSqlQueryPlans = false;
                    }

                    log.Debug("LOG Query plans: " + logSqlQueryPlans);
                }

                return logSqlQueryPlans.Value;
            }
        }
    }
}
