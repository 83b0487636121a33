/*
 * Supplies the level-3 settings for the base summary collapse: one-day ranges, the
 * CollapseEnabled3 switch, an age trigger read from CollapseTrigger3InHours, and progress stored
 * under the daily summary state.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Collapses hourly summaries into one-day buckets and tracks its progress in the daily summary
    /// state.
    /// </summary>
    internal class CollapseLevel3 : CollapseSummary
    {
        private readonly NetFlowSummaryStateDAL _summaryStateDAL;

        public CollapseLevel3(NetFlowSummaryDAL summaryDAL, ISettingsDictionary settings,
            NetFlowSummaryStateDAL summaryStateDAL) : base(summaryDAL, settings)
        {
            _summaryStateDAL = summaryStateDAL;
        }

        protected override int Level
        {
            get { return 3; }
        }

        protected override bool Enabled
        {
            get { return _settings.GetBool("CollapseEnabled3"); }
        }

        protected override int GetLastIntervalProcessed()
        {
            return _summaryStateDAL.GetLastIntervalProcessed(SummaryType.Daily);
        }

        protected override void UpdateLastIntervalProcessed(int lastIntervalProcessed, SqlConnection connection, SqlTransaction transaction)
        {
            // The state write uses the caller's connection and transaction, so it commits or rolls
            // back together with that work.
            _summaryStateDAL.UpdateLastIntervalProcessed(SummaryType.Daily, lastIntervalProcessed, connection, transaction);
        }

        protected override TimeSpan CollapseRange
        {
            get { return TimeSpan.FromDays(1); }
        }

        protected override TimeSpan AgeToTrigger
        {
            // The setting is in hours: a value of 48 gives an age of two days.
            get { return TimeSpan.FromHours(_settings.GetInt("CollapseTrigger3InHours")); }
        }
    }
}
