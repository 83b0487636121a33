/*
 * Builds query strings for an information service and runs them to read dependency records (a name
 * plus a parent URI and a child URI) and the objects those URIs point to. Each instance creates
 * one proxy in its constructor, and Dispose releases it; every instance query goes through that
 * proxy. Most queries are assembled the same way: the entity names from container metadata are
 * kept only if they appear in the shared AvailableObjects list, interface types are dropped unless
 * allowed, and a join template for each name is chained with UNION or UNION ALL. Callers get
 * counts, grouped values, lists filtered by parent, child or group, and a paged list that is
 * matched, filtered and sorted in memory.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using ValteMex.Orion.Web.InformationService;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Common;
using ValteMex.Orion.Web.Dependencies;
using ValteMex.Orion.Web.Helpers;
using System.Linq;
using ValteMex.Logging;

namespace ValteMex.Orion.Web.DAL
{
	/// <summary>
	/// Owns the proxy it creates, so callers need to dispose each instance; the entity-name cache
	/// and the log are static and shared by all instances.
	/// </summary>
	public class DependenciesDAL : IDisposable
	{
        readonly static Log _log = new Log();
        /// <summary>
        /// Created once per instance and used by every instance query method, including the URI
        /// lookup that several builders run before their main query.
        /// </summary>
        private readonly ValteMex.Orion.Web.InformationService.InformationServiceProxy proxy;
        /// <summary>
        /// Process-wide cache of entity names keyed like the metadata dictionary; it is filled on
        /// the first read of AvailableObjects and never refreshed or cleared afterwards.
        /// </summary>
        private static Dictionary<string, string> availableObjects;
        /// <summary>
        /// Serializes the cache load in AvailableObjects; nothing else locks on it.
        /// </summary>
        private static readonly object _lock = new object();

        public DependenciesDAL()
		{
            proxy = InformationServiceProxy.CreateV3();
		}

        public static IList<string> AvailableObjects
        {
            get
            {
                // The null test runs before the lock is taken and is not repeated inside it, so
                // several first callers can each run the metadata load, and the last assignment is
                // the one kept.
                if (availableObjects == null)
                {
                    lock (_lock)
                    {
                        ContainersMetadataDAL data = new ContainersMetadataDAL();
                        // Unlike the parameterless metadata call the query builders use, this one
                        // passes three true flags; only the keys of the result are used, as the
                        // set of entity names allowed into queries.
                        availableObjects = data.GetAvailableContainerMemberEntities(true, true, true);
                    }
                }
                // Returns a fresh copy of the keys on every read, so callers cannot change the
                // cache; each builder calls Contains on this inside its loops, which builds a new
                // list per test.
                return new List<string>(availableObjects.Keys);
            }
        }

        /// <summary>
        /// Doubles every single quote so the value stays one literal when placed between quotes in
        /// a query, for example it's becomes it''s; null comes back as null, which string.Format
        /// then renders as empty text.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only one or more word characters from start to end (\A and \z, so a trailing
        /// newline also fails); Status passes, while x.Status, an empty string or null throws
        /// ArgumentException naming paramName. Used where a name is inserted bare into a query as a
        /// column or alias.
        /// </summary>
        private static void CheckIdentifier(string name, string paramName)
        {
            if (name == null || !Regex.IsMatch(name, @"\A\w+\z"))
            {
                throw new ArgumentException("Invalid property name.", paramName);
            }
        }
		
		/// <summary>
		/// Returns every dependency touching one object, tagged 'Parent' where the object is the
		/// parent and 'Child' where it is the child, so a dependency from an object to itself
		/// yields one row of each kind.
		/// </summary>
		public DataTable GetDependenciesData(int objID, string type)
		{
		    string singleEntityClause = string.Format(" in ({0}) ", GetUriForEntity(type, objID));

		    string sqlTemp = string.Format(
		    @"SELECT DependencyId, [Name], ParentUri, ChildUri, 'Parent' AS Type
		FROM Orion.Dependencies WHERE ParentUri{0} 
UNION
(
	SELECT DependencyId, [Name], ParentUri, ChildUri, 'Child' AS Type
		FROM Orion.Dependencies WHERE ChildUri{0}
)", singleEntityClause);

			return proxy.Query(sqlTemp);
		}

	    /// <summary>
	    /// Quoted form, ready to drop into an IN list.
	    /// </summary>
	    public string GetUriForEntity(string type, int objID)
	    {
			return GetUriForEntity(type, objID, true);
		}

		public string GetUriForEntity(string type, int objID, bool wrapInQuotes)
		{
			// Binds the static builder to this instance's proxy.
			return GetUriForEntityInternal(type, objID, wrapInQuotes, proxy.Query);
		}

		/// <summary>
		/// Static and handed its query function so it runs against any query source; the id column
		/// for the entity type comes from the mapper, and type and objID are placed into the text
		/// as given.
		/// </summary>
		internal static string GetUriForEntityInternal(string type, int objID, bool wrapInQuotes, Func<String, DataTable> QueryFunc)
		{
			string sqlTemp = string.Format("Select Uri From {0} Where {1}={2}", type, NetObjectTypeToSWISEntityMapper.GetIdColumn(type), objID);
			var dt = QueryFunc(sqlTemp);
			// Default when the lookup returns no rows: an empty quoted literal '' in quoted mode,
			// or an empty string otherwise.
			string returnValue = wrapInQuotes ? "''" : string.Empty;
			// Each row overwrites the result, so if several rows come back the last one's URI is
			// returned.
			foreach (DataRow dr in dt.Rows)
			{
				returnValue = wrapInQuotes ? string.Concat("'", dr["Uri"].ToString(), "'") : dr["Uri"].ToString();
			}

			return returnValue;
		}

        /// <summary>
        /// Returns 1 at once if the dependency cache holds the key "&lt;prefix&gt;:&lt;objID&gt;";
        /// otherwise counts the dependencies where the object is parent or child and the other side
        /// resolves in an allowed entity type that passes the filter. Returns 0 when nothing
        /// qualifies.
        /// </summary>
        public int GetDependenciesCount(int objID, string type, bool allowInterfaces, string filter)
        {
            if (DependencyCache.CacheContains(string.Concat(NetObjectTypeToSWISEntityMapper.GetNetObjectPrefix(type), ":", objID)))
            {
                // Callers only test for a nonzero count, so any positive value works here.
                return 1; // it doesn't matter what number it is, we just need a count
            }

            string whereFilter = string.Empty;
            string whereGroupFilter = string.Empty;
            // The first fragment is appended bare; after it this becomes " Union ({0}) ", so later
            // fragments are wrapped and joined.
            string whereSqlTemp = "{0} ";
            StringBuilder parentSqlTemp = new StringBuilder();
            StringBuilder childSqlTemp = new StringBuilder();

            // Two versions of the same filter on alias x. The first replaces every
            // case-insensitive Name with Caption, including inside longer words (DisplayName turns
            // into DisplayCaption), and is used for entity types whose name contains "nodes". The
            // unchanged version is used for all others.
            if (!string.IsNullOrEmpty(filter))
            {
                var removeBeforeInfo = CommonHelper.ApplyFilter("x", CommonHelper.FormatFilter(Regex.Replace(filter, "Name", "Caption", RegexOptions.IgnoreCase)));
                var removeAfterInfo = CommonHelper.ApplyFilter("x", CommonHelper.FormatFilter(filter));
                // Each version is placed between the ON condition and the WHERE of a join, so the
                // leading AND extends the join condition.
                whereFilter = string.Format(" AND ({0}) ", removeBeforeInfo);
                whereGroupFilter = string.Format(" AND ({0}) ", removeAfterInfo);
            }

            ContainersMetadataDAL data = new ContainersMetadataDAL();
            // Where is lazy: the AvailableObjects test runs per item while the loop below
            // iterates.
            var existingTypes = data.GetAvailableContainerMemberEntities().Where(item=> AvailableObjects.Contains(item.Key));


            // The URI is looked up once here and reused in every parent and child fragment.
            string uriForEntity = string.Format(" in ({0}) ", GetUriForEntity(type, objID));
            foreach(KeyValuePair<string, string> entity in existingTypes)
            {
                // A case-insensitive substring test, so any entity name containing "interfaces" is
                // skipped when interfaces are not allowed.
                if ((entity.Key.IndexOf("interfaces", StringComparison.OrdinalIgnoreCase) > -1) && (!allowInterfaces))
                {
                    continue;
                }

                string objWhere = entity.Key.IndexOf("nodes", StringComparison.OrdinalIgnoreCase) > -1 ? whereFilter : whereGroupFilter;
                // Each allowed type adds one parent-side fragment and one child-side fragment.
                // With types A and B the parent text becomes "SELECT … A … Union ( SELECT … B … )
                // ", and the child text has the same shape.
                parentSqlTemp.AppendFormat(whereSqlTemp,
                                           string.Format(@" SELECT d.DependencyId
		                            FROM Orion.Dependencies d INNER JOIN {0} x 
                                    ON d.ParentUri = x.Uri {1} WHERE d.ParentUri{2} ", entity.Key, objWhere, uriForEntity));
                childSqlTemp.AppendFormat(whereSqlTemp,
                                           string.Format(@" SELECT d.DependencyId
		                            FROM Orion.Dependencies d INNER JOIN {0} x 
                                    ON d.ChildUri = x.Uri {1} WHERE d.ChildUri{2} ", entity.Key, objWhere, uriForEntity));
                whereSqlTemp = " Union ({0}) ";
            }

            // Both builders are appended in the same iterations, so they are either both empty (no
            // type survived) or both filled.
            if (!string.IsNullOrEmpty(parentSqlTemp.ToString()) && !string.IsNullOrEmpty(childSqlTemp.ToString()))
            {
                string totalCountSql =
                    string.Format(
                    @"SELECT COUNT(T.DependencyId) AS cnt FROM 
            ( 
                {0}
            UNION
            (
                {1}
            )) T", parentSqlTemp, childSqlTemp);
                DataTable dt = proxy.Query(totalCountSql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // int.Parse throws if the count column is not numeric; no returned row falls
                    // through to 0.
                    return int.Parse(dt.Rows[0]["cnt"].ToString());
                }
            }
            else
            {
                // Reached only when every type was excluded; the error is logged and 0 is
                // returned.
                _log.ErrorFormat("GetDependenciesCount: No available objects found. GetDependenciesCount method returns 0.");
            }
			
            return 0;
        }

        public DataTable GetGroupDependencies()
        {
            // Empty filters add no conditions, so this lists every group-to-anything and
            // anything-to-group dependency.
            return GetGroupDependencies(string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// Parent and child filters apply to the group alias c on their own side, and the
        /// dependency filter applies to alias d on both sides.
        /// </summary>
        public DataTable GetGroupDependencies(string parentFilter, string childFilter, string dependencyFilter)
        {
            string parentWhere = string.Empty;
            string childWhere = string.Empty;
            string objectWhere = string.Empty;
            if (!string.IsNullOrEmpty(parentFilter))
            {
                parentWhere = string.Format(" ({0}) ", CommonHelper.ApplyFilter("c", CommonHelper.FormatFilter(parentFilter)));
            }
            if (!string.IsNullOrEmpty(childFilter))
            {
                childWhere = string.Format(" ({0}) ", CommonHelper.ApplyFilter("c", CommonHelper.FormatFilter(childFilter)));
            }
            if (!string.IsNullOrEmpty(dependencyFilter))
            {
                objectWhere = string.Format(" ({0}) ", CommonHelper.ApplyFilter("d", CommonHelper.FormatFilter(dependencyFilter)));
            }
            // Combines the side filter and the dependency filter with OR. Both present gives "(
            // (P)  OR  (D) )", one present gives just that one in parentheses, and none gives an
            // empty string so no AND is added below.
            string parentFilterExpr = string.IsNullOrEmpty(parentWhere) && string.IsNullOrEmpty(objectWhere) ? string.Empty : string.Format("({0} {1} {2})", parentWhere, !string.IsNullOrEmpty(parentWhere) && !string.IsNullOrEmpty(objectWhere) ? " OR " : string.Empty, objectWhere);
            string childFilterExpr = string.IsNullOrEmpty(childWhere) && string.IsNullOrEmpty(objectWhere) ? string.Empty : string.Format("({0} {1} {2})", childWhere, !string.IsNullOrEmpty(childWhere) && !string.IsNullOrEmpty(objectWhere) ? " OR " : string.Empty, objectWhere);

			// Each half keeps only rows whose endpoint URI matches the group URI pattern (% is a
			// wildcard) and that join to Orion.Groups, which supplies Status. The combined filter
			// is appended with a leading AND.
			string sqlTemp = string.Format(
			@"SELECT d.DependencyId, d.[Name], d.ParentUri, d.ChildUri, c.Status, 'Parent' AS Type
		FROM Orion.Dependencies d INNER JOIN Orion.Groups c On d.ParentUri=c.Uri
		WHERE ParentUri Like 'swis://%/Orion/Orion.Groups/ContainerID=%' {0}
UNION
(
	SELECT d.DependencyId, d.[Name], d.ParentUri, d.ChildUri, c.Status, 'Child' AS Type
	FROM Orion.Dependencies d INNER JOIN Orion.Groups c On d.ChildUri=c.Uri
	WHERE ChildUri Like 'swis://%/Orion/Orion.Groups/ContainerID=%' {1}
)", string.IsNullOrEmpty(parentFilterExpr) ? string.Empty : " AND " + parentFilterExpr, string.IsNullOrEmpty(childFilterExpr) ? string.Empty : " AND " + childFilterExpr);
			
			return proxy.Query(sqlTemp);
        }

        /// <summary>
        /// Builds the WHERE clause for the outer query of FormatDependenciesSQL, whose sides are
        /// aliased Parent and Child. Returns an empty string when no filter is given and objId is
        /// not positive.
        /// </summary>
        private string GetWhereClause(string objType, int objId, string parentFilter, string childFilter, string dependencyFilter)
        {
            bool isParent = false;
            bool isChild = false;
            bool isDependency = false;
            string parentWhere = string.Empty;
            string childWhere = string.Empty;
            string dependencyWhere = string.Empty;

            if (!string.IsNullOrEmpty(parentFilter))
            {
                // Every case-insensitive Name in the filter, including inside longer words, is
                // rewritten to DisplayName, because the side subqueries expose DisplayName rather
                // than Name.
                parentWhere = string.Format(" ({0}) ", CommonHelper.ApplyFilter("Parent", CommonHelper.FormatFilter(Regex.Replace(parentFilter, "Name", "DisplayName", RegexOptions.IgnoreCase))));
                isParent = true;
            }
            if (!string.IsNullOrEmpty(childFilter))
            {
                childWhere = string.Format(" ({0}) ", CommonHelper.ApplyFilter("Child", CommonHelper.FormatFilter(Regex.Replace(childFilter, "Name", "DisplayName", RegexOptions.IgnoreCase))));
                isChild = true;
            }
            if (!string.IsNullOrEmpty(dependencyFilter))
            {
                // The dependency filter must hold on both the Child and the Parent alias at once.
                dependencyWhere = string.Format(" ({0} AND {1}) ", CommonHelper.ApplyFilter("Child", CommonHelper.FormatFilter(dependencyFilter)), CommonHelper.ApplyFilter("Parent", CommonHelper.FormatFilter(dependencyFilter)));
                isDependency = true;
            }

            // Present parts are joined with AND. For example, parent and dependency filters
            // without a child filter give "Where  (P)    AND   (D) ".
            var whereClause = (!isParent && !isChild && !isDependency) ? string.Empty :
                        string.Format("Where {0} {1} {2} {3} {4}", !isParent ? string.Empty
                                                                          : parentWhere, isChild && isParent ? " AND " : string.Empty,
                                                                          !isChild ? string.Empty
                                                                          : childWhere, (isChild || isParent) && isDependency ? " AND " : string.Empty,
                                                                          !isDependency ? string.Empty
                                                                          : dependencyWhere);

            string addWhere = string.Empty;
            // A positive id also limits the result to dependencies where that object is the child
            // or the parent. Callers passing 0 skip the URI lookup, and objType is then never
            // used.
            if (objId > 0)
            {
                string uriForEntity = GetUriForEntity(objType, objId);
                addWhere = string.Format(" (Child.ChildUri in ({0}) OR Parent.ParentUri in ({0})) ", uriForEntity);
                // Starts a new WHERE when no filter was given, or otherwise joins the object
                // restriction to the existing clause with AND.
                whereClause = string.IsNullOrEmpty(whereClause) ? string.Format("WHERE {0}",addWhere) : string.Format("{0} AND {1}", whereClause, addWhere);
            }

            return whereClause;
        }

        /// <summary>
        /// sqlTemp must hold {0} for the parent-side union, {1} for the child-side union and {2}
        /// for the WHERE clause, and no other braces, since it is used as a format string at the
        /// end.
        /// </summary>
        private string FormatDependenciesSQL(string sqlTemp, string whereClause, bool allowInterfaces)
        {
            string whereSqlTemp = "{0} ";

	        // The parent-side template joins on ParentUri and the child-side template joins on
	        // ChildUri. Both tag each row with the entity name as a literal Entity column.
	        string headTemp = @" SELECT d.DependencyId, d.Name, d.ParentUri, d.ChildUri, x.DisplayName, x.Status AS Status, '{0}' AS Entity
		                            FROM Orion.Dependencies d INNER JOIN {0} x 
                                    ON d.ParentUri = x.Uri  ";
	        string bodyTemp = @" SELECT d.DependencyId, d.Name, d.ParentUri, d.ChildUri, x.DisplayName, x.Status AS Status, '{0}' AS Entity
		                            FROM Orion.Dependencies d INNER JOIN {0} x 
                                    ON d.ChildUri = x.Uri  ";

            StringBuilder sqlHeadTemp = new StringBuilder();
            StringBuilder sqlBodyTemp = new StringBuilder();

            ContainersMetadataDAL data = new ContainersMetadataDAL();
            Dictionary<string, string> types= data.GetAvailableContainerMemberEntities();
            // Orion.Volumes and Orion.Groups are excluded by exact, case-sensitive name. Groups
            // are added back below whether or not they are in AvailableObjects.
            foreach(KeyValuePair<string, string> type in types.Where(item => AvailableObjects.Contains(item.Key) && !item.Key.Equals("Orion.Volumes") && !item.Key.Equals("Orion.Groups")))
            {
                if ((type.Key.IndexOf("interfaces", StringComparison.OrdinalIgnoreCase) > -1) && (!allowInterfaces))
                {
                    continue;
                }

                sqlHeadTemp.AppendFormat(whereSqlTemp, string.Format(headTemp, type.Key));
                sqlBodyTemp.AppendFormat(whereSqlTemp, string.Format(bodyTemp, type.Key));
                whereSqlTemp = " Union ({0}) ";
            }

            // Here whereSqlTemp is still "{0} " only if no type was appended, in which case the
            // groups fragment alone forms each side; otherwise it joins the union as one more
            // wrapped member.
            sqlHeadTemp.AppendFormat(whereSqlTemp,
                @"SELECT d.DependencyId, d.Name, d.ParentUri, d.ChildUri, x.DisplayName, x.Status AS Status, 'Orion.Groups' AS Entity
		                            FROM Orion.Dependencies d Inner Join Orion.Groups x 
                                    ON d.ParentUri = x.Uri");
            sqlBodyTemp.AppendFormat(whereSqlTemp, 
                @"SELECT d.DependencyId, d.Name, d.ParentUri, d.ChildUri, x.DisplayName, x.Status AS Status, 'Orion.Groups' AS Entity
		                            FROM Orion.Dependencies d Inner Join Orion.Groups x 
                                    ON d.ChildUri = x.Uri");

            // The unions and the clause are passed as arguments, so their own text is not parsed
            // for placeholders.
            return string.Format(sqlTemp.ToString(), sqlHeadTemp, sqlBodyTemp, whereClause);
        }
		
		/// <summary>
		/// Lists dependencies with at least one group endpoint, each row pairing the parent-side
		/// and child-side details of the same dependency. The inner join drops any dependency whose
		/// parent or child did not resolve in one of the listed entity types.
		/// </summary>
		public DataTable GetFilteredGroupDependencies(string parentFilter, string childFilter, string dependencyFilter)
		{
			string sqlTemp =
			@"SELECT Parent.DependencyId, 
Parent.Name, 
Parent.ParentUri, 
Parent.DisplayName, 
Child.ChildUri, 
Child.DisplayName, 
Parent.Status, 
Child.Status FROM
(
{0}
) Parent
Inner Join
    (
{1}
) Child On Parent.DependencyId=Child.DependencyId 
{2}
ORDER BY Parent.Name";

		    // Id 0 skips the single-object restriction and the URI lookup, so the empty type is
		    // never used.
		    var groupsWhere = GetWhereClause(string.Empty, 0, parentFilter, childFilter, dependencyFilter);
            // Adds the condition that the parent or the child is a group URI, either as the whole
            // clause or joined with AND to the filters.
            groupsWhere = (string.IsNullOrEmpty(groupsWhere)) 
                ? @"WHERE (Parent.ParentUri Like 'swis://%/Orion/Orion.Groups/ContainerID=%' OR Child.ChildUri Like 'swis://%/Orion/Orion.Groups/ContainerID=%')" 
                : string.Format(@"{0} AND {1}", groupsWhere, @"(Parent.ParentUri Like 'swis://%/Orion/Orion.Groups/ContainerID=%' OR Child.ChildUri Like 'swis://%/Orion/Orion.Groups/ContainerID=%')");
		    string sqlForGroups = FormatDependenciesSQL(sqlTemp, groupsWhere, new RemoteFeatureManager().AllowInterfaces);

			return proxy.Query(sqlForGroups);
        }

		/// <summary>
		/// Unfiltered and ordered by Name; the paging path loads this and does all matching,
		/// filtering and sorting in memory.
		/// </summary>
		public DataTable GetAllDependencies()
		{
			string sqlTemp = string.Format(
			@"SELECT DependencyId, Name, ParentUri, ChildUri, LastUpdateUTC
			FROM Orion.Dependencies
			Order By Name");
			return proxy.Query(sqlTemp);
        }

        /// <summary>
        /// Counts dependencies whose parent resolves in an allowed entity type that passes the
        /// filter; no child-side fragments are built and no single object is involved. Returns 0
        /// when nothing qualifies.
        /// </summary>
        public int GetAllDependenciesCount(bool allowInterfaces, string filter)
        {
            string whereSqlTemp = "{0} ";
            string whereFilter = string.Empty;
            string whereGroupFilter = string.Empty;

            // Same two filter versions as in GetDependenciesCount: Name rewritten to Caption for
            // "nodes" types, unchanged for all others.
            if (!string.IsNullOrEmpty(filter))
            {
                var removeBeforeInfo = CommonHelper.ApplyFilter("x", CommonHelper.FormatFilter(Regex.Replace(filter, "Name", "Caption", RegexOptions.IgnoreCase)));
                var removeAfterInfo = CommonHelper.ApplyFilter("x", CommonHelper.FormatFilter(filter));
                whereFilter = string.Format(" AND ({0}) ", removeBeforeInfo);
                whereGroupFilter = string.Format(" AND ({0}) ", removeAfterInfo);
            }

            StringBuilder sqlTemp = new StringBuilder();
            ContainersMetadataDAL data = new ContainersMetadataDAL();
            var existingTypes = data.GetAvailableContainerMemberEntities();
            
            foreach (KeyValuePair<string, string> entity in existingTypes.Where(item => AvailableObjects.Contains(item.Key)))
            {
                if ((entity.Key.IndexOf("interfaces", StringComparison.OrdinalIgnoreCase) > -1) && (!allowInterfaces))
                {
                    continue;
                }

                string objWhere = entity.Key.IndexOf("nodes", StringComparison.OrdinalIgnoreCase) > -1 ? whereFilter : whereGroupFilter;
                sqlTemp.AppendFormat(whereSqlTemp,
                                     string.Format(
                                         @" SELECT d.DependencyId
		                            FROM Orion.Dependencies d INNER JOIN {0} x 
                                    ON d.ParentUri = x.Uri {1} ", entity.Key, objWhere));
                whereSqlTemp = " Union ({0}) ";
            }

            if (!string.IsNullOrEmpty(sqlTemp.ToString()))
            {
                // Wraps the parent-side union in one COUNT; a result that is not numeric makes
                // int.Parse throw, and no returned row falls through to 0.
                DataTable totalCount = proxy.Query(string.Format("Select Count(dep.DependencyId) as cnt FROM ( {0} ) dep", sqlTemp.ToString()));
                if (totalCount != null && totalCount.Rows.Count > 0)
                {
                    return int.Parse(totalCount.Rows[0]["cnt"].ToString());
                }
            }
            else
            {
                _log.ErrorFormat("GetAllDependenciesCount: No available objects found. GetAllDependenciesCount returns 0.");
            }

            return 0;
        }

        /// <summary>
        /// Same parent/child pairing as GetFilteredGroupDependencies, but over all allowed types,
        /// optionally limited to one object, with interfaces controlled by the caller.
        /// </summary>
        public DataTable GetAllDependenciesWithStatus(
            int objID, string type, bool allowInterfaces, 
            string parentFilter, string childFilter, string dependencyFilter)
        {

            // This first Format only places the optional Type column. The {0}–{2} placeholders are
            // appended after it, because formatting them here would consume {0}.
            string sqlTemp = string.Format(
            @"SELECT Parent.DependencyId, 
Parent.Name, 
Parent.ParentUri, 
Parent.DisplayName, 
Child.ChildUri, 
Child.DisplayName, 
Parent.Status, 
Child.Status{0}", objID > 0 ? ", 'Unknown' as Type" : string.Empty);

            // Leaves the three placeholders that FormatDependenciesSQL fills with the parent
            // union, the child union and the WHERE clause.
            sqlTemp += @" FROM
                                (
                                {0}
                                ) Parent
                                Inner Join
                                 (
                                {1}
                                ) Child On Parent.DependencyId=Child.DependencyId
                                {2}
                                ORDER BY Parent.Name";

            // With objID > 0 the clause also limits rows to dependencies where that object is the
            // parent or the child.
            var sql = FormatDependenciesSQL(sqlTemp, GetWhereClause(type, objID, parentFilter, childFilter, dependencyFilter), allowInterfaces);
            return proxy.Query(sql);
        }

		public DataTable GetDependency(int id)
		{
			//----- Dependeny data query
			string sqlTemp = string.Format(
				@"SELECT DependencyId, Name, ParentUri, ChildUri
				FROM Orion.Dependencies
				Where DependencyId={0}", id);
			// One row per matching id, or none if the id does not exist.
			return proxy.Query(sqlTemp);
		}

        /// <summary>
        /// Get total count of rows from query for paging.
        /// </summary>
        /// <param name="property">Property to filter by.</param>
        /// <param name="type">Type of the filter value.</param>
        /// <param name="value">Filter value.</param>
        /// <param name="interfacesAllowed">Whether interfaces are included.</param>
        /// <returns>Result integer value of total count of rows in query.</returns>
        public int DependenciesCount(string property, string type, string value, bool interfacesAllowed)
        {
            // Without a property this counts every dependency. With one it left-joins the
            // parent-side (tm1) and child-side (tm2) object unions and counts the rows that pass
            // the GetWhere condition.
            string sqlTemp = string.Empty;
            if (string.IsNullOrEmpty(property))
            {
                sqlTemp = @"SELECT COUNT(D.DependencyId) AS TotalCount from Orion.Dependencies D";
            }
            else
            {

                // These aliases (ParentStatus, ParentDisplayName, ChildStatus, ChildDisplayName)
                // are the columns that GetWhere refers to through tm1 and tm2.
                string parentPattern = @" SELECT D.DependencyId, x.Status as ParentStatus, x.DisplayName as ParentDisplayName
 FROM Orion.Dependencies D INNER JOIN {0} x 
 ON D.ParentUri =  x.Uri ";
                string childPattern = @" SELECT D.DependencyId, x.Status as ChildStatus, x.DisplayName as ChildDisplayName
 FROM Orion.Dependencies D INNER JOIN {0} x
 ON D.ChildUri = x.Uri ";

                var stringBuilder = new StringBuilder(@"SELECT COUNT(D.DependencyId) AS TotalCount ");
				stringBuilder.AppendLine(GetDependencySelectBody(parentPattern, childPattern, interfacesAllowed));
                // The body is already fully expanded, so at the next step this is the only
                // placeholder left to fill. GetWhere may return bare OR terms, and these
                // parentheses keep them together.
                stringBuilder.AppendLine(@" Where ({0}) ");
				
		        sqlTemp = string.Format(stringBuilder.ToString(), GetWhere(property, type, value));
            }

            DataTable dtCount = proxy.Query(sqlTemp);

            int count = 0;
            // The count stays 0 when no row comes back or the value does not parse, because
            // TryParse does not throw.
            if (dtCount.Rows.Count > 0)
            {
                int.TryParse(dtCount.Rows[0][0].ToString(), out count);
            }

            return count;
        }

        /// <summary>
        /// Recieve data about dependency 
        /// </summary>
        /// <param name="parentUri">URI of parent object</param>
        /// <param name="childUri">URI of child</param>
        /// <param name="name">Dependency name</param>
        /// <param name="dependencyId">Exclude dependency with following Id</param>
        /// <returns>Data table with all dependencies that loked as duplicate</returns>
        public DataTable GetDependencyDuplicates(string parentUri, string childUri, string name, int dependencyId)
        {
            return proxy.Query(String.Format(@" Select Name, ParentUri, ChildUri From Orion.Dependencies Where ((ParentUri = '{0}' And ChildUri = '{1}') Or (Name='{2}')) AND DependencyID!='{3}'", EscapeQuotes(parentUri), EscapeQuotes(childUri), EscapeQuotes(name), dependencyId));
        }
        /// <summary>
        /// Forms the FROM clause of the statement, joining parent and child object data to the dependencies.
        /// </summary>
        /// <param name="parentPattern">String with SQL string template for joining parent object to data.</param>
        /// <param name="childPattern">String with SQL string template for joining child object to data.</param>
        /// <param name="interfacesAllowed">Whether interfaces are included.</param>
        /// <returns>Resulting string for SQL statement.</returns>
        private string GetDependencySelectBody(string parentPattern, string childPattern, bool interfacesAllowed)
        {
            StringBuilder stringBuilder = new StringBuilder(@"FROM Orion.Dependencies D LEFT OUTER JOIN (");
            string pattern = @" {0} ";

		    ContainersMetadataDAL data = new ContainersMetadataDAL();
            Dictionary<string, string> types = data.GetAvailableContainerMemberEntities();
            foreach (KeyValuePair<string, string> pair in types)
			{
			    if (AvailableObjects.Contains(pair.Key))
			    {
			        // The case-insensitive test matches "interfaces" the same way the other
			        // builders do.
			        if ((pair.Key.IndexOf("Interfaces", StringComparison.OrdinalIgnoreCase) > -1) && (!interfacesAllowed))
			        {
			            continue;
			        }

			        stringBuilder.AppendFormat(pattern, string.Format(parentPattern, pair.Key));
			        // After the first member each further type is wrapped as " UNION ALL ( … ) ";
			        // the pattern is reset before the child loop so that loop also starts bare.
			        pattern = @" UNION ALL ( {0} ) ";
			    }
			}

            stringBuilder.AppendLine(") tm1 ON tm1.DependencyId = D.DependencyId LEFT OUTER JOIN (");
            pattern = @" {0} ";
            foreach (KeyValuePair<string, string> pair in types)
            {
                if (AvailableObjects.Contains(pair.Key))
                {
                    if ((pair.Key.IndexOf("Interfaces", StringComparison.OrdinalIgnoreCase) > -1) && (!interfacesAllowed))
                    {
                        continue;
                    }

                    stringBuilder.AppendFormat(pattern, string.Format(childPattern, pair.Key));
                    pattern = @" UNION ALL ( {0} ) ";
                }
            }

            stringBuilder.AppendLine(") tm2 ON tm2.DependencyId = D.DependencyId ");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns datatable with paginated data
        /// </summary>
        /// <param name="column">Column to sort by</param>
        /// <param name="direction">Direction of sorting</param>
        /// <param name="number">Page number</param>
        /// <param name="size">Page size</param>
        /// <returns>Datatable with paginated data</returns>
        public DataTable GetPagebleDependencies(string column, string direction, int number, int size, string property, string type, string value, bool interfacesAllowed)
        {
            // Public entry point; all work is done in GetPagedDependencies.
            return GetPagedDependencies(column, direction, number, size, property, type, value, interfacesAllowed);
        }

		
        /// <summary>
        /// Works in memory instead of in one query. It loads every dependency, fetches the status
        /// objects for all endpoint URIs in one query, attaches them by URI, and then filters,
        /// sorts and cuts out the requested page.
        /// </summary>
        private DataTable GetPagedDependencies(string column, string direction, int number, int size, string property, string type, string value, bool interfacesAllowed)
        {
            var dependencies = new List<DependencyUIItem>();
            // Get dependencies. No filtering
            var dependencyData = GetAllDependencies();
            // With no dependencies the empty list still goes through filtering and GetTable.
            if (dependencyData != null && dependencyData.Rows != null && dependencyData.Rows.Count > 0)
            {
                foreach (DataRow row in dependencyData.Rows)
                {
                    dependencies.Add(DependencyUIItem.PopulateDependencyInformationFromDataRow(row));
                }

                // Get objects
                var typeToIds = DependencyUIItem.GetIdsForType(dependencies);
                var dependencyUiStatusQuery = DependencyUIItem.GetDependencyUiStatusQuery(typeToIds);
                var objects = proxy.Query(dependencyUiStatusQuery);
                // Keys are compared with SwisUriComparer rather than plain string equality.
                var uriToObject = new Dictionary<string, DependencyUIStatusItem>(new SwisUriComparer());

                if (objects != null && objects.Rows != null && objects.Rows.Count > 0)
                {
                    foreach (DataRow row in objects.Rows)
                    {
                        var item = DependencyUIStatusItem.PopulateDependecyStatusInformation(row);
                        // The indexer is used instead of Add, so a repeated URI overwrites the
                        // earlier item instead of throwing.
                        uriToObject[item.Uri] = item;
                    }

                    // Match objects
                    foreach (var dependency in dependencies)
                    {
                        DependencyUIStatusItem statusItem;
                        if (uriToObject.TryGetValue(dependency.ParentUri, out statusItem))
                        {
                            dependency.Parent = statusItem;
                        }
                       
                        if (uriToObject.TryGetValue(dependency.ChildUri, out statusItem))
                        {
                            dependency.Child = statusItem;
                        }
                    }
                }
            }

            // filter
            var filteredDependencies = DependencyUIItem.FilterDependencyItems(dependencies, property, type, value);
            // sort and return
            return DependencyUIItem.GetTable(DependencyUIItem.GetSortedList(filteredDependencies, direction, column), number, size);
        }

		
        /// <summary>
        /// Returns datatable with grouped data from not null properties
        /// </summary>
        /// <param name="property">Property name based on which data will be grouped</param>
        /// <param name="type">Type of the property</param>
        /// <returns></returns>
        public DataTable GetDependencyGroupValues(string property, string type)
        {
            // The property goes bare into the query as a column and alias, so it is checked before
            // any text is built.
            CheckIdentifier(property, "property");

            string sqlFinal;
            // The uppercased type is tested as a substring of this list, so SYSTEM.INT32 matches,
            // and so does any shorter piece such as INT.
            string typeSingle = "SYSTEM.SINGLE,SYSTEM.INT32,SYSTEM.DATETIME";
            bool staticProp = false;

            string sqlTempV = @"
		SELECT {0} As {1} FROM Orion.Dependencies D INNER JOIN {2} x
			ON D.ParentUri = x.Uri";
            string sqlTempV2 = @"
		SELECT {0} As {1} FROM Orion.Dependencies D INNER JOIN {2} x
			ON D.ChildUri = x.Uri";

            StringBuilder sqlTemp = new StringBuilder();
            string whereSqlTemp = " {0} ";

            // enable or disable interfaces
            var rfm = new RemoteFeatureManager();
            bool interfacesAllowed = rfm.AllowInterfaces;

            ContainersMetadataDAL data = new ContainersMetadataDAL();

            Dictionary<string, string> types = data.GetAvailableContainerMemberEntities();
            foreach (KeyValuePair<string, string> pair in types)
            {
                if (!AvailableObjects.Contains(pair.Key))
                {
                    continue;
                }

                if ((pair.Key.IndexOf("interfaces", StringComparison.OrdinalIgnoreCase) > -1) && (!interfacesAllowed))
                {
                    continue;
                }

                // The same property test is repeated for each type; staticProp ends up true for
                // every type or for none.
                if (property.Equals("ParentObjects", StringComparison.OrdinalIgnoreCase))
                {
                    staticProp = true;
                    string parentTemp = @"Select x.DisplayName As Value 
                                From Orion.Dependencies d INNER JOIN {0} x ON d.ParentUri=x.Uri ";
                    sqlTemp.AppendFormat(whereSqlTemp, string.Format(parentTemp, pair.Key));
                    whereSqlTemp = " UNION ALL ( {0} ) ";
                }
                else if (property.Equals("ParentStatus", StringComparison.OrdinalIgnoreCase))
                {
                    staticProp = true;
                    string parentTemp = @" Select x.Status As Value
                                From Orion.Dependencies d INNER JOIN {0} x ON d.ParentUri=x.Uri ";
                    sqlTemp.AppendFormat(whereSqlTemp, string.Format(parentTemp, pair.Key));
                    whereSqlTemp = " UNION ALL ( {0} ) ";
                }
                else if (property.Equals("ChildStatus", StringComparison.OrdinalIgnoreCase))
                {
                    staticProp = true;
                    string childTemp = @" Select x.Status As Value
                                From Orion.Dependencies d INNER JOIN {0} x ON d.ChildUri=x.Uri ";
                    sqlTemp.AppendFormat(whereSqlTemp, string.Format(childTemp, pair.Key));
                    whereSqlTemp = " UNION ALL ( {0} ) ";
                }
                else
                {
                    // For an ordinary property the separator switches before the child fragment,
                    // so even the first type gives "parent UNION ALL ( child )". With types A and
                    // B the order is A-parent, A-child, B-parent, B-child.
                    sqlTemp.AppendFormat(whereSqlTemp, string.Format(sqlTempV, string.Format("x.{0}", property), property, pair.Key));
                    whereSqlTemp = " UNION ALL ( {0} ) ";
                    sqlTemp.AppendFormat(whereSqlTemp, string.Format(sqlTempV2, string.Format("x.{0}", property), property, pair.Key));
                }
            }

            if (staticProp == false)
            {
                // In this branch type must not be null, because ToUpperInvariant is called on it
                // directly; the branch below also accepts null or empty.
                if (typeSingle.Contains(type.ToUpperInvariant()))
                {
                    // Numeric and date values are grouped as they are, while other values have
                    // null folded into '' so null and empty form one group. COUNT(ISNULL(…))
                    // counts null rows too.
                    sqlFinal = string.Format(@"Select a.{0} AS Value, COUNT(ISNULL(a.{0}, '')) AS Cnt
	From( {1} )a
GROUP BY a.{0}", property, sqlTemp.ToString());
                }
                else
                {
                    sqlFinal = string.Format(@"Select ISNULL(a.{0},'') AS Value, COUNT(ISNULL(a.{0}, '')) AS Cnt
	From( {1} )a
GROUP BY ISNULL(a.{0},'')", property, sqlTemp.ToString());
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(type) && typeSingle.Contains(type.ToUpperInvariant()))
                {
                    sqlFinal = string.Format("Select dep.Value AS Value, COUNT(dep.Value) AS Cnt From ( {0} )dep Group by dep.Value", sqlTemp.ToString());
                }
                else
                {
                    sqlFinal = string.Format("Select ISNULL(dep.Value,'') AS Value, COUNT(ISNULL(dep.Value,'')) AS Cnt From ( {0} )dep Group by ISNULL(dep.Value,'')", sqlTemp.ToString());
                }
            }

            return proxy.Query(sqlFinal);
        }

        /// <summary>
        /// Returns string that defined sort column
        /// </summary>
        /// <param name="column">Column to sorting by</param>
        /// <returns>String that defined sort column</returns>
        private static string GetOrder(string column)
        {
            switch (column)
            {
                case "DependencyId":
                case "Name":
                case "ParentUri":
                case "ChildUri":
                case "LastUpdateUTC":
                    return "D." + column;

                default:
                    return column.IndexOf("child", StringComparison.OrdinalIgnoreCase) > -1 ? "tm2." + column : "tm1." + column;
            }
        }

        /// <summary>
        /// Returns additional where claouse to SQL statement
        /// </summary>
        /// <param name="prop">Property name</param>
        /// <param name="type">Type of filter</param>
        /// <param name="value">Property value</param>
        /// <returns>String with filter part of where clause</returns>
        public static string GetWhere(string prop, string type, string value)
        {
            string prefix;
            // The ParentObjects condition is built up front: an exact match of the parent display
            // name against the value, with quotes doubled.
            string names = string.Format(" tm1.Parent{0}='{1}' ", "DisplayName", value.Replace("'", "''"));
            // Dependency-table columns use D; all others use tm with 1 (parent side) or 2 (child
            // side) appended below.
            switch (prop)
            {
                case "DependencyId":
                case "Name":
                case "ParentUri":
                case "ChildUri":
                case "LastUpdateUTC":
                    prefix = "D";
                    break;

                default:
                    prefix = "tm";
                    break;
            }

            // Unlike GetDependencyGroupValues, this test is a case-sensitive substring match on
            // the type as given.
            string singleValues = "System.Single,System.Double,System.Int32";

            // With no property the condition matches every row.
            if (!string.IsNullOrEmpty(prop))
            {
                CheckIdentifier(prop, "prop");
                // A value of "null" in any case, or a blank one, means match missing values. For
                // numeric types a Status of '0' counts as missing, and other numeric columns use
                // IS NULL on either side.
                if (value.Equals("null", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(value.Trim()))
                {
                    if (!string.IsNullOrEmpty(type) && singleValues.Contains(type))
                    {
                        if (prefix.Equals("D"))
                        {
                            return string.Format(" ({0}.{1} IS NULL) ", prefix, prop);
                        }
                        if (prop.Equals("Status", StringComparison.OrdinalIgnoreCase))
                        {
                            return string.Format(" ({0}1.Parent{1}='0' OR {0}2.Child{1}='0') ", prefix, prop);
                        }
                        if (prop.Equals("ParentStatus", StringComparison.OrdinalIgnoreCase))
                        {
                            return string.Format(" {0}1.{1}='0' ", prefix, prop);
                        }
                        if (prop.Equals("ChildStatus", StringComparison.OrdinalIgnoreCase))
                        {
                            return string.Format(" {0}2.{1}='0' ", prefix, prop);
                        }
                        if (!prop.Equals("ParentObjects", StringComparison.OrdinalIgnoreCase))
                        {
                            return string.Format(" ({0}1.Parent{1} IS NULL) OR ({0}2.Child{1} IS NULL) ", prefix, prop);
                        }
                        // ParentObjects has no empty form and compares the display name with the
                        // raw value, so "null" is matched literally.
                        return names;
                    }

                    // For non-numeric types both NULL and an empty string count as missing.
                    if (prefix.Equals("D"))
                    {
                        return string.Format(" ({0}.{1} IS NULL OR {0}.{1}='') ", prefix, prop);
                    }
                    if (!prop.Equals("ParentObjects", StringComparison.OrdinalIgnoreCase))
                    {
                        return string.Format(" ({0}1.Parent{1} IS NULL OR {0}1.Parent{1}='') OR (({0}2.Child{1} IS NULL OR {0}2.Child{1}='')) ", prefix, prop);
                    }
                    return names;
                }
                if (prefix.Equals("D"))
                {
                    return string.Format(" {0}.{1}='{2}' ", prefix, prop, value.Replace("'", "''"));
                }
                if (prop.Equals("ParentStatus", StringComparison.OrdinalIgnoreCase))
                {
                    return string.Format(" {0}1.{1}='{2}' ", prefix, prop, value.Replace("'", "''"));
                }
                if (prop.Equals("ChildStatus", StringComparison.OrdinalIgnoreCase))
                {
                    return string.Format(" {0}2.{1}='{2}' ", prefix, prop, value.Replace("'", "''"));
                }
                if (!prop.Equals("ParentObjects", StringComparison.OrdinalIgnoreCase))
                {
                    // A general property is matched on either side through its Parent and Child
                    // prefixed columns; for example Status with value 1 gives "
                    // tm1.ParentStatus='1' OR tm2.ChildStatus='1' ".
                    return string.Format(" {0}1.Parent{1}='{2}' OR {0}2.Child{1}='{2}' ", prefix, prop, value.Replace("'", "''"));
                }
                return names;
            }
            return "1=1";
        }

        /// <summary>
        /// Finds the object at a URI among nodes, groups and, optionally, interfaces, returning its
        /// name, status and its own id column aliased as ID. A null or empty URI returns null
        /// without querying.
        /// </summary>
        public DataTable GetObjectFromUri(string uri, bool allowInterfaces)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return null;
            }
            // The quote-doubled URI is used for every table the query checks.
            string safeUri = EscapeQuotes(uri);
            string interfaceUnion = allowInterfaces ? string.Format(
            @"UNION (
			SELECT Caption AS Name, Status, InterfaceID as ID
			FROM Orion.NPM.Interfaces i WHERE i.Uri = '{0}')", safeUri) : string.Empty;

            const string queryPattern = @"SELECT Caption AS Name, Status, NodeID as ID
			FROM Orion.Nodes n WHERE n.Uri = '{0}'
			UNION (
			SELECT Name AS Name, Status, ContainerID as ID
			FROM Orion.Groups c WHERE c.Uri = '{0}')
			{1}
			";
            var sqlStatement = string.Format(queryPattern, safeUri, interfaceUnion);
            var result = proxy.Query(sqlStatement);
            return result;
        }

        /// <summary>
        /// Returns the group change times and the dependency's update time in one LastChanged
        /// column; the rows do not say which source each came from. A null or empty id list returns
        /// null.
        /// </summary>
        public DataTable GetLastUpdDates(int dependencyId, IList<int> groupsIds)
        {
            if (groupsIds == null || groupsIds.Count == 0)
            {
                return null;
            }

            string sortInList = string.Empty;
            string temp = string.Empty;

            // Builds a comma list with a space before each id; ids 1 and 2 trace as " 1", then "
            // 1, 2".
            foreach (int id in groupsIds)
            {
                sortInList = string.Format("{0}{1} {2}", sortInList, temp, id);
                temp = ",";
            }

            string sqlSelectUpdateInfo = string.Format(
                @"Select LastChanged From Orion.Groups Where ContainerID in ({0})
                Union
                (
	                Select LastUpdateUTC AS LastChanged From Orion.Dependencies Where DependencyID={1}
                )", sortInList, dependencyId);

            return proxy.Query(sqlSelectUpdateInfo);
        }

        
        /// <summary>
        /// Releases the proxy created in the constructor; the static cache and log are left as they
        /// are.
        /// </summary>
        public void Dispose()
        {
            proxy.Dispose();
        }
    }
}
