using System.Text;
using System;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    /// <summary>
    /// Provides the AutonomousSystemConversationFilter-specific WHERE clause to be used
    /// in the final SQL query.
    /// </summary>
    internal class AutonomousSystemConversationFilterSqlProvider : FilterSqlProviderBase<AutonomousSystemConversationFilter>
    {
        /// <summary>
        /// Each conversation is a key/value pair of AS numbers matched in both directions:
        /// (Source=k AND Dest=v) or (Dest=k AND Source=v).
        /// </summary>
        protected override String InternalGetSqlWhere(AutonomousSystemConversationFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            var joinOperator = filter.IsExclusive ? " AND " : " OR ";
            var comparisonOperator = filter.IsExclusive ? " <> " : " = ";
            var pairOperator = filter.IsExclusive ? "OR" : "AND";
            var joinOperatorNotRequired = String.Empty;

            var sqlWhere = new StringBuilder();

            foreach (var conversation in filter.Conversations)
            {
                sqlWhere.AppendFormat("{0}(", joinOperatorNotRequired);
                sqlWhere.AppendFormat("(SourceAS {0} {1} {3} DestAS {0} {2})", comparisonOperator, conversation.Key, conversation.Value, pairOperator);
                // In exclusive mode the two directions are joined by AND with "<>"; the inner
                // pair is joined by OR in exclusive mode and by AND otherwise.
                sqlWhere.AppendFormat("{0} (DestAS {1} {2} {4} SourceAS {1} {3})", joinOperator, comparisonOperator, conversation.Key, conversation.Value, pairOperator);
                sqlWhere.Append(")");
                joinOperatorNotRequired = joinOperator;
            }

            sqlWhere.Insert(0, " ( ");
            sqlWhere.Append(" ) ");

            return sqlWhere.ToString();
        }
    }
}
