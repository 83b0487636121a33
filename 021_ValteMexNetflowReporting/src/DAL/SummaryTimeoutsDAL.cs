/*
 * Works out the lower time bounds of three NetFlow summary levels and caches each one in static
 * fields for 30 seconds. Level 1 is a plain offset from a global setting. Levels 2 and 3 run one
 * SQL query that returns the later of the last processed interval date and @Now minus a collapse
 * trigger setting. The static Get...Period methods are the cached entry points, Reset makes the
 * next call of each requery, and the instance methods do the uncached work.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Netflow.Common;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Reporting.DAL
{
    public class SummaryTimeoutsDAL : ISummaryTimeoutsDAL
    {
        /// <summary>
        /// {0} names the Last...Interval column, {1} completes the CollapseTrigger key and {2} is
        /// the DATEADD unit. If the setting row is missing, the comparison is unknown, so the ELSE
        /// branch runs and yields NULL. If the state row is missing, the ELSE branch yields the
        /// setting-based date.
        /// </summary>
        private const string NetflowSummaryBoundsQueryFormat = @"
SELECT 
	CASE WHEN 
		(SELECT 
		dbo.GetIntervalIndexDate(Last{0}Interval, 15) 
		FROM NetflowSummaryState) 

	> 	
		(SELECT DATEADD({2}, -CAST(Value AS INT), @Now)
		FROM NetFlowGlobalSettings
		WHERE KeyName LIKE 'CollapseTrigger{1}')
	THEN
		(SELECT 
		dbo.GetIntervalIndexDate(Last{0}Interval, 15) 
		FROM NetflowSummaryState)
	ELSE
		(SELECT DATEADD({2}, -CAST(Value AS INT), @Now)
		FROM NetFlowGlobalSettings
		WHERE KeyName LIKE 'CollapseTrigger{1}')
	END
";

        /// <summary>
        /// MinValue makes the first Get call for each level query the database.
        /// </summary>
        private static DateTime summary1UpdateTime = DateTime.MinValue;
        private static DateTime summary2UpdateTime = DateTime.MinValue;
        private static DateTime summary3UpdateTime = DateTime.MinValue;

        private static DateTime summary1Interval;
        private static DateTime summary2Interval;
        private static DateTime summary3Interval;

        /// <summary>
        /// Only the timestamps are cleared; the cached intervals stay until the next Get call
        /// overwrites them.
        /// </summary>
        internal static void Reset()
        {
            summary1UpdateTime = DateTime.MinValue;
            summary2UpdateTime = DateTime.MinValue;
            summary3UpdateTime = DateTime.MinValue;
        }

        /// <summary>
        /// Within 30 seconds of the last refresh, measured by the local clock, the cached value is
        /// returned whatever now is passed.
        /// </summary>
        public static DateTime GetSummary2Period(DateTime now)
        {
            if (summary2UpdateTime.AddSeconds(30) < DateTime.Now)
            {
                summary2Interval = summaryTimeoutsDAL.NetflowSummary2LowerTimeBound(now);
                summary2UpdateTime = DateTime.Now;
            }
            return summary2Interval;
        }

        public static DateTime GetSummary3Period(DateTime now)
        {
            if (summary3UpdateTime.AddSeconds(30) < DateTime.Now)
            {
                summary3Interval = summaryTimeoutsDAL.NetflowSummary3LowerTimeBound(now);
                summary3UpdateTime = DateTime.Now;
            }
            return summary3Interval;
        }
        public static DateTime GetSummary1Period(DateTime now)
        {
            if (summary1UpdateTime.AddSeconds(30) < DateTime.Now)
            {
                summary1Interval = summaryTimeoutsDAL.NetflowSummary1LowerTimeBound(now);
                summary1UpdateTime = DateTime.Now;
            }
            return summary1Interval;
        }

        private static ISummaryTimeoutsDAL summaryTimeoutsDAL = new SummaryTimeoutsDAL();

        public DateTime NetflowSummary1LowerTimeBound(DateTime now)
        {
            // With "4" passed as the fallback, the bound is now minus 4 × 15 = 60 minutes; a
            // non-integer setting makes int.Parse throw.
            return now.AddMinutes(-int.Parse(GlobalSettingsDAL.GetGlobalSetting("RetainUncompressedDataIn15MinuteIncrements", "4")) * 15);
        }

        public DateTime NetflowSummary2LowerTimeBound(DateTime now)
        {
            return GetSummaryTimeBound("Hourly", "2InHours", "HOUR", now);
        }

        public DateTime NetflowSummary3LowerTimeBound(DateTime now)
        {
            return GetSummaryTimeBound("Daily", "3InDays", "DAY", now);
        }

        private DateTime GetSummaryTimeBound(string intervalName, string collapseTriggerName, string timeUnit, DateTime now)
        {
            using (var cmd = SqlHelper.GetTextCommand(string.Format(NetflowSummaryBoundsQueryFormat, intervalName, collapseTriggerName, timeUnit)))
            {
                cmd.Parameters.AddWithValue("@Now", now);

                var result = SqlHelper.ExecuteScalar(cmd);
                if (result.Equals(DBNull.Value))
                {
                    throw new Exception(string.Format("The CollapseTrigger{0} setting is missing in database", collapseTriggerName, intervalName));
                }

                return (DateTime) result;
            }
        }        
    }
}
