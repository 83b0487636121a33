using System;
using System.Text.RegularExpressions;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Helpers for the SQL filters that users give resources ("Vendor = 'Cisco' AND Status = 1").
    /// </summary>
    public static class CommonHelper
    {
        private static readonly Regex LeadingWhere = new Regex(@"^\s*WHERE\s+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex Literal = new Regex(@"(?<![A-Za-z0-9_])'(?:[^']|'')*'", RegexOptions.Compiled);
        private static readonly Regex AndOr = new Regex(@"\s+(AND|OR)\s+", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// The filter ready to follow WHERE or AND: trimmed, without a WHERE of its own.
        /// </summary>
        public static string FormatFilter(this string filter)
        {
            if (string.IsNullOrEmpty(filter))
                return string.Empty;
            return LeadingWhere.Replace(filter.Trim(), string.Empty);
        }

        /// <summary>
        /// Qualifies the field of each condition of the filter with the table alias
        /// ("Status = 1 OR Vendor = 'X'" with "N" gives "N.Status = 1 OR N.Vendor = 'X'").
        /// </summary>
        public static string ApplyFilter(string tableAlias, string filter)
        {
            if (string.IsNullOrEmpty(filter))
                return string.Empty;
            string[] parts = AndOr.Split(filter);
            var result = new System.Text.StringBuilder();
            for (int i = 0; i < parts.Length; i++)
            {
                // Split keeps the captured AND/OR at the odd places.
                if (i % 2 == 1)
                {
                    result.Append(' ').Append(parts[i]).Append(' ');
                    continue;
                }
                string condition = parts[i];
                int open = 0;
                while (open < condition.Length && (condition[open] == '(' || char.IsWhiteSpace(condition[open])))
                    open++;
                result.Append(condition.Substring(0, open)).Append(tableAlias).Append('.').Append(condition.Substring(open));
            }
            return result.ToString();
        }

        /// <summary>
        /// The condition with each string literal made a Unicode literal ('x' becomes N'x').
        /// </summary>
        public static string GetUnicodeCondition(string condition)
        {
            if (string.IsNullOrEmpty(condition))
                return condition;
            return Literal.Replace(condition, m => "N" + m.Value);
        }
    }
}
