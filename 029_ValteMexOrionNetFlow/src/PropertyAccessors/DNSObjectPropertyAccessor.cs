/*
 * Exposes a DNSObject's fields as values addressed by column position: Columns lists six names,
 * and GetValue returns the property whose case number matches that name's position in the array. A
 * shared Default instance serves callers.
 */
using System;
using System.Runtime.CompilerServices;

namespace ValteMex.Orion.NetFlow.PropertyAccessors
{
    internal class DNSObjectPropertyAccessor : PropertyAccessorBase<DNSObject>
    {
        /// <summary>
        /// Entry i must name the property GetValue returns for case i, so reordering or adding a
        /// name without changing the switch misaligns the columns.
        /// </summary>
        public static readonly string[] DNSObjectColumns = new string[]
                                                               {
                                                                   "IPAddressSort",
                                                                   "Hostname",
                                                                   "CacheExpiration",
                                                                   "CacheDelete",
                                                                   "FullHostname",
                                                                   "Domain"
                                                               };

        public static readonly DNSObjectPropertyAccessor Default = new DNSObjectPropertyAccessor();

        public override string[] Columns
        {
            get { return DNSObjectColumns; }
        }

        public override object GetValue(DNSObject obj, int index)
        {
            switch (index)
            {
                case 0:
                    return obj.IPAddressSort;
                case 1:
                    return obj.Hostname;
                case 2:
                    return obj.CacheExpiration;
                case 3:
                    return obj.CacheDelete;
                case 4:
                    return obj.FullHostname;
                case 5:
                    return obj.Domain;
            }
            // Any index outside 0 to 5 falls out of the switch and throws; for example, index 6
            // throws if a seventh column name is added without a matching case.
            throw new ArgumentOutOfRangeException("index");
        }
    }
}
