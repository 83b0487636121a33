/*
 * Sets up the second collapse level for NetFlow summaries. The CollapseEnabled2 setting switches
 * it on, it works in one-hour ranges, and it fires once data is older than the
 * CollapseTrigger2InHours setting. Its progress is tracked under the hourly summary state, and the
 * base CollapseSummary drives the work through these overrides.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow
{
    internal class CollapseLevel2 : CollapseSummary
    {
        private readonly NetFlowSummaryStateDAL _summaryStateDAL;

        public CollapseLevel2(NetFlowSummaryDAL summaryDAL, ISettingsDictionary settings,
            NetFlowSummaryStateDAL summaryStateDAL) : base(summaryDAL, settings)
        {
            _summaryStateDAL = summaryStateDAL;
        }

        protected override int Level
        {
            get { return 2; }
        }

        protected override bool Enabled
        {
            get { return _settings.GetBool("CollapseEnabled2"); }
        }

        protected override int GetLastIntervalProcessed()
        {
            return _summaryStateDAL.GetLastIntervalProcessed(SummaryType.Hourly);
        }

        /// <summary>
        /// Takes the caller's connection and transaction so the progress marker can be saved in the
        /// same transaction as the collapsed data.
        /// </summary>
        protected override void UpdateLastIntervalProcessed(int lastIntervalProcessed, SqlConnection connection, SqlTransaction transaction)
        {
            _summaryStateDAL.UpdateLastIntervalProcessed(SummaryType.Hourly, lastIntervalProcessed, connection, transaction);
        }

        protected override TimeSpan CollapseRange
        {
            get
            {
                return TimeSpan.FromHours(1);
            }
        }

        protected override TimeSpan AgeToTrigger
        {
            get
            {
                // For example, a setting of 24 makes data eligible once it is a day old.
                return TimeSpan.FromHours(_settings.GetInt("CollapseTrigger2InHours"));
            }
        }
    }
}
