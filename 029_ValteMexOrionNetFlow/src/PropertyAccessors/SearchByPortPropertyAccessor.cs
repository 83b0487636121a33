/*
 * Supplies bulk-copy values for SearchByPortValue objects: index 0 of Columns and of GetValue is
 * Port and index 1 is InterfaceID, and the two must keep that pairing.
 */
using System;

namespace ValteMex.Orion.NetFlow.PropertyAccessors
{
    /// <summary>
    /// Columns of the NetFlowSearchByPort table, in table order (the bulk copy maps them by position).
    /// </summary>
    internal class SearchByPortPropertyAccessor : PropertyAccessorBase<SearchByPortValue>
    {
        private static readonly string[] SearchByPortColumns = { "Port", "InterfaceID" };

        /// <summary>
        /// One shared instance; nothing in it changes per row.
        /// </summary>
        public static readonly SearchByPortPropertyAccessor Default = new SearchByPortPropertyAccessor();

        public override string[] Columns
        {
            get { return SearchByPortColumns; }
        }

        public override object GetValue(SearchByPortValue obj, int index)
        {
            switch (index)
            {
                case 0:
                    return obj.Port;
                case 1:
                    return obj.InterfaceID;
            }
            // Indexes other than 0 and 1 are rejected here.
            throw new ArgumentOutOfRangeException("index");
        }
    }
}
