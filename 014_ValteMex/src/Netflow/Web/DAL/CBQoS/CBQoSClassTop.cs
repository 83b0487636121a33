/*
 * Holds one CBQoS class row for top views: utilization, last-polled utilization, limited class ID,
 * policy name and direction, on top of the base class data. It keeps its child policies as
 * CBQoSPolicyTop entries.
 */
using System;
using System.Collections.Generic;
using ValteMex.Netflow.Web.DAL.CBQoS;

namespace ValteMex.Netflow.Web.DAL.CBQoS
{
    public class CBQoSClassTop : CBQoSClassBase
    {
        public CBQoSClassTop(int policyId, string name, uint cmObjectIndex)
            : base(policyId, name, cmObjectIndex)
        {
            // Starts empty, so AddNestedPolicy can append without a null check.
            this.NestedPolicies = new List<CBQoSPolicyTop>();
        }

        public int ClassId { get; set; }
        public int LimitedClassId { get; set; }
        public double Utilization { get; set; }
        public double LastPolledUtilization { get; set; }
        public string PolicyName { get; set; }
        public int Direction { get; set; }

        public IList<CBQoSPolicyTop> NestedPolicies { get; private set; }


        public override IEnumerable<CBQoSPolicyBase> NestedPoliciesBase { get { return this.NestedPolicies; } }

        /// <summary>
        /// Rejects any nested policy that is not a CBQoSPolicyTop with InvalidOperationException,
        /// so NestedPolicies and NestedPoliciesBase only ever hold that type.
        /// </summary>
        public override void AddNestedPolicy(CBQoSPolicyBase nestedPolicy)
        {
            var castedPolicy = nestedPolicy as CBQoSPolicyTop;
            if (castedPolicy == null)
            {
                throw new InvalidOperationException(
                    string.Format(
                        "Only CBQoSPolicyTop entry could be added as nested policy in CBQoSTopDetail, but given entry type is: {0}",
                        nestedPolicy.GetType()));
            }
            this.NestedPolicies.Add(castedPolicy);
        }
    }
}
