/*
 * Holds one CBQoS policy's detail classes in a list that the constructor creates empty.
 * ClassesBase returns that same list through the base type's enumerable view.
 */
namespace ValteMex.Netflow.Web.DAL.CBQoS
{
    using System.Collections.Generic;

    public class CBQoSPolicyDetail : CBQoSPolicyBase
    {
        public CBQoSPolicyDetail(int policyMapId, string name, CBQoSPolicyDirection direction, uint parentCMObjectIndex): base(policyMapId, name, direction, parentCMObjectIndex)
        {
            Classes = new List<CBQoSClassDetail>(); 
        }
        public List<CBQoSClassDetail> Classes
        {
            get;
            private set;
        }
        public override IEnumerable<CBQoSClassBase> ClassesBase
        {
            get { return Classes; }
        }
    }
}
