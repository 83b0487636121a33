/*
 * Defines a fixed set of statistic descriptors, each pairing a numeric id with a counter name and
 * the OID string used to request it. The private constructor leaves the three static instances as
 * the only ones, and Values hands them out in id order 1, 2, 3.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    internal sealed class CbqosStatsDescription
    {
        private readonly int _id;
        private readonly string _name;
        private readonly string _requestOid;

        private CbqosStatsDescription(int id, string name, string requestOid)
        {
            _id = id;
            _name = name;
            _requestOid = requestOid;
        }

        public int Id { get { return _id; } }
        public string Name { get { return _name; } }
        public string RequestOid { get { return _requestOid; } }

        public static CbqosStatsDescription PrePolicyByte = new CbqosStatsDescription(1, "cbQosCMPrePolicyByte64", "1.3.6.1.4.1.9.9.166.1.15.1.1.6");
        public static CbqosStatsDescription PostPolicyByte = new CbqosStatsDescription(2, "cbQosCMPostPolicyByte64", "1.3.6.1.4.1.9.9.166.1.15.1.1.10");
        public static CbqosStatsDescription DropByte = new CbqosStatsDescription(3, "cbQosCMDropByte64", "1.3.6.1.4.1.9.9.166.1.15.1.1.17");

        /// <summary>
        /// Built by an iterator, so each enumeration yields the current values of the three static
        /// fields.
        /// </summary>
        public static IEnumerable<CbqosStatsDescription> Values
        {
            get
            {
                yield return PrePolicyByte;
                yield return PostPolicyByte;
                yield return DropByte;
            }
        }
    }
}
