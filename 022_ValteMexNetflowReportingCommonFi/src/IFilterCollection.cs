using System;
using System.Collections.Generic;
using ValteMex.Netflow.Common.LocalizedExceptions;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    public interface IFilterCollection : IEnumerable<INetflowFilter>, ICloneable
    {
        /// <summary>
        /// Gets the filter ID. String filter format represeting all filter objects in the collection. Targeted for Orion Web Console.
        /// </summary>
        String FilterID { get; }

        /// <summary>
        /// The delegate lets the caller replace the collection's time filter in the resulting ID;
        /// the flag controls whether flow direction is always written.
        /// </summary>
        String FilterIdWithOwnTimePeriodFilter(Func<ITimePeriodFilter, ITimePeriodFilter> ownTimePeriodFilterProvider, bool includeAlwaysFlowDirection);

        /// <summary>
        /// Gets the source from the filter
        /// </summary>
        INetflowSourceFilter NetflowSource { get; }
        /// <summary>
        /// Gets the time filter
        /// </summary>
        ITimePeriodFilter PeriodFilter { get; set; }

        /// <summary>
        /// Indicates, whether the filter ID contains traffic direction in form of direction bits (flag)
        /// </summary>
        bool Ingress { get; }


        /// <summary>
        /// Indicates, whether the filter ID contains traffic direction in form of direction bits (flag)
        /// </summary>
        bool Egress { get; }


        /// <summary>
        /// Sets directions in the filter ID.
        /// </summary>
        void SetFlowDirection(bool ingress, bool egress);


        /// <summary>
        /// Adds a filter to the list of filters.
        /// </summary>
        /// <param name="filter">Filter to add.</param>
        /// <exception cref="ArgumentNullException">Filter is null.</exception>
        void Add(INetflowFilter filter);

        /// <summary>
        /// Declared with "new" so that foreach over the collection is typed to INetflowFilter.
        /// </summary>
        new IEnumerator<INetflowFilter> GetEnumerator();

        INetflowFilter ViewDefinitionFilter { get; set; }

        FlowDirectionFilter.FlowDirectionType FlowDirection { get; set; }
        /// <summary>
        /// Tells whether FlowDirection was set explicitly or taken from the default.
        /// </summary>
        bool FlowDirectionIsSetManually { get; }
        bool Contains(Type filterType);
        /// <summary>
        /// When no filter of the type is present and throwExceptionIfNotFound is false, the type's
        /// default is returned.
        /// </summary>
        TFilterType GetFilter<TFilterType>(bool throwExceptionIfNotFound = false);
    }
}
