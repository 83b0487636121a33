using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Netflow.Web.DAL.CBQoS
{
    /// <summary>
    /// Turns the flat list of policies read from the database into a tree: a policy whose parent index is the
    /// CMObjectIndex of a class of another policy in the list (at any depth) becomes a nested policy of that class and leaves the
    /// top level. A policy whose parent is not in the list stays at the top level.
    /// </summary>
    public static class CBQoSPoliciesStructureBuilder
    {
        public static void BuildPoliciesStructure<T>(List<T> policies) where T : CBQoSPolicyBase
        {
            List<T> all = policies.ToList();
            foreach (T policy in all)
            {
                if (policy.ParentCMObjectIndex == 0)
                {
                    continue;
                }

                CBQoSClassBase parentClass = all
                    .Where(candidate => !ReferenceEquals(candidate, policy))
                    .SelectMany(candidate => candidate.ClassesBase)
                    .FirstOrDefault(cls => cls.CMObjectIndex == policy.ParentCMObjectIndex);
                if (parentClass != null)
                {
                    parentClass.AddNestedPolicy(policy);
                    policies.Remove(policy);
                }
            }
        }
    }
}
