/*
 * Reads and writes the NetFlow application catalogue held in the NetFlowApps, NetFlowAppPorts and
 * NetFlowAppIPGroups tables, returning lookup collections, single Application objects, paged grid
 * rows and counts. Each successful write calls DataUpdated, which stores a timestamp setting that
 * LastDataUpdated reads back. Updating, verifying and resolving collisions all stage rows in
 * session-local # temp tables on one connection and pass the table names to stored procedures. Any
 * rows those procedures return are read as collisions by ReadApplicationCollision.
 * GetApplicationPortsCollection also sets the static ApplicationsInfoBag.UnmonitoredApplicationID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Netflow.Common;
using ValteMex.Orion.Common;
using ValteMex.Netflow.Strings;
using System.Runtime.CompilerServices;
using System.Data.SqlTypes;
using ValteMex.Orion.NetFlow.PropertyAccessors;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Holds no instance state beyond two constants, so each call builds its own command or
    /// connection.
    /// </summary>
    public class ApplicationsDAL : IApplicationsDAL
    {
        /// <summary>
        /// Sizes passed to the two collection constructors in GetApplicationPortsCollection; the
        /// loading loop adds every row regardless, so these numbers do not limit how many ports or
        /// applications are read.
        /// </summary>
        private const int _INITIAL_PORTS_NUMBER = 22000;
        private const int _INITIAL_APPLICATIONS_NUMBER = 5500;

        #region IApplicationsDAL Members

        /// <summary>
        /// Builds two lookups from the joined port rows: ports maps a port number to every
        /// ApplicationPort on it, and appIDs maps a MapTo/TCP/UDP definition to an AppID. Both are
        /// wrapped in the returned ApplicationsInfoBag.
        /// </summary>
        public ApplicationsInfoBag GetApplicationPortsCollection(
            bool enabledOnly
        )
        {
            ApplicationIDmappingCollection appIDs = new ApplicationIDmappingCollection(_INITIAL_APPLICATIONS_NUMBER);
            ApplicationPortsCollection ports = new ApplicationPortsCollection(_INITIAL_PORTS_NUMBER);
            ApplicationsInfoBag appIDCollection = new ApplicationsInfoBag(ports, appIDs);
            string sql = @"SELECT a.AppID, a.MapTo, a.TCP, a.UDP, p.Port, p.Direction FROM NetFlowAppPorts p
    INNER JOIN NetFlowApps a ON a.AppID = p.AppID";
            // The text is appended to the INNER JOIN's ON condition, so port rows of disabled
            // applications find no match and drop out.
            if (enabledOnly)
            {
                sql += " AND a.Enabled=1";
            }

            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    // Ordinals are looked up once before the loop so each row is read by index
                    // instead of by name.
                    int appIDIndex = reader.GetOrdinal("appID");
                    int mapToIndex = reader.GetOrdinal("MapTo");
                    int tcpIndex = reader.GetOrdinal("TCP");
                    int udpIndex = reader.GetOrdinal("UDP");
                    int portIndex = reader.GetOrdinal("Port");
                    int directionIndex = reader.GetOrdinal("Direction");

                    //iterates over every returned row
                    while (reader.Read())
                    {
                        int appID = reader.GetInt32(appIDIndex);

                        int mapTo = reader.GetInt32(mapToIndex);

                        bool tcp = reader.GetBoolean(tcpIndex);

                        bool udp = reader.GetBoolean(udpIndex);

                        int port = reader.GetInt32(portIndex);

                        int direction = reader.GetInt32(directionIndex);


                        List<ApplicationPort> appPortItems;


                        // Several applications can share one port, so each port key holds a list;
                        // the first row for a port creates it.
                        if (!ports.TryGetValue(port, out appPortItems))
                        {
                            appPortItems = new List<ApplicationPort>();
                            ports.Add(port, appPortItems);
                        }

                        // Protocol example: TCP=1 and UDP=0 gives ApplicationProtocol.TCP, both
                        // set gives Both. The stored Direction integer is cast to
                        // ConditionDirection with no range check.
                        ApplicationPort appPortItem = new ApplicationPort(
                            mapTo,
                            port,
                            tcp && udp ? ApplicationProtocol.Both :
                                tcp ? ApplicationProtocol.TCP : ApplicationProtocol.UDP,
                            (ConditionDirection)Enum.ToObject(
                                typeof(ConditionDirection), direction)
                            );

                        appPortItems.Add(appPortItem);


                        // The ContainsKey check keeps the first AppID added for a definition, so
                        // the later port rows of the same application do not add it again.
                        ApplicationDefinition def = new ApplicationDefinition(mapTo, tcp, udp);

                        if (!appIDs.ContainsKey(def))
                        {
                            appIDs.Add(def, appID);
                        }
                    }
                }
            }



            int unmonitoredID;
            // The catalogue must hold an application with MapTo -1 on both TCP and UDP; its AppID
            // becomes the unmonitored ID. Without it an event is logged and an exception is
            // thrown, so callers get no partial result.
            if (!appIDs.TryGetValue(new ApplicationDefinition(-1, true, true), out unmonitoredID))
            {
                //Check if the application table has an entry for MapTo=-1 (UnmonitoredID) with both TCP and UDP


                EventsDAL.InsertEvent(NetFlowEventType.APPUNMONITOREDIDNOTFOUND, Resources.NTALIBCODE_MM0_9);
                throw new Exception(Resources.NTALIBCODE_MM0_9);
            }

            // Port keys -1 and 0 are removed from the port lookup only after loading; their
            // applications keep their definitions in appIDs, including the unmonitored one looked
            // up above.
            ports.Remove(-1);
            ports.Remove(0);

            // This is a static property, so the value is shared by every ApplicationsInfoBag and
            // is overwritten on each successful load.
            ApplicationsInfoBag.UnmonitoredApplicationID = unmonitoredID;
            return appIDCollection;
        }

        /// <summary>
        /// Groups IP-group conditions by MapTo: each key holds the (IPGroupID, Direction) pairs of
        /// every application mapped to that value.
        /// </summary>
        public ApplicationGroupsCollection GetApplicationGroupsCollection(
            bool enabledOnly
        )
        {
            ApplicationGroupsCollection groups = new ApplicationGroupsCollection();

            string sql = @"SELECT a.MapTo, g.IPGroupID, g.Direction FROM NetFlowAppIPGroups g    
    INNER JOIN NetFlowApps a ON a.AppID=g.AppID";
            // As in GetApplicationPortsCollection, the Enabled test joins the ON clause of the
            // INNER JOIN and drops rows of disabled applications.
            if (enabledOnly)
            {
                sql += " AND a.Enabled=1";
            }

            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        // Indexes follow the SELECT order MapTo, IPGroupID, Direction; reordering
                        // the query means changing these too.
                        int mapTo = reader.GetInt32(0);
                        int groupID = reader.GetInt32(1);
                        int direction = reader.GetInt32(2);

                        List<ApplicationGroup> groupItems;
                        if (!groups.TryGetValue(mapTo, out groupItems))
                        {
                            groupItems = new List<ApplicationGroup>();
                            groups.Add(mapTo, groupItems);
                        }

                        ApplicationGroup groupItem = new ApplicationGroup(
                            groupID,
                            (ConditionDirection)Enum.ToObject(
                                typeof(ConditionDirection), direction)
                                );

                        groupItems.Add(groupItem);
                    }
                }
            }
            return groups;
        }

        public void DeleteApplication(int appID)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand(
                @"DELETE FROM NetFlowApps WHERE AppID=@AppID; 
DELETE FROM NetFlowAppPorts WHERE AppID=@AppID;
DELETE FROM NetFlowAppIPGroups WHERE AppID=@AppID;"
                ))
            {
                cmd.Parameters.Add(new SqlParameter("@AppID", SqlDbType.Int)).Value = appID;
                SqlHelper.ExecuteNonQuery(cmd);
            }
            DataUpdated();
        }

        /// <summary>
        /// Writes 1 or 0 into Enabled for one AppID, then stamps the change time.
        /// </summary>
        public void Enable(int appID, bool enableState)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand(
                "UPDATE NetFlowApps SET Enabled=@Enabled WHERE AppID = @AppID"
                ))
            {
                cmd.Parameters.AddWithValue("@AppID", appID);
                cmd.Parameters.AddWithValue("@Enabled", enableState ? 1 : 0);
                SqlHelper.ExecuteNonQuery(cmd);
            }
            DataUpdated();
        }

        /// <summary>
        /// The MapTo&gt;0 condition leaves rows with MapTo 0 or below, such as the MapTo -1
        /// unmonitored entry, unchanged.
        /// </summary>
        public void EnableAll(bool enableState)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand(
                "UPDATE NetFlowApps SET Enabled=@Enabled WHERE MapTo>0"
                ))
            {
                cmd.Parameters.AddWithValue("@Enabled", enableState ? 1 : 0);
                SqlHelper.ExecuteNonQuery(cmd);
            }
            DataUpdated();
        }

        /// <summary>
        /// The four public overloads differ only in the multiPort flag and whether onlyEnabled is
        /// passed; the two-argument forms pass false.
        /// </summary>
        public void SinglePortAppInfo(out int appCount, out int portsMonitored, bool onlyEnabled)
        {
            AppInfo(false, out appCount, out portsMonitored, onlyEnabled);
        }
        public void SinglePortAppInfo(out int appCount, out int portsMonitored)
        {
            AppInfo(false, out appCount, out portsMonitored, false);
        }
        public void MultiPortAppInfo(out int appCount, out int portsMonitored, bool onlyEnabled)
        {
            AppInfo(true, out appCount, out portsMonitored, onlyEnabled);
        }
        public void MultiPortAppInfo(out int appCount, out int portsMonitored)
        {
            AppInfo(true, out appCount, out portsMonitored, false);
        }
        /// <summary>
        /// Counts applications of one kind (MultiPort equal to the flag, MapTo above zero) and the
        /// port rows they own. When onlyEnabled is false, {0} becomes "--", which turns the rest of
        /// each line, including the Enabled=1 test, into a T-SQL comment. Example: multiPort false
        /// and onlyEnabled false count every single-port application with MapTo&gt;0, enabled or
        /// not.
        /// </summary>
        private void AppInfo(bool multiPort, out int appCount, out int portsMonitored, bool onlyEnabled)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand(string.Format(@"
DECLARE @appCount AS INT
DECLARE @portCount AS INT
SELECT  @appCount=COUNT(1)FROM NetFlowApps WHERE MultiPort=@MultiPort AND MapTo>0 {0} AND Enabled=1
SELECT  @portCount=COUNT(Port) FROM NetFlowAppPorts ap
	INNER JOIN NetFlowApps a ON a.AppID=ap.AppID AND a.MultiPort=@MultiPort AND MapTo > 0 {0} AND a.Enabled=1

SELECT @appCount, @portCount
", onlyEnabled ? "" : "--")))
            {
                // The bool is sent as a bit and compared with the MultiPort column in both
                // SELECTs.
                cmd.Parameters.AddWithValue("@MultiPort", multiPort);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    // The batch ends with one SELECT of the two variables, so a row is expected;
                    // the else branch covers an empty reader by setting both outputs to zero.
                    if (reader.Read())
                    {
                        appCount = reader.GetInt32(0);
                        portsMonitored = reader.GetInt32(1);
                    }
                    else
                    {
                        appCount = 0;
                        portsMonitored = 0;
                    }
                }
            }
        }

        /// <summary>
        /// COUNT returns an int, so the scalar is unboxed directly; MapTo&gt;0 leaves out the
        /// unmonitored and zero entries.
        /// </summary>
        public int EnabledCount()
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand(
                "SELECT COUNT(1) FROM NetFlowApps WHERE Enabled=1 AND MapTo>0"
                ))
            {
                return (int)SqlHelper.ExecuteScalar(cmd);
            }
        }

        /// <summary>
        /// Counts port rows, not distinct ports: two enabled applications on the same port count
        /// twice.
        /// </summary>
        public int EnabledPortsCount()
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand(
                @"SELECT COUNT(Port) FROM NetFlowAppPorts ap
	INNER JOIN NetFlowApps a ON a.AppID=ap.AppID  AND MapTo > 0 AND a.Enabled=1"
                ))
            {
                return (int)SqlHelper.ExecuteScalar(cmd);
            }
        }

        /// <summary>
        /// Takes no parameters and reads no result; the update time is stamped afterwards like the
        /// other writes.
        /// </summary>
        public void RestoreToDefault()
        {
            using (SqlCommand cmd = SqlHelper.GetStoredProcCommand(
       "swsp_NetflowSetDefaultApps"
                ))
            {
                SqlHelper.ExecuteNonQuery(cmd);
            }
            DataUpdated();
        }

        public bool GetApplication(int mapTo, bool TCP, bool UDP, out Application app)
        {
            // MapTo values above 65535 skip the lookup and go straight to the AppID overload, so
            // such a value is used as an AppID.
            if (mapTo > 65535)
            {
                return this.GetApplication(mapTo, out app);
            }
            else
            {
                using (SqlCommand cmd = SqlHelper.GetTextCommand(
                    "SELECT AppID FROM NetFlowApps WHERE MapTo=@MapTo AND TCP=@TCP AND UDP=@UDP;"
                    ))
                {
                    cmd.Parameters.AddWithValue("@MapTo", mapTo);
                    cmd.Parameters.AddWithValue("@TCP", TCP);
                    cmd.Parameters.AddWithValue("@UDP", UDP);
                    // ExecuteScalar gives null when no row matches, so app is set to null and
                    // false is returned; with several matches the first returned AppID is used.
                    object appID = SqlHelper.ExecuteScalar(cmd);
                    if (appID != null)
                    {
                        return this.GetApplication(Convert.ToInt32(appID), out app);
                    }
                }
                app = null;
                return false;
            }
        }

        /// <summary>
        /// Runs three SELECTs in one batch and walks the result sets in order: the application row,
        /// its ports, then its IP groups. Returns false with app null when no application has that
        /// ID.
        /// </summary>
        public bool GetApplication(int appID, out Application app)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand(@"
SELECT AppID, AppName, Enabled, TCP, UDP, MapTo FROM NetFlowApps a WHERE AppID=@AppID;
SELECT Port, Direction FROM NetFlowAppPorts WHERE AppID=@AppID;
SELECT IPGroupID, Direction FROM NetFlowAppIPGroups WHERE AppID=@AppID;"))
            {
                cmd.Parameters.AddWithValue("@AppID", appID);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {

                    if (reader.Read())
                    {
                        app = new Application();
                        app.ID = reader.GetInt32(0);
                        app.Name = reader.GetString(1);
                        app.Enabled = reader.GetBoolean(2);

                        // Protocols starts at None and the TCP and UDP flags are OR-ed in, so an
                        // application with both columns set gets TCP|UDP.
                        app.Protocols = ApplicationProtocol.None;
                        if (reader.GetBoolean(3))
                        {
                            app.Protocols |= ApplicationProtocol.TCP;
                        }
                        if (reader.GetBoolean(4))
                        {
                            app.Protocols |= ApplicationProtocol.UDP;
                        }

                        app.MapTo = reader.GetInt32(5);

                        // NextResult moves to the ports SELECT; since that query reads only Port
                        // and Direction, each port takes the application's MapTo and Protocols.
                        if (reader.NextResult())
                        {
                            while (reader.Read())
                            {
                                int port = reader.GetInt32(0);
                                ConditionDirection direction = (ConditionDirection)Enum.ToObject(
                                    typeof(ConditionDirection), reader.GetInt32(1));

                                app.Ports.Add(new ApplicationPort(app.MapTo, port, app.Protocols, direction));
                            }
                        }


                        // The IP-group set is reached only after the port set has been read to the
                        // end; swapping the SELECT order in the batch would swap which list each
                        // set fills.
                        if (reader.NextResult())
                        {
                            while (reader.Read())
                            {
                                int ipGroupID = reader.GetInt32(0);
                                ConditionDirection direction = (ConditionDirection)Enum.ToObject(
                                    typeof(ConditionDirection), reader.GetInt32(1));

                                app.IPGroups.Add(new ApplicationGroup(ipGroupID, direction));
                            }
                        }

                        return true;
                    }

                    app = null;
                    return false;
                }
            }

        }

        /// <summary>
        /// Verifies on a new connection with no transaction; see the overload below.
        /// </summary>
        public bool VerifyApplication(
            int appID,
            out ApplicationCollisionsCollection collisions
        )
        {
            return VerifyApplication(appID, out collisions, null, null);
        }

        /// <summary>
        /// Copies the saved ports and IP groups of appID into session temp tables, passes their
        /// names and the app's TCP/UDP flags to swsp_VerifyApplication, and reads any rows it
        /// returns as collisions. Returns true when there are none.
        /// </summary>
        public bool VerifyApplication(
            int appID,
            out ApplicationCollisionsCollection collisions,
            SqlConnection connection,
            SqlTransaction transaction
        )
        {
            collisions = new ApplicationCollisionsCollection();

            // The # prefix makes these local temp tables. They are visible only to this session,
            // so verifications or updates running at once each get their own tables.
            string portTable = "#Ports";
            // Both names are formatted into the batch as table names and as quoted string values
            // for the procedure, so they must contain no quotes.
            string ipGroupTable = "#IPGroups";

            string cmdString = @"
CREATE TABLE {0}
(
Port int NOT NULL PRIMARY KEY CLUSTERED,
Direction int
);
CREATE TABLE {1}
(
IPGroupID int NOT NULL,
Direction int NOT NULL
);

INSERT INTO {0}
    SELECT Port, Direction FROM NetFlowAppPorts WHERE AppID=@AppIDIn

INSERT INTO {1}
    SELECT IPGroupID, Direction FROM NetFlowAppIPGroups WHERE AppID=@AppIDIn

DECLARE @TCP AS int
DECLARE @UDP AS int

SELECT @TCP=TCP, @UDP=UDP FROM NetFlowApps WHERE AppID=@AppIDIn

EXEC swsp_VerifyApplication 
    @AppID=@AppIDIn,
    @TCP=@TCP,
    @UDP=@UDP,
    @PortTableName='{0}',
	@IPGroupTableName='{1}',
    @Errors=@ErrorsOut


DROP TABLE {0}
DROP TABLE {1}
";
            // Placeholder {0} is the port table and {1} the IP-group table.
            cmdString = string.Format(cmdString, portTable, ipGroupTable);

            // Set only when this method opens the connection itself; the finally block disposes
            // only that one, and a caller's connection stays open.
            SqlConnection localConnection = null;
            try
            {
                if (connection == null)
                {
                    // Assigning both means the command below always uses connection, wherever it
                    // came from.
                    localConnection = connection = DatabaseFunctions.OpenNewDatabaseConnection();
                }
                //always use our connection
                using (SqlCommand cmd = new SqlCommand(cmdString, connection))
                {
                    // A command on a connection with a pending local transaction must be enlisted
                    // in it, or SqlClient refuses to execute it.
                    if (transaction != null)
                        cmd.Transaction = transaction;

                    cmd.Parameters.AddWithValue("@AppIDIn", appID);
                    cmd.Parameters.Add(new SqlParameter(
                        "@ErrorsOut", SqlDbType.Int
                        ) { Direction = ParameterDirection.Output });
                    // Only the first result set is read, and only when it has rows; the temp
                    // tables are dropped at the end of the same batch.
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            this.ReadApplicationCollision(reader, collisions);
                        }
                    }
                }
            }
            finally
            {
                if (localConnection != null)
                {
                    //dispose of our connection
                    localConnection.Dispose();
                }
            }
            

            // Any collision means failure: true only for an empty list.
            return collisions.Count == 0;
        }



        /// <summary>
        /// Validates the application, stages its ports and IP groups in temp tables on one
        /// connection, then calls swsp_UpdateApplication, which gets app.ID as input only when the
        /// app is not new.
        /// </summary>
        public void UpdateApplication(Application app)
        {
            // Rejects a null app, an empty name, no protocol and an empty port list before any
            // database work; an empty IP-group list is allowed.
            if (app == null)
            {
                throw new ArgumentNullException("app");
            }
            if (string.IsNullOrEmpty(app.Name))
            {
                throw new ArgumentException("app.Name");
            }
            if (app.Protocols == ApplicationProtocol.None)
            {
                throw new ArgumentException("Invalid protocol");
            }
            if (app.Ports.Count == 0)
            {
                throw new ArgumentException("You must specify at least one port");
            }

            // Declared outside the connection scope so a collision is thrown only after the temp
            // tables are dropped and the connection is disposed.
            ApplicationCollisionException collisionEx = null;

            string cmdText = @"
CREATE TABLE #Ports
(
Port int NOT NULL PRIMARY KEY CLUSTERED,
Direction int
);
CREATE TABLE #IPGroups
(
IPGroupID int NOT NULL,
Direction int NOT NULL
);";
            // The # tables, the bulk copies and the procedure all use this one connection, so the
            // tables exist for every step until they are dropped below.
            using (SqlConnection conn = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (SqlCommand cmd = new SqlCommand(cmdText, conn))
                {
                    cmd.ExecuteNonQuery();
                }

                using (SqlBulkCopy portCopy = new SqlBulkCopy(conn))
                {
                    // A timeout of zero means the bulk copy waits without limit, so large port
                    // lists are not cut off.
                    portCopy.BulkCopyTimeout = 0;
                    portCopy.DestinationTableName = "#Ports";

                    // No column mappings are set, so the bulk copy matches by position; Port then
                    // Direction must follow the #Ports column order.
                    using (EnumerableDataReader<ApplicationPort> reader =
                        new EnumerableDataReader<ApplicationPort>(
                            new SingleTypeAccessor<ApplicationPort>()
                                .AddColumn("Port", o => o.Port)
                                .AddColumn("Direction", o => o.Direction),
                            app.Ports))
                    {
                        portCopy.WriteToServer(reader);
                    }


                    // The same SqlBulkCopy is reused by changing DestinationTableName; IPGroupID
                    // then Direction follow the #IPGroups column order.
                    portCopy.DestinationTableName = "#IPGroups";

                    using (EnumerableDataReader<ApplicationGroup> reader =
                        new EnumerableDataReader<ApplicationGroup>(
                            new SingleTypeAccessor<ApplicationGroup>()
                                .AddColumn("IPGroupID", o => o.GroupID)
                                .AddColumn("Direction", o => o.Direction),
                            app.IPGroups))
                    {
                        portCopy.WriteToServer(reader);
                    }

                }



                using (SqlCommand cmd = new SqlCommand("swsp_UpdateApplication", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    // TCP and UDP come from the Protocols flags; for example, Protocols set to TCP
                    // only sends @TCP true and @UDP false.
                    cmd.Parameters.AddWithValue("@Name", app.Name);
                    cmd.Parameters.AddWithValue("@Enabled", app.Enabled);
                    cmd.Parameters.AddWithValue("@TCP", ((app.Protocols) & ApplicationProtocol.TCP) > 0);
                    cmd.Parameters.AddWithValue("@UDP", ((app.Protocols) & ApplicationProtocol.UDP) > 0);
                    cmd.Parameters.AddWithValue("@PortTableName", "#Ports");
                    cmd.Parameters.AddWithValue("@IPGroupTableName", "#IPGroups");
                    // @AppID starts as output only, so a new application receives the ID the
                    // procedure assigns; for an existing one it becomes input-output carrying
                    // app.ID.
                    cmd.Parameters.Add(new SqlParameter("@AppID", SqlDbType.Int)
                        { Direction = ParameterDirection.Output });

                    if (!app.IsNew)
                    {
                        cmd.Parameters["@AppID"].Direction = ParameterDirection.InputOutput;
                        cmd.Parameters["@AppID"].Value = app.ID;
                    }


                    // The procedure sets @MapTo, and the value is copied onto app below.
                    cmd.Parameters.Add(new SqlParameter("@MapTo", SqlDbType.Int)
                        { Direction = ParameterDirection.Output });

                    // Any row returned by the procedure is a collision; rows are gathered into a
                    // new ApplicationCollisionException instead of being thrown here, so the
                    // cleanup below still runs.
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            collisionEx = new ApplicationCollisionException();
                            this.ReadApplicationCollision(reader, collisionEx.Items);
                        }
                    }


                    // Output parameters are read after the reader is disposed, since SqlClient
                    // fills them only once the reader closes; they are copied onto app only when
                    // there were no collisions.
                    if (collisionEx == null)
                    {
                        app.ID = ((SqlInt32)cmd.Parameters["@AppID"].SqlValue).Value;
                        app.MapTo = ((SqlInt32)cmd.Parameters["@MapTo"].SqlValue).Value;
                    }
                }

                // The temp tables are dropped explicitly before the connection is disposed.
                cmdText = @"
DROP TABLE #Ports;
DROP TABLE #IPGroups;
";
                {
                    SqlCommand cmd = new SqlCommand(cmdText, conn);
                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (cmd != null)
                            ((IDisposable)(cmd)).Dispose();
                    }
                }
            }

            // The collision is thrown outside the using block, after cleanup, and DataUpdated is
            // then skipped.
            if (collisionEx != null)
            {
                throw collisionEx;
            }

            this.DataUpdated();
        }

        /// <summary>
        /// Stages the exception's collision items in a session temp table and hands its name to
        /// swsp_ResolveApplicationCollision, all on one new connection.
        /// </summary>
        public void ResolveCollision(ApplicationCollisionException ex)
        {
            if (ex == null)
            {
                throw new ArgumentNullException("ex");
            }

            string tableName = "#TempCollision";
            string createCmdText = @"
CREATE TABLE {0}
(
AppID int,
Port int,
Direction int,
TCP bit,
UDP bit
)
";
            using (SqlConnection conn = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = string.Format(createCmdText, tableName);
                    cmd.ExecuteNonQuery();
                }

                // TCP and UDP become separate bit columns taken from the Protocol flags; the
                // column order must match the CREATE TABLE above, because the bulk copy matches by
                // position.
                using (EnumerableDataReader<ApplicationCollision> reader =
                    new EnumerableDataReader<ApplicationCollision>(
                        new SingleTypeAccessor<ApplicationCollision>()
                            .AddColumn("AppID", o => o.AppID)
                            .AddColumn("Port", o => o.Port)
                            .AddColumn("Direction", o => o.Direction)
                            .AddColumn("TCP", o => (o.Protocol & ApplicationProtocol.TCP) > 0)
                            .AddColumn("UDP", o => (o.Protocol & ApplicationProtocol.UDP) > 0),
                        ex.Items))
                {
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conn))
                    {
                        bulkCopy.DestinationTableName = tableName;
                        bulkCopy.WriteToServer(reader);
                    }
                }

                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "swsp_ResolveApplicationCollision";
                    cmd.Parameters.AddWithValue("@CollisionTableName", tableName);
                    cmd.ExecuteNonQuery();
                }
            }
            this.DataUpdated();
        }

        /// <summary>
        /// Returns one page of applications as a DataTable plus the total number of matching rows.
        /// The WHERE and ORDER BY text is built from crits, then every row is read: the first
        /// startIndex rows are counted and skipped, the next itemCount rows (all when -1) are
        /// copied, and the rest are only counted.
        /// </summary>
        public int GetRawData(ApplicationDALCriteria crits, int itemCount, int startIndex, out DataTable result)
        {
            if (crits == null)
            {
                throw new ArgumentNullException("crits");
            }

            int totalCount = 0;
            // Columns are added in SELECT-list order, with the optional AppKey before FullName,
            // because rows are filled by position through ItemArray.
            result = new DataTable();
            result.Columns.Add("AppID", typeof(int));
            result.Columns.Add("Name", typeof(string));
            result.Columns.Add("MapTo", typeof(int));
            result.Columns.Add("TCP", typeof(bool));
            result.Columns.Add("UDP", typeof(bool));
            result.Columns.Add("Enabled", typeof(bool));
            result.Columns.Add("Port", typeof(string));
            result.Columns.Add("PortSort", typeof(int));
            result.Columns.Add("SrcIPGroupID", typeof(int));
            result.Columns.Add("SrcIPGroupName", typeof(string));
            result.Columns.Add("DstIPGroupID", typeof(int));
            result.Columns.Add("DstIPGroupName", typeof(string));
            result.Columns.Add("MultiPort", typeof(bool));
            if (crits.IncludeAppKey)
            {
                result.Columns.Add("AppKey", typeof(string));
            }
            if (crits.IncludeFullAppName)
            {
                result.Columns.Add("FullName", typeof(string));
            }

            StringBuilder sb = new StringBuilder();
            StringBuilder sortSb = new StringBuilder();

            // MapTo<>0 keeps negative-MapTo rows such as the unmonitored entry, while MapTo>0
            // leaves them out; rows with MapTo 0 never appear.
            if (crits.IncludeUnmonitoredTraffic)
            {
                sb.Append("a.MapTo<>0 ");
            }
            else
            {
                sb.Append("a.MapTo>0 ");
            }


            // A filter is added only when one of the two flags is off. Example: IncludeDisabled
            // true and IncludeEnabled false gives Enabled=0; with both flags off the else branch
            // still applies Enabled=1.
            if (!crits.IncludeDisabled || !crits.IncludeEnabled)
            {
                if (crits.IncludeDisabled)
                {
                    sb.Append("AND a.Enabled=0 ");
                }
                else
                {
                    sb.Append("AND a.Enabled=1 ");
                }
            }

            // Same pattern for protocol: TCP only gives TCP=1, UDP only or neither gives UDP=1,
            // and both give no filter.
            if (!crits.IncludeTCP || !crits.IncludeUDP)
            {
                if (crits.IncludeTCP)
                {
                    sb.Append("AND a.TCP=1 ");
                }
                else
                {
                    sb.Append("AND a.UDP=1 ");
                }
            }

            // The name test wraps the search text in % wildcards, but the port test uses the text
            // as the whole pattern, so "80" matches port 80 and not 8080. The value is bound later
            // as @SearchString.
            if (!string.IsNullOrEmpty(crits.SearchString))
            {
                sb.Append(
                    "AND ( a.AppName LIKE N'%' + @SearchString + N'%' OR CAST(ap.Port AS varchar) LIKE @SearchString) "
                );
            }

            // The group ID is an int formatted into the SQL text; it matches applications whose
            // source or destination group join hits that ID.
            if (crits.SearchIPGroupID != null)
            {
                sb.AppendFormat("AND (ipsrc.IPGroupID={0} OR ipdst.IPGroupID={0}) ",
                    crits.SearchIPGroupID.Value);
            }

            // Each sort expression repeats one that appears in the SELECT list, which SQL Server
            // needs for ORDER BY with SELECT DISTINCT. Port sorting uses the same CASE as
            // PortSort, so multi-port applications all sort at -100.
            if (crits.SortType != SortStyle.None)
            {
                string column = "";
                switch (crits.SortColumn)
                {
                    case AppSortColumn.Name:
                        column = "a.AppName";
                        break;
                    case AppSortColumn.Port:
                        column = "(CASE WHEN a.MultiPort = 0 THEN ap.Port ELSE -100 END)";
                        break;
                    case AppSortColumn.Protocol:
                        column = "a.TCP, a.UDP";
                        break;
                    case AppSortColumn.GroupNameSrc:
                        // The COALESCE fallback must match the one used for SrcIPGroupName and
                        // DstIPGroupName in the SELECT, so the same resource is used.
                        column = string.Format("COALESCE( gsrc.Name, N'{0}')", Resources.NTALIBCODE_VB0_3);
                        break;
                    case AppSortColumn.GroupNameDst:
                        column = string.Format("COALESCE( gdst.Name, N'{0}')", Resources.NTALIBCODE_VB0_3);
                        break;
                    default:
                        throw new NotImplementedException(string.Format("AppSortColumn {0} not implemented", crits.SortColumn));
                }
                sortSb.AppendFormat(", {0} {1}", column, crits.SortType == SortStyle.Ascending ? "ASC" : "DESC");

            }

            // Unlike the earlier filters this uses else-if, so when neither SinglePort nor
            // MultiPort is set no MultiPort filter is added.
            if (!crits.SinglePort || !crits.MultiPort)
            {
                if (crits.SinglePort)
                {
                    sb.AppendFormat("AND a.MultiPort=0 ");
                }
                else if (crits.MultiPort)
                {
                    sb.AppendFormat("AND a.MultiPort=1 ");
                }
            }


            // Rows are ordered multi-port first, then by the chosen sort. If SortType is None,
            // sortSb stays empty and only MultiPort orders the rows.
            string sql = string.Format(@"SELECT DISTINCT a.AppID, a.AppName, a.MapTo, a.TCP, a.UDP, a.Enabled, (CASE WHEN a.MultiPort = 0 THEN convert(varchar(20),ap.Port) ELSE N'{4}' END) as Port, (CASE WHEN a.MultiPort = 0 THEN ap.Port ELSE -100 END) AS PortSort,
        gsrc.IPGroupID as SrcIPGroupID,
        COALESCE( gsrc.Name, N'{5}') AS SrcIPGroupName,
        gdst.IPGroupID as DstIPGroupID,
        COALESCE( gdst.Name, N'{5}') AS DstIPGroupName,
        a.MultiPort AS MultiPort
        {2}
        {3}
FROM NetFlowApps a
    LEFT JOIN NetFlowAppPorts ap ON ap.AppID=a.AppID

    LEFT JOIN NetFlowAppIPGroups ipsrc ON a.AppID=ipsrc.AppID AND (ipsrc.Direction&1) > 0 
    LEFT JOIN NetFlowIPGroups gsrc ON ipsrc.IPGroupID = gsrc.IPGroupID

    LEFT JOIN NetFlowAppIPGroups ipdst ON a.AppID=ipdst.AppID AND (ipdst.Direction&2) > 0
    LEFT JOIN NetFlowIPGroups gdst ON ipdst.IPGroupID = gdst.IPGroupID
WHERE {0}
ORDER BY a.MultiPort DESC{1}
",
                        sb.ToString(), sortSb.ToString(), crits.IncludeAppKey ? ", dbo.BuildAppID(a.MapTo, a.TCP, a.UDP) as AppKey" : string.Empty
                        , crits.IncludeFullAppName ? ", CASE WHEN a.MultiPort=0 THEN convert(varchar(20),ap.Port) +' - '+a.AppName ELSE a.AppName END AS FullName" : string.Empty,
                        Resources.NTALIBCODE_VB0_2, Resources.NTALIBCODE_VB0_3);



            // The parameter is bound only when the search clause was added above, so the two
            // conditions must stay the same.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                if (!string.IsNullOrEmpty(crits.SearchString))
                {
                    cmd.Parameters.AddWithValue("@SearchString", crits.SearchString);
                }

                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    // The post-decrement means startIndex 2 skips two rows; if fewer rows exist,
                    // reading stops early and the loops below find nothing.
                    while (startIndex-- > 0 && reader.Read())
                    {
                        totalCount++;
                    }

                    // itemCount -1 copies every remaining row. Example: startIndex 20, itemCount
                    // 10 and 45 matching rows put rows 21 to 30 into result and return 45.
                    while ((itemCount == -1 || itemCount-- > 0) && reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        DataRow row = result.NewRow();
                        row.ItemArray = values;
                        result.Rows.Add(row);
                        totalCount++;
                    }

                    // The remaining rows are read only to count them, so the return value is the
                    // full match count, not the page size.
                    while (reader.Read())
                    {
                        totalCount++;
                    }
                }
            }

            return totalCount;

        }

        /// <summary>
        /// Parses the LastApplicationUpdate setting written by DataUpdated; both sides use the
        /// current culture. If the setting is missing or does not parse, the current time is stored
        /// and returned, so later reads return that stored time.
        /// </summary>
        public System.DateTime LastDataUpdated
        {
            get
            {
                string date = GlobalSettingsDAL.GetGlobalSetting("LastApplicationUpdate", "");
                DateTime result;
                if (!DateTime.TryParse(date, out result))
                {
                    DataUpdated();
                    result = DateTime.Now;
                }

                return result;
            }
        }

        #endregion

        /// <summary>
        /// Reads every row of the current result set into collisions. TCP and UDP arrive as int
        /// columns compared with 1; rows with more than five columns also carry IPGroupID and
        /// RangeID and are marked as IP-group collisions.
        /// </summary>
        private void ReadApplicationCollision(SqlDataReader reader, ApplicationCollisionsCollection collisions)
        {
            if (collisions == null)
            {
                throw new ArgumentNullException("collisions");
            }

            while (reader.Read())
            {
                ApplicationCollision collision = new ApplicationCollision();
                collision.AppID = (int)reader["AppID"];
                collision.Port = (int)reader["Port"];
                bool tcp = (int)reader["TCP"] == 1;
                bool udp = (int)reader["UDP"] == 1;
                // Example: TCP 1 and UDP 0 gives TCP; both 1 gives Both.
                collision.Protocol = tcp && udp ? ApplicationProtocol.Both :
                    tcp ? ApplicationProtocol.TCP : ApplicationProtocol.UDP;
                collision.Direction = (ConditionDirection)Enum.ToObject(
                    typeof(ConditionDirection), reader["Direction"]);
                collision.IPGroupCollision = reader.FieldCount > 5;
                if (collision.IPGroupCollision)
                {
                    collision.IPGroupID = (int)reader["IPGroupID"];
                    collision.RangeID = (int)reader["RangeID"];
                }
                collisions.Add(collision);
            }
        }

        /// <summary>
        /// Stores the current local time as a string setting, which LastDataUpdated reads back.
        /// </summary>
        private void DataUpdated()
        {
            GlobalSettingsDAL.SetData("LastApplicationUpdate", DateTime.Now.ToString(), "string");
        }
    }
}
