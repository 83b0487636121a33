/*
 * Holds one query condition whose value may be a date/time stored as an invariant-culture UTC
 * string. SetDateTime turns user input into that stored form, and GetDateTime turns it back into
 * current-culture text in local or UTC time. Input that does not parse is kept as typed and
 * returned unchanged.
 */
using System;
using System.Globalization;

namespace ValteMex.Orion.Web.Containers
{
    public class DynamicQueryCondition
    {
        public EntityProperty Property { get; set; }
        private DynamicQueryOperator op = DynamicQueryOperator.Is;
        public DynamicQueryOperator Operator { get { return op; } set { op = value; } }
        public string Value { get; set; }
        public string Error { get; set; }

        public void SetDateTime(string value, DateTimeKind kind)
        {
            DateTime dateTime;
            // Local input is parsed in the current culture and converted to UTC; for example, in a
            // UTC+2 zone 14:30 is stored as 12:30.
            if (kind == DateTimeKind.Local)
            {
                if (DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dateTime))
                {
                    Value = string.Format(CultureInfo.InvariantCulture, "{0}", dateTime.ToUniversalTime());
                }
                else
                {
                    Value = value;
                }
            }
            else
            {
                // Any other kind is parsed with the invariant culture and treated as already UTC.
                if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out dateTime))
                {
                    Value = string.Format(CultureInfo.InvariantCulture, "{0}", dateTime.ToUniversalTime());
                }
                else
                {
                    Value = value;
                }
            }
        }

        public string GetDateTime(DateTimeKind kind)
        {
            DateTime dateTime;

            // The stored text is read back as UTC, so a value written by SetDateTime round-trips.
            if (DateTime.TryParse(Value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out dateTime))
            {
                if (kind == DateTimeKind.Local)
                {
                    return string.Format(CultureInfo.CurrentCulture, "{0}", dateTime.ToLocalTime());
                }
                else
                {
                    return string.Format(CultureInfo.CurrentCulture, "{0}", dateTime.ToUniversalTime());
                }
            }
            else
            {
                return Value;
            }
        }
    }
}
