using System;
using ValteMex.Netflow.Reporting.Common.Filters;
using FiltersNameProvider = ValteMex.Netflow.Reporting.Filters.FiltersNameProvider;

namespace ValteMex.Netflow.Web.Reporting.Filters
{
    /// <summary>
    /// The filters of a page, parsed with the web <see cref="FiltersParser"/>, from which all filters of one prefix
    /// can also be removed.
    /// </summary>
    public class FilterCollection : UniversalFilterCollection
    {
        public FilterCollection(string filterId)
            : base(filterId, FiltersNameProvider.Instance, FiltersParser.Instance)
        {
        }

        /// <summary>
        /// Drops every filter whose prefix is the given one ("A:" or "A", "L1"...); the flow direction goes with
        /// "FD". The rest, the flow direction included, is kept.
        /// </summary>
        public void Remove(string prefix)
        {
            string bare = prefix.TrimEnd(':');
            RemoveAll(filter => string.Equals(filter.Prefix.TrimEnd(':'), bare, StringComparison.OrdinalIgnoreCase));
        }
    }
}
