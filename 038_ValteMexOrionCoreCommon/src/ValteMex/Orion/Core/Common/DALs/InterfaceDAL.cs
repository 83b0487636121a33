/*
 * Maps rows of the Interfaces table to Interface objects and back by reflection. One property
 * list, built once, names the columns, the command parameters and the fields read, so a property
 * added to Interface needs a column of the same name. Reads go through Select, and writes go
 * through CreateCommand. Deleting an interface also removes its Pollers rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
    /// <summary>
    /// The Interfaces table; its columns carry the names of the <see cref="Interface"/> properties.
    /// </summary>
    public class InterfaceDAL : IInterfaceDAL
    {
        /// <summary>
        /// Holds every public property except the identity key, in reflection order. The key is
        /// left out because the database assigns it on insert, and it only appears in WHERE
        /// clauses.
        /// </summary>
        private static readonly PropertyInfo[] _columns = typeof(Interface).GetProperties().Where(p => p.Name != "InterfaceID").ToArray();

        public Interfaces GetNodeInterfaces(int nodeId)
        {
            return Select("WHERE NodeID = @nodeId", new SqlParameter("@nodeId", nodeId));
        }

        public Interfaces GetNodeInterfacesBySubType(int nodeId, int interfaceSubType)
        {
            return Select("WHERE NodeID = @nodeId AND InterfaceSubType = @subType", new SqlParameter("@nodeId", nodeId), new SqlParameter("@subType", interfaceSubType));
        }

        public int GetInterfaceCount()
        {
            using (SqlCommand command = SqlHelper.GetTextCommand("SELECT COUNT(*) FROM Interfaces"))
                return Convert.ToInt32(SqlHelper.ExecuteScalar(command));
        }

        public int InsertInterface(Interface _interface, string idFilter)
        {
            // idFilter is placed verbatim before the INSERT, so it must be SQL text that guards
            // the statement after it. The batch then selects SCOPE_IDENTITY(), which is NULL when
            // the guard skipped the insert.
            string sql = (idFilter ?? string.Empty)
                + "INSERT INTO Interfaces (" + string.Join(", ", _columns.Select(c => c.Name)) + ") VALUES ("
                + string.Join(", ", _columns.Select(c => "@" + c.Name)) + "); SELECT CAST(SCOPE_IDENTITY() AS int)";
            using (SqlCommand command = CreateCommand(sql, _interface))
            {
                object id = SqlHelper.ExecuteScalar(command);
                // The new key is also written back into the passed object, and a skipped insert
                // leaves it 0.
                _interface.InterfaceID = id == null || id == DBNull.Value ? 0 : Convert.ToInt32(id);
                return _interface.InterfaceID;
            }
        }

        public void UpdateInterface(Interface _interface)
        {
            string sql = "UPDATE Interfaces SET " + string.Join(", ", _columns.Select(c => c.Name + " = @" + c.Name)) + " WHERE InterfaceID = @InterfaceID";
            using (SqlCommand command = CreateCommand(sql, _interface))
                SqlHelper.ExecuteNonQuery(command);
        }

        public void DeleteInterface(Interface _interface)
        {
            // The poller rows of type 'I' for this ID are deleted first in the same batch, so no
            // assignment is left behind for an ID that no longer exists.
            using (SqlCommand command = SqlHelper.GetTextCommand(
                "DELETE FROM Pollers WHERE NetObjectType = 'I' AND NetObjectID = @id; DELETE FROM Interfaces WHERE InterfaceID = @id"))
            {
                command.Parameters.AddWithValue("@id", _interface.InterfaceID);
                SqlHelper.ExecuteNonQuery(command);
            }
        }

        /// <summary>
        /// The node's child status is the worst severity among its interfaces' statuses.
        /// </summary>
        public void RecomputeNodeChildStatus(int nodeId)
        {
            // The status of the interface with the highest Severity wins, and a node with no
            // interfaces gets 0 through ISNULL. Example: interfaces (Status 1, Severity 10) and
            // (Status 3, Severity 50) give ChildStatus 3.
            using (SqlCommand command = SqlHelper.GetTextCommand(
                "UPDATE Nodes SET ChildStatus = ISNULL((SELECT TOP 1 Status FROM Interfaces WHERE NodeID = @nodeId ORDER BY Severity DESC), 0) WHERE NodeID = @nodeId"))
            {
                command.Parameters.AddWithValue("@nodeId", nodeId);
                SqlHelper.ExecuteNonQuery(command);
            }
        }

        private static Interfaces Select(string where, params SqlParameter[] parameters)
        {
            var interfaces = new Interfaces();
            using (SqlCommand command = SqlHelper.GetTextCommand("SELECT * FROM Interfaces " + where))
            {
                command.Parameters.AddRange(parameters);
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        var item = new Interface { InterfaceID = Convert.ToInt32(reader["InterfaceID"]) };
                        foreach (PropertyInfo column in _columns)
                        {
                            object value = reader[column.Name];
                            // A NULL column leaves the property at its default. Other values are
                            // converted to the property's type, so each column must be convertible
                            // to it.
                            if (value != DBNull.Value)
                                column.SetValue(item, Convert.ChangeType(value, column.PropertyType), null);
                        }
                        interfaces.Add(item);
                    }
                }
            }
            return interfaces;
        }

        private static SqlCommand CreateCommand(string sql, Interface _interface)
        {
            SqlCommand command = SqlHelper.GetTextCommand(sql);
            // This is bound even for inserts, where only idFilter could refer to it;
            // UpdateInterface uses it in its WHERE clause.
            command.Parameters.AddWithValue("@InterfaceID", _interface.InterfaceID);
            foreach (PropertyInfo column in _columns)
                command.Parameters.AddWithValue("@" + column.Name, column.GetValue(_interface, null) ?? DBNull.Value);
            return command;
        }
    }
}
