namespace ValteMex.Netflow.Web.DAL.CBQoS
{
    using System.Collections.Generic;

    /// <summary>
    /// Holds the top-table classes; ClassesBase exposes the same list through the base type.
    /// </summary>
    public class CBQoSPolicyTop : CBQoSPolicyBase
    {
        public CBQoSPolicyTop(int policyMapId, string name, CBQoSPolicyDirection direction, uint parentCMObjectIndex)
            : base(policyMapId, name, direction, parentCMObjectIndex)
        {
            Classes = new List<CBQoSClassTop>();
        }

        public List<CBQoSClassTop> Classes { get; private set; }

        public override IEnumerable<CBQoSClassBase> ClassesBase
        {
            get { return Classes; }
        }
    }
}
