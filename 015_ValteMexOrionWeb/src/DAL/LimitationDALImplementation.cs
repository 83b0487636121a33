/*
 * Stores limitations and turns them into queries. A limitation is a row in the Limitations table
 * that pairs a LimitationType with a list of items and a generated WHERE clause. Every
 * type-dependent operation branches on IsSwisLimitation: SWIS types are resolved through the
 * information service proxy against entity names and Metadata.Property, and DB types through SQL
 * against their tables and the SQL Server system catalogs. Create and Update first turn the items
 * into a WHERE clause with BuildWhereClause, which asks IsText and IsBitField how to quote values,
 * and then into a ":;"-delimited Definition with BuildDefinitionString. Reads split that
 * Definition back with ParseLimitationDefinition. When no SWIS proxy is present, the SWIS branches
 * return empty, false or null results instead of querying.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Web.InformationService;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// ILimitationDAL implementation whose SQL access goes through an ISqlHelper and whose SWIS
    /// access goes through an IInformationServiceProxy, both supplied by the caller.
    /// </summary>
    public class LimitationDALImplementation : ILimitationDAL
    {
        /// <summary>
        /// Builds text commands and executes readers, scalars and non-queries for the DB-backed
        /// paths.
        /// </summary>
        private ISqlHelper sqlHelper;

        /// <summary>
        /// SWIS proxy; when it is null, each private SWIS method returns an empty array, an empty
        /// dictionary, false or null instead of throwing.
        /// </summary>
        private IInformationServiceProxy swis;

        private readonly Log log = new Log();

        /// <summary>
        /// Stores both dependencies as given, with no null checks, so a null sqlHelper only fails
        /// when a DB path is first used.
        /// </summary>
        public LimitationDALImplementation(ISqlHelper sqlHelper, IInformationServiceProxy swis)
        {
            this.sqlHelper = sqlHelper;
            this.swis = swis;
        }

        /// <summary>
        /// Reads a single Limitations row by its key and builds the Limitation through
        /// GetLimitationFromReader, which also loads the row's type. Returns null when no row
        /// matches; an ID of zero or less throws before any query runs.
        /// </summary>
        public Limitation GetLimitationByID(int limitationID)
        {
            if (limitationID <= 0)
            {
                throw new ArgumentException("Limitation ID must be greater than zero.", "limitationID");
            }

            const string selectCmdConst = @"SELECT * FROM Limitations WHERE LimitationID=@LimitationID";
            using (SqlCommand cmd = sqlHelper.GetTextCommand(selectCmdConst))
            {
                cmd.Parameters.AddWithValue("@LimitationID", limitationID);

                using (var reader = this.sqlHelper.ExecuteReader(cmd))
                {
                    // Only the first row is read, because the ID identifies at most one
                    // limitation.
                    if (reader.Read())
                    {
                        return this.GetLimitationFromReader(reader);
                    }

                    log.DebugFormat("Could not find limitation with id {0}.", limitationID);
                    return null;
                }
            }
        }

        /// <summary>
        /// Same lookup pattern as GetLimitationByID, applied to LimitationTypes: throws for IDs of
        /// zero or less and returns null when the ID is unknown.
        /// </summary>
        public LimitationType GetLimitationTypeByID(int typeID)
        {
            if (typeID <= 0)
            {
                throw new ArgumentException("Limitation Type ID must be greater than zero.", "typeID");
            }

            const string selCmdConst = @"SELECT * FROM LimitationTypes WHERE LimitationTypeID=@TypeID";
            using (SqlCommand cmd = sqlHelper.GetTextCommand(selCmdConst))
            {
                cmd.Parameters.AddWithValue("@TypeID", typeID);

                using (var reader = this.sqlHelper.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        return this.GetLimitationTypeFromReader(reader);
                    }

                    log.DebugFormat("Could not find LimitationType for id {0}", typeID);
                    return null;
                }
            }
        }

        /// <summary>
        /// Maps every LimitationTypes row through GetLimitationTypeFromReader and returns an empty
        /// list when the table is empty.
        /// </summary>
        public IEnumerable<LimitationType> GetAllLimitationTypes()
        {
            const string cmdTextConst = @"SELECT * FROM LimitationTypes";
            using (SqlCommand cmd = sqlHelper.GetTextCommand(cmdTextConst))
            using (var reader = this.sqlHelper.ExecuteReader(cmd))
            {
                List<LimitationType> list = new List<LimitationType>();
                while (reader.Read())
                {
                    list.Add(this.GetLimitationTypeFromReader(reader));
                }
                return list;
            }
        }

        /// <summary>
        /// Inserts a new limitation and returns a Limitation built from the inputs and the new
        /// identity, without reading the row back. Null type or items throw; an empty items array
        /// is stored with the WHERE clause "1=1".
        /// </summary>
        public Limitation CreateNewLimitation(LimitationType type, string[] items)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // Text-ness is decided from column metadata, so for a DB type this is a catalog query
            // (or a SWIS metadata query for a SWIS type) made before the insert.
            var isText = IsText(type);

            // The trailing SELECT Scope_Identity() returns the identity generated by this INSERT
            // in the same batch, which ExecuteScalar then reads as the first column of the first
            // row.
            const string insertQuery = @"INSERT INTO Limitations ( LimitationTypeID,  Definition,  WhereClause) VALUES
                                                                (@LimitationTypeID, @Definition, @WhereClause)
							SELECT Scope_Identity();";

            using (var cmd = sqlHelper.GetTextCommand(insertQuery))
            {
                // BuildWhereClause runs before BuildDefinitionString, and for bit fields it
                // rewrites items in place, so the stored Definition and the returned Limitation
                // hold the rewritten "1", "0" or "NULL" values.
                var whereClause = this.BuildWhereClause(type, items);

                cmd.Parameters.AddWithValue("@LimitationTypeID", type.LimitationTypeID);
                cmd.Parameters.AddWithValue("@Definition", BuildDefinitionString(items, isText));
                cmd.Parameters.AddWithValue("@WhereClause", whereClause);

                // SCOPE_IDENTITY comes back as a numeric value, so it is converted to int here.
                var resultLimitationID = Convert.ToInt32(sqlHelper.ExecuteScalar(cmd));
                return new Limitation(type, resultLimitationID, items, whereClause);
            }
        }

        /// <summary>
        /// Deletes by key with no argument check. A missing row is not an error: it is only logged
        /// at debug level with the affected row count, and the method returns normally.
        /// </summary>
        public void DeleteLimitation(int limitationID)
        {
            const string cmdTextConst = @"DELETE FROM Limitations WHERE LimitationID=@LimitationID";

            using (var cmd = SqlHelper.GetTextCommand(cmdTextConst))
            {
                cmd.Parameters.AddWithValue("@LimitationID", limitationID);

                log.InfoFormat("Deleting Limitation {0}...", limitationID);

                int rowsAffected = SqlHelper.ExecuteNonQuery(cmd);

                if (rowsAffected == 1)
                {
                    log.InfoFormat("Successfully deleted Limitation {0}.", limitationID);
                    return;
                }

                log.DebugFormat("Failed to delete Limitation {0}; rows affected - {1}.", limitationID, rowsAffected);
                return;
            }
        }

        /// <summary>
        /// Dispatches on the type's backend. Both branches report false for a field named Status,
        /// and otherwise decide from the column's declared type.
        /// </summary>
        public bool IsText(LimitationType type)
        {
            if (type.IsSwisLimitation)
            {
                return IsTextSwis(type);
            }

            return IsTextDb(type);
        }

        /// <summary>
        /// Dispatches on the type's backend; true only when the column is a boolean (SWIS) or a SQL
        /// bit (DB), and always false for a Status field.
        /// </summary>
        public bool IsBitField(LimitationType type)
        {
            if (type.IsSwisLimitation)
            {
                return IsBitFieldSwis(type);
            }

            return IsBitFieldDb(type);
        }

        /// <summary>
        /// Dispatches on the type's backend. SWIS returns a CLR type name such as System.String,
        /// while DB returns a SQL Server type name from systypes.
        /// </summary>
        public string GetFieldTypeName(LimitationType type)
        {
            if (type.IsSwisLimitation)
            {
                return this.GetFieldTypeNameSwis(type);
            }

            return this.GetFieldTypeNameDb(type);
        }

        /// <summary>
        /// Rebuilds the WHERE clause and Definition from the new items and overwrites both on the
        /// existing row; the type and ID are left unchanged. As in CreateNewLimitation, the WHERE
        /// clause is built first, so bit-field items are already rewritten when the Definition is
        /// formed.
        /// </summary>
        public void Update(Limitation limit, string[] items)
        {
            var whereClause = this.BuildWhereClause(limit.Type, items);
            var definitionString = BuildDefinitionString(items, this.IsText(limit.Type));

            const string cmdTextConst = @"UPDATE Limitations SET WhereClause=@WhereClause, Definition=@Definition WHERE LimitationID=@LimitationID";
            using (SqlCommand cmd = SqlHelper.GetTextCommand(cmdTextConst))
            {
                cmd.Parameters.AddWithValue("@WhereClause", whereClause);
                cmd.Parameters.AddWithValue("@Definition", definitionString);
                cmd.Parameters.AddWithValue("@LimitationID", limit.LimitationID);

                var rowsAffected = SqlHelper.ExecuteNonQuery(cmd);

                if (rowsAffected == 1)
                {
                    log.InfoFormat("Successfully updated Limitation {0}.", limit.LimitationID);

                    // Reporting is best effort: a failure is logged as a warning and does not undo
                    // or fail the committed update. Nothing is reported when the row count is not
                    // exactly one.
                    try
                    {
                        ReportLimitationChange(limit, whereClause, definitionString);
                    }
                    catch (Exception ex)
                    {
                        log.Warn("Failed to report limitation change.", ex);
                    }
                }
                else
                {
                    log.InfoFormat("Failed updating Limitation {0}; rows affected = {1}.", limit.LimitationID, rowsAffected);
                }
            }
        }

        /// <summary>
        /// Opens a reporter to the main host and publishes a blanket system notification describing
        /// the changed limitation; the reporter is disposed when the call returns.
        /// </summary>
        private static void ReportLimitationChange(Limitation limit, string whereClause, string definitionString)
        {
            using (var reporter = InformationServiceConnectionProvider.CreateReporterToMainHostV3())
            {
                var indicationName = IndicationHelper.GetIndicationType(IndicationType.System_BlanketNotification);

                var properties = IndicationHelper.GetIndicationProperties();

                // Property bag carried by the indication, letting receivers identify the
                // limitation and see its new WHERE clause and Definition.
                var source = new PropertyBag
                {
                    {"InstanceType", "Orion.Limitations"}, 
                    {"LimitationID", limit.LimitationID},
					{"WhereClause", whereClause}, 
                    {"Definition", definitionString}
                };

                reporter.ReportIndication(indicationName, properties, source);
            }
        }

        /// <summary>
        /// Returns net object IDs of the form "prefix:id" for the objects the limitation's WHERE
        /// clause selects. A null limit throws.
        /// </summary>
        public string[] GetNetObjectIDs(Limitation limit)
        {
            if (limit == null)
            {
                throw new ArgumentNullException("limit");
            }

            if (limit.IsSwisLimitation)
            {
                return this.GetNetObjectIDsSwis(limit);
            }

            return this.GetNetObjectIDsDb(limit);
        }

        /// <summary>
        /// Returns the display names of the objects the limitation's WHERE clause selects,
        /// dispatched by backend. A null limit throws.
        /// </summary>
        public string[] GetDisplayNames(Limitation limit)
        {
            if (limit == null)
            {
                throw new ArgumentNullException("limit");
            }

            if (limit.IsSwisLimitation)
            {
                return this.GetDisplayNamesSwis(limit);
            }

            return this.GetDisplayNamesDb(limit);
        }

        /// <summary>
        /// Returns every selectable value for the limitation's type as an ID-to-display-name map;
        /// this is the candidate list, not filtered by the WHERE clause.
        /// </summary>
        public Dictionary<string, string> GetNameValuePairs(Limitation limit)
        {
            if (limit == null)
            {
                throw new ArgumentNullException("limit");
            }

            if (limit.IsSwisLimitation)
            {
                return this.GetNameValuePairsSwis(limit);
            }

            return this.GetNameValuePairsDb(limit);
        }

        /// <summary>
        /// Looks up the property's declared type in SWIS Metadata.Property. Returns null when no
        /// proxy is present.
        /// </summary>
        private string GetFieldTypeNameSwis(LimitationType type)
        {
            if (this.swis == null)
            {
                return null;
            }

            if (type == null)
            {
                throw new ArgumentNullException("limit");
            }

            if (!type.IsSwisLimitation)
            {
                throw new ArgumentException("type", "Limitation is for DB only.");
            }

            // EntityName and FieldName are inserted into the query text by string.Format, so a
            // quote inside either would change the query.
            const string metadataQuery = @"SELECT Type FROM Metadata.Property 
                                           WHERE EntityName = '{0}' AND Name = '{1}'";
            string query = string.Format(metadataQuery, type.EntityName, type.FieldName);
            DataTable metadataResults = this.swis.Query(query);
            if ((metadataResults != null) && (metadataResults.Rows.Count > 0))
            {
                return metadataResults.Rows[0]["Type"].ToString();
            }

            // When the metadata has no matching property, or the query returns null, the field is
            // assumed to be a string.
            return "System.String";
        }

        /// <summary>
        /// Resolves the column's SQL type name by joining the type's table and field names to
        /// sysobjects, syscolumns and systypes.
        /// </summary>
        private string GetFieldTypeNameDb(LimitationType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("limit");
            }

            if (type.IsSwisLimitation)
            {
                throw new ArgumentException("limit", "Limitation is for SWIS only.");
            }

            int limitationTypeID = type.LimitationTypeID;

            // The join is keyed by LimitationTypeTable and LimitationTypeField, so a type whose
            // table or column does not exist yields no row.
            const string cmdTextConst = @"SELECT systypes.name FROM LimitationTypes
                                 INNER JOIN sysobjects ON LimitationTypes.LimitationTypeTable=sysobjects.name AND 
	                                 LimitationTypes.LimitationTypeID=@TypeID
                                 INNER JOIN syscolumns ON sysobjects.id=syscolumns.id AND 
	                                 LimitationTypes.LimitationTypeField=syscolumns.name
                                 INNER JOIN systypes ON syscolumns.xtype=systypes.xtype";
            using (SqlCommand cmd = SqlHelper.GetTextCommand(cmdTextConst))
            {
                cmd.Parameters.AddWithValue("@TypeID", limitationTypeID);

                object result = SqlHelper.ExecuteScalar(cmd);
                // Both no row (null) and a NULL value produce null, so callers cannot tell the two
                // apart.
                if ((result == null) || (result == DBNull.Value))
                {
                    return null;
                }
                else
                {
                    return result.ToString();
                }
            }
        }

        /// <summary>
        /// Lists every instance of the SWIS entity as ID to display name. Returns an empty
        /// dictionary when no proxy is present.
        /// </summary>
        private Dictionary<string, string> GetNameValuePairsSwis(Limitation limit)
        {
            string identifyingPropertry;

            if (this.swis == null)
            {
                return new Dictionary<string, string>();
            }

            if (limit == null)
            {
                throw new ArgumentNullException("limit");
            }

            if (!limit.IsSwisLimitation)
            {
                throw new ArgumentException("limit", "Limitation is for DB only.");
            }

            // An empty FieldName falls back to the entity's ID property as the key.
            if (String.IsNullOrEmpty(limit.Type.FieldName))
            {
                // some types of netobjects dont have fieldName defined
                identifyingPropertry = "ID";
            }
            else
            {
                identifyingPropertry = limit.Type.FieldName;
            }

            // The key property is aliased to ID, so the row-reading loop below needs no per-entity
            // column names.
            const string selectFormat = "SELECT DisplayName, {0} AS ID FROM {1} ORDER BY DisplayName";

            var cmdText = string.Format(selectFormat, identifyingPropertry, limit.Type.EntityName);
            var results = this.swis.Query(cmdText);

            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (DataRow resultRow in results.Rows)
            {
                // Duplicate IDs keep the first row seen; later rows with the same ID are skipped
                // rather than throwing from Dictionary.Add.
                if (!dict.ContainsKey(resultRow["ID"].ToString()))
                {
                    var displayName = resultRow["DisplayName"].ToString().Trim();
                    // Display names are trimmed, and a blank or whitespace-only name becomes
                    // "Unknown".
                    dict.Add(
                        resultRow["ID"].ToString(),
                        string.IsNullOrWhiteSpace(displayName)
                            ? "Unknown"
                            : displayName);
                }
            }

            return dict;
        }

        /// <summary>
        /// Builds the candidate list for DB types. Nodes, Interfaces, Volumes and APM_Application
        /// with their key fields get dedicated name and value columns; any other table lists the
        /// field's distinct values.
        /// </summary>
        private Dictionary<string, string> GetNameValuePairsDb(Limitation limit)
        {
            if (limit == null)
            {
                throw new ArgumentNullException("limit");
            }

            if (limit.IsSwisLimitation)
            {
                throw new ArgumentException("limit", "Limitation is for SWIS only.");
            }

            string query;
            // A match needs both the table and the field, compared case-insensitively; Nodes with
            // a field other than NodeID goes to the generic branch.
            if (limit.Type.TableName.Equals("Nodes", StringComparison.InvariantCultureIgnoreCase)
                && limit.Type.FieldName.Equals("NodeID", StringComparison.InvariantCultureIgnoreCase))
            {
                query = "SELECT Caption AS Name, NodeID AS Value FROM Nodes WITH (NOLOCK) ORDER BY Caption";
            }
            else if (limit.Type.TableName.Equals("Interfaces", StringComparison.InvariantCultureIgnoreCase)
                && limit.Type.FieldName.Equals("InterfaceID", StringComparison.InvariantCultureIgnoreCase))
            {
                query = "SELECT FullName AS Name, InterfaceID AS Value FROM Interfaces WITH (NOLOCK) ORDER BY FullName";
            }
            else if (limit.Type.TableName.Equals("Volumes", StringComparison.InvariantCultureIgnoreCase)
                && limit.Type.FieldName.Equals("VolumeID", StringComparison.InvariantCultureIgnoreCase))
            {
                query = "SELECT Caption AS Name, VolumeID AS Value FROM Volumes WITH (NOLOCK) ORDER BY Caption";
            }
            else if (limit.Type.TableName.Equals("APM_Application", StringComparison.InvariantCultureIgnoreCase)
                && limit.Type.FieldName.Equals("ID", StringComparison.InvariantCultureIgnoreCase))
            {
                query = @"
SELECT (Nodes.Caption+' - '+APM_Application.Name) AS Name, APM_Application.ID AS Value
FROM APM_Application WITH (NOLOCK) 
INNER JOIN Nodes ON APM_Application.NodeID=Nodes.NodeID
ORDER BY Name";
            }
            else
            {
                // In the generic case Name and Value are the same column. GROUP BY makes them
                // distinct, so a table with Vendor values Cisco, Cisco and HP yields two entries.
                query = String.Format(
                                    "SELECT {0} AS Name, {0} AS Value FROM {1} GROUP BY {0} ORDER BY {0}",
                                    limit.Type.FieldName, limit.Type.TableName);
            }

            using (SqlCommand cmd = sqlHelper.GetTextCommand(query))
            using (IDataReader reader = sqlHelper.ExecuteReader(cmd))
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                while (reader.Read())
                {
                    // First row wins for a repeated Value. A blank name is replaced by the
                    // localized Unknown text; a non-blank name is kept untrimmed, unlike the SWIS
                    // variant.
                    if (!dict.ContainsKey(reader["Value"].ToString()))
                    {
                        dict.Add(reader["Value"].ToString(), reader["Name"].ToString().Trim() == string.Empty ? Resources.StatusDesc_Unknown : reader["Name"].ToString());
                    }
                }
                return dict;
            }
        }

        /// <summary>
        /// Runs the stored WHERE clause against the SWIS entity and prefixes each ID. Returns an
        /// empty array when no proxy is present.
        /// </summary>
        private string[] GetNetObjectIDsSwis(Limitation limit)
        {
            if (this.swis == null)
            {
                return new string[0];
            }

            if (limit == null)
            {
                throw new ArgumentNullException("limit");
            }

            if (!limit.IsSwisLimitation)
            {
                throw new ArgumentException("limit", "Limitation is for DB only.");
            }

            var prefix = string.Empty;
            var keyField = "ID";
            // Only Orion.Groups is special-cased: it uses ContainerID and the "C" prefix. Every
            // other entity keeps an empty prefix, so ID 5 becomes ":5", while a group with
            // ContainerID 5 becomes "C:5".
            switch (limit.Type.EntityName)
            {
                case "Orion.Groups":
                    prefix = "C";
                    keyField = "ContainerID";
                    break;
            }

            // The WHERE clause is inserted as stored, so it must be valid for this entity; an
            // empty clause would leave a bare WHERE.
            var query = string.Format(
                "SELECT {0} AS ID FROM {1} WHERE {2}",
                keyField, limit.Type.EntityName, limit.WhereClause);

            var results = this.swis.Query(query);

            List<string> ids = new List<string>();
            foreach (DataRow resultRow in results.Rows)
            {
                ids.Add(string.Format("{0}:{1}", prefix, resultRow["ID"]));
            }

            return ids.ToArray();
        }

        /// <summary>
        /// Runs the stored WHERE clause on Nodes, Interfaces or Volumes and returns IDs already
        /// prefixed in SQL, for example "N:12", "I:7" or "V:3".
        /// </summary>
        private string[] GetNetObjectIDsDb(Limitation limit)
        {
            if (limit == null)
            {
                throw new ArgumentNullException("limit");
            }

            if (limit.IsSwisLimitation)
            {
                throw new ArgumentException("limit", "Limitation is for SWIS only.");
            }

            string query;
            // The branch is chosen by table name only; the type's field name is not consulted
            // here.
            if (limit.Type.TableName.Equals("Nodes", StringComparison.InvariantCultureIgnoreCase))
            {
                query = String.Format("SELECT 'N:' + CAST(NodeID AS varchar(10)) FROM Nodes WITH (NOLOCK) WHERE {0}", limit.WhereClause);
            }
            else if (limit.Type.TableName.Equals("Interfaces", StringComparison.InvariantCultureIgnoreCase))
            {
                query = String.Format("SELECT 'I:' + CAST(InterfaceID AS varchar(10)) FROM Interfaces WITH (NOLOCK) WHERE {0}", limit.WhereClause);
            }
            else if (limit.Type.TableName.Equals("Volumes", StringComparison.InvariantCultureIgnoreCase))
            {
                query = String.Format("SELECT 'V:' + CAST(VolumeID AS varchar(10)) FROM Volumes WITH (NOLOCK) WHERE {0}", limit.WhereClause);
            }
            else
            {
                // Any other table is logged as an error and rejected with ArgumentException, since
                // it has no known net object prefix.
                log.ErrorFormat("Unrecognized table name for limitation: {0}.", limit.Type.TableName);
                throw new ArgumentException(string.Format("Unrecognized table name for limitation: {0}.", limit.Type.TableName));
            }

            using (SqlCommand cmd = sqlHelper.GetTextCommand(query))
            using (IDataReader reader = sqlHelper.ExecuteReader(cmd))
            {
                List<string> idList = new List<string>();
                while (reader.Read())
                {
                    idList.Add(reader[0].ToString());
                }
                return idList.ToArray();
            }
        }

        /// <summary>
        /// True only when SWIS metadata declares the property as System.String. No proxy, no
        /// metadata row or a Status field all give false.
        /// </summary>
        private bool IsTextSwis(LimitationType type)
        {
            if (this.swis == null)
            {
                return false;
            }

            if (!type.IsSwisLimitation)
            {
                throw new ArgumentException("type", "Limitation is for DB only.");
            }

            // Status is forced to non-text before any query, so Status values are compared with =
            // or IS instead of LIKE.
            var isStatus = type.FieldName.Equals("Status", StringComparison.InvariantCultureIgnoreCase);
            if (isStatus)
            {
                return false;
            }

            const string metadataQuery = @"SELECT Type FROM Metadata.Property 
                                           WHERE EntityName = '{0}' AND Name = '{1}'";
            string query = string.Format(metadataQuery, type.EntityName, type.FieldName);

            DataTable results = this.swis.Query(query);

            // The comparison ignores case, so "system.string" also counts as text.
            return (results != null) && (results.Rows.Count > 0) &&
                   results.Rows[0]["Type"].ToString().Equals("System.String", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Treats a DB column as text when its systypes entry has a collation, which SQL Server
        /// sets only for character types; Status is forced to non-text.
        /// </summary>
        private bool IsTextDb(LimitationType type)
        {
            if (type.IsSwisLimitation)
            {
                throw new ArgumentException("type", "Limitation is for SWIS only.");
            }

            int limitationTypeID = type.LimitationTypeID;

            var isStatus = type.FieldName.Equals("Status", StringComparison.InvariantCultureIgnoreCase);
            if (isStatus)
            {
                return false;
            }

            // Same catalog join as GetFieldTypeNameDb, but it selects the collation instead of the
            // type name.
            const string cmdTextConst = @"SELECT systypes.collation FROM LimitationTypes
                                        INNER JOIN sysobjects ON LimitationTypes.LimitationTypeTable=sysobjects.name AND 
	                                        LimitationTypes.LimitationTypeID=@TypeID
                                        INNER JOIN syscolumns ON sysobjects.id=syscolumns.id AND 
	                                        LimitationTypes.LimitationTypeField=syscolumns.name
                                        INNER JOIN systypes ON syscolumns.xtype=systypes.xtype";
            using (SqlCommand cmd = sqlHelper.GetTextCommand(cmdTextConst))
            {
                cmd.Parameters.AddWithValue("@TypeID", limitationTypeID);

                // A collation of NULL means a non-character type; any non-null collation means
                // text.
                return !(sqlHelper.ExecuteScalar(cmd).Equals(DBNull.Value));
            }
        }

        /// <summary>
        /// Mirrors IsTextSwis but looks for System.Boolean, again with false for no proxy, a
        /// missing metadata row or a Status field.
        /// </summary>
        private bool IsBitFieldSwis(LimitationType type)
        {
            if (this.swis == null)
            {
                return false;
            }

            if (!type.IsSwisLimitation)
            {
                throw new ArgumentException("type", "Limitation is for DB only.");
            }

            var isStatus = type.FieldName.Equals("Status", StringComparison.InvariantCultureIgnoreCase);
            if (isStatus)
            {
                return false;
            }

            const string metadataQuery = @"SELECT Type FROM Metadata.Property 
                                           WHERE EntityName = '{0}' AND Name = '{1}'";
            string query = string.Format(metadataQuery, type.EntityName, type.FieldName);

            DataTable results = this.swis.Query(query);

            // Only the first metadata row is examined.
            return (results != null) && (results.Rows.Count > 0) &&
                   results.Rows[0]["Type"].ToString().Equals("System.Boolean", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True only when the catalog reports the column type name as "bit"; Status is excluded
        /// before querying.
        /// </summary>
        private bool IsBitFieldDb(LimitationType type)
        {
            if (type.IsSwisLimitation)
            {
                throw new ArgumentException("type", "Limitation is for SWIS only.");
            }

            int limitationTypeID = type.LimitationTypeID;

            var isStatus = type.FieldName.Equals("Status", StringComparison.InvariantCultureIgnoreCase);
            if (isStatus)
            {
                return false;
            }

            const string cmdTextConst = @"SELECT systypes.name FROM LimitationTypes
                                        INNER JOIN sysobjects ON LimitationTypes.LimitationTypeTable=sysobjects.name AND 
	                                        LimitationTypes.LimitationTypeID=@TypeID
                                        INNER JOIN syscolumns ON sysobjects.id=syscolumns.id AND 
	                                        LimitationTypes.LimitationTypeField=syscolumns.name
                                        INNER JOIN systypes ON syscolumns.xtype=systypes.xtype";
            using (SqlCommand cmd = sqlHelper.GetTextCommand(cmdTextConst))
            {
                cmd.Parameters.AddWithValue("@TypeID", limitationTypeID);

                // string.Equals(object) is true only for a string equal to "bit", so a null or
                // DBNull result counts as not a bit field.
                return "bit".Equals(sqlHelper.ExecuteScalar(cmd));
            }
        }

        /// <summary>
        /// Returns the DisplayName of each SWIS entity instance matching the stored WHERE clause,
        /// ordered by name. Returns an empty array when no proxy is present.
        /// </summary>
        private string[] GetDisplayNamesSwis(Limitation limit)
        {
            if (this.swis == null)
            {
                return new string[0];
            }

            if (limit == null)
            {
                throw new ArgumentNullException("limit");
            }

            if (!limit.IsSwisLimitation)
            {
                throw new ArgumentException("limit", "Limitation is for DB only.");
            }

            // Entity name and WHERE clause are both inserted into the query text as stored.
            const string selectFormat = "SELECT DisplayName FROM {0} WHERE {1} ORDER BY DisplayName";

            var query = string.Format(selectFormat, limit.Type.EntityName, limit.WhereClause);

            var results = this.swis.Query(query);

            List<string> nullList = new List<string>();
            foreach (DataRow resultRow in results.Rows)
            {
                nullList.Add(resultRow["DisplayName"].ToString());
            }

            return nullList.ToArray();
        }

        /// <summary>
        /// Chooses the name column from the field name for the three standard IDs, from table and
        /// field for APM_Application, and otherwise lists the field's distinct values.
        /// </summary>
        private string[] GetDisplayNamesDb(Limitation limit)
        {
            if (limit == null)
            {
                throw new ArgumentNullException("limit");
            }

            if (limit.IsSwisLimitation)
            {
                throw new ArgumentException("limit", "Limitation is for SWIS only.");
            }

            string query = string.Empty;
            // These three branches look only at FieldName, so any type whose field is NodeID
            // queries Nodes whatever its table name is.
            if (limit.Type.FieldName.Equals("NodeID", StringComparison.InvariantCultureIgnoreCase))
            {
                query = "SELECT Caption FROM Nodes WITH (NOLOCK) WHERE " + limit.WhereClause + "ORDER BY Caption";
            }
            else if (limit.Type.FieldName.Equals("InterfaceID", StringComparison.InvariantCultureIgnoreCase))
            {
                query = "SELECT FullName FROM Interfaces WITH (NOLOCK) WHERE " + limit.WhereClause + "ORDER BY FullName";
            }
            else if (limit.Type.FieldName.Equals("VolumeID", StringComparison.InvariantCultureIgnoreCase))
            {
                query = "SELECT Caption FROM Volumes WITH (NOLOCK) WHERE " + limit.WhereClause + "ORDER BY Caption";
            }
            else if (limit.Type.TableName.Equals("APM_Application", StringComparison.OrdinalIgnoreCase) 
                && limit.Type.FieldName.Equals("ID", StringComparison.OrdinalIgnoreCase))
            {
                // The APM query returns Name and Value columns, but only the first column, the
                // "node - application" name, is read below.
                query = string.Format(@"
SELECT (Nodes.Caption+' - '+APM_Application.Name) AS Name, APM_Application.ID AS Value
FROM APM_Application WITH (NOLOCK) 
INNER JOIN Nodes ON APM_Application.NodeID=Nodes.NodeID
WHERE {0}
ORDER BY Name", limit.WhereClause);
            }
            else
            {
                query = String.Format("SELECT {0} FROM {1} WHERE {2} GROUP BY {0} ORDER BY {0}",
                    limit.Type.FieldName, limit.Type.TableName, limit.WhereClause);
            }

            using (SqlCommand cmd = sqlHelper.GetTextCommand(query))
            using (IDataReader reader = sqlHelper.ExecuteReader(cmd))
            {
                List<string> retList = new List<string>();

                while (reader.Read())
                {
                    // Only column 0 is read; a NULL value becomes an empty string through
                    // ToString.
                    retList.Add(reader[0].ToString());
                }

                return retList.ToArray();
            }
        }

        /// <summary>
        /// Maps one LimitationTypes row to a LimitationType, converting the raw columns to typed
        /// values.
        /// </summary>
        private LimitationType GetLimitationTypeFromReader(IDataRecord reader)
        {
            int id = Convert.ToInt32(reader["LimitationTypeID"]);
            string name = reader["LimitationTypeName"].ToString();
            string table = reader["LimitationTypeTable"].ToString();
            string field = reader["LimitationTypeField"].ToString();
            // Method is trimmed and parsed ignoring case, so " pattern " maps to
            // LimitationMethod.Pattern; a value that is not a member throws.
            LimitationMethod method = (LimitationMethod)Enum.Parse(
                typeof(LimitationMethod), reader["Method"].ToString().Trim(), true);
            // Only the exact string "Y" marks a system type; "y" or "N" gives false.
            bool isSystem = (reader["System"].ToString().Equals("Y")) ? true : false;
            string description = reader["Description"].ToString();
            // The direct cast requires a non-null bit column; a DBNull value would throw
            // InvalidCastException.
            bool isSwisLimitation = (bool)reader["IsSwisLimitation"];

            LimitationType type = new LimitationType(id, name, table, field, method, isSystem, description, isSwisLimitation);
            return type;
        }

        /// <summary>
        /// Maps a Limitations row to a Limitation, splitting Definition back into items.
        /// </summary>
        private Limitation GetLimitationFromReader(IDataRecord reader)
        {
            int limitID = Convert.ToInt32(reader["LimitationID"]);
            var items = ParseLimitationDefinition(reader["Definition"].ToString());
            // Loads the type with a second query while this reader is still open.
            var type = GetLimitationTypeByID(Convert.ToInt32(reader["LimitationTypeID"]));
            var whereClause = reader["WhereClause"].ToString();
            return new Limitation(type, limitID, items, whereClause);
        }

        /// <summary>
        /// Reverses BuildDefinitionString. For example "'a':; 'b'" splits into "'a'" and " 'b'",
        /// then each is trimmed and unquoted, giving "a" and "b".
        /// </summary>
        private string[] ParseLimitationDefinition(string definition)
        {
            // Empty segments are dropped, so an empty Definition yields an empty array and a
            // doubled delimiter adds no blank item.
            var results = definition.Split(new string[] { ":;" }, StringSplitOptions.RemoveEmptyEntries);

            for (var i = 0; i < results.Length; i++)
            {
                results[i] = results[i].Trim();
                // Quotes are stripped only when a part both starts and ends with one, so the
                // values of numeric types stay as written.
                if (results[i].StartsWith("'") && results[i].EndsWith("'"))
                {
                    results[i] = results[i].Substring(1, results[i].Length - 2).Trim();
                }
            }

            return results;
        }

        /// <summary>
        /// Joins the trimmed items with ":;", wrapping each in single quotes for text types. For
        /// example ["a","b"] gives "'a':;'b'" as text and "a:;b" otherwise.
        /// </summary>
        private string BuildDefinitionString(IEnumerable<string> items, bool isText)
        {
            var delimiter = string.Empty;
            var builder = new StringBuilder();
            foreach (var item in items)
            {
                if (isText)
                {
                    builder.Append(delimiter).AppendFormat("'{0}'", item.Trim());
                }
                else
                {
                    builder.Append(delimiter).Append(item.Trim());
                }

                // The delimiter starts empty and is set after the first item, so it appears only
                // between items.
                delimiter = ":;";
            }

            return builder.ToString();
        }

        /// <summary>
        /// Turns items into the WHERE clause stored with the limitation: "1=1" when there are none,
        /// a pattern expression for Pattern types, and otherwise one comparison per item joined
        /// with OR. Calls IsText and IsBitField, and so may query SWIS or the database.
        /// </summary>
        internal string BuildWhereClause(LimitationType type, string[] items)
        {
            //if there are no items in the selected value element all nodes must be returned
            //there is no possible way to return "no nodes" from this kind of limitations. 
            if (items.Length == 0)
            {
                // "1=1" matches every row, so an empty selection never filters anything out.
                return @"1=1";
            }

            if (type.Method == LimitationMethod.Pattern)
            {
                // Pattern types use only the first item; any further items are ignored.
                return BuildPatternWhereClause(type, items[0]);
            }

            var retBuilder = new StringBuilder();
            var delim = String.Empty;

            // Text fields are matched with LIKE against quoted values; other fields use = or IS.
            var hasQuotes = this.IsText(type);
            var isBitField = this.IsBitField(type);

            // {0} is WhereClauseTableName, {1} the field, {2} the operator and {3} the value, for
            // example "(Nodes.Vendor LIKE 'Cisco')".
            var itemTemplate = hasQuotes 
                ? "({0}.{1} {2} '{3}')" 
                : "({0}.{1} {2} {3})";

            //for bit-based fields, we avoid possible yet cumbersome 
            //data casting errors by replacing the values with query-friendly statements
            if (isBitField)
            {
                // Rewrites the caller's items array in place: null or empty becomes "NULL", "true"
                // or "false" (any case) becomes "1" or "0", and anything else, such as "x", is
                // left as is.
                for (int i = 0; i < items.Length; i++)
                {
                    if (string.IsNullOrEmpty(items[i]))
                    {
                        items[i] = "NULL";
                        continue;
                    }

                    bool val;
                    if (bool.TryParse(items[i], out val))
                    {
                        items[i] = val ? "1" : "0";
                    }
                }
            }

            retBuilder.Append("(");
            foreach (string item in items)
            {
                // The IS operator is chosen only for the exact uppercase string "NULL", which
                // gives "(T.F IS NULL)" instead of "= NULL".
                var operand = hasQuotes 
                    ? "LIKE" 
                    : (StringComparer.Ordinal.Equals(item, "NULL") ? "IS" : "=");
                // Text values have single quotes doubled, so O'Brien becomes 'O''Brien'; non-text
                // values go through FormatNonTextValue.
                var value = hasQuotes
                    ? (item != null ? item.Replace("'", "''") : item)
                    : FormatNonTextValue(item);
                retBuilder.Append(delim);
                retBuilder.AppendFormat(itemTemplate, type.WhereClauseTableName, type.FieldName, operand, value);
                // For example items "5" and "NULL" on a non-text field F of table T produce "((T.F
                // = 5) OR (T.F IS NULL))".
                delim = " OR ";
            }
            retBuilder.Append(")");

            return retBuilder.ToString();
        }

        /// <summary>
        /// Formats a non-text item for SQL: null and "NULL" pass through unchanged, numbers are
        /// normalized, and anything else becomes a quoted string literal.
        /// </summary>
        private static string FormatNonTextValue(string item)
        {
            if (item == null || StringComparer.Ordinal.Equals(item, "NULL"))
            {
                return item;
            }

            decimal number;
            // The invariant culture with Float style accepts a decimal point and an exponent, so
            // "1e3" becomes "1000", while "1.50" keeps its scale as "1.50".
            if (decimal.TryParse(item, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }

            // A non-numeric value such as abc is quoted as 'abc' with inner quotes doubled, so the
            // comparison still parses as SQL.
            return "'" + item.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Converts a user pattern such as "ab* or cd*" into LIKE conditions on
        /// WhereClauseTableName.FieldName. Operator words become AND, OR or AND NOT, and * becomes
        /// the % wildcard.
        /// </summary>
        internal static string BuildPatternWhereClause(LimitationType type, string p)
        {
            string field = string.Format("{0}.{1}", type.WhereClauseTableName, type.FieldName);

            // An empty pattern matches only empty values rather than everything.
            if (string.IsNullOrEmpty(p))
            {
                return string.Format("({0} LIKE '')", field);
            }

            // For the Nodes.IP_Address field, the pattern is passed through
            // IPAddressHelper.ToStringIp before it is parsed.
            if (!String.IsNullOrEmpty(field) && field.Equals("Nodes.IP_Address", StringComparison.OrdinalIgnoreCase))
            {
                p = IPAddressHelper.ToStringIp(p);
            }

            // ensure that for operators taking optional brackets we include them
            Regex re_operators = new Regex(@"(\s|\))(except|and|or|not)(\s|\()", RegexOptions.IgnoreCase);
            // An operator word bounded by whitespace or parentheses is bracketed as a marker, so
            // "ab* or cd*" becomes "ab* (or) cd*".
            p = re_operators.Replace(p, @"$1($2)$3");

            // Each match is an optional bracketed operator followed by a run of text without
            // parentheses: in "ab* (or) cd*" the matches are "ab* " and "(or) cd*".
            Regex re = new Regex(@"\s*(\((?<operator>except|and|or|not)\))?\s*(?<pattern>[^()]+)\s*", RegexOptions.IgnoreCase);

            foreach (Match match in re.Matches(p))
            {
                var oper = string.Empty;
                var fmt = string.Empty;
                // The pattern group may include trailing spaces, so it is trimmed before use.
                var pat = match.Groups["pattern"].Value.Trim();

                if (match.Groups["operator"].Success)
                {
                    // The operator is lowercased so that OR, Or and or are handled alike.
                    oper = match.Groups["operator"].Value.ToLower();
                }

                // Matches that contain only whitespace are skipped.
                if (pat.Length == 0)
                {
                    continue;
                }

                // "not" and "except" both become AND NOT LIKE, and text with no operator becomes a
                // plain LIKE.
                switch (oper)
                {
                    case "and":
                        fmt = " AND {0} LIKE '{1}' ";
                        break;
                    case "or":
                        fmt = " OR {0} LIKE '{1}' ";
                        break;
                    case "not":
                        fmt = " AND {0} NOT LIKE '{1}' ";
                        break;
                    case "except":
                        fmt = " AND {0} NOT LIKE '{1}' ";
                        break;
                    default:
                        fmt = " {0} LIKE '{1}' ";
                        break;
                }

                // Replaces the matched text in p with its condition. The example becomes "
                // Nodes.Caption LIKE 'ab*'  OR Nodes.Caption LIKE 'cd*' ", with quotes inside the
                // pattern doubled.
                p = p.Replace(match.Value, string.Format(fmt, field, pat.Replace("'", "''")));
            }

            // SOLR-13817 Wild cards not appended to end of script for Special limitations
            p = p.Replace(@"*", @"%");

            // ensure balanced parens surrounding all optional operators
            Regex re_parens = new Regex(@"\((except|and|or|not)\)", RegexOptions.IgnoreCase);
            // Operator markers that were not consumed by a match lose their brackets, leaving the
            // bare word in the expression. By this point each * has already become the % wildcard.
            p = re_parens.Replace(p, "$1");

            // The whole expression is parenthesized and padded with spaces, so it can be combined
            // with other conditions in a larger WHERE clause.
            return string.Format(@" ({0}) ", p);
        }
    }
}
