using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Netflow.Reporting.Common.Filters;
using FiltersNameProvider = ValteMex.Netflow.Reporting.Filters.FiltersNameProvider;

namespace ValteMex.Netflow.Web.Reporting.Filters
{
    /// <summary>
    /// The filters of a page, parsed with the web <see cref="FiltersParser"/> into a
    /// <see cref="UniversalFilterCollection"/>, from which all filters of one prefix can also be removed.
    /// </summary>
    public class FilterCollection : IFilterCollection
    {
        private UniversalFilterCollection _filters;

        public FilterCollection(string filterId)
            : this(new UniversalFilterCollection(filterId, FiltersNameProvider.Instance, FiltersParser.Instance))
        {
        }

        private FilterCollection(UniversalFilterCollection filters)
        {
            _filters = filters;
        }

        /// <summary>
        /// Drops every filter whose prefix is the given one ("A:" or "A", "L1"...); the flow direction goes with
        /// "FD". The rest, the flow direction included, is kept.
        /// </summary>
        public void Remove(string prefix)
        {
            string bare = prefix.TrimEnd(':');
            Func<INetflowFilter, bool> keep = filter => filter != null && !string.Equals(filter.Prefix.TrimEnd(':'), bare, StringComparison.OrdinalIgnoreCase);

            var kept = new List<INetflowFilter>();
            kept.Add(_filters.NetflowSource);
            kept.AddRange(_filters);
            kept.Add(_filters.PeriodFilter);
            var rebuilt = new UniversalFilterCollection(kept.Where(keep), FiltersNameProvider.Instance, FiltersParser.Instance);
            if (_filters.FlowDirectionIsSetManually && !bare.Equals("FD", StringComparison.OrdinalIgnoreCase))
            {
                rebuilt.SetFlowDirection(_filters.Ingress, _filters.Egress);
            }
            _filters = rebuilt;
        }

        public string FilterID
        {
            get { return _filters.FilterID; }
        }

        public string FilterIdWithOwnTimePeriodFilter(Func<ITimePeriodFilter, ITimePeriodFilter> ownTimePeriodFilterProvider, bool includeAlwaysFlowDirection)
        {
            return _filters.FilterIdWithOwnTimePeriodFilter(ownTimePeriodFilterProvider, includeAlwaysFlowDirection);
        }

        public INetflowSourceFilter NetflowSource
        {
            get { return _filters.NetflowSource; }
        }

        public ITimePeriodFilter PeriodFilter
        {
            get { return _filters.PeriodFilter; }
            set { _filters.PeriodFilter = value; }
        }

        public bool Ingress
        {
            get { return _filters.Ingress; }
        }

        public bool Egress
        {
            get { return _filters.Egress; }
        }

        public void SetFlowDirection(bool ingress, bool egress)
        {
            _filters.SetFlowDirection(ingress, egress);
        }

        public void Add(INetflowFilter filter)
        {
            _filters.Add(filter);
        }

        /// <summary>
        /// The filters, with a flow direction that the filter ID set among them (the universal collection keeps it apart).
        /// </summary>
        public IEnumerator<INetflowFilter> GetEnumerator()
        {
            IEnumerable<INetflowFilter> filters = _filters;
            if (_filters.FlowDirectionIsSetManually)
            {
                filters = filters.Concat(new INetflowFilter[] { FlowDirectionFilter.CreateFlowDirectionFilterFromEnum(_filters.FlowDirection) });
            }
            return filters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public INetflowFilter ViewDefinitionFilter
        {
            get { return _filters.ViewDefinitionFilter; }
            set { _filters.ViewDefinitionFilter = value; }
        }

        public FlowDirectionFilter.FlowDirectionType FlowDirection
        {
            get { return _filters.FlowDirection; }
            set { _filters.FlowDirection = value; }
        }

        public bool FlowDirectionIsSetManually
        {
            get { return _filters.FlowDirectionIsSetManually; }
        }

        public bool Contains(Type filterType)
        {
            return _filters.Contains(filterType);
        }

        public TFilterType GetFilter<TFilterType>(bool throwExceptionIfNotFound = false)
        {
            return _filters.GetFilter<TFilterType>(throwExceptionIfNotFound);
        }

        public object Clone()
        {
            return new FilterCollection((UniversalFilterCollection)_filters.Clone());
        }
    }
}
