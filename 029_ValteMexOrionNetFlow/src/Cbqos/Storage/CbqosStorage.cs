/*
 * Reads and writes a node's stored CBQoS class maps, policy maps, policies, latest stats and raw
 * counters over one connection, opened per instance. Read loads rows into lists. The reads for
 * policies, stats and counters resolve each row's references against objects loaded earlier, so
 * maps are read first, then policies, then values. Inserts write the generated ids back onto the
 * objects, and later inserts use those ids as foreign keys. Each command carries the open
 * transaction, if there is one; Dispose rolls back any transaction not committed and closes the
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow.CBQoS.Model;
using ValteMex.Orion.NetFlow.CBQoS.Parser;

namespace ValteMex.Orion.NetFlow.CBQoS.Storage
{
    /// <summary>
    /// Reads and writes the stored CBQoS data of a node (class maps, policy maps, policies, stats and
    /// the raw counters) on one connection; writes between BeginTransaction and Commit form one
    /// transaction, rolled back on Dispose when not committed.
    /// </summary>
    internal class CbqosStorage : IDisposable
    {
        private readonly SqlConnection _connection;
        /// <summary>
        /// This is null outside a transaction. CreateCommand puts it on each command, which
        /// SqlClient requires while a transaction is pending on the connection.
        /// </summary>
        private SqlTransaction _transaction;

        public CbqosStorage()
        {
            // Each instance opens its own connection, so each instance must be disposed.
            _connection = DatabaseFunctions.OpenNewDatabaseConnection();
        }

        public void BeginTransaction()
        {
            _transaction = _connection.BeginTransaction();
        }

        public void Commit()
        {
            // Must be called after BeginTransaction. Clearing the field afterwards keeps Dispose
            // from rolling back committed work.
            _transaction.Commit();
            _transaction = null;
        }

        public IEnumerable<ClassMap> GetClassMapsForNode(int nodeId)
        {
            // ConfigIndex is stored as bigint and narrowed back to uint here; CMInfo holds the
            // packet format.
            return Read("SELECT CMID, ConfigIndex, CMName, CMDesc, CMInfo FROM cbQoSClassMap WHERE NodeID=@NodeID", nodeId,
                r => new ClassMap(r.GetInt32(0), nodeId, new ClassMapInfo((uint)r.GetInt64(1), r.GetString(2), DatabaseFunctions.GetString(r, 3), r.GetInt16(4))));
        }

        public IEnumerable<PolicyMap> GetPolicyMapsForNode(int nodeId)
        {
            return Read("SELECT PMID, ConfigIndex, PolicyName, PolicyDesc FROM cbQoSPolicyMap WHERE NodeID=@NodeID", nodeId,
                r => new PolicyMap(r.GetInt32(0), nodeId, new PolicyMapInfo((uint)r.GetInt64(1), r.GetString(2), DatabaseFunctions.GetString(r, 3))));
        }

        public IEnumerable<Policy> GetPoliciesForNode(int nodeId, IEnumerable<PolicyMap> policyMaps, IEnumerable<ClassMap> classMaps)
        {
            // Each row looks up its policy map and class map by id in the given lists, so those
            // lists must hold every PMID and CMID of the node, or First throws.
            return Read(@"SELECT PolicyID, InterfaceID, CMObjectIndex, ParentCMObjectIndex, PMID, CMID, Direction, StartDate, EndDate
FROM cbQoSPolicy WHERE NodeID=@NodeID", nodeId,
                r => new Policy(r.GetInt32(0), nodeId, r.GetInt32(1), (uint)DatabaseFunctions.GetLong(r, 2), (uint)DatabaseFunctions.GetLong(r, 3),
                    policyMaps.First(pm => pm.Id == r.GetInt32(4)), classMaps.First(cm => cm.Id == r.GetInt32(5)),
                    (QosTrafficDirection)r.GetByte(6), r.GetDateTime(7), r.GetDateTime(8)));
        }

        /// <summary>
        /// The newest stored value of each statistic of the given policies.
        /// </summary>
        public IEnumerable<ClassMapValue> GetLatestClassMapValuesForNode(int nodeId, IEnumerable<Policy> policies)
        {
            // For each policy and statistic, the subquery keeps the rows with the latest
            // StartDate. With rows starting at t1 < t2, only the t2 row comes back; two rows
            // sharing the latest start both come back.
            return Read(@"SELECT s.PolicyID, s.StatsID, s.Value, s.StartDate, s.EndDate FROM cbQoSStats s JOIN cbQoSPolicy p ON p.PolicyID=s.PolicyID
WHERE p.NodeID=@NodeID AND s.StartDate=(SELECT MAX(StartDate) FROM cbQoSStats l WHERE l.PolicyID=s.PolicyID AND l.StatsID=s.StatsID)", nodeId,
                r => new ClassMapValue(policies.First(p => p.Id == r.GetInt32(0)), r.GetInt32(1), (ulong)r.GetInt64(2), r.GetDateTime(3), r.GetDateTime(4)));
        }

        public IEnumerable<StatsCounter> GetStatsCountersForNode(int nodeId, IEnumerable<Policy> policies)
        {
            // Counter values are stored as decimal, which is wide enough for any ulong; StatsID is
            // read as a 16-bit value.
            return Read(@"SELECT c.PolicyID, c.StatsID, c.Value, c.TimeStamp FROM cbQoSStatsCounters c JOIN cbQoSPolicy p ON p.PolicyID=c.PolicyID
WHERE p.NodeID=@NodeID", nodeId,
                r => new StatsCounter(r.GetDateTime(3), policies.First(p => p.Id == r.GetInt32(0)), r.GetInt16(1), (ulong)r.GetDecimal(2)));
        }

        public void InsertPolicyMaps(IEnumerable<PolicyMap> policyMaps)
        {
            // Each policy map receives the identity generated by its insert, and InsertPolicies
            // later writes that identity as PMID.
            foreach (var pm in policyMaps)
                pm.Id = Insert("INSERT INTO cbQoSPolicyMap(NodeID, ConfigIndex, PolicyName, PolicyDesc) VALUES (@NodeID, @ConfigIndex, @Name, @Desc)",
                    "@NodeID", pm.NodeId, "@ConfigIndex", (long)pm.PolicyMapInfo.ConfigIndex, "@Name", pm.PolicyMapInfo.Name, "@Desc", pm.PolicyMapInfo.Description);
        }

        public void UpdatePolicyMaps(IEnumerable<PolicyMap> policyMaps)
        {
            foreach (var pm in policyMaps)
                Execute("UPDATE cbQoSPolicyMap SET ConfigIndex=@ConfigIndex, PolicyName=@Name, PolicyDesc=@Desc WHERE PMID=@ID",
                    "@ID", pm.Id, "@ConfigIndex", (long)pm.PolicyMapInfo.ConfigIndex, "@Name", pm.PolicyMapInfo.Name, "@Desc", pm.PolicyMapInfo.Description);
        }

        public void InsertClassMaps(IEnumerable<ClassMap> classMaps)
        {
            // Each class map receives its new CMID here in the same way, so class maps must be
            // inserted before the policies that refer to them.
            foreach (var cm in classMaps)
                cm.Id = Insert("INSERT INTO cbQoSClassMap(NodeID, ConfigIndex, CMName, CMDesc, CMInfo) VALUES (@NodeID, @ConfigIndex, @Name, @Desc, @Info)",
                    "@NodeID", cm.NodeId, "@ConfigIndex", (long)cm.ClassMapInfo.ConfigIndex, "@Name", cm.ClassMapInfo.Name, "@Desc", cm.ClassMapInfo.Description, "@Info", cm.ClassMapInfo.PacketFormat);
        }

        public void UpdateClassMaps(IEnumerable<ClassMap> classMaps)
        {
            foreach (var cm in classMaps)
                Execute("UPDATE cbQoSClassMap SET ConfigIndex=@ConfigIndex, CMName=@Name, CMDesc=@Desc, CMInfo=@Info WHERE CMID=@ID",
                    "@ID", cm.Id, "@ConfigIndex", (long)cm.ClassMapInfo.ConfigIndex, "@Name", cm.ClassMapInfo.Name, "@Desc", cm.ClassMapInfo.Description, "@Info", cm.ClassMapInfo.PacketFormat);
        }

        public void InsertPolicies(IEnumerable<Policy> policies)
        {
            // Reads PolicyMap.Id and ClassMap.Id, so both maps must already be saved; a null id is
            // written as DBNull.
            foreach (var p in policies)
                p.Id = Insert(@"INSERT INTO cbQoSPolicy(NodeID, InterfaceID, PMID, CMID, Direction, StartDate, EndDate, CMObjectIndex, ParentCMObjectIndex)
VALUES (@NodeID, @InterfaceID, @PMID, @CMID, @Direction, @StartDate, @EndDate, @ObjectIndex, @ParentObjectIndex)",
                    "@NodeID", p.NodeId, "@InterfaceID", p.InterfaceId, "@PMID", p.PolicyMap.Id, "@CMID", p.ClassMap.Id, "@Direction", (byte)p.Direction,
                    "@StartDate", p.StartDate, "@EndDate", p.EndDate, "@ObjectIndex", (long)p.ObjectsIndex, "@ParentObjectIndex", (long)p.ParentObjectsIndex);
        }

        /// <summary>
        /// Writes the changing parts of stored policies: end date and object indexes.
        /// </summary>
        public void UpdatePolicies(IEnumerable<Policy> policies)
        {
            // Writes only the end date and the object indexes; node, interface, maps, direction
            // and start date keep the values from the first insert.
            foreach (var p in policies)
                Execute("UPDATE cbQoSPolicy SET EndDate=@EndDate, CMObjectIndex=@ObjectIndex, ParentCMObjectIndex=@ParentObjectIndex WHERE PolicyID=@ID",
                    "@ID", p.Id, "@EndDate", p.EndDate, "@ObjectIndex", (long)p.ObjectsIndex, "@ParentObjectIndex", (long)p.ParentObjectsIndex);
        }

        public void InsertStatsCounters(IEnumerable<StatsCounter> counters)
        {
            foreach (var c in counters)
                Execute("INSERT INTO cbQoSStatsCounters(PolicyID, StatsID, Value, TimeStamp) VALUES (@PolicyID, @StatsID, @Value, @TimeStamp)",
                    "@PolicyID", c.Policy.Id, "@StatsID", c.StatsId, "@Value", (decimal)c.Value, "@TimeStamp", c.TimeStamp);
        }

        public void UpdateStatsCountersValue(IEnumerable<StatsCounter> counters)
        {
            // Matches on policy id and statistic id, so it updates every row with that pair.
            foreach (var c in counters)
                Execute("UPDATE cbQoSStatsCounters SET Value=@Value, TimeStamp=@TimeStamp WHERE PolicyID=@PolicyID AND StatsID=@StatsID",
                    "@PolicyID", c.Policy.Id, "@StatsID", c.StatsId, "@Value", (decimal)c.Value, "@TimeStamp", c.TimeStamp);
        }

        public void InsertClassMapValue(IEnumerable<ClassMapValue> values)
        {
            foreach (var v in values)
                Execute("INSERT INTO cbQoSStats(PolicyID, StatsID, Value, StartDate, EndDate) VALUES (@PolicyID, @StatsID, @Value, @StartDate, @EndDate)",
                    "@PolicyID", v.Policy.Id, "@StatsID", v.StatsId, "@Value", (long)v.Value, "@StartDate", v.StartDate, "@EndDate", v.EndDate);
        }

        /// <summary>
        /// Moves the end date (and value) of stored stats, found by policy, statistic and start date.
        /// </summary>
        public void UpdateClassMapValues(IEnumerable<ClassMapValue> values)
        {
            // StartDate is part of the match, so it must equal the stored start date; if it is
            // changed in memory, the update finds no row.
            foreach (var v in values)
                Execute("UPDATE cbQoSStats SET Value=@Value, EndDate=@EndDate WHERE PolicyID=@PolicyID AND StatsID=@StatsID AND StartDate=@StartDate",
                    "@PolicyID", v.Policy.Id, "@StatsID", v.StatsId, "@Value", (long)v.Value, "@StartDate", v.StartDate, "@EndDate", v.EndDate);
        }

        public void Dispose()
        {
            if (_transaction != null)
            {
                // Undoes the writes of a transaction that was begun but not committed, before the
                // connection closes.
                _transaction.Rollback();
                _transaction = null;
            }
            _connection.Dispose();
        }

        private List<T> Read<T>(string sql, int nodeId, Func<IDataReader, T> create)
        {
            using (var cmd = CreateCommand(sql, "@NodeID", nodeId))
            using (var reader = cmd.ExecuteReader())
            {
                // Each row is built while the reader is positioned on it and added to a list, so
                // the result stays usable after the reader and command are disposed.
                var items = new List<T>();
                while (reader.Read())
                    items.Add(create(reader));
                return items;
            }
        }

        private int Insert(string sql, params object[] parameters)
        {
            // SCOPE_IDENTITY in the same batch gives the identity of this insert, not of inserts
            // made by triggers; the CAST makes ExecuteScalar return an int for the unboxing cast.
            using (var cmd = CreateCommand(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", parameters))
                return (int)cmd.ExecuteScalar();
        }

        private void Execute(string sql, params object[] parameters)
        {
            using (var cmd = CreateCommand(sql, parameters))
                cmd.ExecuteNonQuery();
        }

        private SqlCommand CreateCommand(string sql, params object[] parameters)
        {
            var cmd = SqlHelper.GetTextCommand(sql);
            cmd.Connection = _connection;
            cmd.Transaction = _transaction;
            // Parameters arrive as flat name/value pairs, so i steps by 2. A null value is sent as
            // DBNull.Value, because SqlClient does not send a parameter whose Value is null.
            for (int i = 0; i < parameters.Length; i += 2)
                cmd.Parameters.AddWithValue((string)parameters[i], parameters[i + 1] ?? DBNull.Value);
            return cmd;
        }
    }
}
