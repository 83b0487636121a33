/*
 * Holds one interface as the NetFlow source and finds its node on demand. The interface ID is
 * parsed once in the constructor, and the name provider is kept only for the node lookup. The
 * other members return fixed values, so the filter is never exclusive and cannot be changed after
 * it is built.
 */
using System;
using System.Globalization;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// The NetFlow source as one interface, for example "I:42". The node of the interface is
    /// looked up through the name provider when it is first asked for.
    /// </summary>
    public class InterfaceFilter : INetflowSourceFilter, INetflowInterfaceFilter
    {
        private const string _REGEX_ID = @"^[iI]:\d+$";
        private readonly string _filterID;
        private readonly IFiltersNameProvider _nameProvider;
        /// <summary>
        /// Stays null until NodeID is first read, then holds the node the provider returned for
        /// this interface.
        /// </summary>
        private long? _nodeID;

        public InterfaceFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
        {
            _nameProvider = filtersNameProvider;
            // The ID may be rewritten through the ref argument before it is stored. The pattern
            // admits exactly one item of digits, so element 0 is the interface ID. long.Parse uses
            // the invariant culture, the same culture FilterIDs formats with.
            InterfaceID = long.Parse(Utils.ParseFilterID(ref newFilterID, _REGEX_ID, Prefix)[0], CultureInfo.InvariantCulture);
            _filterID = newFilterID;
        }

        public long InterfaceID { get; private set; }

        public long NodeID
        {
            get
            {
                // Only a successful lookup is cached; if the provider throws, the next read asks
                // again.
                if (!_nodeID.HasValue)
                    _nodeID = _nameProvider.LookupNodeIDFromInterfaceID(InterfaceID);
                return _nodeID.Value;
            }
        }

        public bool IsViewDefinition
        {
            get { return true; }
        }

        public string FilterID
        {
            get { return _filterID; }
        }

        /// <summary>
        /// The interface ID is its own name here.
        /// </summary>
        public string GetName(string id)
        {
            return id;
        }

        public string[] FilterIDs
        {
            get { return new[] { InterfaceID.ToString(CultureInfo.InvariantCulture) }; }
        }

        public bool IsExclusive
        {
            get { return false; }
        }

        public bool RequiresCorrelationJoin
        {
            get { return false; }
        }

        public string Prefix
        {
            get { return "I:"; }
        }

        public void Include(string[] ids)
        {
            // One interface is the whole source, so there is no list to widen or narrow.
            throw new NotSupportedException();
        }

        public void Exclude(string[] ids)
        {
            throw new NotSupportedException();
        }

        public bool IsBidirectional
        {
            get { return false; }
        }

        public IFiltersNameProvider FiltersNameProvider
        {
            // Returns null even though a provider is held privately for NodeID.
            get { return null; }
        }
    }
}
