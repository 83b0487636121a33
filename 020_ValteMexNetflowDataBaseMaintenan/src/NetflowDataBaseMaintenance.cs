/*
 * Runs NetFlow database maintenance tasks, each through a stored procedure: batched deletion of
 * expired flows, database or single-file shrinking, index defragmentation, unmonitored-port data
 * purging, CBQoS time-increment upkeep and endpoint IP resolution. ScheduledDatabaseMaintenance is
 * the scheduled entry point. It reads each operation's last-run time through
 * DatabaseMaintenanceHelper, decides which tasks are due, and runs them in a fixed order: flow
 * deletion, shrink, unmonitored-port cleanup, then endpoint resolution. Tasks that finish stamp
 * their run under one of the operation-name constants. Several tasks also log a summary in the
 * invariant culture and store the same text, formatted for the UI culture, as an event through
 * EventsHelper.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using ValteMex.Logging;

using ValteMex.Netflow.Strings;

using ValteMex.Orion.Common;


namespace ValteMex.Netflow.DataBaseMaintenance
{
    public static class NetflowDataBaseMaintenance
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Maps a period index to a number of days: 0 gives 1, 1 gives 10, and 2 gives 30.
        /// ScheduledDatabaseMaintenance indexes this directly with its period arguments, so any
        /// value outside 0..2 throws IndexOutOfRangeException.
        /// </summary>
        private static readonly int[] _days = new[] { 1, 10, 30 };

        /// <summary>
        /// These strings are matched against the Operation column of the statistics table. A task
        /// is tracked only if its constant equals an existing row's value exactly.
        /// </summary>
        private const string _deleteOp = "Expired flows cleanup";
        private const string _shrinkOp = "Database Shrink";
        private const string _defragOp = "Indexes Defragmentation";
        private const string _unmonitoredPortsDataCleanupOp = "Unmonitored port data cleanup";
        private const string _ensureEndpointsResolvedOp = "Ensure Endpoints IP resolved";


        /// <summary>
        /// Archives objects log message and raises warning.
        /// </summary>
        /// <param name="message">Operation message.</param>
        private static void RaiseDatabaseMaintenanceOperationPerformedWarning(string message)
        {
            // Callers pass text formatted for the current UI culture, while their log copy of the
            // same message uses the invariant culture.
            EventsHelper.InsertEvent(message);
        }

        /// <summary>
        /// Deletes expired flows in batches.
        /// </summary>
        public static void DeleteExpired( int minutesBeforeBailout )
        {
            const string queryText = "EXEC dbo.swsp_RemoveExpiredFlows @DeleteThreshold, @DeleteIncrease, @FlowDeleteCount";

            // Read once, so every batch in this run uses the same retention length. Duration()
            // makes a negative configured period count as positive.
            var retainCompressedDataPeriod = DatabaseMaintenanceHelper.CompressedDataRetainPeriod;

                _log.InfoFormat("Deleting expired flows with expiration date over {0} started", DateTime.Now.Add(-retainCompressedDataPeriod.Duration()).ToString());

                var stopwatch = new Stopwatch();
                stopwatch.Start();

                var totalDeletedExpiredEndpoints = 0;
                var databaseMaintenanceFlowCorrelationCleanUpRecordCountByOneStep = DatabaseMaintenanceHelper.DatabaseMaintenanceFlowCorrelationCleanUpRecordCountByOneStep;
                var abortCleanup = false;
                // Each pass deletes at most one batch. The loop ends when a batch deletes nothing,
                // when the procedure throws, or when the time limit has passed.
                while ( true )
                {
                    using (var cmd = SqlHelper.GetTextCommand(queryText))
                    {
                        cmd.Parameters.Add("@DeleteIncrease", SqlDbType.Int).Value = 7;
                        // The threshold is recomputed for each batch, so on a long run the cutoff
                        // moves forward with the clock. With the default 60 days, it is always now
                        // minus 60 days.
                        cmd.Parameters.Add("@DeleteThreshold", SqlDbType.DateTime).Value = DateTime.Now.Add(-retainCompressedDataPeriod.Duration());
                        cmd.Parameters.Add("@FlowDeleteCount", SqlDbType.Int).Value = databaseMaintenanceFlowCorrelationCleanUpRecordCountByOneStep;

                        try
                        {
                            using (var reader = (SqlDataReader)SqlHelper.ExecuteReader(cmd))
                            {
                                // The procedure is expected to return one row whose first column
                                // holds the number of rows deleted in this batch.
                                reader.Read();
                                var nrOfRecordsInBatch = DatabaseFunctions.GetInt32(reader, 0);

                                totalDeletedExpiredEndpoints += nrOfRecordsInBatch;

                                if (nrOfRecordsInBatch == 0)
                                {
                                    _log.Info("NetFlow Database Maintenance : All expired endpoints have been cleaned-up.");
                                    abortCleanup = true;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure stops further batches but is not rethrown. The summary,
                            // stats stamp and event below still run, so the operation is recorded
                            // as done for scheduling.
                            _log.Error("NetFlow Database Maintenance :Exception occured calling swsp_RemoveExpiredFlows", ex);
                            break;
                        }
                    }

                    // If cleanup records = 0, exit out!
                    if (abortCleanup == true)
                    {
                        break;
                    }

                    // If minuteBeforeBailout is 0, we don't bail out of the cleanup.
                    // Otherwise, we want to bail out prematurely by bailing out after
                    // the set number of minutes.
                    if (minutesBeforeBailout != 0)
                    {
                        // Convert.ToInt32 rounds the minutes to the nearest whole number, with
                        // ties to even. With a 15-minute limit, the loop therefore stops after the
                        // first batch that ends once about 15.5 minutes have elapsed. The check
                        // runs only between batches, so a single long batch can overrun the limit.
                        if (Convert.ToInt32(stopwatch.Elapsed.TotalMinutes) > minutesBeforeBailout)
                        {
                            break;
                        }
                    }
                }
                stopwatch.Stop();
                // The formatter captures the already stopped stopwatch and the final total, so
                // both culture-specific calls below produce the same figures.
                Func<CultureInfo, string> message = culture => String.Format(Resources.ResourceManager.GetString("NTALIBCODE_MM0_40", culture), totalDeletedExpiredEndpoints, stopwatch.Elapsed.TotalSeconds);

                _log.Info(message(CultureInfo.InvariantCulture));

                DatabaseMaintenanceHelper.UpdateDatabaseMaintenanceStats(_deleteOp);

                RaiseDatabaseMaintenanceOperationPerformedWarning(message(Thread.CurrentThread.CurrentUICulture));
        }

        public static void DeleteExpired()
        {
            // Uses the configured time limit in minutes, or 15 when the setting is not present.
            DeleteExpired(DatabaseMaintenanceHelper.DatabaseMaintenanceFlowCorrelationMinutesBeforeBailout);
        }

        public static void ScheduledDatabaseMaintenance(bool scheduled, string executionTime,
            int flowCleanUpPeriod, int databaseMaintenancePeriod, bool databaseMaintenanceShrinkOnlyLogFile)
        {
            _log.Info($"Scheduled maintenance invoked. Params: scheduled: {scheduled}, executionTime: {executionTime}, flowCleanUpPeriod: {flowCleanUpPeriod}, "
                + $"databaseMaintenancePeriod: {databaseMaintenancePeriod}, databaseMaintenanceShrinkOnlyLogFile: {databaseMaintenanceShrinkOnlyLogFile}");

            var lastOperationsData = DatabaseMaintenanceHelper.GetLastExecutionTime();

            var sb = new System.Text.StringBuilder("Last executed operations:");

            foreach (var item in lastOperationsData)
            {
                sb.AppendLine($"{item.Key} = {item.Value}");
            }

            _log.Info(sb.ToString());

            DateTime lastFlowsCleanupDate;
            // A missing key leaves DateTime.MinValue, which makes the elapsed time huge, so the
            // task counts as due. Example: flowCleanUpPeriod 1 means 10 days, or 14400 minutes, so
            // a cleanup last stamped 9 days ago is skipped.
            lastOperationsData.TryGetValue(_deleteOp, out lastFlowsCleanupDate);
            var timeSinceLastFlowsCleanup = DateTime.Now - lastFlowsCleanupDate;
            if (timeSinceLastFlowsCleanup.TotalMinutes >= _days[flowCleanUpPeriod] * 24 * 60)
            {
                DeleteExpired();
            }
            else
            {
                _log.Info("DeleteExpired skipped.");
            }

            DateTime database_maintenance_date;
            // Only the shrink operation's stamp gates this step; the defragmentation stamp is not
            // consulted anywhere in the scheduled run.
            lastOperationsData.TryGetValue(_shrinkOp, out database_maintenance_date);
            var database_maintenance_since = DateTime.Now - database_maintenance_date;
            if (database_maintenance_since.TotalMinutes >= _days[databaseMaintenancePeriod] * 24 * 60)
            {
                ScheduledShrinkDatabase(databaseMaintenanceShrinkOnlyLogFile);
            }
            else
            {
                _log.Info("ScheduledShrinkDatabase skipped.");
            }

            lastOperationsData.TryGetValue(_unmonitoredPortsDataCleanupOp, out lastFlowsCleanupDate);
            // Unlike the other tasks, this one runs only when the stored value equals exactly the
            // date constructed here. A missing key yields DateTime.MinValue, which does not match,
            // so the task is skipped. Once it runs, its stamp moves off that value and it is not
            // repeated.
            if (lastFlowsCleanupDate.CompareTo(new DateTime(1900, 01, 01)) == 0)
            {
                UnmonitoredPortsDataCleanup();
            }
            else
            {
                _log.Info("UnmonitoredPortsDataCleanup skipped.");
            }

            // Reuses the variable and the flow cleanup period: endpoint resolution follows the
            // same 1, 10 or 30-day schedule as expired-flow deletion, but is checked against its
            // own stamp.
            lastOperationsData.TryGetValue(_ensureEndpointsResolvedOp, out lastFlowsCleanupDate);
            timeSinceLastFlowsCleanup = DateTime.Now - lastFlowsCleanupDate;
            if (timeSinceLastFlowsCleanup.TotalMinutes >= _days[flowCleanUpPeriod] * 24 * 60)
            {
                ScheduledEnsureEndpointsResolved();
            }
            else
            {
                _log.Info("ScheduledEnsureEndpointsResolved skipped.");
            }

            _log.Info("Scheduled maintenance finished.");
        }

        public static void ScheduledShrinkDatabase(bool databaseMaintenanceShrinkOnlyLogFile)
        {
            _log.InfoFormat("Scheduled shrink database, Shrink only log file: {0} ...", databaseMaintenanceShrinkOnlyLogFile);
            const string shrinkingProc = "dbo.swsp_ShrinkDataBaseFiles";
            using (var cmd = SqlHelper.GetStoredProcCommand(shrinkingProc))
            {
                cmd.Parameters.AddWithValue("@ShrinkTrunLogOnly", databaseMaintenanceShrinkOnlyLogFile);
                using (var reader = (SqlDataReader)SqlHelper.ExecuteReader(cmd))
                {
                    // Read is called once, so the first row must carry the FileSizeUsedBefore,
                    // FileSizeUsedAfter and ReleaseSpace columns.
                    reader.Read();

                    // The formatter reads from the open reader each time it is invoked, so both
                    // calls below must stay inside this using block.
                    Func<CultureInfo, string> result =
                           culture =>
                           String.Format(Resources.ResourceManager.GetString("NTALIBCODE_MM0_38", culture),
                                         DatabaseFunctions.GetDouble(reader, "FileSizeUsedBefore"),
                                         DatabaseFunctions.GetDouble(reader, "FileSizeUsedAfter"),
                                         DatabaseFunctions.GetDouble(reader, "ReleaseSpace"));
                    _log.Info(result(CultureInfo.InvariantCulture));
                    RaiseDatabaseMaintenanceOperationPerformedWarning(result(Thread.CurrentThread.CurrentUICulture));

                    // The shrink is stamped only after the summary has been formatted and stored
                    // as an event. An exception while reading leaves the previous stamp in place,
                    // so the next scheduled run tries the shrink again.
                    DatabaseMaintenanceHelper.UpdateDatabaseMaintenanceStats(_shrinkOp);
                }
            }
        }

        public static void ShrinkDatabaseFile(string filename)
        {
            _log.InfoFormat("Shrink database file {0}", filename);
            // Names that are empty or only whitespace are rejected with a warning. This method
            // records no statistics entry in either case.
            if (string.IsNullOrEmpty(filename.Trim()))
            {
                _log.WarnFormat("Empty FileGroupName as an argument for shrinking procedure!");
                return;
            }

            const string queryText = "EXEC dbo.swsp_ShrinkDataBaseOneFile @DBFileName";

            using (var cmd = SqlHelper.GetTextCommand(queryText))
            {
                cmd.Parameters.Add("@DBFileName", SqlDbType.VarChar).Value = filename;
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        public static void DefragIndexes(float percentage)
        {
            _log.InfoFormat("Defrag indexes with fragmentation percent over {0}", percentage);
            const string queryText = "EXEC dbo.swsp_NetFlowIndexDefragmentation @maxfrag";

            using (var cmd = SqlHelper.GetTextCommand(queryText))
            {
                cmd.Parameters.Add("@maxfrag", SqlDbType.Float).Value = percentage;
                SqlHelper.ExecuteNonQuery(cmd);
            }
            _log.Info("Indexes de-fragmentation completed!");

            // The defragmentation stamp is written only when the procedure returns without
            // throwing.
            DatabaseMaintenanceHelper.UpdateDatabaseMaintenanceStats(_defragOp);
        }

        public static void DefragTableIndexes(int objectId, int indexId)
        {
            _log.InfoFormat("Defrag table {0} index {1}", objectId, indexId);
            const string queryText = "EXEC dbo.swsp_NetFlowTableIndexDefragmentation @objectid, @indexid";

            using (var cmd = SqlHelper.GetTextCommand(queryText))
            {
                cmd.Parameters.Add("@objectid", SqlDbType.Int).Value = objectId;
                cmd.Parameters.Add("@indexid", SqlDbType.Int).Value = indexId;
                // Unlike DefragIndexes, this per-index variant records no statistics entry.
                SqlHelper.ExecuteNonQuery(cmd);
            }
            _log.InfoFormat("Index {0} within table {1} de-fragmentation completed!", indexId, objectId);
        }

        /// <summary>
        /// Purges any unmonitored port group data from the Netflow tables
        /// </summary>
        public static void UnmonitoredPortsDataCleanup()
        {
            _log.Info("UnmonitoredPortsDataCleanup");
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            const string queryText = "EXEC swsp_RemoveAllUnmonitoredPortData";
            int rowsDeleted = 0;

            using (var cmd = SqlHelper.GetTextCommand(queryText))
            {
                // The unboxing cast requires the procedure's scalar to be a non-null Int32. Any
                // other type, or null, throws before the operation is stamped.
                rowsDeleted = (int)SqlHelper.ExecuteScalar(cmd);

            }


            stopwatch.Stop();

            // Stamping here moves this operation off the value that ScheduledDatabaseMaintenance
            // checks for, so the scheduler does not run this cleanup again.
            DatabaseMaintenanceHelper.UpdateDatabaseMaintenanceStats(_unmonitoredPortsDataCleanupOp);
            Func<CultureInfo, string> message = culture => String.Format(Resources.ResourceManager.GetString("NTALIBCODE_MM0_39", culture), rowsDeleted, stopwatch.Elapsed.TotalSeconds);

            _log.Info(message(CultureInfo.InvariantCulture));

            RaiseDatabaseMaintenanceOperationPerformedWarning(message(Thread.CurrentThread.CurrentUICulture));
        }


        /// <summary>
        /// Maintains the time increments table by adding any new time increments which may exist and purging old unused time increments
        /// </summary>
        public static void MaintainCBQoSTimeIncrements()
        {
            _log.Info("CBQoS time increments table maintenance started.");
            // Runs the procedure by name and records no statistics entry.
            SqlHelper.ExecuteNonQuery("swsp_CBQoSTimeIncrementsMaintenance");
            _log.Info("CBQoS time increments table maintenance finished.");
        }


        public static void ScheduledEnsureEndpointsResolved()
        {
            _log.Info("Ensure endpoint IPs are resolved started.");
            SqlHelper.ExecuteNonQuery("swsp_NetFlowEnsureEndpointsResolved");
            _log.Info("Ensure endpoint IPs are resolved finished.");
            // Stamped only after the procedure completes, so a failure leaves the task due on the
            // next scheduled run.
            DatabaseMaintenanceHelper.UpdateDatabaseMaintenanceStats(_ensureEndpointsResolvedOp);
        }
    }
}
