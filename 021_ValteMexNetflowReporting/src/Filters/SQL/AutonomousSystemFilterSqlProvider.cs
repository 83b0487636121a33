/*
 * Turns an autonomous-system filter into a parenthesised WHERE fragment that matches each listed
 * AS against the SourceAS and DestAS columns.
 */
using System.Text;
using System;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    /// <summary>
    /// Provides the AutonomousSystemFilter-specific WHERE clause to be used
    /// in the final SQL query.
    /// </summary>
    internal class AutonomousSystemFilterSqlProvider : FilterSqlProviderBase<AutonomousSystemFilter>
    {
        protected override String InternalGetSqlWhere(AutonomousSystemFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            return GetSqlWhereWithDirections(filter, true, true);
        }

        /// <summary>
        /// Inclusive ASes 1 and 2 give "( (SourceAS = 1 OR DestAS = 1) OR (SourceAS = 2 OR DestAS =
        /// 2) )". Exclusive swaps "=" for "&lt;&gt;" and OR for AND, so a flow is kept only if
        /// neither end equals any listed AS.
        /// </summary>
        private String GetSqlWhereWithDirections(AutonomousSystemFilter filter, bool source, bool destination)
        {
            var joinOperator = filter.IsExclusive ? " AND " : " OR ";
            var comparisonOperator = filter.IsExclusive ? " <> " : " = ";
            var joinOperatorNotRequired = String.Empty;

            var sqlWhere = new StringBuilder();

            foreach (var autonomouseSystem in filter.AutonomousSystems)
            {
                // Empty on the first pass so no operator leads the first group; it is set to the
                // join operator afterwards.
                sqlWhere.AppendFormat("{0}(", joinOperatorNotRequired);

                if (source)
                {
                    sqlWhere.AppendFormat("SourceAS {0} {1}", comparisonOperator, autonomouseSystem);
                }

                if (source && destination)
                {
                    sqlWhere.Append(joinOperator).Append(" ");
                }

                if (destination)
                {
                    sqlWhere.AppendFormat("DestAS {0} {1}", comparisonOperator, autonomouseSystem);
                }

                sqlWhere.Append(")");
                joinOperatorNotRequired = joinOperator;
            }

            sqlWhere.Insert(0, " ( ");
            sqlWhere.Append(" ) ");

            return sqlWhere.ToString();
        }
    }
}
