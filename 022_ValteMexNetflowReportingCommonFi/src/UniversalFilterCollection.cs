using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// The filters of one view or query. The NetFlow source (node or interface) and the time period
    /// are held apart; enumerating yields the other filters, among them the flow direction filter
    /// (one at most) once a direction is set, so a consumer adds the source and the period once,
    /// through their own properties.
    /// </summary>
    public class UniversalFilterCollection : IFilterCollection
    {
        private List<INetflowFilter> _filters = new List<INetflowFilter>();
        private INetflowFilter _viewDefinitionFilter;
        private FlowDirectionFilter.FlowDirectionType _flowDirection;

        /// <summary>
        /// Parses a filter ID such as "I:42;A:80.T;TD:...".
        /// </summary>
        public UniversalFilterCollection(string filterID, IFiltersNameProvider filtersNameProvider, IFiltersParser filtersParser)
            : this(filtersParser.ParseFilterString(filterID, filtersNameProvider), filtersNameProvider, filtersParser)
        {
        }

        public UniversalFilterCollection(IEnumerable<INetflowFilter> filters, IFiltersNameProvider filtersNameProvider, IFiltersParser filtersParser)
        {
            FlowDirection = FlowDirectionFilter.FlowDirectionType.Both;
            foreach (INetflowFilter filter in filters)
                Add(filter);
        }

        public string FilterID
        {
            get { return FilterIdWithOwnTimePeriodFilter(period => period, false); }
        }

        public string FilterIdWithOwnTimePeriodFilter(Func<ITimePeriodFilter, ITimePeriodFilter> ownTimePeriodFilterProvider, bool includeAlwaysFlowDirection)
        {
            var ids = new List<string>();
            if (NetflowSource != null)
                ids.Add(NetflowSource.FilterID);
            ids.AddRange(_filters.Where(f => !(f is FlowDirectionFilter)).Select(f => f.FilterID));
            ITimePeriodFilter period = ownTimePeriodFilterProvider(PeriodFilter);
            if (period != null)
                ids.Add(period.FilterID);
            if (FlowDirectionIsSetManually || includeAlwaysFlowDirection)
                ids.Add(FlowDirectionFilter.CreateFlowDirectionFilterFromEnum(FlowDirection).FilterID);
            return string.Join(";", ids);
        }

        public INetflowSourceFilter NetflowSource { get; private set; }

        public ITimePeriodFilter PeriodFilter { get; set; }

        public bool Ingress
        {
            get { return FlowDirection.Contains(FlowDirectionFilter.FlowDirectionType.Ingress); }
        }

        public bool Egress
        {
            get { return FlowDirection.Contains(FlowDirectionFilter.FlowDirectionType.Egress); }
        }

        public void SetFlowDirection(bool ingress, bool egress)
        {
            Add(FlowDirectionFilter.CreateFlowDirectionFilterFromEnum(
                (ingress ? FlowDirectionFilter.FlowDirectionType.Ingress : 0) |
                (egress ? FlowDirectionFilter.FlowDirectionType.Egress : 0)));
        }

        /// <summary>
        /// The first node or interface filter becomes the source, a period filter replaces the one
        /// held and a flow-direction filter the one listed; any other filter (a further node or
        /// interface too) is appended.
        /// </summary>
        public void Add(INetflowFilter filter)
        {
            if (filter == null)
                throw new ArgumentNullException("filter");

            if (filter is INetflowSourceFilter && NetflowSource == null)
            {
                NetflowSource = (INetflowSourceFilter)filter;
            }
            else if (filter is ITimePeriodFilter)
            {
                PeriodFilter = (ITimePeriodFilter)filter;
            }
            else if (filter is FlowDirectionFilter)
            {
                _filters.RemoveAll(f => f is FlowDirectionFilter);
                FlowDirection = ((FlowDirectionFilter)filter).Direction;
                _filters.Add(filter);
                FlowDirectionIsSetManually = true;
            }
            else
            {
                _filters.Add(filter);
            }
        }

        public IEnumerator<INetflowFilter> GetEnumerator()
        {
            return _filters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The filter set explicitly, else the first view-defining filter of the ID after the
        /// source, else the source.
        /// </summary>
        public INetflowFilter ViewDefinitionFilter
        {
            get
            {
                return _viewDefinitionFilter
                       ?? _filters.FirstOrDefault(f => f.IsViewDefinition)
                       ?? NetflowSource;
            }
            set { _viewDefinitionFilter = value; }
        }

        /// <summary>
        /// Setting it also changes the flow-direction filter listed, if there is one.
        /// </summary>
        public FlowDirectionFilter.FlowDirectionType FlowDirection
        {
            get { return _flowDirection; }
            set
            {
                _flowDirection = value;
                int listed = _filters.FindIndex(f => f is FlowDirectionFilter);
                if (listed >= 0)
                    _filters[listed] = FlowDirectionFilter.CreateFlowDirectionFilterFromEnum(value);
            }
        }

        public bool FlowDirectionIsSetManually { get; private set; }

        public bool Contains(Type filterType)
        {
            return AllFilters().Any(filterType.IsInstanceOfType);
        }

        public TFilterType GetFilter<TFilterType>(bool throwExceptionIfNotFound = false)
        {
            foreach (INetflowFilter filter in AllFilters())
            {
                if (filter is TFilterType)
                    return (TFilterType)filter;
            }

            if (throwExceptionIfNotFound)
                throw new InvalidOperationException(string.Format("Filter of type {0} not found.", typeof(TFilterType)));
            return default(TFilterType);
        }

        /// <summary>
        /// A copy with its own list; the filter objects are shared.
        /// </summary>
        public object Clone()
        {
            var clone = (UniversalFilterCollection)MemberwiseClone();
            clone._filters = new List<INetflowFilter>(_filters);
            return clone;
        }

        /// <summary>
        /// Drops every filter that matches (the source, the period and the flow direction too) and
        /// takes the rest again as <see cref="Add"/> does.
        /// </summary>
        protected void RemoveAll(Func<INetflowFilter, bool> match)
        {
            List<INetflowFilter> kept = AllFilters().Where(f => !match(f)).ToList();
            NetflowSource = null;
            PeriodFilter = null;
            _filters = new List<INetflowFilter>();
            FlowDirection = FlowDirectionFilter.FlowDirectionType.Both;
            FlowDirectionIsSetManually = false;
            kept.ForEach(Add);
        }

        private IEnumerable<INetflowFilter> AllFilters()
        {
            if (NetflowSource != null)
                yield return NetflowSource;
            foreach (INetflowFilter filter in _filters)
                yield return filter;
            if (PeriodFilter != null)
                yield return PeriodFilter;
        }
    }
}
