/*
 * Builds SQL select fragments that sum byte and packet columns by the ingress/egress flags of a
 * filter collection and the tx/rx flags, and decides whether a report may read pre-aggregated
 * tables instead of live data. The sum builders pick a format string and fill its placeholders
 * with direction and unit suffixes through string.Format. The eligibility checks read global
 * settings and aggregated entity limits through the two static DAL fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.DAL;
using ValteMex.Netflow.Reporting.Filters;
using ValteMex.Orion.NetFlow.Interfaces;

namespace ValteMex.Netflow.Reporting
{
    public static class AggregationHelper
    {
        /// <summary>
        /// These statics are not readonly and are internal, so code in the assembly can reassign
        /// them, and any change affects every caller in the process.
        /// </summary>
        static internal IAggregatedEntityDAL AggregatedEntityDAL = new AggregatedEntityDALCached();
        static internal IGlobalSettingsDAL SettingsDAL = GlobalSettingsDAL.Instance;

        public static string BuildTopSumClause(IFilterCollection filters)
        {
            string topSumClauseTemplate = @"
{0} AS TotalBytesIngress,
{1} AS TotalBytesEgress,
{2} AS TotalPacketsIngress,
{3} AS TotalPacketsEgress,";
            // A disabled direction yields a literal 0, so all four aliases are always present. The
            // trailing comma means the caller must append further select items.
            return string.Format(topSumClauseTemplate,
                                 filters.Ingress ? "TotalInBytes" : "0",
                                 filters.Egress ? "TotalOutBytes" : "0",
                                 filters.Ingress ? "TotalInPackets" : "0",
                                 filters.Egress ? "TotalOutPackets" : "0");
        }

        public static string BuildTopSumClause(IFilterCollection filters, bool tx, bool rx)
        {

            string topSumClauseTemplate = @"
{0} AS TotalBytesIngress,
{1} AS TotalBytesEgress,
{2} AS TotalPacketsIngress,
{3} AS TotalPacketsEgress,";
            // Example: with Ingress only and tx and rx both true, TotalBytesIngress becomes
            // "TotalInTxBytes + TotalInRxBytes" and both egress columns become 0.
            return string.Format(topSumClauseTemplate,
                         filters.Ingress ? string.Format(BuildSelectClauseTemplate(tx, rx), "In", "Bytes") : "0",
                         filters.Egress ? string.Format(BuildSelectClauseTemplate(tx, rx), "Out", "Bytes") : "0",
                         filters.Ingress ? string.Format(BuildSelectClauseTemplate(tx, rx), "In", "Packets") : "0",
                         filters.Egress ? string.Format(BuildSelectClauseTemplate(tx, rx), "Out", "Packets") : "0");
        }

        /// <summary>
        /// Returns a format string in which {0} takes In or Out and {1} takes Bytes or Packets. It
        /// returns an empty string when both flags are false.
        /// </summary>
        private static string BuildSelectClauseTemplate(bool tx, bool rx)
        {
            string sumAggregationClause = string.Empty;
            if (tx)
            {
                sumAggregationClause += "Total{0}Tx{1}";
            }
            if (rx)
            {
                if (tx)
                {
                    sumAggregationClause += " + ";
                }
                sumAggregationClause += "Total{0}Rx{1}";
            }
            return sumAggregationClause;
        }

        public static string SumBytesClause(IFilterCollection filters, bool tx, bool rx)
        {
            // Example: Ingress and Egress set with tx only gives "TotalInTxBytes +
            // TotalOutTxBytes".
            return string.Format(SumClauseFormatByFilters(filters),
                SumClauseDirectionPlaceholder(tx, rx),
                "Bytes");
        }

        public static string SumPacketsClause(IFilterCollection filters, bool tx, bool rx)
        {
            return string.Format(SumClauseFormatByFilters(filters),
                SumClauseDirectionPlaceholder(tx, rx),
                "Packets");
        }

        private static string SumClauseDirectionPlaceholder(bool tx, bool rx)
        {
            // Both flags give an empty infix, which selects columns such as TotalInBytes. Rx alone
            // and neither flag both give "Rx".
            if (tx)
            {
                if (rx)
                {
                    return string.Empty;
                }
                return "Tx";
            }
            return "Rx";
        }

        private static string SumClauseFormatByFilters(IFilterCollection filters)
        {
            if (filters.Ingress)
            {
                if (filters.Egress)
                {
                    return "TotalIn{0}{1} + TotalOut{0}{1}";
                }
                return "TotalIn{0}{1}";
            }
            // When neither Ingress nor Egress is set, the Out columns are used.
            return "TotalOut{0}{1}";
        }

        public static bool CanQueryPreaggregatedDataCommon(DateTime startTime, DateTime endTime)
        {
            if (!IsUsingOfAggregatedTablesEnabled())
            {
                return false;
            }

            // Endpoint limits are checked no matter which report is asking.
            const AggregatedEntity ENTITY = AggregatedEntity.Endpoints;

            // Data in the aggregated tables outside of the limits is not safe to use.
            if (startTime < AggregatedEntityDAL.OldestEntityAge(ENTITY))
            {
                return false;
            }

            // The end-time limit only applies when TopXXAggregationEnabled is not "true" (in any
            // case) or "1".
            if (!IsTrueString(SettingsDAL.GetGlobalSetting("TopXXAggregationEnabled", true))
                && endTime > AggregatedEntityDAL.NewestEntityAge(ENTITY))
            {
                return false;
            }

            return true;
        }

        public static bool CanQueryPreaggregatedData(AggregatedEntity entity, IFilterCollection filters, int topCount)
        {
            // All three checks must pass. For example, topCount 100 against a flushing count of 50
            // falls back to live data.
            var periodFilter = filters.PeriodFilterDb();
            if (periodFilter == null || !periodFilter.CanUseAggregated)
            {
                return false;
            }

            // we need data by nodes for aggregation, query live data when user requests for interfaces filtering
            if (!IsTopXXTablesCapableFilters(filters))
            {
                return false;
            }

            if (topCount > AggregatedEntityDAL.GetTopFlushingCountForEntity(entity.ToString()))
            {
                return false;
            }

            return true;
        }

        public static bool IsTopXXTablesCapableFilters(IFilterCollection filters)
        {
            // Because && binds tighter than ||, this is true when the source is an interface or
            // node filter and there are no other filters, or when the only filter is a
            // FlowDirectionFilter, whatever the source.
            return (filters.NetflowSource is InterfaceFilter || filters.NetflowSource is NodeFilter) &&
                filters.Count() == 0 ||
                filters.Count() == 1 &&
                filters.First() is FlowDirectionFilter;
        }

        public static int GetTopCountFromCustomArguments(Dictionary<string, string> customArguments)
        {
            string topCountString;
            // A missing key throws ArgumentException. Non-numeric text makes Convert.ToInt32 throw
            // FormatException, and a null value converts to 0.
            if (!customArguments.TryGetValue("TopCount", out topCountString))
            {
                throw new ArgumentException("TopCount argument not found.");
            }
            return Convert.ToInt32(topCountString);
        }
        private static bool IsTrueString(string s)
        {
            return "true".Equals(s, StringComparison.InvariantCultureIgnoreCase) || "1".Equals(s);
        }
        private static bool IsUsingOfAggregatedTablesEnabled()
        {
            return IsTrueString(SettingsDAL.GetGlobalSetting("EnableTopXXTablesUsage", true));
        }
    }
}
