using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.Filters
{
    /// <summary>
    /// Contains methods to parse the URL request and produce a list of filter objects
    /// </summary>
    public class FiltersParser : FiltersParserBase
    {
        public static FiltersParser Instance = new FiltersParser();

        /// <summary>
        /// Only the "TD" prefix, a time-period filter, is handled here; returning null lets the
        /// base parser treat other prefixes.
        /// </summary>
        protected override INetflowFilter GetFilterInstance(string prefix, string filterString)
        {
            switch (prefix)
            {
                case "TD": return new TimePeriodDbFilter(filterString);

                default: return null;
            }
        }
    }
}
