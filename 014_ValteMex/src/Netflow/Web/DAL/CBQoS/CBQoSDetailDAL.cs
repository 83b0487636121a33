/*
 * Builds a list of CBQoS policies, each holding its classes with hourly and daily rates, from a
 * configuration table read through CBQoSDAL. Each row describes one class, and rows that resolve
 * to the same policy add their classes to a single policy object. The flat list then goes to
 * CBQoSPoliciesStructureBuilder, and afterwards classes are sorted by last-hour rate at every
 * nesting level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Web.DisplayTypes;
using ValteMex.Netflow.Web.Reporting.ReportingDAL;
using System.Data;

namespace ValteMex.Netflow.Web.DAL.CBQoS
{
  public class CBQoSDetailDAL
  {

    public IEnumerable<CBQoSPolicyDetail> GetCBQoSConfigurationDetails(int filterByNodeId, int filterByInterfaceId, int filterByPolicyId)
    {
      DataTable detailTable = CBQoSDAL.GetCBQoSConfigurationDetails(filterByNodeId, filterByInterfaceId, filterByPolicyId);

      return GetCBQoSConfigurationDetails(detailTable);
    }

    /// <summary>
    /// Takes the table directly, so a caller can supply rows already loaded and skip the database
    /// read.
    /// </summary>
    internal IEnumerable<CBQoSPolicyDetail> GetCBQoSConfigurationDetails(DataTable detailTable)
    {
      List<CBQoSPolicyDetail> policies = new List<CBQoSPolicyDetail>();

      foreach (DataRow row in detailTable.Rows)
      {
        CBQoSPolicyDetail newParentPolicy = new CBQoSPolicyDetail(
          Convert.ToInt32(row["PolicyMapID"]),
          row["PolicyName"].ToString(),
          ParseDirection(row["Direction"].ToString()),
          (uint)Convert.ToInt32(row["ParentCMObjectIndex"])
        );

        // IndexOf uses CBQoSPolicyDetail's equality. Several rows that match one policy therefore
        // reuse the first instance instead of creating duplicates.
        int policyIndex = policies.IndexOf(newParentPolicy);
        if (policyIndex == -1)
        {
          policies.Add(newParentPolicy);
        }
        else
        {
          newParentPolicy = policies[policyIndex];
        }

        CBQoSClassDetail newClass = new CBQoSClassDetail(
          Convert.ToInt32(row["PolicyID"]),
          row["ClassMapName"].ToString(),
          (uint)Convert.ToInt32(row["CMObjectIndex"])
        )
        {
          LastHourRate = new BitsPerSecond(Convert.ToDouble(row["LastHourRate"])),
          LastDayRate = new BitsPerSecond(Convert.ToDouble(row["LastDayRate"])),
          LastHourRatePerc = Convert.ToDouble(row["LastHourRatePerc"]),
          LastDayRatePerc = Convert.ToDouble(row["LastDayRatePerc"])
        };
        newParentPolicy.Classes.Add(newClass);
      }

      // Sorting runs after the structure builder, so any nested policies reachable through classes
      // are ordered as well.
      CBQoSPoliciesStructureBuilder.BuildPoliciesStructure<CBQoSPolicyDetail>(policies);

      SortClassesInPolicyByHourRate(policies);

      return policies;
    }

    /// <summary>
    /// Orders by LastHourRate descending and then by Name ascending. For example, classes B (500),
    /// A (500) and C (900) end up as C, A, B. The recursion stops at classes whose NestedPolicies
    /// list is empty.
    /// </summary>
    private void SortClassesInPolicyByHourRate(List<CBQoSPolicyDetail> policies)
    {
      foreach (CBQoSPolicyDetail policy in policies)
      {
        // ToList materialises the sorted sequence before Clear; a deferred query would otherwise
        // enumerate the list after it has been emptied.
        IEnumerable<CBQoSClassDetail> sortedClasses =
          policy.Classes
            .OrderByDescending(cls => cls.LastHourRate.Value)
            .ThenBy(cls => cls.Name)
            .ToList();

        policy.Classes.Clear();
        policy.Classes.AddRange(sortedClasses);

        foreach (CBQoSClassDetail cls in policy.Classes)
        {
          SortClassesInPolicyByHourRate(cls.NestedPolicies);
        }
      }
    }

    /// <summary>
    /// Only the exact lowercase string "output" maps to Output. Any other value, including "Output"
    /// or an empty string, becomes Input.
    /// </summary>
    private static CBQoSPolicyDirection ParseDirection(string policyDirection)
    {
      switch (policyDirection)
      {
        case "output": return CBQoSPolicyDirection.Output;
      }
      return CBQoSPolicyDirection.Input;
    }


  }
}
