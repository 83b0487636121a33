/*
 * Links the discovered nodes, volumes and interfaces of one discovery profile to matching rows in
 * the ignore tables. It also reads back the discovered volumes and interfaces of a single node.
 * UpdateIgnoreInformationForProfile runs three UPDATE statements in a fixed order. The node step
 * must run first, because the volume and interface steps join through
 * DiscoveredNodes.IgnoredNodeID, which the node step sets. The read methods copy their rows into
 * arrays and turn NULL text columns into empty strings through ReadItem.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.ModuleManager;
using ValteMex.Orion.Core.Models.DiscoveredObjects;

namespace ValteMex.Orion.Core.Discovery.DAL
{
    public static class DiscoveryIgnoredDAL
    {
        public static void UpdateIgnoreInformationForProfile(int profileID)
        {
            // Order matters: the volume and interface updates find ignored items through the
            // IgnoredNodeID values that this call writes. Running them first would use the old
            // node links.
            UpdateIgnoreInformationForDiscoveredNodes(profileID);
            UpdateIgnoreInformationForDiscoveredVolumes(profileID);
            UpdateIgnoreInformationForDiscoveredInterfaces(profileID);
        }

        private static void UpdateIgnoreInformationForDiscoveredNodes(int profileId)
        {
            const string sql = @"
-- engine for this profile
DECLARE @engineForProfile AS INT
SET  @engineForProfile = (SELECT EngineID FROM dbo.DiscoveryProfiles WHERE ProfileID = @profileID)

IF @engineForProfile IS NULL
BEGIN
	RAISERROR('Engine for profile not found.', 15, 0)
	RETURN
END

-- let's get information about ignored addresses for profile
;WITH IgnoredIPs
AS
(
	SELECT DISTINCT
		ID, 
		IPAddress	
	FROM dbo.DiscoveryIgnoredNodes
	WHERE
		EngineID = @engineForProfile
)

-- let's update all nodes from profile - some will get null, some valid ignored ID
UPDATE NODES SET
	IgnoredNodeID = (SELECT TOP 1 ID FROM IgnoredIPs WHERE IPAddress = NODES.IPAddress)
FROM dbo.DiscoveredNodes AS NODES
WHERE 
	NODES.ProfileID = @profileID	
";

            using (var cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@profileID", profileId);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        private static void UpdateIgnoreInformationForDiscoveredVolumes(int profileId)
        {
            // A volume gets an ignored ID only when two things hold: its node is linked to an
            // ignored node, and that ignored node has an ignored volume with the same description.
            // Every other volume of the profile is set to NULL, which also clears earlier marks.
            const string sql = @"
;WITH IgnoredVolumes 
AS
(
	-- this will return us list of discovered nodes which
	-- can contain ignored volumes and list of ignored volume
	-- if node contains no ignored volume, it is not included
	-- and that is good, because in such situation entire node must
	-- signalize ignored sub-items
	SELECT
		IGNOREDVOLUMES.ID,
		DISCNODES.NodeID,
		IGNOREDVOLUMES.Description
	FROM dbo.DiscoveredNodes AS DISCNODES
	INNER JOIN dbo.DiscoveryIgnoredVolumes AS IGNOREDVOLUMES
	ON
		DISCNODES.IgnoredNodeID = IGNOREDVOLUMES.IgnoredNodeID
	WHERE
		DISCNODES.ProfileID = @profileID			
)
UPDATE DISCVOLUMES
	SET IgnoredVolumeID = 
	(
		-- volume is ignored if there is some ignored volume for
		-- this volume, otherwise volume is not ignored or is ignored
		-- by entire node explicitly
		SELECT TOP 1 
			IgnoredVolumes.ID
		FROM IgnoredVolumes 
		WHERE 
			IgnoredVolumes.NodeID = DISCVOLUMES.DiscoveredNodeID
			AND IgnoredVolumes.Description = DISCVOLUMES.VolumeDescription
	)
FROM dbo.DiscoveredVolumes AS DISCVOLUMES
WHERE
	DISCVOLUMES.ProfileID = @profileID
";

            using (var cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@profileID", profileId);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        private static void UpdateIgnoreInformationForDiscoveredInterfaces(int profileId)
        {
            // Without the NPM module this returns early, so existing IgnoredInterfaceID values are
            // left as they are, not cleared.
            if (!ModuleManager.InstanceWithCache.IsThereModule("NPM"))
                return;

            // A match needs the same node, physical address, name (stored as Description), type,
            // and IfName. An empty discovered IfName acts as a wildcard: a discovered interface
            // with IfName '' matches an ignored interface with any IfxName.
            const string sql = @"
;WITH IgnoredInterfaces
AS
(
	-- this will return us list of discovered nodes which
	-- can contain ignored interfaces and list of ignored interfaces
	-- if node contains no ignored interface, it is not included
	-- and that is good, because in such situation entire node must
	-- signalize ignored sub-items
	SELECT
		IGNOREDINTERFACES.ID,
		DISCNODES.NodeID,
		IGNOREDINTERFACES.PhysicalAddress,
		IGNOREDINTERFACES.Description,
		IGNOREDINTERFACES.Type,
		IGNOREDINTERFACES.IfxName
	FROM dbo.DiscoveredNodes AS DISCNODES
	INNER JOIN dbo.DiscoveryIgnoredInterfaces AS IGNOREDINTERFACES
	ON
		DISCNODES.IgnoredNodeID = IGNOREDINTERFACES.IgnoredNodeID
	WHERE
		DISCNODES.ProfileID = @profileID			
)
UPDATE DISCINTERFACES
	SET IgnoredInterfaceID = 
	(
		-- interface is ignored if there is some ignored interface for
		-- this interface, otherwise interface is not ignored or is ignored
		-- by entire node explicitly
		SELECT TOP 1 
			IgnoredInterfaces.ID
		FROM IgnoredInterfaces
		WHERE 
			IgnoredInterfaces.NodeID = DISCINTERFACES.DiscoveredNodeID
			AND IgnoredInterfaces.PhysicalAddress = DISCINTERFACES.PhysicalAddress
			AND IgnoredInterfaces.Description = DISCINTERFACES.InterfaceName
			AND IgnoredInterfaces.Type = DISCINTERFACES.InterfaceType
			AND (IgnoredInterfaces.IfxName = DISCINTERFACES.IfName OR DISCINTERFACES.IfName = N'')
	)
FROM dbo.DiscoveredInterfaces AS DISCINTERFACES
WHERE
	DISCINTERFACES.ProfileID = @profileID
";

            using (var cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@profileID", profileId);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// One row as read by GetDiscoveredVolumesForNode.
        /// </summary>
        public class VolumeInfo
        {
            public string VolumeDescription { get; set; }
            public int VolumeType { get; set; }
        }

        /// <summary>
        /// One row as read by GetDiscoveredInterfacesForNode. InterfaceType falls back to 0 and the
        /// text fields fall back to empty strings.
        /// </summary>
        public class InterfaceInfo
        {
            public string PhysicalAddress { get; set; }
            public string InterfaceName { get; set; }
            public string InterfaceTypeDescription { get; set; }
            public int InterfaceType { get; set; }
            public string IfName { get; set; }
        }

        /// <summary>
        /// Filters on both the node's ProfileID and its NodeID, so rows from other profiles are
        /// never returned.
        /// </summary>
        public static IEnumerable<VolumeInfo> GetDiscoveredVolumesForNode(DiscoveredNode node)
        {
            const string sql = @"
SELECT 
    VolumeDescription,
    VolumeType
FROM dbo.DiscoveredVolumes
WHERE
    ProfileID = @profile AND
    DiscoveredNodeID = @node";

            using (var cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@profile", node.ProfileID);
                cmd.Parameters.AddWithValue("@node", node.NodeID);

                var dt = SqlHelper.ExecuteDataTable(cmd);
                var rows = from DataRow row in dt.Rows select new VolumeInfo
                {
                    // The description falls back to an empty string. VolumeType is read as a
                    // non-nullable int, so a NULL in that column throws instead of defaulting.
                    VolumeDescription = ReadItem(row, 0, string.Empty),
                    VolumeType = row.Field<int>(1)
                };

                return rows.ToArray();      // store result to avoid requery on db
            }
        }

        public static IEnumerable<InterfaceInfo> GetDiscoveredInterfacesForNode(DiscoveredNode node)
        {
            const string sql = @"
SELECT 
    PhysicalAddress,
    InterfaceName,
    InterfaceTypeDescription,
    InterfaceType,
    IfName
FROM dbo.DiscoveredInterfaces
WHERE
    ProfileID = @profile AND
    DiscoveredNodeID = @node";

            using (var cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@profile", node.ProfileID);
                cmd.Parameters.AddWithValue("@node", node.NodeID);

                var dt = SqlHelper.ExecuteDataTable(cmd);
                var rows = from DataRow row in dt.Rows
                           select new InterfaceInfo()
                           {
                               PhysicalAddress = ReadItem(row, 0, string.Empty),
                               InterfaceName = ReadItem(row, 1, string.Empty),
                               InterfaceTypeDescription = ReadItem(row, 2, string.Empty),
                               InterfaceType = row.Field<int?>(3) ?? 0,
                               IfName = ReadItem(row, 4, string.Empty)
                           };
                return rows.ToArray();
            }
        }

        /// <summary>
        /// Limited to reference types because Field&lt;T&gt; returns null for DBNull only for
        /// those. That null is then replaced by defaultValue.
        /// </summary>
        private static T ReadItem<T>(DataRow row, int columnIndex, T defaultValue)
            where T : class
        {
            var value = row.Field<T>(columnIndex);
            return value ?? defaultValue;
        }
    }
}
