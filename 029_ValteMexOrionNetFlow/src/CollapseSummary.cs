/*
 * Collapses rows of the summary level below (Level - 1) into the current Level. It works in
 * aligned batches of intervals, from the one after the last processed interval up to the interval
 * for now minus AgeToTrigger. Subclasses supply the batch width and store the last processed
 * interval. CollapseFlows drives the loop, CollapseFlowsForInterval runs collapse, delete and
 * bookmark update in one transaction, and table statistics may be refreshed after any deletions.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Common.Utility;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
	internal abstract class CollapseSummary : Collapse
	{
		/// <summary>
		/// Converted to an interval count, this sets the width of each aligned batch.
		/// </summary>
		protected abstract TimeSpan CollapseRange { get; }
		protected abstract int GetLastIntervalProcessed();
		/// <summary>
		/// Called inside the batch transaction, so the stored bookmark commits or rolls back
		/// together with the collapsed and deleted rows.
		/// </summary>
		protected abstract void UpdateLastIntervalProcessed(int lastIntervalProcessed, SqlConnection connection, SqlTransaction transaction);

		public CollapseSummary(NetFlowSummaryDAL summaryDAL, ISettingsDictionary settings)
			: base(summaryDAL, settings)
		{
		}

		public override int CollapseFlows()
		{
			int newRows = 0;
			int deletedRows = 0;

			using (var performanceLog = new PerformanceLogger(GetType().Name))
			{
				if (!Enabled)
				{
					PerformanceLogger.FormatMessage("Disabled");
					return 0;
				}

				using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
				{
					int intervalToProcess = GetLastIntervalProcessed() + 1;

					int lastIntervalToProcess = Interval.FromDateTime(DateTime.Now - AgeToTrigger);
					// Refuses to run when the backlog spans more than 3650 days of intervals.
					if (lastIntervalToProcess - intervalToProcess > Interval.FromTimeSpan(TimeSpan.FromDays(365 * 10)))
					{
						throw new SWException("LastIntervalProcessed is more than 10 years old!");
					}

					int i = 0;
					while (intervalToProcess <= lastIntervalToProcess)
					{
						// Only level 2 yields to the PDU limiter; rows already handled are still
						// counted and reported.
						if (Level == 2 && NetflowPDULimiterManager.Instance.NeedLimitation)
						{
							_log.InfoFormat("Level 2 is interrupted, because limitation is requested");
							break;
						}

						int newRows2;
						deletedRows += CollapseFlowsForInterval(intervalToProcess, connection, out newRows2);
						newRows += newRows2;

						// i is 0 on the first pass, so level 3 handles a single batch per call.
						if (Level == 3)
						{
							if (i >= 0)
								break;
						}

						if (!IsCollapseEngine())
							break;

						// Jumps to the next interval that holds source rows, skipping empty gaps;
						// CollapseFlowsForInterval realigns it to a batch boundary.
						intervalToProcess = _summaryDAL.GetNextOldestInterval(Level - 1, intervalToProcess, connection);
						i++;
					}

					if (deletedRows > 0)
					{
						string tableName = NetFlowSummaryDAL.GetTableName(Level);
						if (GlobalSettingsDALCached.DbStatsUpdate_EnableForSummary)
						{
							_log.DebugFormat("Updating DB statistics for table: '{0}'", tableName);
							DbStatisticsHelper.UpdateStatistics(tableName, TimeSpan.FromMinutes(30));
						}
						else
							_log.DebugFormat("Manual statistics update isn't enabled for Summary tables, skipping update for table '{0}'.", tableName);
					}

					// When nothing was deleted the divisor becomes 1, avoiding division by zero.
					PerformanceLogger.FormatMessage("{0} rows transformed to {1}, which is {2:0.000}% of original row count", deletedRows, newRows, ((double)newRows * 100) / (deletedRows == 0 ? 1 : deletedRows));
					return deletedRows;
				}
			}
		}

		private int CollapseFlowsForInterval(int startInterval, SqlConnection connection, out int created)
		{
			int intervalsToProcess = Interval.FromTimeSpan(CollapseRange);
			created = 0;

			// Aligns the start down to a batch boundary: with 4 intervals per batch, start 10
			// becomes 8 and the end is 11.
			startInterval -= (startInterval % intervalsToProcess);
			int EndInterval = startInterval + intervalsToProcess - 1;

			_log.InfoFormat("Performing level {0} collapse for source intervals {1} to {2}", Level, startInterval, EndInterval);
			using (SqlTransaction transaction = connection.BeginTransaction())
			{
				try
				{
					created = DoCollapse(startInterval, EndInterval, connection, transaction);
					int deleted = DoDelete(startInterval, EndInterval, connection, transaction);

					UpdateLastIntervalProcessed(EndInterval, connection, transaction);

					transaction.Commit();
					return deleted;
				}
				catch (System.Exception)
				{
					// A failed rollback is only logged, so the original exception is what
					// propagates.
					try
					{
						transaction.Rollback();
					}
					catch (System.Exception ex)
					{
						_log.Error("Transaction rollback threw an exception.", ex);
					}
					throw;
				}
			}
		}

		protected virtual int DoCollapse(int startInterval, int endInterval, SqlConnection connection, SqlTransaction transaction)
		{
			// The return value is the number of rows created and also feeds the two performance
			// counters.
			int ret = _summaryDAL.CollapseFlows(startInterval, endInterval, Level - 1, connection, transaction);
			SWPerfMonCounters.IncrementCounter("Collapsed Records Per Second", ret);
			SWPerfMonCounters.IncrementCounter("Total Collapsed Records", ret);
			return ret;
		}

		protected virtual int DoDelete(int startInterval, int endInterval, SqlConnection connection, SqlTransaction transaction)
		{
			return _summaryDAL.DeleteFlowsByIntervalRange(Level - 1, startInterval, endInterval, connection, transaction);
		}
	}
}
