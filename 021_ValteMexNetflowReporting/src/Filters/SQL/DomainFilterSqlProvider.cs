/*
 * Builds the SQL pieces for a domain filter in two ways. Without native filter info it declares
 * the temp table #FlowCorrelationPostDNSFilter, filled from FlowCorrelationPostDNS with rows for
 * any listed domain. It LEFT JOINs that table on the source and destination IP, and the WHERE
 * tests whether either join found a domain; the drop method removes the table afterwards. With
 * native filter info no temp table is made, and the WHERE compares the two given columns with the
 * domain literals directly.
 */
using System;
using System.Text;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    internal class DomainFilterSqlProvider : FilterSqlProviderBase<DomainFilter>
    {
        protected override String InternalGetSqlTempTableDeclaration(DomainFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            if (nativeFilterInfo != null)
            {
                return string.Empty;
            }
            string joinOperator = "OR";
            string comparisonOperator = " = ";
            String joinOperatorNotRequired = String.Empty;
            String whereDomainsComparison = "";
            // The temp table always collects every listed domain with "=" and OR; exclusivity is
            // applied later in InternalGetSqlWhere through IS NULL tests.
            foreach (String ip in filter.Domains)
            {
                whereDomainsComparison += joinOperatorNotRequired;
                whereDomainsComparison += String.Format("(Domain {0} N'{1}')", comparisonOperator, EscapeSqlString(ip));
                joinOperatorNotRequired = joinOperator;
            }

            // The unique clustered index means the matched rows must have distinct IPAddressSort
            // values, or the INSERT fails.
            return String.Format(@"
    -- DOMAINS for filters -------------------
    CREATE TABLE #FlowCorrelationPostDNSFilter(
	    [IPAddressSort] [bigint] NOT NULL,
	    [Domain] [nvarchar](200) NULL
    )
    CREATE UNIQUE CLUSTERED INDEX [IX_#FlowCorrelationPostDNSFilterS] ON #FlowCorrelationPostDNSFilter ([IPAddressSort] ASC)

    INSERT INTO #FlowCorrelationPostDNSFilter(IPAddressSort, Domain)
     SELECT IPAddressSort, Domain
     FROM FlowCorrelationPostDNS
     WHERE {0}
    ---------------------------------------
", whereDomainsComparison);
        }

        protected override String InternalGetSqlTempTableDrop(NativeFilterInfo nativeFilterInfo)
        {
            if (nativeFilterInfo != null)
            {
                return string.Empty;
            }
            return @"
    DROP TABLE #FlowCorrelationPostDNSFilter
";
        }

        protected override String InternalGetSqlJoin()
        {
            // LEFT JOIN keeps flows whose addresses have no matching domain, leaving the
            // correlation Domain column NULL for the WHERE tests.
            return @"
    --joining with domain information, without direction(source/destination) information
    LEFT JOIN #FlowCorrelationPostDNSFilter AS CorrelationSource ON CorrelationSource.IPAddressSort = SourceIPSort 
    LEFT JOIN #FlowCorrelationPostDNSFilter AS CorrelationDest ON CorrelationDest.IPAddressSort = DestIPSort
";
        }

        protected override String InternalGetSqlWhere(DomainFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            if (nativeFilterInfo != null)
            {
                StringBuilder sqlWhere = new StringBuilder();
                string joinOperator = filter.IsExclusive ? " AND " : " OR ";
                string comparisonOperator = filter.IsExclusive ? " <> " : " = ";
                String joinOperatorNotRequired = String.Empty;
                String nativeFilterColumn1FullName = nativeFilterInfo.NativeFilterColumn1FullName;
                String nativeFilterColumn2FullName = nativeFilterInfo.NativeFilterColumn2FullName;

                foreach (String domain in filter.Domains)
                {
                    sqlWhere.AppendFormat("{0} ",joinOperatorNotRequired);
                    // With columns A and B and inclusive domain d this gives "(A = N'd' OR B =
                    // N'd')". Exclusive gives "(A <> N'd' AND B <> N'd')", and the groups for
                    // several domains are joined by the same operator.
                    sqlWhere.AppendFormat("({3} {0} N'{1}' {2} {4} {0} N'{1}')", comparisonOperator, EscapeSqlString(domain), joinOperator,
                                          nativeFilterColumn1FullName, nativeFilterColumn2FullName);
                    joinOperatorNotRequired = joinOperator;
                }
                sqlWhere.Insert(0, " ( ");
                sqlWhere.Append(" ) ");
                return sqlWhere.ToString();
            }
            else
            {
                // exclusive mode
                if (filter.IsExclusive)
                {
                    // Keeps only flows where neither endpoint address matched a listed domain.
                    return "(  (CorrelationSource.Domain  IS NULL AND CorrelationDest.Domain IS NULL) ) ";
                }
                else
                {
                    return "(  (CorrelationSource.Domain IS NOT NULL  OR  CorrelationDest.Domain IS NOT NULL) ) ";
                }
            }
        }

        private static String EscapeSqlString(String value)
        {
            // Doubles each single quote so a quote in the value does not end the N'...' literal;
            // null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
