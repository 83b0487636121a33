using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Web.Reporting.Filters
{
    /// <summary>
    /// Parses the filter IDs of the web pages: the common prefixes, the page's time period "T:" and the
    /// database time window "TD:".
    /// </summary>
    public class FiltersParser : FiltersParserBase
    {
        public static readonly FiltersParser Instance = new FiltersParser();

        protected override INetflowFilter GetFilterInstance(string prefix, string filterString)
        {
            switch (prefix)
            {
                case "T:": return new TimePeriodUiFilter(filterString);
                case "TD": return new TimePeriodDbFilter(filterString);
                default: return null;
            }
        }
    }
}
