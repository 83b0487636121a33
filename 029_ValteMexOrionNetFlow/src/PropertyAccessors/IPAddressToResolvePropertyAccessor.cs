/*
 * Maps an IPAddressToResolve object onto three named columns, so a generic property-accessor base
 * can read it by column index.
 */
using System;

namespace ValteMex.Orion.NetFlow.PropertyAccessors
{
    internal class IPAddressToResolvePropertyAccessor : PropertyAccessorBase<IPAddressToResolve>
    {
        /// <summary>
        /// The order of these names must match the index cases in GetValue.
        /// </summary>
        private static readonly string[] _columns = new string[] { 
            "IPAddress", 
            "Reason",
            "TimeStamp"
        };

        /// <summary>
        /// The class has no state, so this one shared instance can serve every caller.
        /// </summary>
        public static readonly IPAddressToResolvePropertyAccessor Default =
            new IPAddressToResolvePropertyAccessor();

        public override string[] Columns { get { return _columns; } }

        public override object GetValue(IPAddressToResolve obj, int index)
        {
            switch (index)
            {
                case 0:
                    return obj.IPAddress;
                // The "Reason" column is filled from the DNSFunction property.
                case 1:
                    return obj.DNSFunction;
                case 2:
                    return obj.TimeStamp;
                // Any index outside 0 to 2 throws rather than returning null.
                default:
                    throw new ArgumentOutOfRangeException("index");
            }
        }
    }
}
