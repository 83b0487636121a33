using System;
using System.Collections.Generic;
using ValteMex.Orion.Web.DisplayTypes;

namespace ValteMex.Netflow.Web.DAL.CBQoS
{
    /// <summary>
    /// Detail row for one CBQoS class: its rates over the last hour and day, and its nested policies.
    /// </summary>
    public class CBQoSClassDetail : CBQoSClassBase
    {
        public CBQoSClassDetail(int policyId, string name, uint cmObjectIndex)
            : base(policyId, name, cmObjectIndex)
        {
            NestedPolicies = new List<CBQoSPolicyDetail>();
        }

        public BitsPerSecond LastHourRate { get; set; }
        public BitsPerSecond LastDayRate { get; set; }
        public double LastHourRatePerc { get; set; }
        public double LastDayRatePerc { get; set; }

        public List<CBQoSPolicyDetail> NestedPolicies { get; private set; }

        public override IEnumerable<CBQoSPolicyBase> NestedPoliciesBase { get { return NestedPolicies; } }

        /// <summary>
        /// Only CBQoSPolicyDetail may be nested here; any other type throws.
        /// </summary>
        public override void AddNestedPolicy(CBQoSPolicyBase nestedPolicy)
        {
            var castedPolicy = nestedPolicy as CBQoSPolicyDetail;
            if (castedPolicy == null)
            {
                throw new InvalidOperationException(
                    string.Format(
                        "Only CBQoSPolicyDetail entry could be added as nested policy in CBQoSClassDetail, but given entry type is: {0}",
                        nestedPolicy.GetType()));
            }
            NestedPolicies.Add(castedPolicy);
        }
    }
}
