/*
 * Builds the WHERE fragment for an IP address group filter in one of three shapes, chosen by the
 * native filter info. With no native info it is an EXISTS subquery against IPAddressGroups. When
 * both native columns are the same it is a group-ID list followed by a Groups-prefixed comparison,
 * and otherwise it is a two-column literal comparison. Group names pass through EscapeSqlValue
 * before being placed in N'...' literals.
 */
using System.Globalization;
using System.Text;
using ValteMex.Netflow.Reporting.Common.Filters;
using System;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    /// <summary>
    /// Provides the IPAddressGroupFilter-specific WHERE clause to be used
    /// in the final SQL query.
    /// </summary>
    internal class IPAddressGroupFilterSqlProvider : FilterSqlProviderBase<IPAddressGroupFilter>
    {
        protected override String InternalGetSqlWhere(IPAddressGroupFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            string joinOperator = filter.IsExclusive ? " AND " : " OR ";
            string comparisonOperator = filter.IsExclusive ? " <> " : " = ";
            String joinOperatorNotRequired = String.Empty;
            var sqlWhere = new StringBuilder();
            if (nativeFilterInfo == null)
            {
                sqlWhere.Append(" (");

                // A row matches when an enabled group range contains its source or destination IP
                // and that group's ID is listed. Exclusive mode prefixes NOT, and the IDs inside
                // the subquery are always joined by OR.
                sqlWhere.AppendFormat("{0}EXISTS (SELECT * FROM IPAddressGroups AS Groups WHERE (Groups.Enabled=1) AND ( (SourceIPSort BETWEEN Groups.IPRangeStart AND Groups.IPRangeEnd) OR (DestIPSort BETWEEN Groups.IPRangeStart AND Groups.IPRangeEnd) ) AND (",
                    filter.IsExclusive ? "NOT " : String.Empty);

                const string comparison = "{0} (Groups.IPAddressGroupID = N'{1}')";
                foreach (var ipGroupName in filter.Groups)
                {
                    sqlWhere.Append(String.Format(comparison, joinOperatorNotRequired, EscapeSqlValue(ipGroupName)));
                    joinOperatorNotRequired = " OR ";
                }

                sqlWhere.Append(") )) ");
            }
            else
            {
                if (nativeFilterInfo.NativeFilterColumn1FullName == nativeFilterInfo.NativeFilterColumn2FullName)
                {
                    sqlWhere.Append("(");
                    var comparison = "{0} ({3}IPAddressGroupID {1} N'{2}')";
                    StringBuilder nativeWhere = new StringBuilder();
                    foreach (var ipGroupName in filter.Groups)
                    {
                        // Here joinOperatorNotRequired is used only as a first-item flag. This
                        // list always uses "=" and OR, whereas nativeWhere takes the filter's own
                        // comparison and join operators and the "Groups." prefix.
                        sqlWhere.Append(String.Format(comparison, String.IsNullOrEmpty(joinOperatorNotRequired) ? "" : " OR " , " = ", EscapeSqlValue(ipGroupName), String.Empty));
                        nativeWhere.Append(String.Format(comparison, joinOperatorNotRequired, comparisonOperator, EscapeSqlValue(ipGroupName), "Groups."));
                        joinOperatorNotRequired = joinOperator;
                    }
                    sqlWhere.AppendFormat(@") )){1}({0})", nativeWhere, joinOperator);
                }
                else
                {
                    sqlWhere.Append("(");
                    foreach (var ipGroupName in filter.Groups)
                    {
                        sqlWhere.AppendFormat("{0} ",joinOperatorNotRequired);
                        // Same shape as the domain provider: inclusive group g with columns A and
                        // B gives "(A = N'g' OR B = N'g')".
                        sqlWhere.AppendFormat("({3} {0} N'{1}' {2} {4} {0} N'{1}')", comparisonOperator, EscapeSqlValue(ipGroupName), joinOperator,
                                              nativeFilterInfo.NativeFilterColumn1FullName, nativeFilterInfo.NativeFilterColumn2FullName);
                        joinOperatorNotRequired = joinOperator;
                    }
                    sqlWhere.Append(")");
                }
            }
            return sqlWhere.ToString();
        }

        private static String EscapeSqlValue(object value)
        {
            // Converts with the invariant culture so numbers do not vary by locale. A null value
            // becomes an empty string, and then each single quote is doubled.
            return Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''");
        }
    }
}
