/*
 * Reads discovered-node results from a derived table built over the discovery tables and turns
 * each row into a DiscoveryNodeEntry; it also has obsolete writers for the old DiscoveryNodes
 * table. Every reader builds its SQL as the discoveryNodesView text plus a WHERE clause that
 * GetSqlWhereForNodesByStatus builds from DiscoveryNodeStatus flags, and AddWhereCondition can
 * extend that clause. Rows come back through ExecuteDataTable or ExecuteScalar, and UpdateData
 * fills each entry, deriving NodeStatus from the managed, ignored, new-item and schedule columns.
 * List readers pass rows through GetListOfNodesFromDataTable, which keeps only the first row for
 * each NodeID and ProfileID pair. The view text reads a setting on every access, so each query
 * follows the current removable-volume setting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Text;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;
using ValteMex.Orion.Discovery;
using System.Linq;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
	/// <summary>
	/// Represents aggregation of data from discovery tables for single node.
	/// Object is read only.
	/// </summary>
	public class DiscoveryNodeEntry : BaseEntry
	{
        /// <summary>
        /// Shared by all instances; in this class it is written to only when GetNodeById finds more
        /// than one row for a key.
        /// </summary>
        private static readonly Log log = new Log();

        private string primaryAddress;

        #region constructor

	    /// <summary>
	    /// Private, so entries can only be created by the static factories in this class. The
	    /// defaults match what UpdateData assigns when a column is NULL, so a freshly built entry
	    /// and an entry filled from an all-NULL row look alike for those fields.
	    /// </summary>
	    private DiscoveryNodeEntry()
	    {
            // set default values
	        EngineID = 0;
	        NodeID = 0;
	        ProfileID = 0;
	        Name = string.Empty;
	        SNMPOidString = string.Empty;
	        SystemDescription = string.Empty;
	        SNMPDescription = string.Empty;
	        SNMPLocation = string.Empty;
	        OperatingSystem = string.Empty;
            primaryAddress = IPAddress.None.ToString(); // This property must NOT be string.Empty
	        LastLoginUser = string.Empty;
	        LastLoginTime = new DateTime(1970, 1, 1);
	        IPAddressRetries = 0;
	        ResponderKey = 0;
	        TimeStamp = 0;
	        IgnoredNodeID = null;
	        // -1 means the node is not managed. UpdateData uses the same value for a NULL
	        // ManagedNodeID, and it decides between the NotImported and Imported flags.
	        ManagedNodeID = -1;
	        MachineType = string.Empty;

            //Extra New for Discovery 2009
            VMwareESX = null;
            VMServiceURIID = null;
            VMCredentialID = null;
            VMProductName = string.Empty;
            VMProductVersion = string.Empty;
            // Starts as an empty list rather than null, so readers can enumerate it without a null
            // check.
            VMIPAddresses = new List<string>();
        }

	    #endregion

        #region static methods

        /// <summary>
        /// Sets only NodeID and ProfileID, the two values CreateNodeHashKey combines, and leaves
        /// every other field at its constructor default.
        /// </summary>
        internal static DiscoveryNodeEntry CreateTestNodeEntry(int nodeId, int profileId)
        {
            return new DiscoveryNodeEntry() { NodeID = nodeId, ProfileID = profileId };
        }

		/// <summary>
		/// Looks up one node by its NodeID and ProfileID pair in the discovery view. It returns
		/// null when nothing matches; otherwise it builds the entry from the first row. InputStatus
		/// is left at its default because no status filter is involved here.
		/// </summary>
		public static DiscoveryNodeEntry GetNodeById(int nodeID, int profileID)
		{
            DataTable dt = ExecuteDataTable("SELECT * FROM " + discoveryNodesView + " WHERE NodeID = @NodeID AND ProfileID = @ProfileID",
                                                new SqlParameter("@NodeID", nodeID),
                                                new SqlParameter("@ProfileID", profileID));
            // Both a null table and an empty one mean no match, and the caller gets null instead
            // of an exception.
            if (dt == null || dt.Rows.Count == 0) return null;

            // Extra rows are only logged, not rejected. The view's LEFT JOINs can return the same
            // node more than once, and the first row is the one used below.
            if (dt.Rows.Count > 1)
                log.WarnFormat(
                    "Query for method ValteMex.Orion.Core.Discovery.DataAccess.DiscoveryNodeEntry.GetNodeById() returned {0} rows for NodeID = {1}. Only 1 row was expected. The Nodes table probably contains duplicated records.",
                    dt.Rows.Count, nodeID);

            DiscoveryNodeEntry nodeEntry = new DiscoveryNodeEntry();
		    // The row carries every column of the view, which UpdateData needs, because it indexes
		    // those columns by name.
		    nodeEntry.ComplexUpdateData(dt.Rows[0]);
		    return nodeEntry;
		}

        /// <summary>
        /// Returns the distinct discovery run times of the nodes matching the status, each turned
        /// from Unix seconds into a DateTime. A null table gives an empty list.
        /// </summary>
        public static List<DateTime> GetListOfDatesByStatus(DiscoveryNodeStatus status)
        {
            List<DateTime> dates = new List<DateTime>();
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT TimeStamp FROM " + discoveryNodesView);
            sql.AppendLine(GetSqlWhereForNodesByStatus(status));
            // Grouping on the single selected column makes each timestamp appear once, so two
            // profiles that ran in the same second produce one date.
            sql.AppendLine("GROUP BY TimeStamp");
            DataTable dt = ExecuteDataTable(sql.ToString());
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The view computes TimeStamp as bigint seconds since 1970-01-01, so the boxed
                    // value is a long and this cast holds. For example, 86400 becomes 1970-01-02
                    // 00:00:00.
                    dates.Add((new DateTime(1970, 1, 1, 0, 0, 0, 0)).AddSeconds((long)dr["TimeStamp"]));
                }
            }
            return dates;
        }

        /// <summary>
        /// Returns each profile ID that has at least one node matching the status, grouped so each
        /// ID appears once.
        /// </summary>
        public static List<int> GetListOfProfilesByStatus(DiscoveryNodeStatus status)
        {
            List<int> profiles = new List<int>();
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT ProfileID FROM " + discoveryNodesView);
            sql.AppendLine(GetSqlWhereForNodesByStatus(status));
            sql.AppendLine("GROUP BY ProfileID ");
            DataTable dt = ExecuteDataTable(sql.ToString());
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // ProfileID comes straight from DiscoveredNodes and is read as int. A NULL
                    // here would make the cast throw.
                    profiles.Add((int)dr["ProfileID"]);
                }
            }
            return profiles;
        }

        /// <summary>
        /// Returns the distinct machine types among nodes matching the status. It excludes NULL
        /// types so the string cast below always has a value.
        /// </summary>
        public static List<string> GetListOfMachineTypesByStatus(DiscoveryNodeStatus status)
        {
            List<string> machineTypes = new List<string>();
            StringBuilder sql = new StringBuilder();
            string sqlWhere = GetSqlWhereForNodesByStatus(status);
            // If the status adds no condition, AddWhereCondition starts the clause with WHERE;
            // otherwise it appends this test with AND.
            AddWhereCondition(ref sqlWhere, "AND", "MachineType IS NOT NULL");
            sql.Append("SELECT MachineType FROM " + discoveryNodesView);
            sql.AppendLine(sqlWhere);
            sql.AppendLine("GROUP BY MachineType ");
            DataTable dt = ExecuteDataTable(sql.ToString());
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    machineTypes.Add((string)dr["MachineType"]);
                }
            }
            return machineTypes;
        }

        
        /// <summary>
        /// Convenience overload that reads every matching row with no TOP limit and discards the
        /// more-nodes flag.
        /// </summary>
        public static ICollection<DiscoveryNodeEntry> GetNodesByStatus(DiscoveryNodeStatus status,
                                                                       DiscoveryResultsFilterType filterType,
                                                                       object filterValue)
        {
            bool thereIsMoreNodes;
            return GetNodesByStatus(status, filterType, filterValue, false, out thereIsMoreNodes);
        }

        /// <summary>
        /// Builds SELECT [TOP 1000] * from the view, adds the status conditions and exactly one
        /// filter condition chosen by filterType, then turns the rows into unique entries tagged
        /// with the requested status.
        /// </summary>
        public static ICollection<DiscoveryNodeEntry> GetNodesByStatus(DiscoveryNodeStatus status,
                                                                       DiscoveryResultsFilterType filterType,
                                                                       object filterValue,
                                                                       bool selectOnlyTop1000,
                                                                       out bool thereIsMoreNodes )
        {
            const int countOfSelectedNodes = 1000;

            // Only the optional TOP clause differs between the two forms; the limit constant is
            // also reused below for the more-nodes flag.
            StringBuilder sql = new StringBuilder(selectOnlyTop1000
                ? "SELECT TOP " + countOfSelectedNodes + " * FROM "
                : "SELECT * FROM ");

            sql.AppendLine(discoveryNodesView);

            // The status WHERE clause may be empty, and the filter condition below then becomes
            // the first condition.
            string sqlWhere = GetSqlWhereForNodesByStatus(status);
            SqlParameter sqlParam = null;
            switch (filterType)
            {
                case DiscoveryResultsFilterType.DateOfFinished:
                    // filterValue must hold the type that matches filterType (DateTime, int or
                    // string); any other runtime type makes the cast throw InvalidCastException
                    // before a query is run.
                    DateTime dateOfFinished = (DateTime)filterValue;
                    // Turns the date into whole seconds since 1970-01-01, the same unit the view's
                    // Timestamp column uses. For example, 1970-01-01 01:00:00 gives 3600, and only
                    // nodes whose profile last ran at exactly that second match.
                    long timestampValue = Convert.ToInt64((dateOfFinished - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
                    sqlParam = new SqlParameter("@TimeStamp", timestampValue);
                    AddWhereCondition(ref sqlWhere, "AND", "TimeStamp = @TimeStamp");
                    break;

                case DiscoveryResultsFilterType.ProfileID:
                    // Unboxing requires an int; a boxed long or short here throws
                    // InvalidCastException.
                    int profileID = (int)filterValue;
                    sqlParam = new SqlParameter("@ProfileID", profileID);
                    AddWhereCondition(ref sqlWhere, "AND", "ProfileID = @ProfileID");
                    break;

                case DiscoveryResultsFilterType.MachineType:
                    // A null filterValue passes this cast and becomes a null parameter value.
                    string machineType = (string)filterValue;
                    sqlParam = new SqlParameter("@MachineType", machineType);
                    AddWhereCondition(ref sqlWhere, "AND", "MachineType = @MachineType");
                    break;

                // Every filter type not listed above throws here, so a query always carries one
                // filter condition.
                default:
                    throw new NotImplementedException("In DiscoveryNodeEntry.GetNodesByStatus isn't implemented case for: " + filterType);
            }

            sql.AppendLine(sqlWhere);
            // The filter value goes to SQL Server as a parameter rather than as text inside the
            // statement.
            DataTable dt = sqlParam == null ? ExecuteDataTable(sql.ToString()) : ExecuteDataTable(sql.ToString(), sqlParam);
            var nodeEntriesCollection = GetListOfNodesFromDataTable(dt, status);
            // True when the result reached 1000 entries, meaning there may be more to fetch. It is
            // computed after duplicate rows are dropped, so a TOP 1000 read containing repeats can
            // report false, and it is also computed when no TOP limit was used.
            thereIsMoreNodes = nodeEntriesCollection.Count >= countOfSelectedNodes;
            return nodeEntriesCollection;
        }

        /// <summary>
        /// Inserts one discovered node to the database.
        /// </summary>
        /// <param name="nodeID">ID of discovered node in DiscoveryNodes table</param>
        /// <param name="profileID">ID of profile which discovers the node</param>
        /// <param name="name">Name of the node</param>
        /// <param name="snmpoID">SNMP Object ID of node from DiscoverySNMPOidEntry table ro NULL if SNMP wasn't used</param>
        /// <param name="sysDescription">SYSTEM description string of discovered node</param>
        /// <param name="snmpDescription">Absent SNMP value, NOT USED AND POSSIBLY DELETED</param>
        /// <param name="snmpLocation">SNMP location from SNMP agent of discovered node</param>
        /// <param name="operatingSystem">Operating system from SNMP agent or other probe (ICMP, CPull) of discovered node</param>
        /// <param name="ipAddress">IP adress of discovered node</param>
        /// <param name="lastLoginUser">Absent SNMP value, NOT USED AND POSSIBLY DELETED</param>
        /// <param name="lastLoginTime">Absent SNMP value, NOT USED AND POSSIBLY DELETED</param>
        /// <param name="ipAddrRetries">Absent SNMP value, NOT USED AND POSSIBLY DELETED</param>
        /// <param name="responderKey">Absent SNMP value, NOT USED AND POSSIBLY DELETED</param>
        /// <param name="timeStamp">Time stamp (Convert.ToInt64((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds))</param>
        /// <param name="machineType">Machine type inserted directly in DiscoveryNodes table</param>
        /// <param name="esx">Info for VMWare discovery</param>
        /// <param name="vmServiceURIID">Info for VMWare discovery</param>
        /// <param name="vmCredentialID">Info for VMWare discovery</param>
        /// <param name="vmProductName">Info for VMWare discovery</param>
        /// <param name="vmProductVersion">Info for VMWare discovery</param>
        /// <param name="vmParentVCenterIp">Info for VMWare discovery</param>
        /// <param name="vmIpAddresses">Info for VMWare discovery</param>
        /// <returns>Inserted node or null if no row was inserted</returns>
        /// <exception cref="ArgumentNullException">if ipAddress is null or empty</exception>
        /// <exception cref="ArgumentException">if ipAddress cannot be parsed as real IP</exception>
        [Obsolete("This method belongs to old discovery process.", true)]
        public static DiscoveryNodeEntry Insert(int nodeID, int profileID, string name,
            DiscoverySNMPOidEntry snmpoID, string sysDescription, string snmpDescription,
            string snmpLocation, string operatingSystem, string ipAddress,
            string lastLoginUser,  DateTime lastLoginTime, int ipAddrRetries, int responderKey, long timeStamp,
            string machineType, bool? esx, long? vmServiceURIID, long? vmCredentialID, string vmProductName,
            string vmProductVersion, string vmParentVCenterIp, List<string> vmIpAddresses)
        {

            // Like Update and Delete, this method has an Obsolete attribute whose error flag is
            // true, so any call to it is a compile error. It validates the address, replaces null
            // strings with empty ones, inserts the row and returns an entry built from the
            // arguments.
            if (string.IsNullOrEmpty(ipAddress))
                throw new ArgumentNullException("ipAddress");

            // TryParse accepts both IPv4 and IPv6 text; anything else is rejected before the
            // database is touched.
            IPAddress ip;
            if (!IPAddress.TryParse(ipAddress, out ip))
                throw new ArgumentException("Value could not be parsed as an IP Address.", "ipaddress");

            // Null becomes empty first, so the Equals call on the next check cannot throw.
            if (name == null)
                name = string.Empty;

            // The comparison is exact and case-sensitive, so "N/A" is replaced by the IP address
            // text while "n/a" is kept as the name.
            if (name.Equals("N/A", StringComparison.InvariantCulture))
            {
                name = ipAddress;
            }

            if (sysDescription == null)
                sysDescription = string.Empty;

            if (snmpDescription == null)
                snmpDescription = string.Empty;

            if (snmpLocation == null)
                snmpLocation = string.Empty;

            if (operatingSystem == null)
                operatingSystem = string.Empty;

            if (lastLoginUser == null)
                lastLoginUser = string.Empty;

            if (machineType == null)
                machineType = string.Empty;

            if (vmProductName == null)
                vmProductName = string.Empty;

            if (vmProductVersion == null)
                vmProductVersion = string.Empty;

            // The batch first looks up an ignore-list record for this IP on the engine that owns
            // the profile. If none exists, @IgnoredID stays NULL and the new row is not linked to
            // the ignore list.
            const string sql =
@"
DECLARE @IgnoredID int
SELECT @IgnoredID = ID FROM DiscoveryIgnoredNodes WHERE EngineID=(SELECT EngineID FROM DiscoveryProfiles WHERE ProfileID=@ProfileID) AND IPAddress=@IPAddr
INSERT INTO DiscoveryNodes (NodeID, ProfileID, Name, SNMPOID, SystemDescription, SNMPDescription, SNMPLocation, OperatingSystem, PrimaryAddress, 
LastLoginUser, LastLoginTime, IPAddressRetries, ResponderKey, Timestamp, MachineType, IgnoredNodeID, VMwareESX, VMServiceURIID, VMCredentialID, VMProductName, VMProductVersion, VMParentVCenterIp, VMIPAddresses) 
VALUES (@NodeID, @ProfileID, @Name, @OID, @SysDesc, @SNMPDesc, @SNMPLoc, @OS, @IPAddr, @LoginUser, @LoginTime, @AddrRetries, @ResponderKey, @Timestamp,  @MachineType, @IgnoredID, @VMwareESX, @VMServiceURIID, @VMCredentialID, @VMProductName, @VMProductVersion, @VMParentVCenterIp, @VMIPAddresses)";
            // Values that mean "absent" are sent as DBNull: a missing SNMP OID, an empty login
            // user, DateTime.MinValue as the login time, null nullable VMware fields, and an empty
            // vCenter IP. The IP list is joined with commas, the same format UpdateData splits.
            int numberOfInsertedRows = ExecuteNonQuery(
                sql,
                new SqlParameter("@NodeID", nodeID),
                new SqlParameter("@ProfileID", profileID),
                new SqlParameter("@Name", name),
                new SqlParameter("@OID", snmpoID != null ? snmpoID.OID : (object)DBNull.Value),
                new SqlParameter("@SysDesc", sysDescription),
                new SqlParameter("@SNMPDesc", snmpDescription),
                new SqlParameter("@SNMPLoc", snmpLocation),
                new SqlParameter("@OS", operatingSystem),
                new SqlParameter("@IPAddr", ipAddress),
                new SqlParameter("@LoginUser", !string.IsNullOrEmpty(lastLoginUser) ? (object)lastLoginUser : (object)DBNull.Value),
                new SqlParameter("@LoginTime", lastLoginTime == DateTime.MinValue ? DBNull.Value : (object)lastLoginTime),
                new SqlParameter("@AddrRetries", ipAddrRetries),
                new SqlParameter("@ResponderKey", responderKey),
                new SqlParameter("@Timestamp", timeStamp),
                new SqlParameter("@MachineType", machineType),
                new SqlParameter("@VMwareESX", esx == null ? DBNull.Value : (object)esx.Value),
                new SqlParameter("@VMServiceURIID", vmServiceURIID == null ? DBNull.Value : (object)vmServiceURIID.Value),
                new SqlParameter("@VMCredentialID", vmCredentialID == null ? DBNull.Value : (object)vmCredentialID.Value),
                new SqlParameter("@VMProductName", vmProductName),
                new SqlParameter("@VMProductVersion", vmProductVersion),
                new SqlParameter("@VMParentVCenterIp", !string.IsNullOrEmpty(vmParentVCenterIp) ? (object)vmParentVCenterIp : (object)DBNull.Value),
                new SqlParameter("@VMIPAddresses", vmIpAddresses != null ? (object)string.Join(",", vmIpAddresses.ToArray()) : (object)DBNull.Value));

            // A zero row count is reported as null rather than as an exception.
            if (numberOfInsertedRows == 0) // No rows were inserted (DataBase error?)
                return null;

            // Built from the arguments after the null normalisation, not read back from the
            // database.
            var nodeEntry = new DiscoveryNodeEntry();
            nodeEntry.NodeID = nodeID;
            nodeEntry.ProfileID = profileID;
            nodeEntry.Name = name;
            if (snmpoID != null)
                nodeEntry.SNMPOidString = snmpoID.OID;
            nodeEntry.SystemDescription = sysDescription;
            nodeEntry.SNMPDescription = snmpDescription;
            nodeEntry.SNMPLocation = snmpLocation;
            nodeEntry.OperatingSystem = operatingSystem;
            nodeEntry.PrimaryAddress = ipAddress;
            nodeEntry.LastLoginUser = lastLoginUser;
            nodeEntry.LastLoginTime = lastLoginTime;
            nodeEntry.IPAddressRetries = ipAddrRetries;
            nodeEntry.ResponderKey = responderKey;
            nodeEntry.TimeStamp = timeStamp;
            // Set to null whatever the SQL batch found on the ignore list, so the returned entry
            // does not show that link.
            nodeEntry.IgnoredNodeID = null;
            nodeEntry.ManagedNodeID = -1;
            nodeEntry.MachineType = machineType;
            nodeEntry.VMwareESX = esx;
            nodeEntry.VMServiceURIID = vmServiceURIID;
            nodeEntry.VMCredentialID = vmCredentialID;
            nodeEntry.VMProductName = vmProductName;
            nodeEntry.VMProductVersion = vmProductVersion;
            nodeEntry.VMParentVCenterIp = vmParentVCenterIp;
            nodeEntry.VMIPAddresses = vmIpAddresses;

            return nodeEntry;
        }

        /// <summary>
        /// Update discovered node in the database.
        /// NodeID and ProfileID uniquely identificates node record in the Discovery tables, all other values are written from this instance.
        /// </summary>
        /// <returns>True if any row was updated</returns>
        [Obsolete("This method belongs to old discovery process.", true)]
        public bool Update()
        {
            // Writes every property of this entry to the DiscoveryNodes row with the same NodeID
            // and ProfileID. An empty SNMPOidString and an empty vCenter IP are written as NULL.
            // The return value is true when at least one row changed.
            string sql =
@"UPDATE DiscoveryNodes SET Name = @Name, SNMPOID = @OID, SystemDescription = @SysDesc, SNMPDescription = @SNMPDesc, SNMPLocation = @SNMPLoc, 
OperatingSystem = @OS, PrimaryAddress = @IPAddr, LastLoginUser = @User, LastLoginTime = @LoginTime, IPAddressRetries = @AddrRetries, 
ResponderKey = @ResponderKey, Timestamp = @Timestamp, MachineType = @MachineType, VMwareESX = @VMwareESX, VMServiceURIID = @VMServiceURIID, VMCredentialID = @VMCredentialID, VMProductName = @VMProductName, VMProductVersion = @VMProductVersion, VMParentVCenterIp = @VMParentVCenterIp, VMIPAddresses = @VMIPAddresses
WHERE NodeID = @NodeID AND ProfileID = @ProfileID";

            int numberOfUpdatedRows = ExecuteNonQuery(sql,
                new SqlParameter("@Name", Name),
                new SqlParameter("@OID", !string.IsNullOrEmpty(SNMPOidString) ? (object)SNMPOidString : (object)DBNull.Value),
                new SqlParameter("@SysDesc", SystemDescription),
                new SqlParameter("@SNMPDesc", SNMPDescription),
                new SqlParameter("@SNMPLoc", SNMPLocation),
                new SqlParameter("@OS", OperatingSystem),
                new SqlParameter("@IPAddr", PrimaryAddress),
                new SqlParameter("@User", LastLoginUser),
                new SqlParameter("@LoginTime", LastLoginTime == DateTime.MinValue ? DBNull.Value : (object)LastLoginTime),
                new SqlParameter("@AddrRetries", IPAddressRetries),
                new SqlParameter("@ResponderKey", ResponderKey),
                new SqlParameter("@Timestamp", TimeStamp),
                new SqlParameter("@NodeID", NodeID), // used in WHERE condition to uniquely find one record
                new SqlParameter("@ProfileID", ProfileID), // used in WHERE condition to uniquely find one record
                new SqlParameter("@MachineType", MachineType),
                new SqlParameter("@VMwareESX", VMwareESX == null ? DBNull.Value : (object)VMwareESX.Value),
                new SqlParameter("@VMServiceURIID", VMServiceURIID == null ? DBNull.Value : (object)VMServiceURIID.Value),
                new SqlParameter("@VMCredentialID", VMCredentialID == null ? DBNull.Value : (object)VMCredentialID.Value),
                new SqlParameter("@VMProductName", VMProductName),
                new SqlParameter("@VMProductVersion", VMProductVersion),
                new SqlParameter("@VMParentVCenterIp", !string.IsNullOrEmpty(VMParentVCenterIp) ? (object)VMParentVCenterIp : (object)DBNull.Value),
                new SqlParameter("@VMIPAddresses", VMIPAddresses != null ? (object)string.Join(",", VMIPAddresses.ToArray()) : (object)DBNull.Value));

            // No row for the key gives false, not an exception.
            return numberOfUpdatedRows > 0;
        }

        /// <summary>
        /// Deletes node from the database. NodeID and ProfileID uniquely identificates node record in the Discovery tables.
        /// </summary>
        /// <returns>True if any row was deleted</returns>
        [Obsolete("This method belongs to old discovery process.", true)]
        public bool Delete()
        {
            // Removes the row matching this entry's NodeID and ProfileID; the in-memory entry
            // keeps its values afterwards.
            int numberOfDeletedRows = ExecuteNonQuery("DELETE FROM DiscoveryNodes WHERE NodeID = @NodeID AND ProfileID = @ProfileID",
                new SqlParameter("@NodeID", NodeID), new SqlParameter("@ProfileID", ProfileID));

            return numberOfDeletedRows > 0;
        }

        #endregion

        #region update data and proprties

        /// <summary>
        /// Copies one view row into this entry and derives NodeStatus. A null row throws
        /// ArgumentNullException. Every column named below must exist in the row, because the
        /// DataRow indexer throws for an unknown column name.
        /// </summary>
        protected override void UpdateData(DataRow dbData)
        {
            if ( dbData == null )
                throw new ArgumentNullException("dbData");

            // These three columns are cast directly, so each must hold an int.
            EngineID = (int) dbData["EngineID"];
            NodeID = (int) dbData["NodeID"];
            ProfileID = (int) dbData["ProfileID"];

            // The "is string" checks skip DBNull, so a NULL column keeps the current value (empty
            // string for a new entry) instead of throwing.
            if ( dbData["Name"] is string )
                Name = (string) dbData["Name"];

            if ( dbData["SNMPOID"] is string )
                SNMPOidString = (string) dbData["SNMPOID"];

            if ( dbData["SystemDescription"] is string )
                SystemDescription = (string) dbData["SystemDescription"];

            if ( dbData["SNMPDescription"] is string )
                SNMPDescription = (string) dbData["SNMPDescription"];

            if ( dbData["SNMPLocation"] is string )
                SNMPLocation = (string) dbData["SNMPLocation"];

            if ( dbData["OperatingSystem"] is string )
                OperatingSystem = (string) dbData["OperatingSystem"];

            // Unlike the neighbouring string columns, this one is cast without a type check, so it
            // must hold a string.
            PrimaryAddress = (string) dbData["PrimaryAddress"];

            if ( dbData["LastLoginUser"] is string )
                LastLoginUser = (string) dbData["LastLoginUser"];

            if ( dbData["LastLoginTime"] is DateTime )
                LastLoginTime = (DateTime) dbData["LastLoginTime"];

            if ( dbData["MachineType"] is string )
                MachineType = (string) dbData["MachineType"];

            // Through GetValueOrDefault, a NULL or a value of another type yields the given
            // default. For example, an int stored in Timestamp would not match long and would give
            // 0.
            IPAddressRetries = GetValueOrDefault(dbData, "IPAddressRetries", 0);
            ResponderKey = GetValueOrDefault(dbData, "ResponderKey", 0);
            TimeStamp = GetValueOrDefault(dbData, "Timestamp", 0L);

            // The ignore-list ID stays nullable; null means the node is not on the ignore list,
            // and that drives the Ignored and NotIgnored flags below.
            IgnoredNodeID = dbData.IsNull("IgnoredNodeID") ? (int?) null : (int) dbData["IgnoredNodeID"];

            ManagedNodeID = dbData.IsNull("ManagedNodeID") ? -1 : (int) dbData["ManagedNodeID"];

            // These counts come from the view's subqueries and feed the Changed flag below.
            NewInterfacesCount = GetValueOrDefault(dbData, "NewInterfacesCount", 0);
            NewVolumesCount = GetValueOrDefault(dbData, "NewVolumesCount", 0);

            TotalInterfacesCount = GetValueOrDefault(dbData, "TotalInterfacesCount", 0);
            TotalVolumesCount = GetValueOrDefault(dbData, "TotalVolumesCount", 0);


            // This repeats the ManagedNodeID assignment above. NodeStatus is rebuilt from Nothing on
            // every call, so reusing an entry does not carry over old flags.
            ManagedNodeID = dbData.IsNull("ManagedNodeID") ? -1 : (int)dbData["ManagedNodeID"];
            NodeStatus = DiscoveryNodeStatus.Nothing;
            // A node with no managed counterpart (ManagedNodeID -1) gets NotImported; every other
            // node gets Imported, so exactly one of the two is set.
            NodeStatus |= ManagedNodeID == -1 ? DiscoveryNodeStatus.NotImported : DiscoveryNodeStatus.Imported;
            // NotIgnored and Ignored are exclusive, decided by whether the node is on the ignore list.
            NodeStatus |= dbData.IsNull("IgnoredNodeID") ? DiscoveryNodeStatus.NotIgnored : DiscoveryNodeStatus.Ignored;
            // Changed is set only on managed nodes that have new interfaces or volumes. A new
            // node never gets it, even when it has volumes.
            if (DiscoveryNodeStatusCompare.Contains(NodeStatus, DiscoveryNodeStatus.Imported))
            {
                if (NewVolumesCount > 0 || NewInterfacesCount > 0)
                {
                    NodeStatus = NodeStatus | DiscoveryNodeStatus.Changed;
                }
            }

            // The view computes IsScheduled as an int 0 or 1, so this cast relies on that column
            // type. Exactly one of Scheduled or Manual is always set.
            NodeStatus |= ((int)dbData["IsScheduled"] == 1) ? DiscoveryNodeStatus.Scheduled : DiscoveryNodeStatus.Manual;


            // new in NPM 2009
            VMwareESX = dbData.IsNull("VMwareESX") ? (bool?) null : GetValueOrDefault(dbData, "VMwareESX", false);
            // The view returns fixed values for these columns (false, 0, 0 and empty strings), so
            // entries read through it carry those values and not real VMware data.
            VMServiceURIID = dbData.IsNull("VMServiceURIID") ? (long?) null : GetValueOrDefault(dbData, "VMServiceURIID", 0L);
            VMCredentialID = dbData.IsNull("VMCredentialID") ? (long?) null : GetValueOrDefault(dbData, "VMCredentialID", 0L);
            VMProductName = dbData.IsNull("VMProductName") ? string.Empty : (string) dbData["VMProductName"];
            VMProductVersion = dbData.IsNull("VMProductVersion") ? string.Empty : (string) dbData["VMProductVersion"];
            VMParentVCenterIp = dbData.IsNull("VMParentVCenterIp") ? string.Empty : (string)dbData["VMParentVCenterIp"];
            // The comma-joined list is split back into items. The view returns '' for this column,
            // and "".Split(',') gives one empty string, so the list then holds a single empty
            // item, not zero items.
            VMIPAddresses = dbData.IsNull("VMIPAddresses") ? new List<string>() : new List<string>(((string) dbData["VMIPAddresses"]).Split(',')); 

            // new in NPM 2010
            //New vendor info discovery
            if (dbData["Vendor"] is string)
                Vendor = (string)dbData["Vendor"];

            // The view substitutes 'Unknown.gif' for a NULL VendorIcon, so a row read through it
            // always supplies a string here.
            if (dbData["VendorIcon"] is string)
                VendorIcon = (string)dbData["VendorIcon"];
        }

        /// <summary>
        /// Returns the column value only when it is not DBNull and its runtime type is exactly T
        /// for value types. A boxed int does not match long, and a boxed long does not match int,
        /// so such mismatches return defValue instead of converting.
        /// </summary>
        private static T GetValueOrDefault<T>(DataRow row, string columnName, T defValue)
        {
            return !row.IsNull(columnName) && row[columnName] is T ? (T)row[columnName] : defValue;
        }

        #endregion

        #region sql builder

        /// <summary>
        /// Each reader inserts this text after FROM, so every query in the class works on the
        /// derived table aliased DiscoveryNodes and filters on its column aliases.
        /// </summary>
        private static string discoveryNodesView
        {
            get { return discoveryNodesViewNewDiscovery; }
        }

        /// <summary>
        /// Rebuilt on every access, and it reads the removable-volume setting each time. The SELECT
        /// maps the new discovery tables to the column names UpdateData expects, fills the columns
        /// they lack with constants, and adds counts for new and total interfaces and volumes.
        /// </summary>
        private static string discoveryNodesViewNewDiscovery
        {
            get
            {
                string sqlHideRemovableVolumes = string.Empty;
                // Unless the setting equals "1", removable volume types are left out of
                // NewVolumesCount. A missing setting or any other value also takes this branch.
                if (SettingsDAL.Get("Discovery-NotifyAboutRemovableVolumes") != "1") // this config setting is TRUE -> going to show informational removable volumes
                {
                    foreach (ValteMex.Common.Snmp.VolumeType type in ValteMex.Common.Snmp.VolumeTypeHelper.GetRemovableTypes())
                    {
                        // A comma goes before every type except the first. For example, two types
                        // whose int values were 2 and 5 would give "2,5", and then
                        // "DV.[VolumeType] NOT IN (2,5) AND".
                        sqlHideRemovableVolumes += sqlHideRemovableVolumes == string.Empty ? string.Empty : ",";
                        sqlHideRemovableVolumes += ((int)type).ToString();
                    }
                    // The trailing AND joins onto the first fixed condition in the subquery. When
                    // the setting skips this block, the string stays empty and the subquery WHERE
                    // begins directly with that condition.
                    sqlHideRemovableVolumes = 
@"DV.[VolumeType] NOT IN (" + sqlHideRemovableVolumes + ") AND";
                }

                // DN.IPAddress AS PrimaryAddress == PrimaryIP in DiscoveredNodes

                string sql =
@"(
SELECT 
    DP.EngineID, DN.NodeID, DN.ProfileID,    
    COALESCE(NULLIF(DN.Hostname,''),NULLIF(DN.SysName,''),DN.IPAddress) AS Name, 
    DN.SysObjectID AS SNMPOID, DN.SysDescription AS SystemDescription, 
    '' AS SNMPDescription, 
    '' AS SNMPLocation, 
    '' AS OperatingSystem, 
    DN.IPAddress AS PrimaryAddress, 
    '' AS LastLoginUser, 
    CAST(NULL AS datetime) AS LastLoginTime, 
    0 AS IPAddressRetries, 
    0 AS ResponderKey, 
    CAST(DATEDIFF(ss, '1970-01-01', DP.LastRun) AS bigint) AS [Timestamp], 
    DN.MachineType, 
    CAST(0 AS bit) AS VMwareESX, 
    CAST(0 AS bigint) AS VMServiceURIID, 
    CAST(0 AS bigint) AS VMCredentialID, 
    '' AS VMProductName, 
    '' AS VMProductVersion, 
    '' AS VMParentVCenterIp, 
    '' AS VMIPAddresses, 
    DIN.ID AS IgnoredNodeID, 
    Nodes.NodeID AS ManagedNodeID,
    CASE WHEN (DP.ScheduleRunAtTime IS NULL AND DP.ScheduleRunFrequency IS NULL) THEN 0 ELSE 1 END AS IsScheduled, " + DiscoveryInterfaceCompare.SqlNewInterfacesCountForNode +
 "," + DiscoveryInterfaceCompare.IgnoredInterfacesCountForNode + @"
    ,
    (
        SELECT COUNT(*) FROM DiscoveredVolumes DV 
        WHERE "+ sqlHideRemovableVolumes + @"
            DV.IgnoredVolumeID IS NULL
            AND DV.ProfileID = DN.ProfileID 
            AND DV.DiscoveredNodeID = DN.NodeID AND 
	        (
                DV.[VolumeDescription] NOT IN 
                (
                    SELECT VolumeDescription FROM Volumes WHERE (NodeID = Nodes.NodeID)
                )
            )
    ) AS NewVolumesCount,
    (
        SELECT COUNT(*) FROM DiscoveredVolumes DV 
        WHERE 
            DV.DiscoveredNodeID = DN.NodeID AND 
            DV.ProfileID = DN.ProfileID AND
            DV.IgnoredVolumeID IS NULL        
    ) AS TotalVolumesCount,
    DN.Vendor,
    COALESCE(DN.VendorIcon, 'Unknown.gif') as VendorIcon,
    DNOS.ImportStatus

FROM DiscoveredNodes AS DN
LEFT JOIN DiscoveryProfiles AS DP 
ON 
    (DP.ProfileID = DN.ProfileID)
LEFT JOIN DiscoveryIgnoredNodes AS DIN 
ON 
    (DIN.ID = DN.IgnoredNodeID AND DIN.IsIgnored = 1)
LEFT JOIN DiscoveredNetObjectStatuses DNOS
ON 
    (DN.ProfileID = DNOS.ProfileID AND DN.NodeID = DNOS.DiscoveredObjectID AND DNOS.DiscoveredObjectType LIKE 'N')
LEFT JOIN Nodes 
ON 
    (Nodes.NodeID = DNOS.ManagedNetObjectID)
) AS DiscoveryNodes
";
                // The text already ends with the DiscoveryNodes alias, so callers append only a
                // WHERE clause or GROUP BY.
                return sql;

            }
        }

        /// <summary>
        /// The only path from a row to an entry inside this class; GetNodeById and
        /// CreateNodeEntryFromRow both go through it, so UpdateData is always applied to a full
        /// view row.
        /// </summary>
        private void ComplexUpdateData(DataRow dbData)
        {
            UpdateData(dbData);
        }
        #endregion

        /// <summary>
        /// Counts view rows whose NodeID is not NULL for the status. Unlike GetNodesByStatus, it
        /// does not drop repeated NodeID and ProfileID pairs, so the count can exceed the number of
        /// entries that method returns.
        /// </summary>
        public static int GetCountOfNodes(DiscoveryNodeStatus status)
        {
            string sql = "SELECT COUNT(NodeID) FROM " + discoveryNodesView + GetSqlWhereForNodesByStatus(status);
            return Convert.ToInt32(ExecuteScalar(sql.ToString()));
        }

        /// <summary>
        /// Same count narrowed to one profile. The ID is written into the SQL text rather than
        /// passed as a parameter.
        /// </summary>
        public static int GetCountOfNodesForProfile(DiscoveryNodeStatus status, int profileID)
        {
            string sqlWhere = GetSqlWhereForNodesByStatus(status);
            // With an empty status clause, this condition becomes the WHERE; otherwise it is
            // joined with AND.
            AddWhereCondition(ref sqlWhere, "AND", "ProfileID = " + profileID);
            string sql = "SELECT COUNT(NodeID) FROM " + discoveryNodesView + sqlWhere;

            return Convert.ToInt32(ExecuteScalar(sql.ToString()));
        }

        #region helpers

        /// <summary>
        /// Appends one parenthesised condition, starting with WHERE when the clause is still empty
        /// and with the given operand otherwise. Starting from empty, adding A and then B gives "
        /// WHERE  (A)   AND  (B) ". A null or empty condition leaves the clause unchanged.
        /// </summary>
        private static void AddWhereCondition(ref string fullCondition, string operand, string conditionPart)
        {
            if (!string.IsNullOrEmpty(conditionPart))
                fullCondition += 
                    string.Format(" {0} ({1}) ",
                                  string.IsNullOrEmpty(fullCondition)
                                      ? " WHERE "
                                      : " " + operand + " ",
                                  conditionPart);
        }

        /// <summary>
        /// Each flag that is set adds an AND condition. Opposite flags set together, such as
        /// NotIgnored with Ignored, give a filter that matches nothing. Nothing gives an
        /// empty string, so no WHERE clause is added.
        /// </summary>
        private static string GetSqlWhereForNodesByStatus(DiscoveryNodeStatus status)
        {
            // Starts empty so the first flag that matches opens the WHERE clause through
            // AddWhereCondition.
            string sqlWhere = string.Empty;

            if (DiscoveryNodeStatusCompare.Contains(status, DiscoveryNodeStatus.Ignored))
            {
                AddWhereCondition(ref sqlWhere, "AND", "IgnoredNodeID IS NOT NULL");
            }
            if (DiscoveryNodeStatusCompare.Contains(status, DiscoveryNodeStatus.NotIgnored))
            {
                AddWhereCondition(ref sqlWhere, "AND", "IgnoredNodeID IS NULL");
            }
            if (DiscoveryNodeStatusCompare.Contains(status, DiscoveryNodeStatus.Imported))
            {
                AddWhereCondition(ref sqlWhere, "AND", "ManagedNodeID IS NOT NULL");
            }

            // NotImported together with Changed means either one, so here they are joined with
            // OR. Apart, each becomes its own AND condition.
            if (DiscoveryNodeStatusCompare.Contains(status, DiscoveryNodeStatus.NotImported) &&
                DiscoveryNodeStatusCompare.Contains(status, DiscoveryNodeStatus.Changed))
            {
                // AddWhereCondition wraps this whole OR expression in parentheses, so it stays one
                // unit and is not split apart by the AND conditions before and after it.
                AddWhereCondition(ref sqlWhere, "AND", "(ManagedNodeID IS NULL) OR ((ManagedNodeID IS NOT NULL) AND ((NewInterfacesCount > 0) OR (NewVolumesCount > 0)))");
            }
            else
            {
                if (DiscoveryNodeStatusCompare.Contains(status, DiscoveryNodeStatus.NotImported))
                {
                    AddWhereCondition(ref sqlWhere, "AND", "ManagedNodeID IS NULL");
                }
                if (DiscoveryNodeStatusCompare.Contains(status, DiscoveryNodeStatus.Changed))
                {
                    AddWhereCondition(ref sqlWhere, "AND", "(ManagedNodeID IS NOT NULL) AND ((NewInterfacesCount > 0) OR (NewVolumesCount > 0))");
                }
            }
            // Scheduled and Manual are tested on their own, so a status carrying both gives
            // IsScheduled = 1 AND IsScheduled = 0.
            if (DiscoveryNodeStatusCompare.Contains(status, DiscoveryNodeStatus.Scheduled))
            {
                AddWhereCondition(ref sqlWhere, "AND", "IsScheduled = 1");
            }

            if (DiscoveryNodeStatusCompare.Contains(status, DiscoveryNodeStatus.Manual))
            {
                AddWhereCondition(ref sqlWhere, "AND", "IsScheduled = 0");
            }

            return sqlWhere;
        }

        /// <summary>
        /// Uses the standard row builder, so every entry gets the requested status as its
        /// InputStatus.
        /// </summary>
        private static ICollection<DiscoveryNodeEntry> GetListOfNodesFromDataTable(DataTable dataTable, DiscoveryNodeStatus inputStatus)
        {
            return GetListOfNodesFromDataTable(dataTable, inputStatus, CreateNodeEntryFromRow);
        }
        /// <summary>
        /// Returns collection of nodes, which are created from datatable via specialized rowCreator.
        /// Just for some parallelism
        /// </summary>
        /// <param name="dataTable"> </param>
        /// <param name="inputStatus"> </param>
        /// <param name="rowCreator">Takes data from a row and either creates or modifies instace of DiscoveryNodeEntry. Need not be thread-safe.</param>
        /// <returns></returns>
        internal static ICollection<DiscoveryNodeEntry> GetListOfNodesFromDataTable(DataTable dataTable,
            DiscoveryNodeStatus inputStatus, Func<DataRow, DiscoveryNodeStatus, DiscoveryNodeEntry> rowCreator)
        {
            // A null table gives an empty collection, never null, so callers may read Count
            // directly.
            ICollection<DiscoveryNodeEntry> result = new List<DiscoveryNodeEntry>();
            if (dataTable == null)
                return result;

            // Holds the keys already added; when rows repeat a NodeID and ProfileID pair, the
            // first row's entry is kept and later ones are dropped.
            var uniqueIDs = new HashSet<long>();
            foreach (DataRow row in dataTable.Rows)
            {
                // The builder runs for every row, including duplicates whose entries are then
                // dropped.
                var nodeEntry = rowCreator(row, inputStatus);
                var nodeHashKey = CreateNodeHashKey(nodeEntry);
                if (!uniqueIDs.Contains(nodeHashKey))
                {
                    result.Add(nodeEntry);
                    uniqueIDs.Add(nodeHashKey);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a fresh entry from a full view row and records the caller's status filter in
        /// InputStatus, which UpdateData does not set.
        /// </summary>
        internal static DiscoveryNodeEntry CreateNodeEntryFromRow(DataRow row, DiscoveryNodeStatus inputStatus)
        {
            DiscoveryNodeEntry nodeEntry = new DiscoveryNodeEntry();
            nodeEntry.ComplexUpdateData(row);
            nodeEntry.InputStatus = inputStatus;
            return nodeEntry;
        }


        internal static long CreateNodeHashKey(DiscoveryNodeEntry nodeEntry)
        {
            // Both IDs are widened to long before shifting, so profileID can move into the upper
            // 32 bits. For example, nodeID 5 and profileID 3 give (3 << 32) | 5 = 12884901893.
            long nodeID = nodeEntry.NodeID;
            long profileID = nodeEntry.ProfileID;

            // keep nodeID in the low bytes and move profileID to the high bytes
            long discID = nodeID | (profileID << 32);

            return discID;
        }

        #endregion


        /// <summary>
        /// NodeID - identification of Orion node, or non-unique ID of discovered node if MangagedNodeID == null
        /// </summary>
        public int NodeID { get; private set; }

        /// <summary>
        /// Taken from the owning discovery profile through the view's LEFT JOIN.
        /// </summary>
        public int EngineID { get; private set; }

        /// <summary>
        /// ID of Discovery profile which discovers this node
        /// </summary>
        public int ProfileID { get; private set; }

        /// <summary>
        /// From the view this is the host name, or the SNMP system name if the host name is empty,
        /// or otherwise the IP address.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// SNMPOID, null if node does not provide SNMP agent
        /// </summary>
        public string SNMPOidString { get; set; }

        public string SystemDescription { get; set; }
        public string SNMPDescription { get; set; }
        public string SNMPLocation { get; set; }
        public string OperatingSystem { get; set; }

        /// <summary>
        /// From the view this is the discovered IP address text; Insert checks it with
        /// IPAddress.TryParse before writing.
        /// </summary>
        public string PrimaryAddress { get; set; }

        public string LastLoginUser { get; set; }
        public DateTime LastLoginTime { get; set; }
        public int IPAddressRetries { get; set; }
        public int ResponderKey { get; set; }

        /// <summary>
        /// Seconds since 1970-01-01; from the view it is the owning profile's last run time, not
        /// the time this node was seen.
        /// </summary>
        public long TimeStamp { get; set; }

        /// <summary>
        /// Derived on each read. For example, TimeStamp 3600 gives 1970-01-01 01:00:00. The
        /// resulting DateTime has DateTimeKind.Unspecified.
        /// </summary>
        public DateTime TimeStampDateTime
        {
            get { return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(TimeStamp); }
        }

        /// <summary>
        /// Identification of ignored node in DiscoveryIgnoredNodes.ID, null if node is not ignored
        /// </summary>
        public int? IgnoredNodeID { get; private set; }

        /// <summary>
        /// ID of the managed node this discovered node was imported as, or -1 when there is none.
        /// </summary>
        public int ManagedNodeID { get; private set; }
        public string MachineType { get; set; }

        /// <summary>
        /// New counts feed the Changed status flag; the total counts are only copied from the view.
        /// </summary>
        public int NewInterfacesCount { get; private set; }
        public int NewVolumesCount { get; private set; }
        public int TotalInterfacesCount { get; private set; }
        public int TotalVolumesCount { get; private set; }

        /// <summary>
        /// Computed status of discovered node
        /// </summary>
        public DiscoveryNodeStatus NodeStatus { get; private set; }
        /// <summary>
        /// This is original input status of node to determinate, if node is newly discovered or already managed
        /// </summary>
        public DiscoveryNodeStatus InputStatus { get; private set; }

        // VMWare discovery information
        public bool? VMwareESX { get; set; }
        /// <summary>
        /// Nullable so that NULL in the database stays distinct from 0; Update and Insert write
        /// null back as DBNull.
        /// </summary>
        public long? VMServiceURIID { get; set; }
        public long? VMCredentialID { get; set; }

        public string VMProductName { get; set; }
        public string VMProductVersion { get; set; }
        public string VMParentVCenterIp { get; set; }
        /// <summary>
        /// Stored in the database as a single comma-joined string; Update writes it joined and
        /// UpdateData splits it again.
        /// </summary>
        public List<string> VMIPAddresses { get; set; }

        // vendor info 
        public string Vendor { get; set; }
        /// <summary>
        /// Left unchanged when the column holds no string, so an entry not filled from a row keeps
        /// null here.
        /// </summary>
        public string VendorIcon { get; set; }

    }
}
