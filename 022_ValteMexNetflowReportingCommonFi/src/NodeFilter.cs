/*
 * Holds one node as the NetFlow source, parsed from an ID such as 'N:12'. The name provider passed
 * in is not kept. Apart from NodeID and FilterID, the members return fixed values, and any attempt
 * to change the filter throws.
 */
using System;
using System.Globalization;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// The NetFlow source as a whole node, for example "N:12".
    /// </summary>
    public class NodeFilter : INetflowSourceFilter
    {
        private const string _REGEX_ID = @"^[nN]:\d+$";
        private readonly string _filterID;

        public NodeFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
        {
            // The pattern admits exactly one item of digits. The ID may be rewritten through the
            // ref argument before it is stored.
            NodeID = long.Parse(Utils.ParseFilterID(ref newFilterID, _REGEX_ID, Prefix)[0], CultureInfo.InvariantCulture);
            _filterID = newFilterID;
        }

        public long NodeID { get; private set; }

        public bool IsViewDefinition
        {
            get { return true; }
        }

        public string FilterID
        {
            get { return _filterID; }
        }

        /// <summary>
        /// The node ID is its own name here.
        /// </summary>
        public string GetName(string id)
        {
            return id;
        }

        public string[] FilterIDs
        {
            // Formats with the invariant culture, the same culture used to parse the ID, so the
            // text matches the number.
            get { return new[] { NodeID.ToString(CultureInfo.InvariantCulture) }; }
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
            get { return "N:"; }
        }

        public void Include(string[] ids)
        {
            // One node is the whole source, so there is no list to add to or remove from.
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
            // No provider is kept, so this returns null.
            get { return null; }
        }
    }
}
