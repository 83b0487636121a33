/*
 * Declares how a filter string becomes filter objects, either singly or all that it contains, each
 * given the name provider for display names, plus a prefix helper.
 */
using System.Collections.Generic;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// Creates filter objects from filter strings.
    /// </summary>
    public interface IFiltersParser
    {
        IEnumerable<INetflowFilter> ParseFilterString(string filterString, IFiltersNameProvider filtersNameProvider);

        string AddColon(string prefix);

        INetflowFilter CreateFilter(string filterString, IFiltersNameProvider filtersNameProvider);
    }
}
