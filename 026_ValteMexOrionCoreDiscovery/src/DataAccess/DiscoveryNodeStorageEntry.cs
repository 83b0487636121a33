/*
 * Reads discovered volumes for a node and profile from the DiscoveredVolumes table. A volume is
 * marked as imported when a volume with the same description exists on a given managed node. Both
 * query methods build their SQL from GetBaseSqlSelectNewDiscovery, append node and profile
 * filters, turn each row into an entry through UpdateData and drop duplicate rows as they go.
 * Insert, Update and Delete work on the DiscoveryNodeStorage table instead and are marked obsolete
 * as errors, so no call site can compile against them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
	public class DiscoveryNodeStorageEntry : BaseEntry
	{
	    public int StorageID { get; private set; }

	    public int NodeID { get; private set; }

	    public int ProfileID { get; private set; }

	    public int StorageIndex { get; private set; }

	    public int Type { get; set; }

	    public string Description { get; set; }

	    public int AllocationUnits { get; set; }

	    public int StorageSize { get; set; }

	    public int StorageUsed { get; set; }

	    public int AllocationFailures { get; set; }

	    /// <summary>
	    /// Stays null unless a row supplies a value; the base select always reports this column as
	    /// the constant 0.
	    /// </summary>
	    public int? IgnoredVolumeID { get; set; }

	    /// <summary>
	    /// A value of -1 means no managed volume matched; UpdateData derives VolumeStatus from this
	    /// value, so the two must change together.
	    /// </summary>
	    public int ManagedVolumeID { get; private set; }

	    public DiscoveryVolumeStatus VolumeStatus { get; private set; }
	    
		/// <summary>
		/// Private, so entries come only from the query methods or Insert; the defaults give a
		/// not-imported entry with ManagedVolumeID -1 until UpdateData overwrites them.
		/// </summary>
		private DiscoveryNodeStorageEntry()
		{
			StorageID = 0;
            NodeID = 0;
			ProfileID = 0;
            StorageID = 0;
            Type = 0;
            Description = string.Empty;
            AllocationFailures = 0;
            AllocationUnits = 0;
            StorageSize = 0;
            StorageUsed = 0;
		    IgnoredVolumeID = null;

            ManagedVolumeID = -1;
            VolumeStatus = DiscoveryVolumeStatus.NotImported;
		}

        /// <summary>
        /// Returns one entry per distinct node, profile and storage index, keeping the first row
        /// returned for each. With loadOnlyNew the whole query is wrapped in a subselect that keeps
        /// only rows with no matching managed volume, so only not-imported volumes come back. A
        /// null table yields an empty list.
        /// </summary>
        public static ICollection<DiscoveryNodeStorageEntry> GetStorageByNode(int nodeID, int profileID, int managedNodeID, bool loadIgnored, bool loadOnlyNew)
		{
		    // The base select always ends with a WHERE predicate, so these filters can be appended
		    // with AND.
		    var query = GetBaseSqlSelect(managedNodeID, loadIgnored) + " AND DV.DiscoveredNodeID = @NodeID AND DV.ProfileID = @ProfileID";
            if (loadOnlyNew) query = @"SELECT * FROM (" + query + ") AS A WHERE ManagedVolumeID IS NULL";

            DataTable dbData = ExecuteDataTable(query,
												 new SqlParameter("@NodeID", nodeID),
												 new SqlParameter("@ProfileID", profileID));

			ICollection<DiscoveryNodeStorageEntry> returnVal = new List<DiscoveryNodeStorageEntry>();

			if (dbData == null)
				return returnVal;

            // Triple implements IEquatable, which the HashSet's default comparer uses, so two rows
            // with equal node, profile and index count as one volume.
            var processedVolumes = new HashSet<Triple>();

		    foreach (DataRow row in dbData.Rows)
            {
                DiscoveryNodeStorageEntry storage = new DiscoveryNodeStorageEntry();
			    storage.UpdateData(row);

                var volumeToCheck = new Triple
                        {
                            NodeId = storage.NodeID,
                            ProfileId = storage.ProfileID,
                            StorageIndexId = storage.StorageIndex
                        };
                
                // 
                // This is used to prevent duplicate volumes when:
                //  When NOT loading ignored and there are same volume in both ignored and not-ignored
                //  And when there are variants in PeerPersistence (having same volume index but different IP)

                if (!processedVolumes.Contains(volumeToCheck))
                {
                    returnVal.Add(storage);
                    processedVolumes.Add(volumeToCheck);
                }
            }

			return returnVal;
		}

        /// <summary>
        /// Returns entries keyed by StorageID, which the base select takes from the volume index;
        /// the first row for each ID wins, and a null table gives an empty dictionary.
        /// </summary>
        public static Dictionary<int, DiscoveryNodeStorageEntry> GetStorageByNodeIndexedByID(int nodeID, int profileID, int managedNodeID, bool loadIgnored)
		{
            DataTable dbData = ExecuteDataTable(GetBaseSqlSelect(managedNodeID, loadIgnored) + " AND DV.NodeID = @NodeID AND DV.ProfileID = @ProfileID",
                                                 new SqlParameter("@NodeID", nodeID),
                                                 new SqlParameter("@ProfileID", profileID));

			Dictionary<int, DiscoveryNodeStorageEntry> returnVal = new Dictionary<int, DiscoveryNodeStorageEntry>();

			if (dbData == null)
				return returnVal;

            var virtualIndexMap = new Dictionary<int, int>();
            
			foreach (DataRow row in dbData.Rows)
			{
				DiscoveryNodeStorageEntry storage = new DiscoveryNodeStorageEntry();
				storage.UpdateData(row);
                // Repeated IDs can arise when the description join matches several managed
                // volumes; without this check Dictionary.Add would throw ArgumentException on the
                // second row.
                if (!virtualIndexMap.ContainsKey(storage.StorageID))
                {
                    returnVal.Add(storage.StorageID, storage);
                    virtualIndexMap.Add(storage.StorageID, storage.StorageID);
                }
			}

			return returnVal;
		}

        [Obsolete("This method belongs to old discovery process.", true)]
        public static DiscoveryNodeStorageEntry Insert(int storageID, int nodeID, int profileID, int index, int type, string description, int allocationUnits, int storageSize, int storageUsed, int allocationFailures)
		{
            // Trims the description to at most 100 characters, so a 150-character value keeps its
            // first 100; a null description throws here.
            description = description.Substring(0, Math.Min(description.Length, 100));

            int count = ExecuteNonQuery(
                "\r\nDECLARE @IgnoredID int\r\nSELECT @IgnoredID = ID FROM DiscoveryIgnoredVolumes WHERE IgnoredNodeID=(SELECT IgnoredNodeID FROM DiscoveryNodes WHERE ProfileID=@ProfileID AND NodeID=@NodeID) AND Description=@Description\r\n\r\nINSERT INTO DiscoveryNodeStorage (StorageID, NodeID, ProfileID, StorageIndex, Type, Description, AllocationUnits, StorageSize, StorageUsed, AllocationFailures, IgnoredVolumeID)\r\nVALUES (@StorageID, @NodeID, @ProfileID, @Index, @Type, @Description, @AllocationUnits, @Size, @Used, @AllocationFailures, @IgnoredID)",
				new SqlParameter("@StorageID", storageID),
				new SqlParameter("@NodeID", nodeID),
				new SqlParameter("@ProfileID", profileID),
                new SqlParameter("@Index", index),
                new SqlParameter("@Type", type),
                new SqlParameter("@Description", description),
                new SqlParameter("@AllocationUnits", allocationUnits),
                new SqlParameter("@Size", storageSize),
                new SqlParameter("@Used", storageUsed),
                new SqlParameter("@AllocationFailures", allocationFailures));

			if (count == 0)
				return null;

			return new DiscoveryNodeStorageEntry()
			{
				StorageID = storageID,
				NodeID = nodeID,
				ProfileID = profileID,
                StorageIndex = index,
				Type = type,
                Description = description,
                AllocationUnits = allocationUnits,
                AllocationFailures = allocationFailures,
                StorageSize = storageSize,
                StorageUsed = storageUsed,
                IgnoredVolumeID = null,

				ManagedVolumeID = -1,
                VolumeStatus = DiscoveryVolumeStatus.NotImported
			};
		}

        /// <summary>
        /// Writes the current property values back to the row identified by node, profile and
        /// storage ID, and reports whether any row matched.
        /// </summary>
        [Obsolete("This method belongs to old discovery process.", true)]
        public bool Update()
		{
            // The truncation changes the Description property itself, so the object keeps the same
            // value that is stored.
            Description = Description.Substring(0, Math.Min(Description.Length, 100));
            
            int count = ExecuteNonQuery(@"UPDATE DiscoveryNodeStorage SET StorageIndex = @StorageIndex, Type = @Type, Description = @Description, AllocationUnits = @AllocationUnits,    
StorageSize = @Size, StorageUsed = @Used, AllocationFailures = @AllocationFailures, IgnoredVolumeID = @IgnoredVolumeID
WHERE NodeID = @NodeID AND ProfileID = @ProfileID AND StorageID = @StorageID",
                                        new SqlParameter("@StorageIndex", StorageIndex),
					                    new SqlParameter("@Type", Type),
                                        new SqlParameter("@Description", Description),
                                        new SqlParameter("@AllocationUnits", AllocationUnits),
                                        new SqlParameter("@Size", StorageSize),
                                        new SqlParameter("@Used", StorageUsed),
                                        new SqlParameter("@AllocationFailures", AllocationFailures),
                                        new SqlParameter("@IgnoredVolumeID", IgnoredVolumeID),
					new SqlParameter("@NodeID", NodeID),
					new SqlParameter("@ProfileID", ProfileID),
					new SqlParameter("@StorageID", StorageID));

			return count > 0;
		}

        /// <summary>
        /// Removes the row with this entry's storage, node and profile IDs; returns false when no
        /// row matched.
        /// </summary>
        [Obsolete("This method belongs to old discovery process.", true)]
        public bool Delete()
		{
			int count = ExecuteNonQuery("DELETE FROM DiscoveryNodeStorage WHERE StorageID = @StorageID AND NodeID = @NodeID AND ProfileID = @ProfileID",
				new SqlParameter("@StorageID", StorageID),
				new SqlParameter("@NodeID", NodeID),
				new SqlParameter("@ProfileID", ProfileID));

			return count > 0;
		}
        
        /// <summary>
        /// Fills every property from a row of the base select; each integer column must be
        /// non-null, because the casts throw on DBNull.
        /// </summary>
        protected override void UpdateData(DataRow dbData)
		{
			if (dbData == null)
				throw new ArgumentNullException("dbData");

            StorageID = (int)dbData["StorageID"];
            NodeID = (int)dbData["NodeID"];
            ProfileID = (int)dbData["ProfileID"];
            StorageIndex = (int)dbData["StorageIndex"];
            Type = (int)dbData["Type"];
            AllocationUnits = (int)dbData["AllocationUnits"];
            StorageSize = (int)dbData["StorageSize"];
            StorageUsed = (int)dbData["StorageUsed"];
            AllocationFailures = (int)dbData["AllocationFailures"];
            IgnoredVolumeID = dbData.IsNull("IgnoredVolumeID") ? null : (int?)dbData["IgnoredVolumeID"];

            // A DBNull description leaves the current value in place, which is empty for a new
            // entry.
            if (dbData["Description"] is string)
                Description = (string)dbData["Description"];

            // A NULL from the LEFT JOIN means no managed volume matched by description, so the
            // volume is NotImported; any match makes it Imported.
            ManagedVolumeID = dbData.IsNull("ManagedVolumeID") ? -1 : (int)dbData["ManagedVolumeID"];
			VolumeStatus = (ManagedVolumeID == -1) ? DiscoveryVolumeStatus.NotImported : DiscoveryVolumeStatus.Imported;
		}

		private static string GetBaseSqlSelect(int managedNodeID, bool loadIgnored)
		{
		    return GetBaseSqlSelectNewDiscovery(managedNodeID, loadIgnored);
		}

		/// <summary>
		/// Builds the shared select. StorageID and StorageIndex both come from VolumeIndex, and the
		/// size and allocation columns are zero-filled. ManagedVolumeID comes from a LEFT JOIN to
		/// Volumes on the managed node by equal description. The int managedNodeID is formatted
		/// straight into the SQL. The WHERE is 1=1 when ignored volumes are wanted; otherwise it
		/// drops rows that have an IgnoredVolumeID.
		/// </summary>
		private static string GetBaseSqlSelectNewDiscovery (int managedNodeID, bool loadIgnored)
		{
            return String.Format(@"            
SELECT 
	DV.VolumeIndex AS StorageID, 
	DV.DiscoveredNodeID AS NodeID, 
	ProfileID, 
	DV.VolumeIndex AS StorageIndex, 
	DV.VolumeType AS Type, 
	DV.VolumeDescription AS Description, 
	0 AS AllocationUnits, 
	0 AS StorageSize, 
	0 AS StorageUsed, 
	0 AS AllocationFailures, 
	0 AS IgnoredVolumeID, 
	Volumes.VolumeID AS ManagedVolumeID
FROM DiscoveredVolumes AS DV
LEFT JOIN Volumes ON (Volumes.NodeID = {0} AND (Volumes.VolumeDescription = DV.VolumeDescription)) 
WHERE {1}", managedNodeID, loadIgnored ? "1=1 " : "DV.IgnoredVolumeID IS NULL ");
		}

	    /// <summary>
	    /// Key for removing duplicate volumes in GetStorageByNode; equality and hashing both use
	    /// all three fields, so equal keys hash alike.
	    /// </summary>
	    private class Triple : IEquatable<Triple>
	    {
            public int NodeId;
            public int ProfileId;
            public int StorageIndexId;

            public bool Equals(Triple other)
            {
                return NodeId == other.NodeId && ProfileId == other.ProfileId && StorageIndexId == other.StorageIndexId;
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Multiply-and-XOR mix: for 1, 2 and 3 it gives (397 ^ 2) * 397 ^ 3 = 399 *
                    // 397 ^ 3 = 158403 ^ 3 = 158400. The unchecked block lets large products wrap
                    // instead of throwing.
                    return ((NodeId * 397) ^ ProfileId) * 397 ^ StorageIndexId;
                }
            }
	    }

	}
}
