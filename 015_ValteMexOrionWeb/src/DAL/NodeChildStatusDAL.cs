/*
 * Derives a node's child status, a numeric severity and a status sentence from the node and the
 * entities it hosts, using information service queries. NodeChildStatusDAL reads the participating
 * hosted entity types (metadata relationships filtered to enabled, installed types, cached
 * statically for five minutes) and turns their navigation properties into a UNION query with the
 * node id written in. The info query's rows go through NodeChildStatusProcessor in a required
 * order: SetParticipants, Init on the node's row, Update per child row, then Flush. The processor
 * groups children by entity type, rolls each group up to its worst status and sums weighted
 * severities.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using ValteMex.Orion.Web.InformationService;
using ValteMex.Shared;
using System.Web;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// Owns one information service proxy, which it disposes; the proxy is created only when an
    /// HttpContext is current during construction. Status lookups go through the static StatusInfo,
    /// which the constructors set up.
    /// </summary>
    public class NodeChildStatusDAL : IDisposable
    {
        private readonly InformationServiceProxy proxy;
        /// <summary>
        /// Static, so StatusInfo is initialized by the first default construction in the process
        /// and not again.
        /// </summary>
        private static bool statusinit = false;

        public NodeChildStatusDAL()
        {
            if (HttpContext.Current != null)
            {
                proxy = InformationServiceProxy.CreateV3();
            }
            // Only initialize statusinfo once
            if (!statusinit)
            {
                statusinit = true;
                // log is already set here because field initializers run before the constructor
                // body.
                StatusInfo.Init(new StatusInfoProvider(), log);
            }
        }

        /// <summary>
        /// Replaces the static StatusInfo set-up with the given provider on every call, which
        /// affects all instances in the process, including ones built with the default constructor.
        /// </summary>
        public NodeChildStatusDAL(IStatusInfoProvider statusProvider)
        {
            if (HttpContext.Current != null)
            {
                proxy = InformationServiceProxy.CreateV3();
            }
            StatusInfo.Clear();
            StatusInfo.Init(statusProvider, log);
        }

        #region Retrieving Metadata

        private ValteMex.Logging.Log log = new ValteMex.Logging.Log();
        private readonly long DURATION_ENTITYCACHING = TimeSpan.FromMinutes(5).Ticks;
        private static object _lock = new object();
        /// <summary>
        /// Static cache shared by all instances and guarded by _lock; DateTime.MinValue marks it as
        /// stale.
        /// </summary>
        private static DateTime _entityCacheAt = DateTime.MinValue;
        private static DataTable _entityTypes = null;

        /// <summary>
        /// Forces the next RetrieveParticipatingEntityTypes call to re-query, since MinValue plus
        /// five minutes is earlier than the current time.
        /// </summary>
        public static void InvalidateLocalCache()
        {
            lock (_lock)
            {
                _entityCacheAt = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Retrieve the metadata about types that may participate with the Node's children.
        /// </summary>
        /// <returns></returns>
        private DataTable RetrieveParticipatingEntityTypes()
        {
            DateTime now;
            DateTime last;
            DataTable metadata;
            DataTable participation;
            List<System.Data.DataRow> toremove;

            lock (_lock)
            {
                // The whole refresh runs inside the lock, so concurrent callers wait for one pair
                // of queries instead of each querying.
                now = DateTime.Now;
                last = _entityCacheAt.AddTicks(DURATION_ENTITYCACHING);
                // Refreshes when nothing is cached, when five minutes have passed (cached at 10:00
                // means stale after 10:05), or when the cache time lies in the future, as after
                // the system clock moves back.
                if (_entityTypes == null || last < now || _entityCacheAt > now)
                {
                    // Column order here (SourcePropertyName, EntityType, Name, DisplayName,
                    // DisplayNamePlural) must stay as is, because
                    // NodeChildStatusProcessor.SetParticipants checks each ordinal.
                    metadata = proxy.Query(
@"SELECT R.SourcePropertyName, R.TargetType AS EntityType, E.Name, E.DisplayName, E.DisplayNamePlural
FROM Metadata.Relationship R
JOIN Metadata.Entity E
ON R.TargetType = E.FullName
WHERE 
R.SourceType = 'Orion.Nodes' AND 
R.BaseType = 'System.Hosting' AND 
R.TargetType ISA 'System.ManagedEntity'");
                    // Remove entries for types that have not been configured or marked!
                    participation = proxy.Query(@"SELECT P.EntityType FROM Orion.NodeChildStatusParticipation P WHERE P.Enabled = 1 AND P.Installed = 1");
                    var whitelist = participation.Rows.Cast<System.Data.DataRow>().Select(x => x[0] as string).ToLookup(x => x);
                    // Metadata rows whose EntityType (column 1) is not in the
                    // enabled-and-installed lookup are collected into a list first and removed
                    // afterwards, so the table is not changed while LINQ enumerates its rows.
                    toremove = metadata.Rows.Cast<System.Data.DataRow>().Where(x => !whitelist.Contains(x[1] as string)).ToList();
                    foreach (var row in toremove)
                    {
                        metadata.Rows.Remove(row);
                    }
                    _entityTypes = metadata;
                    _entityCacheAt = now;
                }
                // Callers receive the shared cached DataTable itself.
                return _entityTypes;
            }
        }

        /// <summary>
        /// Build any query to get the Status's of nodes (and filter as required) relating to this node's children. If there are no such children, or data could not retrieve, return null.
        /// </summary>
        /// <param name="participants"></param>
        /// <param name="viewid"></param>
        /// <returns></returns>
        private string BuildStatusQuery(DataTable participants, int? viewid)
        {
            // The purpose of this function is to convert any information about hosting participants
            // to a query able to be queried against the Node, its subordinate participants, and some
            // framework enough to get the status's of each of the above and perform a union op.
            // Typically for one level of children, the query would look like this:
            // SELECT DISTINCT c0.Status FROM Orion.Nodes c0 WHERE c0.NodeID=@node UNION (SELECT DISTINCT c1.Storage.Status FROM Orion.Nodes c1 WHERE c1.NodeID=@node)

            var properties = participants.Rows.Cast<DataRow>().Select(row => (string)row["SourcePropertyName"]);
            var sb = new System.Text.StringBuilder();

            // coln counts emitted SELECTs and also gives each one its own alias c0, c1 and so on.
            int coln = 0;
            foreach( var propertyName in properties )
            {
                // Rows without a navigation property contribute nothing and do not consume an
                // alias.
                if (string.IsNullOrEmpty(propertyName))
                    continue;

                // Trace with properties A, B and C: 'SELECT DISTINCT c0.A.Status … WHERE
                // c0.NodeID=@node', then 'UNION (SELECT DISTINCT c1.B.Status …', then ') UNION
                // (SELECT DISTINCT c2.C.Status …' and a final ')', so every operand after the
                // first sits in its own parentheses.
                if (coln > 1)
                    sb.Append(") ");
                if (coln > 0)
                    sb.Append("UNION (");
                sb.AppendFormat("SELECT DISTINCT c{0}.{1}.Status FROM Orion.Nodes c{0} WHERE c{0}.NodeID=@node", coln, propertyName);
                sb.AppendLine();
                ++coln;
            }

            // Zero usable properties yields null; with exactly one, no parentheses were opened, so
            // none is closed.
            if (coln == 0)
                return null;
            else if (coln > 1)
                sb.Append(")");

            // A positive view id restricts results with that view's limitation; null, 0 or a
            // negative id leave the query unrestricted.
            if (viewid.HasValue && viewid.Value > 0)
                sb.AppendFormat(" WITH LIMITATION {0}", viewid.Value);

            return sb.ToString();
        }

        /// <summary>
        /// Only compute from child participants
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="viewId"></param>
        /// <returns></returns>
        public int GetComputedChildStatus(int nodeId, int? viewId)
        {
            var participants = RetrieveParticipatingEntityTypes();
            var querysql = BuildStatusQuery(participants, viewId);
            if (querysql == null)
                return NodeChildStatusProcessor.STATUS_UP;

            // @node is replaced textually with the integer id, so node 42 gives 'WHERE
            // c0.NodeID=42'.
            var sql = querysql.Replace("@node", nodeId.ToString());
            var data = proxy.Query(sql);

            var statuses = data.Rows.Cast<DataRow>().Select(row => 
                { 
                    var v = row["Status"];
                    // A child row with no status value is counted as Up in the rollup.
                    if (v is DBNull || v == null)
                        return StatusInfo.UpStatus;
                    return StatusInfo.GetStatus(Convert.ToInt32(v));
                });
            // Only the StatusId of the rolled-up result reaches the caller.
            var childStatus = StatusInfo.RollupChildStatusForOverlay(statuses, true);
            return childStatus.StatusId;
        }

        #endregion

        #region Retrieving and Collating for Details

        private string BuildInfoQuery(DataTable participants, int? viewid)
        {
            // The purpose of this function is to convert any information about hosting participants
            // to a query able to be queried against the Node, its subordinate participants, and some
            // framework enough to get the status's of each of the above and perform a union all op.
            // Typically for one level of children, the query would look like this:
            // SELECT DISTINCT c0.Status, c0.InstanceType, c0.DisplayName FROM Orion.Nodes c0 WHERE c0.NodeID=@node UNION ALL (SELECT DISTINCT c1.Storage.Status, c1.Storage.InstanceType, c1.Storage.DisplayName FROM Orion.Nodes c1 WHERE c1.NodeID=@node)

            var properties = participants.Rows.Cast<DataRow>().Select(row => (string)row["SourcePropertyName"]);
            var sb = new System.Text.StringBuilder();

            int coln = 0;
            // The node's own row always comes first as alias c0, so coln is at least 1 afterwards;
            // with no usable property the query is this SELECT alone.
            sb.AppendFormat("SELECT c{0}.Status, c{0}.InstanceType, c{0}.DisplayName FROM Orion.Nodes c{0} WHERE c{0}.NodeID=@node ", coln);
            ++coln;

            foreach (var propertyName in properties)
            {
                if (string.IsNullOrEmpty(propertyName))
                    continue;

                // Trace with properties A and B: after the node SELECT comes 'UNION ALL (SELECT
                // c1.A.Status …', then ') UNION ALL (SELECT c2.B.Status …' and the closing ')'
                // below; UNION ALL without DISTINCT keeps duplicate rows, so every child instance
                // is counted.
                if (coln > 1)
                    sb.Append(") ");
                if (coln > 0)
                    sb.Append("UNION ALL (");
                sb.AppendFormat("SELECT c{0}.{1}.Status, c{0}.{1}.InstanceType, c{0}.{1}.DisplayName FROM Orion.Nodes c{0} WHERE c{0}.NodeID=@node", coln, propertyName);
                sb.AppendLine();
                ++coln;
            }

            if (coln == 0)
                return null;
            else if (coln > 1)
                sb.Append(")");

            // Same view limitation rule as BuildStatusQuery.
            if (viewid.HasValue && viewid.Value > 0)
                sb.AppendFormat(" WITH LIMITATION {0}", viewid.Value);

            return sb.ToString();
        }

        internal bool RunChildStatusComputation(DataTable participants, DataTable data, NodeChildStatusProcessor processor)
        {
            try
            {
                DataRow noderow = processor.Init(data);
                // The node row is excluded by reference, and children are sorted by InstanceType
                // (null as empty text) so rows of one type arrive together; Update closes a group
                // whenever the type changes, so an order like A, B, A would split A into two
                // clauses.
                var others = data.Rows.Cast<DataRow>().Where(x => x != noderow).OrderBy(x => x[1] as string ?? "");
                foreach (var row in others)
                {
                    processor.Update(row);
                }
                processor.Flush();
                return true;
            }
            catch(Exception ex)
            {
                log.Error("Unexpected error while processing node child status data", ex);
                return false;
            }
        }

        /// <summary>
        /// Thin wrapper over GetChildStatusDetails that discards the status and severity outputs.
        /// </summary>
        public bool GetChildStatusDescription(int nodeId, int? viewId, bool showDisplayName, out string statusDescription)
        {
            StatusInfo childStatus;
            int severity;
            return GetChildStatusDetails(nodeId, viewId, showDisplayName, out childStatus, out severity, out statusDescription);
        }

        public bool GetChildStatusDetails(int nodeId, int? viewId, bool showDisplayName, out StatusInfo childStatus, out int severity, out string statusDescription)
        {
            // Outputs start as NoObjectStatus, 0 and null and keep those values on every false
            // return.
            childStatus = StatusInfo.NoObjectStatus;
            severity = 0;
            statusDescription = null;
            var participants = RetrieveParticipatingEntityTypes();
            // A fresh processor per call; it holds per-node state between Init and Flush.
            var processor = new NodeChildStatusProcessor();
            processor.SetParticipants(participants);
            processor.ShowDisplayName = showDisplayName;

            var querysql = BuildInfoQuery(participants, viewId);
            if (querysql == null)
                return false;

            var sql = querysql.Replace("@node", nodeId.ToString());
            var data = proxy.Query(sql);
            if (data == null || data.Rows.Count < 0)
                return false;

            if (!RunChildStatusComputation(participants, data, processor))
                return false;
            // Severity already holds the node's weight plus each child's, summed during Init and
            // Update.
            childStatus = processor.ChildStatus;
            severity = processor.Severity;
            statusDescription = processor.Description;
            return true;
        }

        public bool UpdateWithChildStatusDetails(int? viewId, DataTable data, bool showDisplayName)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            // Columns are found by name in the caller's table; any of ChildStatus, Severity and
            // StatusDescription may be absent, and only those present are written.
            var colnodeid = data.Columns.IndexOf("NodeID");
            var colstatus = data.Columns.IndexOf("ChildStatus");
            var colseverity = data.Columns.IndexOf("Severity");
            var colstatusdescription = data.Columns.IndexOf("StatusDescription");
            if (colnodeid < 0)
                throw new ArgumentOutOfRangeException("NodeId column not found");
            if (colstatus == colseverity && colseverity == colstatusdescription && colstatusdescription == -1)
                return true; // no need to do any processing, nothing is requersted!

            var participants = RetrieveParticipatingEntityTypes();
            // One processor serves every row; Init resets its description, groups and history and
            // reassigns Severity for each node.
            var processor = new NodeChildStatusProcessor();
            processor.SetParticipants(participants);
            processor.ShowDisplayName = showDisplayName;

            // Node -> children one layer deep.
            var querysql = BuildInfoQuery(participants, viewId);
            if (querysql == null)
                return false;

            foreach (DataRow noderow in data.Rows)
            {
                // A null or non-numeric NodeID becomes -1, which is still queried.
                var nodeid = NodeChildStatusProcessor.GetIntFromRow(noderow, colnodeid, -1);
                var sql = querysql.Replace("@node", nodeid.ToString());
                var table = proxy.Query(sql);
                if (table == null || table.Rows.Count < 0)
                    continue;
                // A failed computation leaves that row's columns as they were and moves on to the
                // next node.
                if (!RunChildStatusComputation(participants, table, processor))
                    continue;
                if (colstatus >= 0)
                {
                    // If the cell already holds a string, the value is written as text so the row
                    // keeps that form; DBNull or numeric cells get the integer.
                    if(noderow[colstatus] is string)
                        noderow[colstatus] = processor.ChildStatus.ChildStatusMap.ToString();
                    else
                        noderow[colstatus] = processor.ChildStatus.ChildStatusMap;
                }
                if (colstatusdescription >= 0)
                    noderow[colstatusdescription] = processor.Description;
                if (colseverity >= 0)
                {
                    if (noderow[colseverity] is string)
                        noderow[colseverity] = processor.Severity.ToString();
                    else
                        noderow[colseverity] = processor.Severity;
                }
            }
            return true;
        }

        public static void UpdateWithChildStatusDetails(DataTable data, bool showDisplayName, bool showOnlySeverities)
        {
            // With showOnlySeverities an int Severity column is added when missing, so there is
            // something to filter on below.
            if (showOnlySeverities && data.Columns.IndexOf("Severity") < 0)
                data.Columns.Add("Severity", typeof(int));
            int colSeverity = data.Columns.IndexOf("Severity");
            // Uses the default constructor and no view limitation, so every row is processed
            // unrestricted.
            using (var dal = new NodeChildStatusDAL())
            {
                dal.UpdateWithChildStatusDetails(null, data, showDisplayName);
                if (!showOnlySeverities)
                    return;
                // Remove the nodes without any severity
                foreach (var row in data.Rows.Cast<DataRow>().Where(x => x.IsNull(colSeverity) || Convert.ToInt32(x[colSeverity]) == 0).ToList())
                {
                    data.Rows.Remove(row);
                }
            }
        }

        public static bool GetChildStatusDescription(int nodeId, bool showDisplayName, out string statusDescription)
        {
            using (var dal = new NodeChildStatusDAL())
                return dal.GetChildStatusDescription(nodeId, null, showDisplayName, out statusDescription);
        }

        /// <summary>
        /// Reports the child status as its StatusId; when the lookup fails this is the id of
        /// NoObjectStatus.
        /// </summary>
        public static bool GetChildStatusDetails(int nodeId, bool showDisplayName, out int childStatus, out int severity, out string statusDescription)
        {
            StatusInfo childstatus;
            using (var dal = new NodeChildStatusDAL())
            {
                var ret = dal.GetChildStatusDetails(nodeId, null, showDisplayName, out childstatus, out severity, out statusDescription);
                childStatus = childstatus.StatusId;
                return ret;
            }
        }
        #endregion

        public void Dispose()
        {
            proxy.Dispose();
        }
    }

    /// <summary>
    /// Keeps per-node state: the description builder, the current type group in _subdatum and
    /// _lastEntityType, and the worst status of each closed group in _historic.
    /// </summary>
    internal class NodeChildStatusProcessor
    {
        /// <summary>
        /// One row of the participant table, keyed in _participants by entityType.
        /// </summary>
        private struct Participant
        {
            public string sourcePropertyName;
            public string entityType;
            public string name;
            public string displayName;
            public string displayNamePlural;
        }
        /// <summary>
        /// One child row of the current entity type group.
        /// </summary>
        private struct SubData
        {
            public string displayname;
            public StatusInfo status;
        }
        private const int COLUMN_ORD_P_SOURCEPROPERTYNAME = 0;
        private const int COLUMN_ORD_P_ENTITYTYPE = 1;
        private const int COLUMN_ORD_P_NAME = 2;
        private const int COLUMN_ORD_P_DISPLAYNAME = 3;
        private const int COLUMN_ORD_P_DISPLAYNAMEPLURAL = 4;
        /// <summary>
        /// Weights summed into Severity; unknown and warning share a weight. A node state outweighs
        /// up to 999 down children (999 × 1000 = 999000 &lt; 1000000); a Warning node with three
        /// down and two warning children scores 1000000 + 3000 + 2 = 1003002.
        /// </summary>
        private enum SeverityMapping
        {
            SEVERITY_CHILD_UNKNOWN = 1,
            SEVERITY_CHILD_WARNING = 1,
            SEVERITY_CHILD_DOWN = 1000,
            SEVERITY_NODE_UNKNOWN = 1000000,
            SEVERITY_NODE_WARNING = 1000000,
            SEVERITY_NODE_DOWN = 100000000,
        }
        /// <summary>
        /// Ordinals of the info query's columns, matching BuildInfoQuery's SELECT order; Init
        /// checks them.
        /// </summary>
        public const int COLUMN_ORD_STATUS = 0;
        public const int COLUMN_ORD_INSTANCETYPE = 1;
        public const int COLUMN_ORD_DISPLAYNAME = 2;

        /// <summary>
        /// Status ids compared against StatusId and ChildStatusMap in GetSeverity and Flush.
        /// </summary>
        internal const int STATUS_UNKNOWN = 0;
        internal const int STATUS_UP = 1;
        internal const int STATUS_DOWN = 2;
        internal const int STATUS_WARNING = 3;

        private StringBuilder _sb;
        private List<SubData> _subdatum;
        private List<StatusInfo> _historic;
        private Dictionary<string, Participant> _participants;
        private string _lastEntityType;

        public NodeChildStatusProcessor()
        {
            _sb = new StringBuilder();
            _subdatum = new List<SubData>();
            _historic = new List<StatusInfo>();
            Clear();
        }

        public bool ShowDisplayName { get; set; }
        /// <summary>
        /// The accumulated sentences plus a terminating resource string; read it after Flush so the
        /// last group is included.
        /// </summary>
        public string Description
        {
            get
            {
                return _sb.ToString() + ValteMex.Orion.Core.Strings.Resources.AvailabilityService_Sentence_term;
            }
        }
        public StatusInfo ChildStatus { get; set; }
        public int Severity {get;set;}

        /// <summary>
        /// Resets only the current type group; the description and _historic survive, which lets
        /// Flush close one group at a time.
        /// </summary>
        private void Clear()
        {
            _subdatum.Clear();
            _lastEntityType = null;
        }

        public void SetParticipants(DataTable participants)
        {
            if (participants == null)
                throw new ArgumentNullException("participants");
            // Ordinals must match the participant query's SELECT order exactly; a moved column
            // throws rather than reading the wrong field.
            if (participants.Columns.IndexOf("SourcePropertyName") != COLUMN_ORD_P_SOURCEPROPERTYNAME)
                throw new ArgumentOutOfRangeException("row", string.Format("Expecting SourcePropertyName as column {0}", COLUMN_ORD_P_SOURCEPROPERTYNAME));
            if (participants.Columns.IndexOf("EntityType") != COLUMN_ORD_P_ENTITYTYPE)
                throw new ArgumentOutOfRangeException("row", string.Format("Expecting EntityType as column {0}", COLUMN_ORD_P_ENTITYTYPE));
            if (participants.Columns.IndexOf("Name") != COLUMN_ORD_P_NAME)
                throw new ArgumentOutOfRangeException("row", string.Format("Expecting Name as column {0}", COLUMN_ORD_P_NAME));
            if (participants.Columns.IndexOf("DisplayName") != COLUMN_ORD_P_DISPLAYNAME)
                throw new ArgumentOutOfRangeException("row", string.Format("Expecting DisplayName as column {0}", COLUMN_ORD_P_DISPLAYNAME));
            if (participants.Columns.IndexOf("DisplayNamePlural") != COLUMN_ORD_P_DISPLAYNAMEPLURAL)
                throw new ArgumentOutOfRangeException("row", string.Format("Expecting DisplayNamePlural as column {0}", COLUMN_ORD_P_DISPLAYNAMEPLURAL));
            // Keyed by EntityType; two rows with the same type make ToDictionary throw.
            _participants = participants.Rows.Cast<DataRow>().Select(row => new Participant()
            {
                sourcePropertyName = GetStringFromRow(row, COLUMN_ORD_P_SOURCEPROPERTYNAME),
                entityType = GetStringFromRow(row, COLUMN_ORD_P_ENTITYTYPE),
                name = GetStringFromRow(row, COLUMN_ORD_P_NAME),
                displayName = GetStringFromRow(row, COLUMN_ORD_P_DISPLAYNAME),
                displayNamePlural = GetStringFromRow(row, COLUMN_ORD_P_DISPLAYNAMEPLURAL)
            }).ToDictionary(x => x.entityType);
        }

        /// <summary>
        /// This function will read the root node information from the dataset.
        /// </summary>
        /// <param name="table"></param>
        public DataRow Init(DataTable table)
        {
            if( _participants == null)
                throw new InvalidOperationException("SetParticipants must be called first");
            if (table == null)
                throw new ArgumentNullException("table");
            if (table.Columns.IndexOf("Status") != COLUMN_ORD_STATUS)
                throw new ArgumentOutOfRangeException("row", string.Format("Expecting Status as column {0}", COLUMN_ORD_STATUS));
            if (table.Columns.IndexOf("InstanceType") != COLUMN_ORD_INSTANCETYPE)
                throw new ArgumentOutOfRangeException("row", string.Format("Expecting Instance Type as column {0}", COLUMN_ORD_INSTANCETYPE));
            if (table.Columns.IndexOf("DisplayName") != COLUMN_ORD_DISPLAYNAME)
                throw new ArgumentOutOfRangeException("row", string.Format("Expecting Display Name as column {0}", COLUMN_ORD_DISPLAYNAME));

            // The node's row is the first whose InstanceType is exactly 'Orion.Nodes'; a table
            // without one throws.
            var row = table.Rows.Cast<DataRow>().FirstOrDefault(x => "Orion.Nodes".Equals(GetStringFromRow(x, COLUMN_ORD_INSTANCETYPE)));
            if (row == null)
                throw new ArgumentOutOfRangeException("row", "Expecting initialization with at one Orion.Nodes");
            // Resets all per-node state so one processor can be reused across nodes.
            Clear();
            _sb.Length = 0;
            _historic.Clear();

            // A missing node status counts as Unknown (0), weighted 1000000.
            var nodestatusid = GetIntFromRow(row, COLUMN_ORD_STATUS, STATUS_UNKNOWN);
            this.Severity = GetSeverity(nodestatusid, true);
            _sb.AppendFormat(ValteMex.Orion.Core.Strings.Resources.LIBCODE_AK0_10, StatusInfo.GetStatus(nodestatusid).ShortDescription);
            return row;
        }

        public void Update(DataRow row)
        {
            // A non-empty description builder is taken as the sign that Init has run.
            if (_sb.Length == 0)
                throw new InvalidOperationException("Init must be called first");

            string type = GetStringFromRow(row, COLUMN_ORD_INSTANCETYPE);
            // A new InstanceType closes the previous group before this row starts the next one.
            if( !string.Equals(type, _lastEntityType))
            {
                Flush(type);
            }

            // A missing child status counts as Up and adds no severity.
            var item = new SubData()
            {
                displayname = GetStringFromRow(row, COLUMN_ORD_DISPLAYNAME),
                status = StatusInfo.GetStatus(GetIntFromRow(row, COLUMN_ORD_STATUS, STATUS_UP)),
            };
            // Children are weighted by ChildStatusMap, so a down child adds 1000.
            this.Severity += GetSeverity(item.status, false);
            _subdatum.Add(item);
        }

        private void Flush(string entityType)
        {
            if (_participants == null)
                return;
            try
            {
                if (_lastEntityType == null && _subdatum.Count < 0)
                    return;
                // The group's worst status is recorded in _historic before the Up check, so
                // ChildStatus reflects Up groups as well.
                var worst = StatusInfo.RollupChildStatusForOverlay(_subdatum.Select(x => x.status), false);
                _historic.Add(worst);
                // Groups that roll up to Up add no clause to the description.
                if (worst.StatusId == STATUS_UP || worst.ChildStatusMap == STATUS_UP)
                    return;
                Participant participant;
                if (!_participants.TryGetValue(_lastEntityType, out participant))
                    throw new InvalidOperationException(string.Format("Data for Entity Type '{0}' was found, yet not part of Node Participation.", entityType));
            
                // Only children at the worst status feed the clause, and items[0] supplies the
                // display name.
                var items = _subdatum.Where(x => x.status.StatusId == worst.StatusId).ToArray();

                // Exactly one worst child with ShowDisplayName uses the format that names it;
                // otherwise the other format receives the same arguments.
                if (items.Length == 1 && ShowDisplayName)
                {
                    _sb.AppendFormat(
                        ValteMex.Orion.Core.Strings.Resources.LIBCODE_TP0_2,
                        items[0].displayname,
                        participant.displayName, participant.displayNamePlural,
                        worst.ShortDescription);
                } else
                {
                    _sb.AppendFormat(
                        ValteMex.Orion.Core.Strings.Resources.LIBCODE_TP0_1,
                        items[0].displayname,
                        participant.displayName, participant.displayNamePlural,
                        worst.ShortDescription);
                }
            } finally
            {
                // Runs on every path, including the early returns and exceptions, so the next
                // group starts empty under the new type.
                this.Clear();
                _lastEntityType = entityType;
            }
        }

        public void Flush()
        {
            // Closes the last group with a null type, then rolls the worst status of every group
            // into ChildStatus; without this call the last group is missing from both ChildStatus
            // and Description.
            this.Flush(null);
            ChildStatus = StatusInfo.RollupChildStatusForOverlay(_historic, false);
        }

        /// <summary>
        /// Returns defvalue for DBNull, null or values Convert.ToInt32 rejects: '7' gives 7, 'abc'
        /// gives defvalue, and a double 2.6 gives 3.
        /// </summary>
        internal static int GetIntFromRow(DataRow row, int ord, int defvalue)
        {
            var val = row[ord];
            if (val is DBNull || val == null)
                return defvalue;
            if (val is int)
                return (int)val;
            try
            {
                return Convert.ToInt32(val);
            } catch(Exception)
            {
                return defvalue;
            }
        }

        /// <summary>
        /// DBNull becomes null; a non-string value makes the cast throw InvalidCastException.
        /// </summary>
        internal static string GetStringFromRow(DataRow row, int ord)
        {
            var val = row[ord];
            if (val is DBNull)
                return null;
            return (string)val;
        }

        private int GetSeverity(int statusid, bool isNode)
        {
            return GetSeverity(StatusInfo.GetStatus(statusid), isNode);
        }
        /// <summary>
        /// A node is weighed by its own StatusId and a child by its ChildStatusMap; ids other than
        /// the four constants weigh 0.
        /// </summary>
        private int GetSeverity(StatusInfo status, bool isNode)
        {
            int s = status.StatusId;
            if (!isNode)
                s = status.ChildStatusMap;
          
            switch (s)
            {
                case STATUS_UP:
                    return 0;
                case STATUS_WARNING:
                    return isNode ? (int)SeverityMapping.SEVERITY_NODE_WARNING : (int)SeverityMapping.SEVERITY_CHILD_WARNING;
                case STATUS_DOWN:
                    return isNode ? (int)SeverityMapping.SEVERITY_NODE_DOWN : (int)SeverityMapping.SEVERITY_CHILD_DOWN;
                case STATUS_UNKNOWN:
                    return isNode ? (int)SeverityMapping.SEVERITY_NODE_UNKNOWN : (int)SeverityMapping.SEVERITY_CHILD_UNKNOWN;
                default:
                    return 0;
            }
        }
    }
}
