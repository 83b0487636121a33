/*
 * Reads and changes groups and their members through an information-service query proxy. Most
 * methods build query text with string formatting, run it, and turn the rows into DataTables,
 * PageableDataTables, or Container and ContainerMember models. One proxy is created in the
 * constructor, shared by most query methods, and released by Dispose; a few methods open their own
 * short-lived proxy, and one reads the database directly through SqlHelper. The grid methods check
 * the sort column and direction, build where clauses, run a count query and a paged query, then
 * rewrite some row values. Write operations call named verbs through SWISVerbsHelper.InvokeV3, log
 * any service fault with its parameters, and rethrow it as one of the nested exception types.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.InformationService;
using ValteMex.Orion.Web.DisplayTypes;
using System.Text;
using ValteMex.Orion.Web.Helpers;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Web.Containers;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Shared;
using ValteMex.Logging;
using ValteMex.InformationService.Contract2;
using System.ServiceModel;
using Container = ValteMex.Orion.Core.Common.Models.Container;
using ContainerMember = ValteMex.Orion.Core.Common.Models.ContainerMember;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// Data access for groups. An instance owns the proxy in swis, so it must be disposed, for
    /// example in a using block, once the caller is done with it.
    /// </summary>
    public class ContainersDAL : IDisposable
    {
        /// <summary>
        /// Used as the FROM target for group queries. It is also the member entity type that marks
        /// a member row as a group, which GetChildren compares to set IsGroup.
        /// </summary>
        public const string Entity = "Orion.Groups";
        /// <summary>
        /// Entity name passed to every verb call, so create, update, delete and definition changes
        /// all go through this one verb target.
        /// </summary>
        public const string VerbsEntity = "Orion.Container";
        /// <summary>
        /// Shared by every instance. It is used only in the catch blocks of the verb wrappers, to
        /// record the parameters and the fault before the fault is rethrown.
        /// </summary>
        static readonly Log log = new Log();
        /// <summary>
        /// Proxy shared by the instance query methods. GetContainersForGrid, GetContainersChildren
        /// and GetGroupsByProperty do not use it and create their own proxy.
        /// </summary>
        InformationServiceProxy swis;

        /// <summary>
        /// Opens the shared proxy at once, so constructing the class already creates a service
        /// client.
        /// </summary>
        public ContainersDAL()
        {
            swis = InformationServiceProxy.CreateV3();
        }

        /// <summary>
        /// Releases only the shared proxy. Proxies opened inside individual methods are disposed by
        /// their own using blocks.
        /// </summary>
        public void Dispose()
        {
            swis.Dispose();
        }

        /// <summary>
        /// Grid query with no name search and with nested groups included (onlyRoot false).
        /// </summary>
        public PageableDataTable GetItemsForGrid(int pageSize, int startRowNumber, string sortColumn, string sortDirection, string groupBy)
        {
            return GetItemsForGrid(pageSize, startRowNumber, sortColumn, sortDirection, groupBy, string.Empty, false);
        }

        /// <summary>
        /// True when the name starts with a letter or underscore and contains only letters, digits
        /// and underscores. For example, "Name" and "_x1" pass, while "C.Name", "1abc", "a b", null
        /// and "" fail. It guards every sort column and property name that is placed straight into
        /// query text.
        /// </summary>
        private static bool IsIdentifier(string name)
        {
            return !string.IsNullOrEmpty(name)
                && (char.IsLetter(name[0]) || name[0] == '_')
                && name.All(ch => char.IsLetterOrDigit(ch) || ch == '_');
        }

        /// <summary>
        /// Case-insensitive check. "desc" and "DESC" give "DESC". Any other value, including null
        /// and "down", gives "ASC", so only these two words ever reach ORDER BY.
        /// </summary>
        private static string NormalizeSortDirection(string sortDirection)
        {
            return string.Equals(sortDirection, "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
        }

        /// <summary>
        /// Joins the conditions into one clause: the first gets "where " and each later one gets "
        /// and ". For example, ["a=1", "b=2"] gives "where a=1 and b=2", and no conditions give "".
        /// Conditions are not wrapped in parentheses, so a condition that contains OR must bring
        /// its own.
        /// </summary>
        private string BuildWhere(IEnumerable<string> whereConditions)
        {
            // The sequence is enumerated here and again in the loop. A deferred sequence such as
            // the Concat passed in by the "none" branch is therefore evaluated twice.
            if (!whereConditions.Any())
            {
                return "";
            }

            var sb = new StringBuilder();
            foreach (string i in whereConditions)
            {
                // An empty builder means no condition has been written yet, so the keyword comes
                // before the first one.
                if (sb.Length == 0)
                {
                    sb.Append("where ");
                }
                else
                {
                    sb.Append(" and ");
                }
                sb.Append(i);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Chooses one of three query shapes from groupBy. "status" gives one row per status found
        /// among groups. "none" gives the groups themselves. Any other value is taken as a member
        /// entity type and gives the distinct members of that type. All three shapes project ID,
        /// Name, ObjectType, Description, RollupType, the three flags, Entity, Status, Definition
        /// and PlainName, so one grid can bind any of them. A null groupBy throws
        /// NullReferenceException at the first Equals check.
        /// </summary>
        public PageableDataTable GetItemsForGrid(int pageSize, int startRowNumber, string sortColumn, string sortDirection, string groupBy, string search, bool onlyRoot)
        {
            string selectStmt = string.Empty;
            string selectCountStmt = string.Empty;
            // Set only by the branches that select AncestorNames and AncestorUrls. The status
            // branch leaves it false because its rows have no such columns for the later casts to
            // read.
            bool addPlainName = false;
            // Holds the optional LEFT JOIN used by onlyRoot. It is empty otherwise, so the {from}
            // slot in each query stays blank.
            string from = "";

            // The sort column is placed straight into ORDER BY, so anything that is not a plain
            // identifier falls back to Name.
            if (!IsIdentifier(sortColumn))
            {
                sortColumn = "Name";
            }
            sortDirection = NormalizeSortDirection(sortDirection);

            var whereConditions = new List<string>();
            // Joins each group to any membership row where that group is itself a member of
            // another group. Keeping only rows with no match (mx.MemberUri is null) leaves the
            // groups that have no parent group.
            if (onlyRoot)
            {
                from = "LEFT JOIN Orion.ContainerMembers mx ON mx.MemberEntityType = 'Orion.Groups' AND mx.MemberPrimaryID=c.ContainerID";
                whereConditions.Add("mx.MemberUri is null");
            }
            // The search text is used as a LIKE pattern exactly as given, so any wildcards come
            // from the caller. Single quotes are doubled: o'b% becomes Name Like 'o''b%'.
            if (!string.IsNullOrEmpty(search))
            {
                whereConditions.Add(string.Format("Name Like '{0}'", search.Replace("'", "''")));
            }
            if (groupBy.Equals("status", StringComparison.OrdinalIgnoreCase))
            {
                // These columns are constants in the status projection, so a request to sort by
                // one of them is redirected to Name.
                string[] nonStatusColumns = new string[] { "ObjectType", "Description", "RollupType", "Entity", "Definition" };
                if (nonStatusColumns.Any(c => c == sortColumn))
                {
                    sortColumn = "Name";
                }
                // Built once and shared by the page query and the count query, so both filter the
                // same rows.
                var where = BuildWhere(whereConditions);
                // The ID has the form "status-" followed by the status id.
                // GetContainersGroupedUnderItem splits it on '-' later. DISTINCT leaves one row
                // per status present. WITH ROWS is 1-based and inclusive: startRowNumber 20 with
                // pageSize 10 reads rows 21 to 30.
                selectStmt = string.Format(@"SELECT DISTINCT 'status-' + ToString(si.StatusId) AS ID,
                                            si.ShortDescription AS Name,
                                            '{0}' AS ObjectType, 
                                            '' AS Description,
                                            '' AS RollupType,
                                            1 AS IsExpandable,
                                            0 AS IsGroup,
                                            0 AS IsQuery,
                                            '{1}' AS Entity,
                                            si.StatusId AS Status,
                                            '' AS Definition,
                                            si.ShortDescription AS PlainName
                                        FROM Orion.StatusInfo si JOIN {1} c
                                          ON si.StatusId = c.Status
										{6} {7}
                                        ORDER BY {2} {3}
                                        WITH ROWS {4} TO {5}", Resources.WEBJS_AK0_6, Entity, sortColumn, sortDirection, startRowNumber + 1, startRowNumber + pageSize, from, where);
                // Counts distinct status ids with the same join and filter as the page query, so
                // the total matches the number of rows the paging can reach.
                selectCountStmt = string.Format(@"SELECT COUNT(DISTINCT si.StatusId) AS TotalRows
                                            FROM Orion.StatusInfo si JOIN {0} c
                                              ON si.StatusId = c.Status
												{1} {2}", Entity, from, where);
            }
            else if (groupBy.Equals("none", StringComparison.OrdinalIgnoreCase))
            {
                // In the ungrouped view only ObjectType and Definition are redirected to Name.
                string[] nonStatusColumns = new string[] { "ObjectType", "Definition" };
                if (nonStatusColumns.Any(c => c == sortColumn))
                {
                    sortColumn = "Name";
                }
                // The FROM clause below is a cross join of groups with Metadata.Entity. The extra
                // FullName condition keeps only the metadata row that describes groups, which
                // gives one row per group. The condition is added only for this page query.
                var where = BuildWhere(whereConditions.Concat(new string[] { "me.FullName = 'Orion.Groups'" }));
                // Each group's Name is later replaced by a full name built from its ancestor
                // arrays, while PlainName keeps the bare name.
                addPlainName = true;
                selectStmt = string.Format(@"
                    SELECT ContainerID AS ID, 
                           c.Name, 
                           me.DisplayName AS ObjectType, 
                           c.Description,
                           RollupType,
                           1 AS IsExpandable,
                           1 AS IsGroup,
                           0 AS IsQuery,
                           c.InstanceType AS Entity,
                           c.Status AS Status,
                           '' AS Definition,
                           c.Name AS PlainName,
                           AncestorDisplayNames AS AncestorNames,
                           AncestorDetailsUrls AS AncestorUrls
                    FROM {0} c, Metadata.Entity me
					{5} {6} 
                    ORDER BY {1} {2}
                    WITH ROWS {3} TO {4}", Entity, sortColumn, sortDirection, startRowNumber + 1, startRowNumber + pageSize, from, where);
                where = BuildWhere(whereConditions);
                // Reads groups without Metadata.Entity, so the where clause is rebuilt without the
                // entity condition before this count runs.
                selectCountStmt = string.Format(@"SELECT COUNT(DISTINCT ContainerID) AS TotalRows
                                            FROM {0} c
											{1} {2}", Entity, from, where);
            }
            else
            {
                // Here groupBy is a member entity type name such as Orion.Nodes. RollupType and
                // Definition are constants in this projection.
                string[] nonStatusColumns = new string[] { "RollupType", "Definition" };
                if (nonStatusColumns.Any(c => c == sortColumn))
                {
                    sortColumn = "Name";
                }
                // Inserted first so the entity type comes straight after "where". With groupBy
                // Orion.Nodes, onlyRoot true and search a%, the clause is "where
                // m.MemberEntityType = 'Orion.Nodes' and mx.MemberUri is null and Name Like 'a%'".
                whereConditions.Insert(0, string.Format("m.MemberEntityType = '{0}'", groupBy.Replace("'", "''")));
                var where = BuildWhere(whereConditions);

                addPlainName = true;

                // This query has no alias c, so the join is rebuilt on m.ContainerID. It then
                // keeps members whose container is not nested in another group.
                if (onlyRoot)
                {
                    from = "LEFT JOIN Orion.ContainerMembers mx ON mx.MemberEntityType = 'Orion.Groups' AND mx.MemberPrimaryID=m.ContainerID";
                }

                // The ID joins entity type and primary id, for example "Orion.Nodes-12", which
                // GetContainersGroupedUnderItem parses. DISTINCT merges a member that belongs to
                // several groups into one row. The format places {5} (from) before {4} (where), so
                // the join always comes before the filter.
                selectStmt = string.Format(@"SELECT DISTINCT m.MemberEntityType + '-' + ToString(m.MemberPrimaryID) AS ID,
                                            m.DisplayName AS Name,
                                            me.DisplayName AS ObjectType,
                                            m.Description AS Description,
                                            '' AS RollupType,
                                            1 AS IsExpandable,
                                            0 AS IsGroup,
                                            0 AS IsQuery,
                                            m.MemberEntityType AS Entity,
                                            m.Status AS Status,
                                            '' AS Definition,
                                            m.DisplayName AS PlainName,
                                            m.MemberAncestorDisplayNames AS AncestorNames,
                                            m.MemberAncestorDetailsUrls AS AncestorUrls
                                        FROM Orion.ContainerMembers m LEFT JOIN Metadata.Entity me
                                            ON me.FullName = m.MemberEntityType
                                        {5} {4}
                                        ORDER BY {0} {1}
                                        WITH ROWS {2} TO {3}",
                    sortColumn, sortDirection, startRowNumber + 1, startRowNumber + pageSize, where, from);

                // Counts distinct member primary ids with the same join and filter. The {1} {0}
                // order keeps the join before the where clause, as in the page query.
                selectCountStmt = string.Format(@"SELECT COUNT(DISTINCT m.MemberPrimaryID) AS TotalRows
                                            FROM Orion.ContainerMembers m LEFT JOIN Metadata.Entity me
                                                ON me.FullName = m.MemberEntityType
                                            {1} {0}", where, from);
            }

            // The count query runs before the page query. Both go through the shared proxy.
            var countTable = swis.Query(selectCountStmt);

            long totalRowsCount = 0;
            // The total stays 0 when the count query returns no row or a value that does not parse
            // as a long.
            if (countTable.Rows.Count > 0)
            {
                long.TryParse(countTable.Rows[0][0].ToString(), out totalRowsCount);
            }

            var resultTable = swis.Query(selectStmt);

            foreach (DataRow row in resultTable.Rows)
            {
                if (addPlainName)
                {
                    // Overwrites the display Name with the full name built from the ancestor
                    // arrays. Both columns must hold string arrays for the casts to succeed.
                    row["Name"] = FullNameHelper.GenerateFullName((string[])row["AncestorNames"], (string[])row["AncestorUrls"]);
                }                
                // Only non-blank rollup values are localized. The constant '' from the member
                // branch is skipped. The cast expects a string value, not DBNull.
                if(!string.IsNullOrWhiteSpace((string)row["RollupType"]))
                {
                    row["RollupType"] = ((string)row["RollupType"]).LocalizeEvaluationMethodFromString();
                }
            }

            
            // Pairs the current page of rows with the total from the count query so the grid can
            // compute its page count.
            return new PageableDataTable(resultTable, totalRowsCount);
        }

        /// <summary>
        /// int.MinValue fails the maxCount &gt;= 0 test below, so no TOP limit is applied.
        /// </summary>
        public DataTable GetChildren(int containerId)
        {
            return GetChildren(containerId, int.MinValue);
        }

        /// <summary>
        /// A null filter becomes the always-true condition 1=1 in the definition query.
        /// </summary>
        public DataTable GetChildren(int containerId, int maxCount)
        {
            return GetChildren(containerId, maxCount, null);
        }

        public DataTable GetChildren(int containerId, int maxCount, string filter)
        {
            // The schema is declared up front so rows of both kinds share one shape, and so an
            // empty group still returns a table with all its columns.
            DataTable childTable = new DataTable();
            childTable.Columns.Add("ID", typeof(int));
            childTable.Columns.Add("Name", typeof(string));
            childTable.Columns.Add("ObjectType", typeof(string));
            childTable.Columns.Add("Description", typeof(string));
            childTable.Columns.Add("RollupType", typeof(string));
            childTable.Columns.Add("IsExpandable", typeof(bool));
            childTable.Columns.Add("IsGroup", typeof(bool));
            childTable.Columns.Add("IsQuery", typeof(bool));
            childTable.Columns.Add("Entity", typeof(string));
            childTable.Columns.Add("Status", typeof(int));
            childTable.Columns.Add("Definition", typeof(string));
            childTable.Columns.Add("PlainName", typeof(string));

            // maxCount 5 gives "TOP 5 ", and any negative value gives no TOP clause. Definitions
            // are read in descending name order; the InsertAt below relies on that order.
            string queryName = string.Format(@"
                    SELECT {0}
                           md.Definition AS Definition,
                           md.DefinitionID AS DefinitionID,
                           md.Name AS DefinitionName
                    FROM Orion.ContainerMemberDefinition md
                    WHERE md.ContainerID = {1} AND {2}
                    ORDER BY md.Name DESC",
                maxCount >= 0 ? string.Format("TOP {0} ", maxCount) : string.Empty,
                containerId,
                string.IsNullOrEmpty(filter) ? "1=1" : filter);
            DataTable containerMembers = swis.Query(queryName);
            foreach (DataRow dr in containerMembers.Rows)
            {
                // Dynamic queries cannot be expanded, so their row has IsExpandable and IsGroup
                // false and IsQuery true.
                if (dr["Definition"].ToString().StartsWith("filter:/", StringComparison.InvariantCultureIgnoreCase))
                {
                    DataRow childRow = childTable.NewRow();
                    childRow["IsGroup"] = false;
                    childRow["IsExpandable"] = false;
                    childRow["IsQuery"] = true;
                    // For query rows the ID is the definition id. For member rows it is the
                    // member's primary id.
                    childRow["ID"] = dr["DefinitionID"];
                    childRow["Name"] = FullNameHelper.GenerateDynamicQueryFullName(dr["DefinitionName"].ToString(), dr["Definition"].ToString());
                    childRow["PlainName"] = dr["DefinitionName"];
                    childRow["ObjectType"] = Resources.LIBCODE_TM0_9;
                    childRow["Definition"] = dr["Definition"];
                    // Inserting each row at the front reverses the descending order. Names C, B, A
                    // arrive in that order and end up as A, B, C at the top, ahead of every member
                    // row.
                    childTable.Rows.InsertAt(childRow, 0);
                }                
            }

            // Capacity is maxCount when it is positive and 0 otherwise, so int.MinValue does not
            // throw.
            List<string> uris = new List<string>(Math.Max(maxCount, 0));
            // Keeps only definitions that are entity URIs, in the same order as the definition
            // query returned them.
            uris.AddRange(
                from DataRow row in containerMembers.Rows
                where row["Definition"].ToString().StartsWith("swis://",
                StringComparison.InvariantCultureIgnoreCase)
                select (string)row["Definition"]);


            // With no URIs there is nothing to resolve, and the table holds only dynamic-query
            // rows, or nothing at all.
            if (uris.Count <= 0)
            {
                return childTable;
            }

            // The index carries over between passes of the do loop. Each pass takes up to 1000
            // URIs from where the previous pass stopped.
            int index = 0;
            do
            {
                StringBuilder sb = new StringBuilder();

                // The inner query reads this group's member rows and left-joins groups, so
                // RollupType is filled only when the member is itself a group. The outer join to
                // Metadata.Entity supplies the display type. Entity is used both as the joined
                // table and as the quoted member type. The text ends inside an open parenthesis
                // that the URI list fills.
                sb.AppendFormat(@"
                        SELECT m2.ID,
                               m2.Name,
                               me.DisplayName AS ObjectType, 
                               m2.Description,
                               m2.RollupType,
                               m2.Entity,
                               m2.Status,
                               m2.AncestorNames,
                               m2.AncestorUrls,
                               me.Name AS ObjectTypeBackup,
                               m2.Definition
                        FROM Metadata.Entity me JOIN (
                                SELECT m.MemberPrimaryID AS ID,
                                       m.DisplayName AS Name,
                                       m.Description AS Description,
                                       m.MemberEntityType AS Entity,
                                       m.Status AS Status,
                                       m.DisplayName AS PlainName,
                                       m.MemberAncestorDisplayNames AS AncestorNames,
                                       m.MemberAncestorDetailsUrls AS AncestorUrls,
                                       m.MemberUri AS Definition,
                                       c.RollupType AS RollupType
                                FROM Orion.ContainerMembers AS m
                                LEFT JOIN {0} c
				                          ON c.ContainerID = m.MemberPrimaryID AND m.MemberEntityType = '{0}'
                                WHERE m.ContainerID = {1}
                                    AND (m.MemberUri = ", Entity, containerId.ToString());

                var firstUri = true;

                // Adds URIs joined by " OR m.MemberUri = ". The index is incremented before the
                // modulo test, so a pass stops right after its 1000th URI. For 2500 URIs, the
                // passes take 0–999, 1000–1999 and 2000–2499, which makes three queries.
                while (index < uris.Count)
                {
                    if (!firstUri)
                    {
                        sb.Append(" OR m.MemberUri = ");
                    }
                    sb.AppendFormat("'{0}'", uris[index]);
                    firstUri = false;

                    index++;
                    if (index % 1000 == 0)
                    {
                        break;
                    }
                }

                // Closes both the OR list and the subquery. Each batch is sorted by PlainName only
                // within itself, so with several batches the overall order runs batch by batch.
                sb.Append(@")) m2
                        ON me.FullName = m2.Entity
                    ORDER BY PlainName");


                DataTable containerItems = swis.Query(sb.ToString());
                foreach (DataRow rowItem in containerItems.Rows)
                {
                    // Member rows without an id are skipped, so they never appear in the result.
                    if (!(rowItem["ID"] is DBNull))
                    {
                        DataRow childRow = childTable.NewRow();
                        // Only members of the group entity type count as groups, and only groups
                        // can be expanded in the tree.
                        childRow["IsGroup"] = rowItem["Entity"].ToString() == Entity;
                        childRow["IsExpandable"] = childRow["IsGroup"];
                        childRow["IsQuery"] = false;
                        childRow["ID"] = rowItem["ID"];
                        childRow["Entity"] = rowItem["Entity"];
                        childRow["Status"] = rowItem["Status"];
                        // Name gets the linked full name from the ancestor arrays, and PlainName
                        // keeps the bare display name.
                        childRow["Name"] = FullNameHelper.GenerateFullName((string[])rowItem["AncestorNames"], (string[])rowItem["AncestorUrls"]);
                        childRow["PlainName"] = rowItem["Name"];
                        childRow["Definition"] = rowItem["Definition"];
                        childRow["RollupType"] = rowItem["RollupType"];
                        // Uses the metadata DisplayName when it is non-empty and otherwise the
                        // entity's Name. The cast requires a string, not DBNull.
                        childRow["ObjectType"] = ((string)rowItem["ObjectType"]).Length > 0
                                                     ? rowItem["ObjectType"]
                                                     : rowItem["ObjectTypeBackup"];
                        // Member rows are appended after the dynamic-query rows inserted at the
                        // front.
                        childTable.Rows.Add(childRow);
                    }
                }
            } while(index < uris.Count);

            return childTable;
        }

        /// <summary>
        /// Counts every definition of the group, both dynamic queries and entity URIs, rather than
        /// resolved members. Returns 0 when no row or a null count comes back.
        /// </summary>
        public int GetChildrenCount(int containerId)
        {
            string queryName = string.Format(@"SELECT Count(ContainerID) AS ItemsCount
                                        FROM Orion.ContainerMemberDefinition md 
                                        WHERE md.ContainerID = {0}",
            containerId);

            DataTable countTable = swis.Query(queryName);
            if (countTable.Rows.Count == 0 || countTable.Rows[0]["ItemsCount"] is DBNull)
            {
                return 0;
            }
            return Convert.ToInt32(countTable.Rows[0]["ItemsCount"]);
        }

        /// <summary>
        /// Expects an ID in the form made by GetItemsForGrid: exactly one '-' between an entity
        /// part and a number. "status-3" gives the groups whose status is 3. "Orion.Nodes-12" gives
        /// the groups that hold the Orion.Nodes member with primary id 12. A second '-' throws
        /// ArgumentException, and a non-numeric id throws from Convert.ToInt32.
        /// </summary>
        public DataTable GetContainersGroupedUnderItem(string itemId)
        {
            if (itemId == null)
            {
                throw new ArgumentNullException("itemId");
            }
            var ids = itemId.Split('-');
            if (ids.Length != 2)
            {
                throw new ArgumentException(Resources.Containers_Item_Id_format_required, "itemId");
            }
            string entityId = ids[0];
            int definitionId = Convert.ToInt32(ids[1]);
            string queryName = string.Empty;
            // The prefix "status" is matched case-insensitively, and the number is then read as a
            // status id, not a member id.
            if (entityId.Equals("status", StringComparison.OrdinalIgnoreCase))
            {
                queryName = string.Format(@"
                    SELECT g.ContainerID AS ID, 
                           g.Name, 
                           me.DisplayName AS ObjectType, 
                           g.Description,
                           g.RollupType,
                           1 AS IsExpandable,
                           1 AS IsGroup,
                           0 AS IsQuery,
                           g.InstanceType AS Entity,
                           g.Status AS Status
                    FROM {0} g, Metadata.Entity me
                    WHERE g.Status = {1} AND me.FullName = '{0}'
                    ORDER BY g.Name", Entity, definitionId);
            }
            else
            {
                // Joins each group to its member rows of the given type and id, so a group appears
                // once for each matching member row. The entity part is quoted with single quotes
                // doubled.
                queryName = string.Format(@"
                    SELECT c.ContainerID AS ID, 
                           c.Name, 
                           me.DisplayName AS ObjectType, 
                           c.Description,
                           c.RollupType,
                           1 AS IsExpandable,
                           1 AS IsGroup,
                           0 AS IsQuery,
                           c.InstanceType AS Entity,
                           c.Status AS Status
                    FROM {0} c JOIN Orion.ContainerMembers m
                      ON c.ContainerID = m.ContainerID AND m.MemberEntityType = '{1}' AND m.MemberPrimaryID = {2}, Metadata.Entity me
                    WHERE me.FullName = '{0}'
                    ORDER BY Name", Entity, entityId.Replace("'", "''"), definitionId);
            }

            DataTable childTable = swis.Query(queryName);

            foreach (DataRow dr in childTable.Rows)
            {
                // Name becomes an HTML link to the group's details page. The id goes into the
                // query string and the escaped name is the link text, so the column now holds
                // markup. The cast requires a string name.
                dr["Name"] = string.Format("<a href=\"/Orion/NetPerfMon/ContainerDetails.aspx?NetObject=C:{0}\">{1}</a>", dr["ID"], UIHelper.Escape((string)dr["Name"]));
            }

            return childTable;
        }
        
        /// <summary>
        /// Lists groups filtered by a property and value, plus an optional name search. A count
        /// query runs alongside. When property is "Parent (Groups)", the groups are inner-joined to
        /// Orion.Dependencies as the parent side, so only groups that are a dependency parent are
        /// listed.
        /// </summary>
        public PageableDataTable GetContainersForGrid(string property, string type, string value, string search, int pageSize, int startRowNumber, string sortColumn, string sortDirection)
        {
            // For property Owner, value ops and search a%, this gives "WHERE  C.Owner='ops'  And
            // Name Like 'a%'". With no property it gives "WHERE 1=1", plus any search condition.
            var where = string.Format("WHERE {0}{1}",
                                      GetWhereForGroups(property, type, value),
                                      string.IsNullOrEmpty(search)
                                          ? string.Empty
                                          : string.Format(" And Name Like '{0}'", search.Replace("'", "''")));

            // Only the page query cross-joins Metadata.Entity, so only that query needs this
            // condition to keep one metadata row per group.
            var whereWithEntity = string.Format("{0}{1}", where, string.Format(" AND me.Fullname='{0}'", Entity));

            string[] nonStatusColumns = new string[] { "ObjectType", "Definition" };
            // The column is later prefixed with "C.", so it must be a plain identifier. ObjectType
            // and Definition are redirected to Name as well.
            if (!IsIdentifier(sortColumn) || nonStatusColumns.Any(c => c == sortColumn))
            {
                sortColumn = "Name";
            }
            sortDirection = NormalizeSortDirection(sortDirection);

            // A LEFT JOIN to member rows of type Orion.Groups, grouped by ContainerID, gives one
            // row per group. MaxGroupDefID is the largest primary id among the group's subgroup
            // members, and 0 when it has none, because ISNULL turns the missing join into 0.
            string selectStmt = string.Format(@"
                    SELECT C.ContainerID AS ID, 
                           C.Name, 
                           me.DisplayName AS ObjectType, 
                           C.Description,
                           C.RollupType,
                           1 AS IsExpandable,
                           1 AS IsGroup,
                           0 AS IsQuery,
                           C.InstanceType AS Entity,
                           C.Status AS Status,
                           '' AS Definition,
                           C.Name AS PlainName,
						   MAX(ISNULL(MD.MemberPrimaryID, 0)) AS MaxGroupDefID,
                           C.Uri
                    {0} 
					LEFT JOIN Orion.ContainerMembers MD
						ON C.ContainerID = MD.ContainerID 
							AND MD.MemberEntityType = 'Orion.Groups', Metadata.Entity me
					{5} 
					GROUP BY C.ContainerID
                    ORDER BY {1} {2}
                    WITH ROWS {3} TO {4}",
                    property.Equals("Parent (Groups)", StringComparison.OrdinalIgnoreCase) ? "FROM Orion.Groups C Inner Join Orion.Dependencies D On D.ParentUri=C.Uri" : "FROM Orion.Groups C",
                    "C." + sortColumn, sortDirection, startRowNumber + 1, startRowNumber + pageSize,
                    whereWithEntity);

            // Uses the where clause without the entity condition, since this query does not join
            // Metadata.Entity.
            string selectCountStmt = string.Format(@"SELECT COUNT(DISTINCT ContainerID) AS TotalRows
                                            {0}
											{1}",
                                            property.Equals("Parent (Groups)", StringComparison.OrdinalIgnoreCase) ? "FROM Orion.Groups C Inner Join Orion.Dependencies D On D.ParentUri=C.Uri" : "FROM Orion.Groups C",
                                            where);

            DataTable resultTable, countTable;
            // Both queries run on a proxy of their own that is disposed right after them. The
            // shared proxy is not used here.
            using (InformationServiceProxy isProxy = InformationServiceProxy.CreateV3())
            {
                resultTable = isProxy.Query(selectStmt);
                countTable = isProxy.Query(selectCountStmt);
            }

            long totalRowsCount = 0;
            if (countTable.Rows.Count > 0)
            {
                long.TryParse(countTable.Rows[0][0].ToString(), out totalRowsCount);
            }

            return new PageableDataTable(resultTable, totalRowsCount);
        }

        /// <summary>
        /// Counts only the group's definitions whose entity is Orion.Groups, that is, its subgroup
        /// definitions. Returns 0 when no row or a null count comes back.
        /// </summary>
        public int GetContainersChildrenCount(int containerId)
        {
            string selectStmt = string.Format(@"SELECT Count(ContainerID) AS ItemsCount
                                        FROM Orion.ContainerMemberDefinition md 
                                        WHERE md.ContainerID = {0} AND md.Entity = 'Orion.Groups'", containerId);

            DataTable countTable = swis.Query(selectStmt);
            if (countTable.Rows.Count == 0 || countTable.Rows[0]["ItemsCount"] is DBNull)
            {
                return 0;
            }

            return Convert.ToInt32(countTable.Rows[0]["ItemsCount"]);
        }
        
        /// <summary>
        /// Lists the direct subgroups of containerId, sorted by name, as rows 1 to maxCount. With
        /// maxCount 10 the query reads WITH ROWS 1 TO 10. MaxGroupDefID is each subgroup's largest
        /// definition id among its own group-type definitions, and 0 when it has none.
        /// </summary>
        public DataTable GetContainersChildren(int containerId, int maxCount)
        {
            string selectStmt = string.Format(@"SELECT C.ContainerID AS ID, 
                           C.Name, 
                           'Group' AS ObjectType, 
                           C.Description,
                           C.RollupType,
                           1 AS IsExpandable,
                           1 AS IsGroup,
                           0 AS IsQuery,
                           C.InstanceType AS Entity,
                           C.Status AS Status,
                           '' AS Definition,
                           C.Name AS PlainName,
						   MAX(ISNULL(MD.DefinitionID, 0)) AS MaxGroupDefID,
                           C.Uri
                    FROM Orion.Groups C 
					LEFT JOIN Orion.ContainerMemberDefinition MD
						ON C.ContainerID = MD.ContainerID 
							AND MD.Entity = 'Orion.Groups'
					INNER JOIN Orion.ContainerMembers CM ON CM.MemberPrimaryID = C.ContainerID 
						AND CM.MemberEntityType = 'Orion.Groups' AND CM.ContainerID = {0}
					GROUP BY C.ContainerID
                    ORDER BY C.Name ASC
					WITH ROWS {1} TO {2}", containerId, 1, maxCount);
            // The DataTable comes back fully filled before the proxy is disposed, so the caller
            // can read it after the using block ends.
            using (InformationServiceProxy isProxy = InformationServiceProxy.CreateV3())
            {
                return isProxy.Query(selectStmt);
            }
        }

        /// <summary>
        /// Returns value and count pairs for grouping groups by a property. For "Parent (Groups)",
        /// an 'All' row with the total joined count is combined by UNION with one row per parent
        /// name. For any other property, the name must be an identifier; null values are folded
        /// into '' and the results are sorted by value. The total is set to the number of returned
        /// rows.
        /// </summary>
        public PageableDataTable GetGroupsByProperty(string property, string type)
        {

            string queryname = string.Empty;

            if (property.Equals("Parent (Groups)", StringComparison.OrdinalIgnoreCase))
            {
                queryname = @"SELECT 'All' AS Value, COUNT(ISNULL(C.Name,'')) AS Cnt 
	        FROM Orion.Groups C Inner Join Orion.Dependencies D On D.ParentUri=C.Uri
             Union
             (
 	            SELECT ISNULL(C.Name,'') AS Value, COUNT(ISNULL(C.Name,'')) AS Cnt 
	            FROM Orion.Groups C Inner Join Orion.Dependencies D On D.ParentUri=C.Uri
	            GROUP BY ISNULL(C.Name,'')
             )";
            }
            else
            {
                if (!IsIdentifier(property))
                {
                    // The property name is placed into the query text four times, so a
                    // non-identifier is rejected before any query runs.
                    throw new ArgumentException(string.Format("Invalid property name: {0}", property), "property");
                }
                queryname = string.Format("SELECT ISNULL(C.{0},'') AS Value, COUNT(ISNULL(C.{0},'')) AS Cnt FROM Orion.Groups C GROUP BY ISNULL(C.{0},'') ORDER BY ISNULL(C.{0},'') ASC", property);
            }
            
            DataTable dataTable = new DataTable { TableName = "GroupsByProperty" };
            using (InformationServiceProxy isProxy = InformationServiceProxy.CreateV3())
            {
                dataTable = isProxy.Query(queryname);
            }
            
            return new PageableDataTable(dataTable, dataTable.Rows.Count);
        }

        /// <summary>
        /// Loads one group by id and throws IndexOutOfRangeException with a formatted message when
        /// no row matches. LastChanged and PollingEnabled are cast directly, so both must be
        /// non-null. Entity is set to the group entity, not read from the row.
        /// </summary>
        public Container GetContainer(int containerId)
        {
            var containers = swis.Query(string.Format(@"SELECT ContainerID, 
                            Name, 
                            Status, 
                            Owner, 
                            Description, 
                            StatusCalculator, 
                            RollupType,
                            Frequency,
                            DetailsUrl,
                            LastChanged,
                            PollingEnabled
                      FROM {0} 
                      WHERE  ContainerID = {1}", Entity, containerId));

            if (containers.Rows.Count > 0)
            {
                var container = new Container
                    {
                        Id = Convert.ToInt32(containers.Rows[0]["ContainerID"]),
                        Name = containers.Rows[0]["Name"].ToString(),
                        Owner = containers.Rows[0]["Owner"].ToString(),
                        Description = containers.Rows[0]["Description"].ToString(),
                        RollupType = containers.Rows[0]["RollupType"].ToString(),
                        StatusCalculator = Convert.ToInt32(containers.Rows[0]["StatusCalculator"]),
                        Frequency = Convert.ToInt32(containers.Rows[0]["Frequency"]),
                        Status = Convert.ToInt32(containers.Rows[0]["Status"]),
                        DetailsUrl = containers.Rows[0]["DetailsUrl"].ToString(),
                        Entity = ContainersDAL.Entity,
                        LastChanged = (DateTime)containers.Rows[0]["LastChanged"],
                        PollingEnabled = (bool)containers.Rows[0]["PollingEnabled"]
                    };

                return container;
            }
            else
            {
                throw new IndexOutOfRangeException(string.Format(Resources.ContainersDAL_Group_index_not_exists, containerId));
            }
        }

        /// <summary>
        /// With loadParent, walks up the chain of membership. Each step looks up the first group
        /// that holds the current group as a member and attaches it as Parent. For group 5 in group
        /// 9 in group 2, the result is 5 with Parent 9, whose Parent is 2. The walk ends once a
        /// group's Parent is null. Only the first row is used when a group sits in several groups.
        /// </summary>
        public Container GetContainer(int containerId, bool loadParent)
        {
            var result = GetContainer(containerId);
            var existingContainers = new HashSet<int>(new[] {result.Id});
            if (loadParent)
            {
                var currentContainer = result;
                const string parent = @"SELECT ContainerID
                                       FROM Orion.ContainerMembers
                                       WHERE MemberPrimaryID = {0} AND MemberEntityType = '{1}'";
                do
                {
                    var containers = swis.Query(string.Format(parent, currentContainer.Id, Entity));
                    if (containers != null && containers.Rows.Count > 0)
                    {
                        var parentContainerId = Convert.ToInt32(containers.Rows[0]["ContainerID"]);

                        // A parent id that is already in the set is not loaded again, so the chain
                        // never repeats a group.
                        if (existingContainers.Add(parentContainerId))
                        {
                            currentContainer.Parent = GetContainer(parentContainerId);
                        }
                    }
                    currentContainer = currentContainer.Parent;
                } while (currentContainer != null);
            }
            return result;
        }

        /// <summary>
        /// Returns the group's LastChanged value, parsed from its string form. DateTime.MinValue
        /// comes back when there is no row or the text does not parse.
        /// </summary>
        public DateTime GetLastChanged(int groupId)
        {
            var query = string.Format("Select LastChanged From Orion.Groups Where ContainerID={0}", groupId);
            var table = swis.Query(query);
            
            DateTime lastChanged;
            if (table != null && table.Rows.Count > 0 && DateTime.TryParse(table.Rows[0]["LastChanged"].ToString(), out lastChanged))
            {
                return lastChanged;
            }
            
            return DateTime.MinValue;
        }

        public IEnumerable<Container> GetContainers()
        {
            return GetContainers(null);
        }

        /// <summary>
        /// The filter goes through ContainerHelper.ConvertLocalTimeToUtcInExpression and is then
        /// wrapped in parentheses before ORDER BY Name, so an OR inside it stays grouped. Null or
        /// empty loads every group.
        /// </summary>
        public IEnumerable<Container> GetContainers(string filterClause)
        {
            var containers = new List<Container>();
            var selectText = new StringBuilder(string.Format(@"SELECT ContainerID, 
                            Name, 
                            Status, 
                            Owner, 
                            Description, 
                            StatusCalculator,
                            RollupType, 
                            Frequency,
                            DetailsUrl,
                            LastChanged,
                            PollingEnabled
                      FROM {0} ", Entity));

            if (!string.IsNullOrEmpty(filterClause))
            {
                filterClause = ContainerHelper.ConvertLocalTimeToUtcInExpression(filterClause);

                selectText.AppendFormat("WHERE ({0})", filterClause);
            }

            selectText.Append(" ORDER BY Name");

            var resultTable = swis.Query(selectText.ToString());

            foreach (DataRow row in resultTable.Rows)
            {
                // Builds the same model as GetContainer for each row. The direct casts require
                // LastChanged and PollingEnabled to be non-null.
                var container = new Container
                    {
                        Id = Convert.ToInt32(row["ContainerID"]),
                        Name = row["Name"].ToString(),
                        Owner = row["Owner"].ToString(),
                        Description = row["Description"].ToString(),
                        DetailsUrl = row["DetailsUrl"].ToString(),
                        RollupType = row["RollupType"].ToString(),
                        StatusCalculator = Convert.ToInt32(row["StatusCalculator"]),
                        Frequency = Convert.ToInt32(row["Frequency"]),
                        Status = Convert.ToInt32(row["Status"]),
                        Entity = ContainersDAL.Entity,
                        LastChanged = (DateTime)row["LastChanged"],
                        PollingEnabled = (bool)row["PollingEnabled"]
                    };

                containers.Add(container);
            }

            return containers;
        }

        public IEnumerable<Container> GetContainersByStatus(IEnumerable<int> statuses)
        {
            return GetContainersByStatus(statuses, null);
        }

        /// <summary>
        /// Builds an IN list and ANDs the extra filter onto it. Statuses [1, 3] with filter
        /// Owner='x' give "Status IN (1,3) AND Owner='x'". With no statuses and no filter the
        /// result is "", which GetContainers treats as no filter, so every group is returned.
        /// </summary>
        public IEnumerable<Container> GetContainersByStatus(IEnumerable<int> statuses, string filter)
        {
            var filterBuilder = new StringBuilder();
            // Count() enumerates the sequence once here, and the foreach enumerates it again.
            if (statuses.Count() > 0)
            {
                filterBuilder.Append("Status IN (");
                var first = true;
                foreach (var status in statuses)
                {
                    if (!first)
                    {
                        filterBuilder.Append(",");
                    }
                    filterBuilder.Append(status);
                    first = false;
                }
                filterBuilder.Append(")");
            }

            if (!string.IsNullOrEmpty(filter))
            {
                if(filterBuilder.Length > 0)
                {
                    filterBuilder.Append(" AND ");
                }
                filterBuilder.Append(filter);          
            }         

            return GetContainers(filterBuilder.ToString());
        }

        public int GetContainersCount()
        {
            return GetContainersCount(null);
        }

        /// <summary>
        /// Unlike GetContainers, the filter is appended as given, with no parentheses and no time
        /// conversion. Rows[0] is read directly, relying on COUNT always returning one row.
        /// </summary>
        public int GetContainersCount(string filterClause)
        {
            var selectText = new StringBuilder(string.Format(@"SELECT COUNT(ContainerID) AS Cnt
                      FROM {0} ", Entity));
            if (!string.IsNullOrEmpty(filterClause))
            {
                selectText.AppendFormat("WHERE {0}", filterClause);
            }

            var resultTable = swis.Query(selectText.ToString());
              
            return Convert.ToInt32(resultTable.Rows[0]["Cnt"]);
        }

        /// <summary>
        /// Filters member rows by their owning group id.
        /// </summary>
        public IEnumerable<ContainerMember> GetMembers(int containerId)
        {
            var filterClause = string.Format("m.ContainerID = {0}", containerId);

            return GetMembers(filterClause);
        }

        public IEnumerable<ContainerMember> GetMembers(Status status)
        {
            return GetMembers(status, false);
        }

        /// <summary>
        /// With exclude true the filter uses "!=", so the result is every member whose status
        /// differs from the given one.
        /// </summary>
        public IEnumerable<ContainerMember> GetMembers(Status status, bool exclude)
        {
            var filterClause = string.Format("m.Status {0} {1}", exclude ? "!=" : "=", (int)status);
            return GetMembers(filterClause);
        }

        /// <summary>
        /// Uses the default ignoreGroupLimitation of true, which skips the join to Orion.Groups.
        /// </summary>
        public IEnumerable<ContainerMember> GetMembers(string filterClause)
        {
            return GetMembers(filterClause, true);
        }

        /// <summary>
        /// The filter is appended after AND in the ON condition of the inner join to
        /// Metadata.Entity, so it drops rows just as a WHERE clause would. It must refer to the
        /// alias m or e. When ignoreGroupLimitation is false, the extra join to Orion.Groups drops
        /// member rows whose ContainerID has no group row. The ancestor columns are cast straight
        /// to string arrays.
        /// </summary>
        public IEnumerable<ContainerMember> GetMembers(string filterClause, bool ignoreGroupLimitation)
        {
            var members = new List<ContainerMember>();
			var joinGroup = ignoreGroupLimitation ? string.Empty : "JOIN Orion.Groups g ON g.ContainerID = m.ContainerID";
            var resultTable = swis.Query(string.Format(@"SELECT DISTINCT 
					m.ContainerID,
					m.DisplayName AS Name, 
					m.Status, 
					m.MemberPrimaryId,
					m.MemberUri, 
					m.MemberEntityType,
					m.MemberAncestorDisplayNames,
					m.MemberAncestorDetailsUrls,
					e.DisplayName AS EntityName,
					e.DisplayNamePlural AS EntityNamePlural
				FROM Orion.ContainerMembers m 
				{0}
				JOIN Metadata.Entity e ON m.MemberEntityType = e.FullName AND {1}
				ORDER BY m.DisplayName", joinGroup, filterClause));
            foreach (DataRow row in resultTable.Rows)
            {
                members.Add(new ContainerMember
                    {
                        Name = row["Name"].ToString(),
                        Status = Convert.ToInt32(row["Status"]),
                        MemberPrimaryID = Convert.ToInt32(row["MemberPrimaryId"]),
                        MemberUri = row["MemberUri"].ToString(),
                        MemberEntityType = row["MemberEntityType"].ToString(),
                        ContainerID = Convert.ToInt32(row["ContainerID"]),
                        MemberAncestorDisplayNames = (string[])row["MemberAncestorDisplayNames"],
                        MemberAncestorDetailsUrls = (string[])row["MemberAncestorDetailsUrls"],
                        EntityName = row["EntityName"].ToString(),
                        EntityNamePlural = row["EntityNamePlural"].ToString(),
                    });
            }
            return members;
        }

        /// <summary>
        /// Creates the group first. When Parent is set, it then reads the new group's Uri and adds
        /// that URI as a member definition of the parent group. Because the steps run in that
        /// order, a fault while adding to the parent is thrown after the new group already exists.
        /// The parent link is skipped when the Uri lookup returns no row.
        /// </summary>
        public int CreateContainer(Container container)
        {
            var containerId = CreateContainer(container.Name, container.Owner, container.Frequency,
                (EvaluationMethod)container.StatusCalculator, container.Description, container.PollingEnabled, container.MemberDefinitions);

            if (container.Parent != null)
            {
                string uriQuery = string.Format(@"SELECT Uri
                              FROM {0} 
                              WHERE ContainerID = {1}", Entity, containerId);
                var dt = swis.Query(uriQuery.ToString());
                if (dt != null && dt.Rows.Count != 0)
                {
                    AddDefinition(container.Parent.Id, new MemberDefinitionInfo(dt.Rows[0]["Uri"].ToString()));
                }
            }

            return containerId;
        }

        /// <summary>
        /// Calls the CreateContainer verb and returns the new group's id. Null name and description
        /// are sent as "". Each definition is converted to a MemberDefinitionInfo that carries a
        /// member name only for dynamic queries. A null memberDefinitions throws
        /// ArgumentNullException from Select. Only service faults are caught, logged and rethrown;
        /// other exceptions pass through unchanged.
        /// </summary>
        public int CreateContainer(string name, string owner, int frequency, EvaluationMethod statusCalculator, string description, bool pollingEnabled, IEnumerable<ContainerMemberDefinition> memberDefinitions)
        {
            try
            {
                return SWISVerbsHelper.InvokeV3<int>(true, VerbsEntity, "CreateContainer", new object[] { name ?? "", owner, frequency, (int)statusCalculator, description ?? "", pollingEnabled, memberDefinitions.Select(definition => new MemberDefinitionInfo(definition.Definition, definition.IsDynamicQuery ? definition.MemberName : string.Empty)).ToArray() });
            }
            catch (FaultException<InfoServiceFaultContract> ex)
            {
                log.ErrorFormat("Error creating container. Parameters: name={0}, owner={1}, frequency={2}, statusCalcualtor={3}, description={4}, pollingEnabled={5}, memeberDefinitions=[{6}]", name, owner, frequency, statusCalculator, description, pollingEnabled, string.Join(",", memberDefinitions.Select(md => md.ToString()).ToArray()));
                log.Error(ex);
                // The caller gets a nested exception type carrying a formatted message built from
                // the fault detail. The original fault appears only in the log.
                throw new ContainerCreationException(string.Format(Resources.ContainersDAL_ContainerCreationException, ex.Detail.Message));
            }
        }

        /// <summary>
        /// Rejects a StatusCalculator value that is not defined in EvaluationMethod before any
        /// service call. For example, a value outside the enum's members throws ArgumentException
        /// and the group stays unchanged.
        /// </summary>
        public void UpdateContainer(Container containerModel)
        {
            if (!Enum.IsDefined(typeof(EvaluationMethod), containerModel.StatusCalculator))
            {
                throw new ArgumentException(string.Format("Unknown status calculator: {0}", containerModel.StatusCalculator));
            }
            EvaluationMethod evaluationMethod = (EvaluationMethod)((int)containerModel.StatusCalculator);
            UpdateContainer(containerModel.Id, containerModel.Name, containerModel.Owner, containerModel.Frequency, evaluationMethod, containerModel.Description, containerModel.PollingEnabled);
        }

        /// <summary>
        /// Sends every field to the UpdateContainer verb. Unlike creation, null name and
        /// description are passed through as null.
        /// </summary>
        public void UpdateContainer(int containerId, string name, string owner, int frequency, EvaluationMethod statusCalculator, string description, bool pollingEnabled)
        {
            try
            {
                SWISVerbsHelper.InvokeV3(true, VerbsEntity, "UpdateContainer", new object[] { containerId, name, owner, frequency, (int)statusCalculator, description, pollingEnabled });
            }
            catch (FaultException<InfoServiceFaultContract> ex)
            {
                log.ErrorFormat("Error updating container. Parameters: containerId={0}, name={1}, owner={2}, frequency={3}, statusCalcualtor={4}, description={5}, pollingEnabled={6}", containerId, name, owner, frequency, statusCalculator, description, pollingEnabled);
                log.Error(ex);
                throw new ContainerUpdateException(string.Format(Resources.ContainersDAL_ContainerUpdateException, ex.Detail.Message));
            }
        }

        /// <summary>
        /// Deletes a group through the DeleteContainer verb. A service fault is logged and rethrown
        /// as ContainerDeletionException.
        /// </summary>
        public void DeleteContainer(int containerId)
        {
            try
            {
                SWISVerbsHelper.InvokeV3(true, VerbsEntity, "DeleteContainer", new object[] { containerId });
            }
            catch (FaultException<InfoServiceFaultContract> ex)
            {
                log.ErrorFormat("Error deleting container. Parameters: containerId={0}", containerId);
                log.Error(ex);
                throw new ContainerDeletionException(string.Format(Resources.ContainersDAL_ContainerDeletionException, ex.Detail.Message));
            }
        }

        /// <summary>
        /// Adds a single member definition to the group. CreateContainer uses this to attach a new
        /// group to its parent.
        /// </summary>
        public void AddDefinition(int containerId, MemberDefinitionInfo memberDefinition)
        {
            try
            {
                SWISVerbsHelper.InvokeV3(true, VerbsEntity, "AddDefinition", new object[] { containerId, memberDefinition });
            }
            catch (FaultException<InfoServiceFaultContract> ex)
            {
                log.ErrorFormat("Error adding definition. Parameters: containerId={0}, definition={1}", containerId, memberDefinition);
                log.Error(ex);
                throw new ContainerMemberCreationException(string.Format(Resources.ContainersDAL_ContainerMemberCreationException_single, ex.Detail.Message));
            }
        }

        /// <summary>
        /// Sends all definitions in one verb call. The sequence is materialized into an array here,
        /// and enumerated again only when a fault has to be logged.
        /// </summary>
        public void AddDefinitions(int containerId, IEnumerable<MemberDefinitionInfo> memberDefinitions)
        {
            try
            {
                SWISVerbsHelper.InvokeV3(true, VerbsEntity, "AddDefinitions", new object[] { containerId, memberDefinitions.ToArray() });
            }
            catch (FaultException<InfoServiceFaultContract> ex)
            {
                log.ErrorFormat("Error adding definitions. Parameters: containerId={0}, memberDefinitions=[{1}]", containerId, string.Join(",", memberDefinitions.Select(d => d.ToString()).ToArray()));
                log.Error(ex);
                throw new ContainerMemberCreationException(string.Format(Resources.ContainersDAL_ContainerMemberCreation_multiple, ex.Detail.Message));
            }
        }

        /// <summary>
        /// Changes an existing definition identified by its definition id, not by group id.
        /// </summary>
        public void UpdateDefinition(int definitionId, MemberDefinitionInfo memberDefinition)
        {
            try
            {
                SWISVerbsHelper.InvokeV3(true, VerbsEntity, "UpdateDefinition", new object[] { definitionId, memberDefinition });
            }
            catch (FaultException<InfoServiceFaultContract> ex)
            {
                log.ErrorFormat("Error updating definition. Parameters: definitionId={0}, definition={1}", definitionId, memberDefinition);
                log.Error(ex);
                throw new ContainerMemberUpdateException(string.Format(Resources.ContainersDAL_ContainerMemberUpdateException, ex.Detail.Message));
            }
        }

        /// <summary>
        /// Removes a definition by its definition id. A service fault is logged and rethrown as
        /// ContainerMemberDeletionException.
        /// </summary>
        public void DeleteDefinition(int definitionId)
        {
            try
            {
                SWISVerbsHelper.InvokeV3(true, VerbsEntity, "DeleteDefinition", new object[] { definitionId });
            }
            catch (FaultException<InfoServiceFaultContract> ex)
            {
                log.ErrorFormat("Error deleting definition. Parameters: definitionId={0}", definitionId);
                log.Error(ex);
                throw new ContainerMemberDeletionException(string.Format(Resources.ContainersDAL_ContainerMemberDeletionException, ex.Detail.Message));
            }
        }

        public void SetDefinitions(Container containerModel)
        {
            SetDefinitions(containerModel.Id, containerModel.MemberDefinitions);
        }

        /// <summary>
        /// Replaces the group's definitions with the given set in one verb call, converting each
        /// definition the same way CreateContainer does.
        /// </summary>
        public void SetDefinitions(int containerId, IEnumerable<ContainerMemberDefinition> memberDefinitions)
        {
            try
            {
                SWISVerbsHelper.InvokeV3(true, VerbsEntity, "SetDefinitions",
                new object[]{containerId, memberDefinitions
                    .Select(definition => new MemberDefinitionInfo(definition.Definition, definition.IsDynamicQuery ? definition.MemberName : string.Empty))
                    .ToArray()});
            }
            catch (FaultException<InfoServiceFaultContract> ex)
            {
                log.ErrorFormat("Error setting definitions. Parameters: containerId={0}, memberDefinitions=[{1}]", containerId, string.Join(",", memberDefinitions.Select(md => md.ToString()).ToArray()));
                log.Error(ex);
                throw new ContainerMemberSetException(string.Format(Resources.ContainersDAL_ContainerMemberSetException_multiple, ex.Detail.Message));
            }
        }

        /// <summary>
        /// Flags that can be combined, for example EntityNames | Members = 6. GetMemberDefinitions
        /// never tests Simple, because the base columns are always loaded. EntityNames adds entity
        /// display names through a join. Members resolves each definition to its current member
        /// data.
        /// </summary>
        [Flags]
        public enum MemberDefinitionLoadMethod
        {
            None = 0,
            Simple = 1,
            EntityNames = 2,
            Members = 4,
        }

        /// <summary>
        /// Loads a group's definitions. The optional flags add the entity display names and, after
        /// the loop, the resolved member data. Because the join to Metadata.Entity is an inner
        /// join, setting EntityNames leaves out definitions whose entity has no metadata row.
        /// </summary>
        public IEnumerable<ContainerMemberDefinition> GetMemberDefinitions(int containerId, MemberDefinitionLoadMethod loadMethod)
        {
            List<ContainerMemberDefinition> definitions = new List<ContainerMemberDefinition>();

            StringBuilder sb = new StringBuilder();

            sb.Append(@"SELECT d.DefinitionID,
                             d.Name,
                             d.Entity,
                             d.Definition,
                             d.FromClause,
                             d.Expression ");
            if ((MemberDefinitionLoadMethod.EntityNames & loadMethod) != 0)
            {
                sb.Append(@", e.DisplayName,
                               e.DisplayNamePlural ");
            }
            sb.Append(@" FROM Orion.ContainerMemberDefinition d ");
            if ((MemberDefinitionLoadMethod.EntityNames & loadMethod) != 0)
            {
                sb.Append(@" JOIN Metadata.Entity e
                                 ON d.Entity = e.FullName ");
            }

            sb.AppendFormat(" WHERE  ContainerID = {0}", containerId);

            var table = swis.Query(sb.ToString());

            // Returns the empty list at once, so PopulateMemberData never runs on an empty group.
            if (table.Rows.Count == 0)
            {
                return definitions;
            }

            foreach (DataRow row in table.Rows)
            {
                var definition = new ContainerMemberDefinition
                    {
                        Id = Convert.ToInt32(row["DefinitionID"].ToString()),
                        MemberName = row["Name"].ToString(),
                        Entity = row["Entity"].ToString(),
                        FromClause = row["FromClause"].ToString(),
                        Expression = row["Expression"].ToString(),
                        Definition = row["Definition"].ToString(),
                        ContainerID = containerId
                    };
                if ((MemberDefinitionLoadMethod.EntityNames & loadMethod) != 0)
                {
                    definition.EntityName = row["DisplayName"].ToString();
                    definition.EntityNamePlural = row["DisplayNamePlural"].ToString();
                }
                definitions.Add(definition);
            }

            // Resolving members may remove definitions from the list, so with this flag the caller
            // can get fewer items than the group holds.
            if ((MemberDefinitionLoadMethod.Members & loadMethod) != 0)
            {
                PopulateMemberData(definitions);
            }            

            return definitions;
        }

        public IEnumerable<ContainerMemberDefinition> GetMemberDefinitions(int containerId)
        {
           return  GetMemberDefinitions(containerId, MemberDefinitionLoadMethod.Simple);
        }

        public IEnumerable<ContainerMemberDefinition> GetMemberDefinitions(Container container)
        {
            return GetMemberDefinitions(container.Id, MemberDefinitionLoadMethod.Simple);
        }
        
        /// <summary>
        /// Resolves non-dynamic definitions to live member data. Definitions are grouped by
        /// FromClause, each group's expressions are split into batches from
        /// ContainerHelper.GetBatches, and one query runs per batch. Each returned row is matched
        /// to a definition by URI, and that definition gets its name, status and full name.
        /// Finally, every definition whose FullMemberName is the empty string is removed from the
        /// caller's list.
        /// </summary>
        private void PopulateMemberData(List<ContainerMemberDefinition> definitions)
        {
            var maxExpressionsInMemberQuery = ContainerHelper.GetMaxExpressionsInMemberQuery();

            var entityToExpressions = new Dictionary<string, DefinitionGroup>();
            // Definitions are grouped by FromClause. Entity comes from the first definition seen
            // for each FromClause.
            foreach (var md in definitions.Where(md => !md.IsDynamicQuery))
            {
                if (!entityToExpressions.ContainsKey(md.FromClause))
                {
                    entityToExpressions[md.FromClause] = new DefinitionGroup
                    {
                        Entity = md.Entity,
                        FromClause = md.FromClause
                    };
                }


                entityToExpressions[md.FromClause].Expressions.Add(md.Expression);
            }

            foreach (var definitionGroup in entityToExpressions.Values)
            {
                // Each batch becomes its own query, with at most maxExpressionsInMemberQuery
                // expressions per batch.
                foreach (var expresionBatch in ContainerHelper.GetBatches(definitionGroup.Expressions, maxExpressionsInMemberQuery))
                {
                    StringBuilder sb = new StringBuilder();

                    // Columns are qualified with the last segment of the entity name. For
                    // Orion.Nodes this is Nodes, so the FromClause must use that alias.
                    sb.AppendFormat(@"SELECT {0}.DisplayName, 
                                {0}.Status,
                                {0}.Uri,
                                {0}.AncestorDisplayNames,
                                {0}.AncestorDetailsUrls ",
                        definitionGroup.EntityQualifier);
                    sb.AppendFormat(" FROM {0} ", definitionGroup.FromClause);
                    // Expressions Nodes.NodeID=1 and Nodes.NodeID=2 give "WHERE ( (
                    // (Nodes.NodeID=1)  OR  (Nodes.NodeID=2)  ) AND Nodes.Uri IS NOT NULL )". The
                    // outer parentheses keep the OR list apart from the Uri test.
                    sb.Append(" WHERE ( ( ");
                    var first = true;
                    foreach (var expression in expresionBatch)
                    {
                        if (!first)
                        {
                            sb.Append(" OR ");
                        }
                        sb.AppendFormat(" ({0}) ", expression);
                        first = false;
                    }

                    sb.AppendFormat(" ) AND {0}.Uri IS NOT NULL ) ",
                                    definitionGroup.EntityQualifier);

                    var table = swis.Query(sb.ToString());
                    foreach (DataRow row in table.Rows)
                    {
                        var uri = row["Uri"].ToString();
                        // URIs are compared with SwisUriComparer.SwisUriEquals rather than plain
                        // string equality. Only the first matching definition is updated, and
                        // every row triggers a linear scan of the list.
                        var orginalMember = definitions.FirstOrDefault(md => SwisUriComparer.SwisUriEquals(md.Definition, uri));
                        if(orginalMember != null)
                        {
                            orginalMember.MemberName = row["DisplayName"].ToString();
                            orginalMember.MemberStatus = Convert.ToInt32(row["Status"]);
                            orginalMember.FullMemberName = FullNameHelper.GenerateFullName((string[])row["AncestorDisplayNames"], (string[])row["AncestorDetailsUrls"]);
                        }
                    }
                }
            }

            definitions.RemoveAll(x => x.FullMemberName == string.Empty);
        }

        /// <summary>
        /// Collects the expressions of every definition that shares one FROM clause, so they can be
        /// queried together.
        /// </summary>
        private class DefinitionGroup
        {
            public string FromClause { get; set; }

            public string Entity { get; set; }

            /// <summary>
            /// Last dot-separated part of Entity, for example Nodes from Orion.Nodes. It is null
            /// when Entity is null.
            /// </summary>
            public string EntityQualifier
            {
                get
                {
                    return Entity == null ? null : Entity.Split('.').Last();
                }
            }

            /// <summary>
            /// Read-only reference to a list created with the object, so callers add to it directly
            /// instead of replacing it.
            /// </summary>
            public List<string> Expressions
            {
                get { return expressions; }
            }
            private List<string> expressions = new List<string>();
        }

        /// <summary>
        /// Turns a grid grouping property and value into a condition on alias C. The prefix
        /// Orion.Groups. is stripped first, so Orion.Groups.Owner becomes Owner. An empty property
        /// gives 1=1. "Parent (Groups)" filters on the parent's Name. Any other property must be an
        /// identifier, or ArgumentException is thrown.
        /// </summary>
        private string GetWhereForGroups(string prop, string type, string value)
        {
            prop = prop.Replace("Orion.Groups.", "");
            if (prop.Equals("Status", StringComparison.OrdinalIgnoreCase))
            {
                // An empty status value is treated as "Unknown". A value that matches a status
                // ShortDescription is replaced by that status's numeric id; any other value is
                // used as given.
                if (string.IsNullOrEmpty(value)) value = "Unknown";
                var status = StatusInfo.AllStatuses.Values
                    .FirstOrDefault(s => s.ShortDescription == value);
                if (status != null)
                {
                    value = status.StatusId.ToString();
                }
            }
            if (!string.IsNullOrEmpty(prop))
            {
                if (prop.Equals("Parent (Groups)", StringComparison.OrdinalIgnoreCase))
                {
                    prop = "Name";
                    // "All" selects every parent, so the condition is 1=1.
                    if (!value.Equals("All", StringComparison.OrdinalIgnoreCase))
                    {
                        // The text "null" in any case, or a blank value, matches groups whose
                        // column is NULL or ''. Any other value matches exactly, with single
                        // quotes doubled.
                        if (!value.Equals("null", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(value.Trim()))
                        {
                            return string.Format(" C.{0}='{1}' ", prop, value.Replace("'", "''"));
                        }
                        else
                        {
                            return string.Format(" (C.{0} IS NULL OR C.{0}='') ", prop);
                        }
                    }
                    return "1=1";
                }
                else
                {
                    if (!IsIdentifier(prop))
                    {
                        throw new ArgumentException(string.Format("Invalid property name: {0}", prop), "prop");
                    }
                    // Same value rules as the parent case, applied to the validated property
                    // column.
                    if (!value.Equals("null", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(value.Trim()))
                    {
                        return string.Format(" C.{0}='{1}' ", prop, value.Replace("'", "''"));
                    }
                    else
                    {
                        return string.Format(" (C.{0} IS NULL OR C.{0}='') ", prop);
                    }
                }
            }
            return "1=1";
        }

        /// <summary>
        /// Reads the snapshot's member URI straight from the database through SqlHelper, not
        /// through the proxy. Returns "" when there is no row or the value is NULL.
        /// </summary>
        public string GetMemberUriBySnapshotID(int snapshotID)
        {
            string commandText = string.Format(@"SELECT [MemberUri]
    FROM [ContainerMemberSnapshots]
   WHERE [ContainerMemberSnapshotID] = {0}", snapshotID);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(commandText))
            {
                var result = SqlHelper.ExecuteScalar(cmd);

                if (result is DBNull || result == null)
                {
                    return string.Empty;
                }

                return (string)result;
            }
        }

        /// <summary>
        /// Looks up the first member row with this URI. The out values start as "", so they are
        /// assigned on every false return. It returns true only when both the ancestor URL array
        /// and the entity type are present. If the URL array is present but the entity type is
        /// NULL, detailsUrl is already set when it returns false. A null URI is formatted as an
        /// empty string, so the query looks for MemberUri = ''.
        /// </summary>
        public bool GetDetailsUrlByMemberUri(string memberUri, out string detailsUrl, out string entityType)
        {

            const string commandText = @"SELECT [MemberAncestorDetailsUrls], [MemberEntityType]
    FROM [Orion].[ContainerMembers]
   WHERE [MemberUri] = '{0}'";
            var query = string.Format(commandText, memberUri == null ? null : memberUri.Replace("'", "''"));

            var table = swis.Query(query);

            detailsUrl = string.Empty;
            entityType = string.Empty;

            if (table.Rows.Count == 0)
            {
                return false;
            }

            if (table.Rows[0]["MemberAncestorDetailsUrls"] is DBNull)
            {
                return false;
            }

            var ancestorDetailsLinks = (string[])table.Rows[0]["MemberAncestorDetailsUrls"];

            if (ancestorDetailsLinks == null || ancestorDetailsLinks.Length == 0)
            {
                return false;
            }
            // The details link is the first element of the member's ancestor URL array.
            detailsUrl = ancestorDetailsLinks.First();

            if (table.Rows[0]["MemberEntityType"] is DBNull)
            {
                return false;
            }
            entityType = (string)table.Rows[0]["MemberEntityType"];

            return true;
        }

        #region ContainerManagementException
        /// <summary>
        /// Base of the fault wrappers. Nested types default to private, so code outside this class
        /// can catch them only as Exception.
        /// </summary>
        abstract class ContainerManagementException : Exception
        {
            protected ContainerManagementException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// Thrown by CreateContainer when the create verb reports a service fault.
        /// </summary>
        class ContainerCreationException : ContainerManagementException
        {
            internal ContainerCreationException(string message) 
                : base(message)
            {
            }
        }

        /// <summary>
        /// Thrown by DeleteContainer when the delete verb reports a service fault.
        /// </summary>
        class ContainerDeletionException : ContainerManagementException
        {
            internal ContainerDeletionException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// Thrown by UpdateContainer when the update verb reports a service fault.
        /// </summary>
        class ContainerUpdateException : ContainerManagementException
        {
            internal ContainerUpdateException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// Common base for the faults raised by the definition verbs: add, update, delete and set.
        /// </summary>
        abstract class ContainerMemberException : ContainerManagementException
        {
            protected ContainerMemberException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// Thrown by AddDefinition and AddDefinitions, each with a different message.
        /// </summary>
        class ContainerMemberCreationException : ContainerMemberException
        {
            internal ContainerMemberCreationException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// Thrown by DeleteDefinition when the verb reports a service fault.
        /// </summary>
        class ContainerMemberDeletionException : ContainerMemberException
        {
            internal ContainerMemberDeletionException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// Thrown by UpdateDefinition when the verb reports a service fault.
        /// </summary>
        class ContainerMemberUpdateException : ContainerMemberException
        {
            internal ContainerMemberUpdateException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// Thrown by SetDefinitions when replacing the whole definition set fails.
        /// </summary>
        class ContainerMemberSetException : ContainerMemberException
        {
            internal ContainerMemberSetException(string message)
                : base(message)
            {
            }
        }

        #endregion
    }
}
