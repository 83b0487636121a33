/*
 * Reads, adds and deletes rows of Pollers for one network object, identified by its type code and
 * ID. Reads and deletes share CreateCommand, which appends the object filter and an optional OR of
 * LIKE patterns on PollerType to the given statement. Inserts run one statement per poller type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
    /// <summary>
    /// The Pollers table (PollerID, PollerType, NetObjectType, NetObjectID, Enabled).
    /// </summary>
    public class PollersDAL : IPollersDAL
    {
        public IEnumerable<PollerAssignment> GetNetObjectPollers(string netObjectType, int netObjectId, params string[] pollerTypePatterns)
        {
            var pollers = new List<PollerAssignment>();
            // The rows are copied into a list before returning, so the reader and command are
            // closed by the time the caller enumerates them.
            using (SqlCommand command = CreateCommand("SELECT PollerType, NetObjectType, NetObjectID, Enabled FROM Pollers", netObjectType, netObjectId, pollerTypePatterns))
            using (IDataReader reader = SqlHelper.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    pollers.Add(new PollerAssignment
                    {
                        PollerType = reader.GetString(0),
                        NetObjectType = reader.GetString(1),
                        NetObjectID = reader.GetInt32(2),
                        Enabled = reader.GetBoolean(3)
                    });
                }
            }
            return pollers;
        }

        public void Insert(string netObjectType, int netObjectId, params string[] pollerTypes)
        {
            // Each type gets its own INSERT with Enabled set to 1. An empty array inserts nothing,
            // and this code makes no check for rows that already exist.
            foreach (string pollerType in pollerTypes)
            {
                using (SqlCommand command = SqlHelper.GetTextCommand(
                    "INSERT INTO Pollers (PollerType, NetObjectType, NetObjectID, Enabled) VALUES (@pollerType, @netObjectType, @netObjectId, 1)"))
                {
                    command.Parameters.AddWithValue("@pollerType", pollerType);
                    command.Parameters.AddWithValue("@netObjectType", netObjectType);
                    command.Parameters.AddWithValue("@netObjectId", netObjectId);
                    SqlHelper.ExecuteNonQuery(command);
                }
            }
        }

        public void Delete(string netObjectType, int netObjectId, params string[] pollerTypePatterns)
        {
            // Without patterns, every poller row of the object is deleted.
            using (SqlCommand command = CreateCommand("DELETE FROM Pollers", netObjectType, netObjectId, pollerTypePatterns))
                SqlHelper.ExecuteNonQuery(command);
        }

        private static SqlCommand CreateCommand(string statement, string netObjectType, int netObjectId, string[] pollerTypePatterns)
        {
            // The command starts with the bare statement. Its text is replaced at the end, once
            // the WHERE clause and all parameters are in place.
            SqlCommand command = SqlHelper.GetTextCommand(statement);
            string sql = statement + " WHERE NetObjectType = @netObjectType AND NetObjectID = @netObjectId";
            command.Parameters.AddWithValue("@netObjectType", netObjectType);
            command.Parameters.AddWithValue("@netObjectId", netObjectId);
            if (pollerTypePatterns != null && pollerTypePatterns.Length > 0)
            {
                var conditions = new List<string>();
                // Each pattern gets a numbered parameter, so the values reach SQL as parameters
                // rather than as text. Example: the patterns "A%" and "B%" add " AND (PollerType
                // LIKE @pattern0 OR PollerType LIKE @pattern1)".
                for (int i = 0; i < pollerTypePatterns.Length; i++)
                {
                    conditions.Add("PollerType LIKE @pattern" + i);
                    command.Parameters.AddWithValue("@pattern" + i, pollerTypePatterns[i]);
                }
                sql += " AND (" + string.Join(" OR ", conditions) + ")";
            }
            command.CommandText = sql;
            return command;
        }
    }
}
