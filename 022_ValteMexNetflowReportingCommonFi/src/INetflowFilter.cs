using System;
using ValteMex.Netflow.Common.LocalizedExceptions;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// Common contract for one filter that can be parsed from and written back to a prefixed text
    /// code.
    /// </summary>
    public interface INetflowFilter
    {
        #region public members
        /// <summary>
        /// Gets the thisObject value indicating whether this is thisObject view definition.
        /// </summary>
        [Obsolete("instead of property use Owner.ViewDefinitionFilter")]
        bool IsViewDefinition { get; }

        /// <summary>
        /// Obtains the thisObject filter value as thisObject string. The format of the string is thisObject follows:
        /// {Prefix}{filter value separatedby  commas}
        /// E.g.: "I:1,21"
        /// </summary>
        /// <see cref="IFilterCollection.FilterID"/>
        string FilterID { get; }

        /// <summary>
        /// Returns the filter name based on the filter id. For example, when the zeroth object of 
        /// <see cref="FilterIDs"/> is passed into this method, thisObject name of the same object
        /// as in the <see cref="FilterNames"/> at index 0 is returned.
        /// </summary>
        /// <param name="id">The filter ID.</param>
        /// <returns>The filter name based on the filter id.</returns>
        string GetName(String id);

        /// <summary>
        /// Gets the array of filter IDs. Filter IDs is the array of name values in the filter.
        /// In case of interface filter, the interface IDs field has the same value.
        /// In case of country filter, country codes field has the same value.
        /// </summary>
        String[] FilterIDs { get; }

        /// <summary>
        /// Indicates, whether the filter value is exclusive ("NOT IN"), or not ("IN").
        /// </summary>
        bool IsExclusive { get; }

        /// <summary>
        /// Indicates, whether the whereclause needs to be combined with the SRCINTERFACE or DSTINTERFACE table.
        /// </summary>
        bool RequiresCorrelationJoin { get; }


        /// <summary>
        /// Gets the single letter prefix for the filter ID string.
        /// </summary>
        string Prefix { get; }

        /// <summary>
        /// Includes the selected filter values into the list of values in the filter.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">One of the ID values is out of range.</exception>
        /// <param name="ids"></param>
        void Include(string[] ids);

        /// <summary>
        /// Excludes the selected filter values from the list of values in the filter.
        /// </summary>
        void Exclude(string[] ids);

        /// <summary>
        /// Indicates, whether the filter affects only Ingress or Egress part of the flow
        /// </summary>
        bool IsBidirectional { get; }

        /// <summary>
        /// The object that provides the names for the keys in the filter, if any.
        /// If the filter is one of <see cref="InterfaceFilter"/> or <see cref="NodeFilter"/>, this
        /// is null, since those return the IDs of the filter objects as their names.
        /// </summary>
        IFiltersNameProvider FiltersNameProvider { get; }
        #endregion
    }
}
