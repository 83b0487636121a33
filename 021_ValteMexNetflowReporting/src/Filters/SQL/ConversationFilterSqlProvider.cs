/*
 * Builds the SQL WHERE fragment for a conversation filter. Each key/value IP pair is matched in
 * both directions against SourceIPSort and DestIPSort. Both values are normalized through a 64-bit
 * integer parse before they enter the SQL text.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.Common;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    internal class ConversationFilterSqlProvider : FilterSqlProviderBase<ConversationFilter>
    {
        protected override string InternalGetSqlWhere(ConversationFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            string unionOperator = filter.IsExclusive ? " AND " : " OR ";
            string operatorType = filter.IsExclusive ? " <> " : " = ";
            // For the inclusive pair (1, 2), the loop emits "((SourceIPSort = 1 AND DestIPSort =
            // 2) OR (DestIPSort = 1 AND SourceIPSort = 2))". The exclusive form swaps every = for
            // <>, AND for OR and OR for AND.
            string pairOperator = filter.IsExclusive ? "OR" : "AND";

            string prefix = string.Empty;
            StringBuilder conversationFilterWhere = new StringBuilder();
            // Each pair is matched in both directions. Inclusive filters OR the two orders, while
            // exclusive filters AND the two orders, each an OR of the <> tests.
            foreach (KeyValuePair<string, string> ip in filter.Conversations)
            {
                string ipKey = FormatIpSort(ip.Key);
                string ipValue = FormatIpSort(ip.Value);
                conversationFilterWhere.AppendFormat("{0}(", prefix);
                conversationFilterWhere.AppendFormat(
                    @"(SourceIPSort {0} {1} {3} DestIPSort {0} {2})", operatorType, ipKey, ipValue, pairOperator);
                conversationFilterWhere.AppendFormat(
                    @"{0} (DestIPSort {1} {2} {4} SourceIPSort {1} {3})", unionOperator, operatorType,
                    ipKey, ipValue, pairOperator);
                conversationFilterWhere.Append(")");
                prefix = unionOperator; 
            }
            // The outer parentheses are added after the loop. An empty conversation list therefore
            // yields " (  ) ".
            conversationFilterWhere.Insert(0, " ( ");
            conversationFilterWhere.Append(" ) ");

            return conversationFilterWhere.ToString();
        }

        /// <summary>
        /// Parses the trimmed text as a long and prints it back, so " 00123 " becomes "123".
        /// Non-numeric text throws FormatException, and values beyond the long range throw
        /// OverflowException.
        /// </summary>
        private static string FormatIpSort(string value)
        {
            return long.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture)
                .ToString(CultureInfo.InvariantCulture);
        }
    }
}
