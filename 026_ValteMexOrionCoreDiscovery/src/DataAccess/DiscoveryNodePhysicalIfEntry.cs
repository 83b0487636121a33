/*
 * Loads discovered interfaces of one node within one discovery profile from the
 * DiscoveredInterfaces table and turns each row into an entry object. Both loaders build their
 * query from one base SELECT, then append node and profile filters. That SELECT aliases its
 * columns to the names UpdateData reads. Each result row fills a fresh entry made by the private
 * constructor. Insert, Update and Delete instead work on a DiscoveryPhysicalInterfaces table, and
 * their Obsolete attribute is set as an error, so any call to them fails to compile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
    /// <summary>
    /// Each instance holds one interface row; NodeID, ProfileID, IfID and ManagedInterfaceID are
    /// set only inside this class, by UpdateData or the Insert initializer.
    /// </summary>
    public class DiscoveryNodePhysicalIfEntry : BaseEntry
    {
        /// <summary>
        /// Defaults keep every string non-null and mark the entry as not managed (-1 with
        /// NotImported), the same pairing UpdateData derives; being private, it lets only the
        /// static methods here create entries.
        /// </summary>
        private DiscoveryNodePhysicalIfEntry()
        {
            IfID = 0;
            NodeID = 0;
            ProfileID = 0;
            Description = string.Empty;
            Type = 0;
            PhysicalAddress = string.Empty;
            Speed = 0L;
            IfIndex = 0;
            IfxDescription = string.Empty;
            IfxName = string.Empty;
            IfxAlias = string.Empty;
            OperatingStatus = string.Empty;
            IgnoredInterfaceID = null;
            ManagedInterfaceID = -1;
            InterfaceStatus = DiscoveryInterfaceStatus.NotImported;
        }

        public int NodeID { get; private set; }
        public int ProfileID { get; private set; }
        public int IfID { get; private set; }
        public string Description { get; set; }
        public string IfxDescription { get; set; }
        public string IfxName { get; set; }
        public string IfxAlias { get; set; }
        public int Type { get; set; }
        public int IfIndex { get; set; }
        public string PhysicalAddress { get; set; }
        public long Speed { get; set; }
        public string OperatingStatus { get; set; }
        public int? IgnoredInterfaceID { get; set; }
        public int ManagedInterfaceID { get; private set; }

        public DiscoveryInterfaceStatus InterfaceStatus { get; set; }

        /// <summary>
        /// loadIgnored keeps rows that have an IgnoredInterfaceID, and loadOnlyNew keeps only rows
        /// that have no managed match.
        /// </summary>
        public static ICollection<DiscoveryNodePhysicalIfEntry> GetIfsByNode(int nodeID, int profileID, int managedNodeId, bool loadIgnored, bool loadOnlyNew)
        {
            var oraInterfaces = GetBaseSqlSelect(managedNodeId, loadIgnored);

            var command = oraInterfaces + " AND DI.DiscoveredNodeID = @NodeID AND DI.ProfileID = @ProfileID";
            if (loadOnlyNew)
            {
                // Wrapping the query as a derived table lets the filter use the ManagedInterfaceID
                // alias, which a WHERE on the inner SELECT cannot reference; the rows kept are
                // those UpdateData marks NotImported.
                command = "SELECT * FROM (" + command + ") AS A WHERE ManagedInterfaceID IS NULL";
            }

            var parameters = new[] {
								new SqlParameter("@NodeID", nodeID),
								new SqlParameter("@ProfileID", profileID)
							};

            var dataset = ExecuteDataTable(command, parameters);

            var collection = new List<DiscoveryNodePhysicalIfEntry>();
            // A null table yields an empty list rather than null, so callers can iterate without
            // checking.
            if (dataset == null) return collection;

            foreach (DataRow dbEntryData in dataset.Rows) {
                var entry = new DiscoveryNodePhysicalIfEntry();
                entry.UpdateData(dbEntryData);
                collection.Add(entry);
            }

            return collection;           
        }

        /// <summary>
        /// Runs the same query as GetIfsByNode without the loadOnlyNew option, keyed by InterfaceID
        /// for lookup.
        /// </summary>
        public static Dictionary<int, DiscoveryNodePhysicalIfEntry> GetIfsByNodeIndexedByID(int nodeID, int profileID, int managedNodeId, bool loadIgnored)
        {
            var oraInterfaces = GetBaseSqlSelect(managedNodeId, loadIgnored);

            // Like GetIfsByNode, this filters on DI.DiscoveredNodeID,
            // which is the column the base select exposes as NodeID.
            var command = oraInterfaces + " AND DI.DiscoveredNodeID = @NodeID AND DI.ProfileID = @ProfileID";

            var parameters = new[] {
								new SqlParameter("@NodeID", nodeID),
								new SqlParameter("@ProfileID", profileID)
							};

            var dataset = ExecuteDataTable(command, parameters);

            var collection = new Dictionary<int, DiscoveryNodePhysicalIfEntry>();
            if (dataset == null) return collection;

            foreach (DataRow dbEntryData in dataset.Rows)
            {
                var entry = new DiscoveryNodePhysicalIfEntry();
                entry.UpdateData(dbEntryData);
                // Dictionary.Add throws ArgumentException if two rows share an InterfaceID, so the
                // result relies on that column being unique for the node and profile.
                collection.Add(entry.IfID, entry);
            }

            return collection;
        }

        [Obsolete("This method belongs to old discovery process.", true)]
        public static DiscoveryNodePhysicalIfEntry Insert(int nodeID, int profileID, int ifID, int ifIndex, string description, int type, string physicalAddress, long speed, string ifxdescription, string ifxAlias, string ifxName, string operatingStatus)
        {
            // Normalizes the address before it is stored and returned: for example "
            // 00.1a.2b.3c.4d.5e " becomes "001A2B3C4D5E", and "None" becomes an empty string.
            physicalAddress = physicalAddress.Trim().Replace(".", string.Empty).Replace("None", string.Empty).ToUpperInvariant();

            // The leading SELECT leaves @IgnoredID NULL when no ignored-interface row matches, so
            // the new row is stored as not ignored; the match condition comes from
            // DiscoveryInterfaceCompare.
            string command = @"
DECLARE @IgnoredID int
SELECT @IgnoredID = ID FROM DiscoveryIgnoredInterfaces WHERE IgnoredNodeID=(SELECT IgnoredNodeID FROM DiscoveryNodes WHERE ProfileID=@ProfileID AND NodeID=@NodeID) AND " + DiscoveryInterfaceCompare.SqlDiscoveryInterfacesAddIgnored + @"

INSERT INTO DiscoveryPhysicalInterfaces (NodeID, ProfileID, InterfaceID, Description, Type, PhysicalAddress, 
Speed, IfxDescription, IfxAlias, IfxName, IfIndex, OperatingStatus, IgnoredInterfaceID) 
VALUES (@NodeID, @ProfileID, @InterfaceID, @Description, @Type, @PhysicalAddress, @Speed, @IfxDescription, 
@IfxAlias, @IfxName, @IfIndex, @OperatingStatus, @IgnoredID)";

            var parms = new[] {
									new SqlParameter("@NodeID", nodeID),
									new SqlParameter("@ProfileID", profileID),
									new SqlParameter("@InterfaceID", ifID),
									new SqlParameter("@Description", description),
									new SqlParameter("@Type", type),
									new SqlParameter("@PhysicalAddress", physicalAddress),
									new SqlParameter("@Speed", speed),
									new SqlParameter("@IfxDescription", ifxdescription),
									new SqlParameter("@IfxAlias", ifxAlias),
									new SqlParameter("@IfxName", ifxName),
									new SqlParameter("@IfIndex", ifIndex),
									new SqlParameter("@OperatingStatus", operatingStatus)
								};

            var ret = ExecuteNonQuery(command, parms);

            // Zero affected rows yields null. Otherwise the entry is built from the arguments,
            // with IgnoredInterfaceID null and ManagedInterfaceID -1 rather than values read back
            // from the database. InterfaceStatus stays at the constructor's NotImported.
            return 0 == ret
                       ? null
                       : new DiscoveryNodePhysicalIfEntry
                             {
                                 IfID = ifID,
                                 NodeID = nodeID,
                                 ProfileID = profileID,
                                 Description = description,
                                 Type = type,
                                 PhysicalAddress = physicalAddress,
                                 Speed = speed,
                                 IfIndex = ifIndex,
                                 IfxDescription = ifxdescription,
                                 IfxName = ifxName,
                                 OperatingStatus = operatingStatus,
                                 IgnoredInterfaceID = null,
                                 ManagedInterfaceID = -1,
                             };
        }

        [Obsolete("This method belongs to old discovery process.", true)]
        public bool Update() {
            // Matches rows by InterfaceID alone, unlike Delete, which also requires NodeID and
            // ProfileID; NodeID, ProfileID and ManagedInterfaceID are never written.
            const string command = @"UPDATE DiscoveryPhysicalInterfaces SET Description = @Description, Type = @Type, PhysicalAddress = @PhysicalAddress, Speed = @Speed, 
IfxDescription = @IfxDescription, IfxAlias = @IfxAlias, IfxName = @IfxName, IfIndex = @IfIndex, OperatingStatus = @OperatingStatus, IgnoredInterfaceID = @IgnoredInterfaceID
WHERE InterfaceID = @IfID";

            var parms = new[] {
									new SqlParameter("@IfID", IfID),
									new SqlParameter("@Description", Description),
									new SqlParameter("@Type", Type),
									new SqlParameter("@PhysicalAddress", PhysicalAddress),
									new SqlParameter("@Speed", Speed),
									new SqlParameter("@IfxDescription", IfxDescription),
									new SqlParameter("@IfxAlias", IfxAlias),
									new SqlParameter("@IfxName", IfxName),
									new SqlParameter("@IfIndex", IfIndex),
									new SqlParameter("@OperatingStatus", OperatingStatus),
									new SqlParameter("@IgnoredInterfaceID", IgnoredInterfaceID),
								};

            var ret = ExecuteNonQuery(command, parms);

            // True when at least one row changed; an InterfaceID with no row gives false.
            return ret > 0;
        }

        [Obsolete("This method belongs to old discovery process.", true)]
        public bool Delete() {
            const string command = "DELETE FROM DiscoveryPhysicalInterfaces WHERE NodeID = @NodeID AND ProfileID = @ProfileID AND InterfaceID = @InterfaceID";

            var parms = new[] {
									new SqlParameter("@NodeID", NodeID),
									new SqlParameter("@ProfileID", ProfileID),
									new SqlParameter("@InterfaceID", IfID)
								};

            var ret = ExecuteNonQuery(command, parms);

            // True when at least one row matched all three keys and was removed.
            return ret > 0;
        }

        protected override void UpdateData(DataRow dbData)
        {
            if (dbData == null)
                throw new ArgumentNullException("dbData");

            // Column names are the aliases produced by GetBaseSqlSelectNewDiscovery. Each unboxing
            // cast needs the exact CLR type, which is why the base select casts Speed to bigint
            // and replaces nullable text with empty strings.
            NodeID = (int)dbData["NodeID"];
            ProfileID = (int)dbData["ProfileID"];
            IfID = (int)dbData["InterfaceID"];
            Description = (string)dbData["Description"];
            Type = (int)dbData["Type"];
            PhysicalAddress = (string)dbData["PhysicalAddress"];
            Speed = (long)dbData["Speed"];
            IfxDescription = (string)dbData["IfxDescription"];
            IfxAlias = (string)dbData["IfxAlias"];
            IfxName = (string)dbData["IfxName"];
            IfIndex = (int)dbData["IfIndex"];
            OperatingStatus = (string)dbData["OperatingStatus"];
            // IgnoredInterfaceID may be DBNull, so it is checked before casting and kept as null.
            IgnoredInterfaceID = dbData.IsNull("IgnoredInterfaceID") ? null : (int?)dbData["IgnoredInterfaceID"];
            // -1 stands for "not managed"; NotImported versus Imported status is derived from it alone.
            ManagedInterfaceID = dbData.IsNull("ManagedInterfaceID") ? -1 : (int)dbData["ManagedInterfaceID"];
            InterfaceStatus = ManagedInterfaceID == -1 ? DiscoveryInterfaceStatus.NotImported : DiscoveryInterfaceStatus.Imported;

        }

        /// <summary>
        /// Single entry point for the base query; it ends inside a WHERE clause, so callers append
        /// conditions starting with AND.
        /// </summary>
        private static string GetBaseSqlSelect(int managedNodeID, bool loadIgnored)
        {
            return GetBaseSqlSelectNewDiscovery(managedNodeID, loadIgnored);
        }

        private static string GetBaseSqlSelectNewDiscovery(int managedNodeID, bool loadIgnored)
        {
            // managedNodeID is the only argument to string.Format, so it fills each {0} in the
            // combined text; the literal parts here contain none, leaving the
            // DiscoveryInterfaceCompare fragment as the only place one can appear. Speed,
            // IfxDescription, IfxAlias and OperatingStatus have no source column and come back as
            // 0 or empty strings. With loadIgnored, the 1=1 keeps the WHERE valid for the appended
            // AND clauses.
            var baseSql = string.Format(@"            
SELECT 
    DI.DiscoveredNodeID AS NodeID, 
    DI.ProfileID, 
    DI.DiscoveredInterfaceID AS InterfaceID, 
    DI.InterfaceName AS [Description], 
    DI.InterfaceType AS [Type], 
    ISNULL(DI.PhysicalAddress,'') AS PhysicalAddress, 
    CAST(0 As bigint) AS Speed, 
    '' AS IfxDescription, 
    '' AS IfxAlias, 
    ISNULL(DI.IfName, '') AS IfxName, 
    DI.InterfaceIndex AS IfIndex, 
    '' AS OperatingStatus, 
    DI.IgnoredInterfaceID, 
" + DiscoveryInterfaceCompare.SqlManagedInterfaceIdForDiscoveryInterface + @"
FROM DiscoveredInterfaces AS DI
WHERE " + (loadIgnored ? "1=1" : "DI.IgnoredInterfaceID IS NULL "),
                                        managedNodeID);
            return baseSql;
        }

    }
}
