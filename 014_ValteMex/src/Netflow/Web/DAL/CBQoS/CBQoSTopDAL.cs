/*
 * Turns rows of top CBQoS results into a list of policies, each carrying its classes. Rows are
 * merged by policy: when a row's policy is already in the list, its class is added to that
 * existing entry, so the order in which policies first appear decides the output order. After
 * every row is consumed, the whole list goes once through CBQoSPoliciesStructureBuilder and is
 * then returned.
 */
namespace ValteMex.Netflow.Web.DAL.CBQoS
{
    using System;
    using System.Collections.Generic;
    using Reporting;

    public class CBQoSTopDAL
    {
        public static IEnumerable<CBQoSPolicyTop> GetCbqosConfigurationTop(IEnumerable<ValteMex.Netflow.Web.Reporting.ReportingDS.TopCBQoSRow> topTable)
        {
            var returnValue = new List<CBQoSPolicyTop>();
            foreach (ValteMex.Netflow.Web.Reporting.ReportingDS.TopCBQoSRow topCbqosRow in topTable)
            {
                CBQoSPolicyTop policy = new CBQoSPolicyTop(topCbqosRow.PolicyMapID, topCbqosRow.PolicyName, ParseDirection(topCbqosRow.Direction), (uint)topCbqosRow.ParentObjectIndex);
                // IndexOf relies on the policy type's equality. The stored instance it finds
                // replaces the fresh one, so the class built below attaches to the stored policy.
                int index = returnValue.IndexOf(policy);
                if (index == -1)
                {
                    returnValue.Add(policy);
                }
                else
                {
                    policy = returnValue[index];
                }
                // A database null in LimitedClassID maps to -1.
                int limitedClassID = -1;
                if (topCbqosRow["LimitedClassID"] != DBNull.Value)
                {
                    limitedClassID = Convert.ToInt32(topCbqosRow["LimitedClassID"]);
                }
                double utilizationDouble = Convert.ToDouble(topCbqosRow["UtilizationDouble"]);
                double lastPolledUtilization = Convert.ToDouble(topCbqosRow["LastPolledUtilization"]);
                CBQoSClassTop cbqosClass = new CBQoSClassTop(topCbqosRow.ClassID, topCbqosRow.ClassName, (uint)topCbqosRow.ObjectIndex)
                {
                    ClassId = topCbqosRow.ClassID,
                    LimitedClassId = limitedClassID,
                    Utilization = utilizationDouble,
                    LastPolledUtilization = lastPolledUtilization,
                    PolicyName = topCbqosRow.PolicyName,
                    Direction = (int)ParseDirection(topCbqosRow.Direction)
                };
                policy.Classes.Add(cbqosClass);
            }
            CBQoSPoliciesStructureBuilder.BuildPoliciesStructure(returnValue);
            return returnValue;
        }

        /// <summary>
        /// Only 1 means Input; any other value, such as 0 or 2, yields Output.
        /// </summary>
        private static CBQoSPolicyDirection ParseDirection(int policyDirection)
        {
            if (policyDirection == 1)
            {
                return CBQoSPolicyDirection.Input;
            }

            return CBQoSPolicyDirection.Output;
        }
    }
}
