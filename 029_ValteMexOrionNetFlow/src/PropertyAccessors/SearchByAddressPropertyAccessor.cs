/*
 * Supplies bulk-copy values for SearchByAddressValue objects: index 0 of Columns and of GetValue
 * is IPAddressSort and index 1 is InterfaceID, and both must keep that pairing.
 */
using System;

namespace ValteMex.Orion.NetFlow.PropertyAccessors
{
    /// <summary>
    /// Columns of the NetFlowSearchByAddress table, in table order (the bulk copy maps them by position).
    /// </summary>
    internal class SearchByAddressPropertyAccessor : PropertyAccessorBase<SearchByAddressValue>
    {
        private static readonly string[] SearchByAddressColumns = { "IPAddressSort", "InterfaceID" };

        /// <summary>
        /// One shared instance; the accessor carries no state besides the static column list.
        /// </summary>
        public static readonly SearchByAddressPropertyAccessor Default = new SearchByAddressPropertyAccessor();

        public override string[] Columns
        {
            get { return SearchByAddressColumns; }
        }

        public override object GetValue(SearchByAddressValue obj, int index)
        {
            switch (index)
            {
                case 0:
                    return obj.IPAddressSort;
                case 1:
                    return obj.InterfaceID;
            }
            // Indexes other than 0 and 1 are rejected here.
            throw new ArgumentOutOfRangeException("index");
        }
    }
}
