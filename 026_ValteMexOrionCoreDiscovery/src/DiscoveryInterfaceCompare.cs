/*
 * Builds SQL fragments used in discovery queries over interfaces. Each fragment depends on whether
 * the NPM module is present. The fragments refer to aliases that the enclosing query must define:
 * DN for the discovered node, DI for the discovered interface, and Nodes. Without NPM they return
 * a constant 0 or NULL column under the same alias, so the enclosing query keeps its column list.
 */
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.ModuleManager;
using ValteMex.Orion.Core.Models.DiscoveredObjects;

namespace ValteMex.Orion.Core.Discovery
{
    public static class DiscoveryInterfaceCompare
    {
        [System.Obsolete("Don't use this property - will be removed.", true)]
        public static bool _isInterfaceAllowed = new RemoteFeatureManager().AllowInterfaces;

        /// <summary>
        /// Read once when the type is initialized, so a module added or removed later is not
        /// noticed until the process restarts.
        /// </summary>
        private static bool isNPM = ModuleManager.InstanceWithCache.IsThereModule("NPM");

        public static string IgnoredInterfacesCountForNode { get { return IgnoredInterfacesCountForNodeNewDiscovery; } }

        public static string IgnoredInterfacesCountForNodeNewDiscovery
        {
            get {
                // Counts the node's interfaces in the same profile that are not linked to an
                // ignored interface.
                return isNPM
                           ? @"(SELECT COUNT(DiscoveredInterfaceID) FROM DiscoveredInterfaces DI WHERE DI.DiscoveredNodeID = DN.NodeID AND DI.ProfileID = DN.ProfileID AND DI.IgnoredInterfaceID IS NULL) AS TotalInterfacesCount"
                           : "0 AS TotalInterfacesCount \r\n\t\t\t\t\t";
            }
        }


        public static string SqlNewInterfacesCountForNode { get { return SqlNewInterfacesCountForNodeNewDiscovery; } }

        private static string SqlNewInterfacesCountForNodeNewDiscovery
        {
            get {
                if (!isNPM)
                    return "0 AS NewInterfacesCount \r\n\t\t\t\t\t";

                // Builds a key for each managed interface of the node by joining the physical
                // address, trimmed name, type and IfName. When the discovered IfName is empty,
                // IfName is left out of this key.
                const string existingInterfaces = @"
        SELECT RTRIM(LTRIM(PhysicalAddress + LTRIM(RTRIM(InterfaceName)) + CONVERT(nvarchar, InterfaceType) + CASE DI.IfName WHEN N'' THEN N'' ELSE IfName END)) 
        FROM Interfaces 
        WHERE (NodeID = Nodes.NodeID)
";
                // An interface counts as new when its key is not found among the managed keys.
                // Example: address 'AA', name 'eth0', type 6 and IfName '' give the key 'AAeth06'.
                // A managed interface with IfName 'x' then also yields 'AAeth06', so the
                // discovered interface is not counted as new.
                var n = string.Format(@"
(
 SELECT COUNT(DiscoveredInterfaceID) 
 FROM DiscoveredInterfaces DI 
 WHERE DI.IgnoredInterfaceID IS NULL 
   AND DI.ProfileID = DN.ProfileID 
   AND DI.DiscoveredNodeID = DN.NodeID 
   AND RTRIM(LTRIM(DI.PhysicalAddress + LTRIM(RTRIM(DI.InterfaceName)) + CONVERT(nvarchar, DI.InterfaceType) + DI.IfName)) NOT IN 
     (
        {0}
     )
) AS NewInterfacesCount
", existingInterfaces);
                return n;
            }
        }

        public static string SqlManagedInterfaceIdForDiscoveryInterface
        {
            get {
                // The {0} placeholder takes the managed node ID expression and must be filled in
                // with string.Format. IfName follows the same wildcard rule as ignore matching: an
                // empty discovered IfName matches any managed one.
                return isNPM
                           ? @"
(SELECT TOP 1 InterfaceID FROM Interfaces 
    WHERE Interfaces.NodeID = {0} AND
          Interfaces.PhysicalAddress = DI.PhysicalAddress AND
          LTRIM(RTRIM(Interfaces.InterfaceName)) = LTRIM(RTRIM(DI.InterfaceName)) AND
          Interfaces.InterfaceType = DI.InterfaceType AND
          ( LTRIM(RTRIM(Interfaces.IfName)) = LTRIM(RTRIM(DI.IfName)) OR DI.IfName = N'')
) AS ManagedInterfaceID
"
                           : "(SELECT NULL AS InterfaceID WHERE 1=2) AS ManagedInterfaceID";
            }
        }

        public static string SqlIgnoredInterfaceWhere
        {
            get {
                // Requires an exact IfxName match, unlike SqlDiscoveryInterfacesAddIgnored, where
                // an empty @IfxName matches any IfName.
                return "IgnoredNodeID = @IgnoredNodeID AND PhysicalAddress = @PhysicalAddress AND Description = @Description AND Type = @Type AND IfxName = @IfxName";
            }
        }

        public static string SqlDiscoveryInterfacesAddIgnored
        {
            get {
                return "PhysicalAddress = @PhysicalAddress AND InterfaceName = @Description AND InterfaceType = @Type AND (IfName = @IfxName OR @IfxName = N'')";
            }
        }
    }
}
