using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ValteMex.Orion.Web.Containers
{
    /// <summary>
    /// A comparison of a dynamic query condition: how it is written into the member definition's
    /// where-clause and read back from it, and which kinds of property it applies to.
    /// </summary>
    public class DynamicQueryOperator
    {
        public static readonly DynamicQueryOperator Pattern = new DynamicQueryOperator("LIKE", "matches", "LIKE", false, false, true);
        public static readonly DynamicQueryOperator IsNot = new DynamicQueryOperator("!=", "is not", "<>", true, true, true);
        public static readonly DynamicQueryOperator GreaterOrEqual = new DynamicQueryOperator(">=", "is at least", ">=", false, true, false);
        public static readonly DynamicQueryOperator LessOrEqual = new DynamicQueryOperator("<=", "is at most", "<=", false, true, false);
        public static readonly DynamicQueryOperator Is = new DynamicQueryOperator("=", "is", "=", true, true, true);
        public static readonly DynamicQueryOperator Greater = new DynamicQueryOperator(">", "is greater than", ">", false, true, false);
        public static readonly DynamicQueryOperator Less = new DynamicQueryOperator("<", "is less than", "<", false, true, false);

        /// <summary>
        /// Every operator, the longer comparison signs first so that reading a predicate back
        /// finds "&lt;=" before "&lt;".
        /// </summary>
        public static readonly IList<DynamicQueryOperator> Operators = new[] { Pattern, IsNot, GreaterOrEqual, LessOrEqual, Is, Greater, Less };

        private readonly string _sign;

        private DynamicQueryOperator(string value, string label, string sign, bool isForEnum, bool isForNumber, bool isForString)
        {
            Value = value;
            Label = label;
            _sign = sign;
            IsForEnum = isForEnum;
            IsForNumber = isForNumber;
            IsForString = isForString;
            RegexPattern = string.Format(@"^\s*(?<property>[\w.]+)\s*{0}\s*(?<value>.*?)\s*$", Regex.Escape(sign));
        }

        public string Value { get; private set; }
        public string Label { get; private set; }
        public bool IsForEnum { get; private set; }
        public bool IsForNumber { get; private set; }
        public bool IsForString { get; private set; }

        /// <summary>
        /// Matches a predicate of this operator, with the groups "property" and "value".
        /// </summary>
        public string RegexPattern { get; private set; }

        /// <summary>
        /// The predicate; a quoted value has its quotes doubled.
        /// </summary>
        public string Format(string property, string value, bool quote)
        {
            string operand = quote ? "'" + (value ?? string.Empty).Replace("'", "''") + "'" : value;
            return string.Format("{0} {1} {2}", property, _sign, operand);
        }
    }
}
