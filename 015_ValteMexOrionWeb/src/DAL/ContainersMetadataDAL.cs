/*
 * Runs SWQL queries through the information service proxy to read entity metadata and entity rows,
 * then returns them as dictionaries, EntityGroup objects, Entity lists or raw DataTables for
 * grouping, filtering and paged grids. Nearly every public method first resolves a property by its
 * fully qualified name through GetProperties. GetProperties fills a static cache from
 * Metadata.Property that is shared by all instances under one lock. The property's QualifiedName
 * is spliced into the query, and GetWhere turns a user-supplied value into a typed comparison
 * clause. Several entity and sort names pass EnsureIdentifier before they reach a query, and
 * string values have single quotes doubled. The constructor initializes StatusInfo, which the
 * status translation and roll-up steps depend on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Data;

using ValteMex.Shared;
using ValteMex.Orion.Web.Containers;
using ValteMex.Orion.Web.InformationService;
using ValteMex.Orion.Web.Helpers;

namespace ValteMex.Orion.Web.DAL
{
	/// <summary>
	/// Each instance owns its own proxy, but the property cache is static, so metadata loaded
	/// through one instance is reused by every other.
	/// </summary>
	public class ContainersMetadataDAL
	{
		#region Private Members
	
		/// <summary>
		/// Name of the Metadata.Property row that LoadEntityProperties expands into one custom
		/// property per field of its type instead of keeping it as a single property; the
		/// comparison ignores case.
		/// </summary>
		private const string CustomPropertiesProperty = "CustomProperties";

		/// <summary>
		/// Created once in the constructor; every query in this class goes through this proxy.
		/// </summary>
		private ValteMex.Orion.Web.InformationService.InformationServiceProxy swis;
		/// <summary>
		/// Label substituted for empty or null group names in the grouping results; GetEntities
		/// maps it back to an empty value so that GetWhere builds a null-or-empty clause for that
		/// group.
		/// </summary>
		private readonly string UnknownValue = Core.Strings.Resources.WEBDATA_PS0_0;

		#endregion

		#region Constructor/Destructer
	
		/// <summary>
		/// Callers can use an instance right after construction because StatusInfo is initialized
		/// here, before any status lookup in the grouping or filter methods.
		/// </summary>
		public ContainersMetadataDAL()
		{
			// The V3 proxy is the only channel used for the SWQL queries below.
			this.swis = ValteMex.Orion.Web.InformationService.InformationServiceProxy.CreateV3();

			// Init statuses - classic status images
			StatusInfo.Init(new StatusInfoProvider(), new Logging.Log());
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Defaults to singular display names with no dependency filter.
		/// </summary>
		public Dictionary<string, string> GetAvailableContainerMemberEntities()
		{
			return GetAvailableContainerMemberEntities(false);
		}

		/// <summary>
		/// Defaults to no dependency filter.
		/// </summary>
		public Dictionary<string, string> GetAvailableContainerMemberEntities(bool plural)
		{
			return GetAvailableContainerMemberEntities(plural, false, false);
		}

		/// <summary>
		/// Fills three format slots: {0} switches to DisplayNamePlural when plural is set, {1} adds
		/// a left join to Orion.DependencyEntities, and {2} keeps rows whose ValidParent or
		/// ValidChild column is 'True'. For example, plural=true, useDependencyFilter=true and
		/// validParentDependency=false select DisplayNamePlural with the condition "AND
		/// d.ValidChild='True'". Only non-abstract entities derived from System.ManagedEntity are
		/// listed.
		/// </summary>
		public Dictionary<string, string> GetAvailableContainerMemberEntities(bool plural, bool useDependencyFilter, bool validParentDependency)
		{
			var result = new Dictionary<string, string>();

			DataTable resultTable = swis.Query(string.Format(@"SELECT m1.FullName,
                         m1.Name,
                         m1.DisplayName{0} AS DisplayName
                FROM Metadata.Entity m1 
                {1}
                WHERE (m1.FullName ISA 'System.ManagedEntity')
                  AND m1.IsAbstract = 'False' {2}
                ORDER BY m1.Name",
				   plural ? "Plural" : string.Empty,
				   useDependencyFilter ? "LEFT JOIN Orion.DependencyEntities d ON m1.FullName = d.EntityName" : string.Empty,
				   useDependencyFilter ? string.Format("AND d.Valid{0}='True'", validParentDependency ? "Parent" : "Child") :
														 string.Empty));

			foreach (DataRow row in resultTable.Rows)
			{
				string displayName = row["DisplayName"].ToString();
				// Keyed by FullName, so a repeated FullName overwrites the earlier entry; an empty
				// display name falls back to Name.
				result[row["FullName"].ToString()] = (displayName.Length > 0) ? displayName : row["Name"].ToString();
			}

			return result;
		}

		/// <summary>
		/// Lists the entity types that appear in at least one container member definition,
		/// excluding Orion.Groups, keyed and labelled the same way as
		/// GetAvailableContainerMemberEntities.
		/// </summary>
		public Dictionary<string, string> GetUsedContainerMemberEntities()
		{
			var result = new Dictionary<string, string> { };
			
			DataTable resultTable = swis.Query(string.Format(@"SELECT e.FullName,
                         e.Name,
                         e.DisplayName
                FROM Metadata.Entity e JOIN (SELECT DISTINCT Entity FROM Orion.ContainerMemberDefinition) m
                  ON e.FullName = m.Entity
                WHERE e.FullName != '{0}'
                ORDER BY Name", "Orion.Groups"));

			foreach (DataRow row in resultTable.Rows)
			{
				string displayName = row["DisplayName"].ToString();
				result[row["FullName"].ToString()] = (displayName.Length > 0) ? displayName : row["Name"].ToString();
			}

			return result;
		}

		/// <summary>
		/// Only the exact values FilterBy and GroupBy select anything; any other value, including
		/// both flags combined, yields an empty sequence.
		/// </summary>
		public IEnumerable<EntityProperty> GetEntityProperties(string entityType, PropertyType propertyTypes)
		{
			if (entityType == null) { throw new ArgumentNullException("entityType"); }

			if (propertyTypes == PropertyType.FilterBy)
			{
				return GetProperties(entityType).Where(p => p.FilterBy);
			}
			if (propertyTypes == PropertyType.GroupBy)
			{
				return GetProperties(entityType).Where(p => p.GroupBy);
			}

			return Enumerable.Empty<EntityProperty>();
		}

		/// <summary>
		/// Returns null when no cached property has exactly this fully qualified name.
		/// </summary>
		public EntityProperty GetEntityProperty(string entityType, string propertyName)
		{
			if (entityType == null) { throw new ArgumentNullException("entityType"); }

			return this.GetProperties(entityType).FirstOrDefault(p => p.FullyQualifiedName == propertyName);
		}

		public IEnumerable<EntityGroup> GetEntityGroups(string entityType, string groupByProperty, string searchValue, List<string> excludeDefinitions)
		{
			return GetEntityGroups(entityType, groupByProperty, searchValue, excludeDefinitions, 0);
		}

		/// <summary>
		/// Groups the entity's rows by the chosen property and counts the members of each group.
		/// Rows are dropped when they fail the ancestor-name search, have no Uri, are listed in
		/// excludeDefinitions, or, when the entity has a parent id column, have no parent id or an
		/// excluded one.
		/// </summary>
		public IEnumerable<EntityGroup> GetEntityGroups(string entityType, string groupByProperty, string searchValue, List<string> excludeDefinitions, int viewLimitationId)
		{
			// An unknown property name throws instead of returning an empty result.
			EntityProperty property = GetProperties(entityType).FirstOrDefault(p => p.FullyQualifiedName == groupByProperty);
			if (property == null) { throw new ArgumentOutOfRangeException("groupByProperty", "Property is null for groupByProperty:" + groupByProperty + ";entityType:" + entityType + ";searchValue:" + searchValue); }
			
			// An empty parent id column means the entity has none, so the query omits it and the
			// parent checks in the loop are skipped.
			string parentIdColumn = NetObjectTypeToSWISEntityMapper.GetIdColumn(entityType, false);

			bool entityHasParentColumn = !string.IsNullOrEmpty(parentIdColumn);
			StringBuilder query = new StringBuilder();
			if (entityHasParentColumn)
			{
				// The slots are {0} the grouping column, {1} the entity, {2} a WITH LIMITATION
				// clause added only when viewLimitationId is greater than 0, and {3} the parent id
				// column.
				query.AppendFormat(@"SELECT {0},
                             Status AS StatusValue,
                             Uri,
                             AncestorDisplayNames,
                             {3},
                             StatusDescription AS StatusDesc
                      FROM {1} {2}", property.QualifiedName, entityType, viewLimitationId > 0 ? string.Format("WITH LIMITATION {0}", viewLimitationId) : string.Empty, parentIdColumn);

			}
			else
			{
				query.AppendFormat(@"SELECT {0},
                             Status AS StatusValue,
                             Uri,
                             AncestorDisplayNames,
                             StatusDescription AS StatusDesc                             
                      FROM {1} {2}", property.QualifiedName, entityType, viewLimitationId > 0 ? string.Format("WITH LIMITATION {0}", viewLimitationId) : string.Empty);
			}

			DataTable all = this.swis.Query(query.ToString());

			List<string> addedDefinitions = new List<string>();

			// The grouping value is the first column because property.QualifiedName leads the
			// SELECT list; its name is taken from the result so the output table uses the same
			// column name.
			string groupColumn = all.Columns[0].ColumnName;
			DataTable result = new DataTable();
			result.Columns.Add(groupColumn);
			result.Columns.Add("StatusValue");
			result.Columns.Add("Count", typeof(int));

			// The search text is matched against the joined ancestor display names, ignoring case
			// in the current culture, and not against the group value.
			bool hasFilter = !string.IsNullOrEmpty(searchValue);
			Dictionary<string, int> groupToIndexMap = new Dictionary<string, int>();
			
			foreach (DataRow row in all.Rows)
			{
				string groupName = Convert.ToString(row[groupColumn]);

				string ancestorFullName = FullNameHelper.GenerateFullName((string[])row["AncestorDisplayNames"]);
				if (hasFilter &&
					ancestorFullName.IndexOf(searchValue, StringComparison.CurrentCultureIgnoreCase) == -1)

				{
					continue;
				}

				if (row["Uri"] is DBNull)
				{
					continue;
				}
				string uri = (string)row["Uri"];
				// excludeDefinitions is checked against the row Uri here and against the parent
				// id, as text, further down.
				if (excludeDefinitions.Contains(uri))
				{
					continue;
				}

				if(entityHasParentColumn)
				{
					if(row[parentIdColumn] is DBNull)
					{
						continue;
					}
					if(excludeDefinitions.Contains(row[parentIdColumn].ToString()))
					{
						continue;
					}
				}

				// The first row of a group sets its StatusValue and a Count of 1, and later rows
				// only raise the count. For example, rows A(status 1), A(status 2) and B(status 3)
				// give A with count 2 and status 1, and B with count 1 and status 3.
				// groupToIndexMap records each group's row index so the increment needs no search.
				if (!addedDefinitions.Contains(groupName))
				{
					DataRow resultRow = result.NewRow();
					resultRow[groupColumn] = groupName;
					addedDefinitions.Add(Convert.ToString(row[groupColumn]));
					resultRow["StatusValue"] = row["StatusValue"];
					resultRow["Count"] = 1;
					
					result.Rows.Add(resultRow);

					groupToIndexMap[groupName] = result.Rows.Count - 1;
				}
				else
				{
					result.Rows[groupToIndexMap[groupName]]["Count"] = ((int) result.Rows[groupToIndexMap[groupName]]["Count"]) + 1;
				}
			}

			// The aggregated table has a Count column, so the conversion sums counts as well as
			// collecting statuses.
			return GetEntityGroupsResultAsObjects(result, property);
		}

		/// <summary>
		/// Returns one entry per distinct value, rolled up to the worst status. DISTINCT yields one
		/// row per value and status pair, which GetEntityGroupsResult then combines.
		/// </summary>
		public Dictionary<string, int> GetEntityGroups(string entityType, string groupByProperty)
		{
			EntityProperty property = GetProperties(entityType).FirstOrDefault(p => p.FullyQualifiedName == groupByProperty);
			if (property == null) { throw new ArgumentOutOfRangeException("groupByProperty", "EntityProperty is null for groupByProperty:" + groupByProperty + ";entityType:" + entityType); }

			string query = string.Format(@"SELECT DISTINCT {0},
                             Status AS StatusValue
                      FROM {1}", property.QualifiedName, entityType);

			DataTable result = this.swis.Query(query);

			return GetEntityGroupsResult(result, property);
		}

		/// <summary>
		/// Returns the raw table. When the qualified name contains Node.DisplayName, the matching
		/// GroupStatus column is selected by replacing DisplayName in that name, so
		/// X.Node.DisplayName also selects X.Node.GroupStatus. Other properties get an empty
		/// GroupStatus column, so both shapes have the same columns.
		/// </summary>
		public DataTable GetEntityGroupsWithCompaund(string entityType, string groupByProperty)
		{
			EntityProperty property = GetProperties(entityType).FirstOrDefault(p => p.FullyQualifiedName == groupByProperty);
			if (property == null) { throw new ArgumentOutOfRangeException("groupByProperty", "EntityProperty is null for groupByProperty:" + groupByProperty + ";entityType:" + entityType); }

			string query = string.Format(@"SELECT DISTINCT {0},
                             Status AS StatusValue{2}
                      FROM {1}", property.QualifiedName, entityType, property.QualifiedName.Contains("Node.DisplayName") ? string.Format(", {0} ", property.QualifiedName.Replace("DisplayName", "GroupStatus")) : ", '' AS GroupStatus ");

			return this.swis.Query(query);
		}
		/// <summary>
		/// Lets a caller supply its own table and have it reduced with the property looked up by
		/// name.
		/// </summary>
		public Dictionary<string, int> GetEntityGroupsResult(DataTable data, string entityType, string groupByProperty)
		{
			EntityProperty property = GetProperties(entityType).FirstOrDefault(p => p.FullyQualifiedName == groupByProperty);
			return GetEntityGroupsResult(data, property);
		}

		/// <summary>
		/// Counts the entity's rows per property value. An empty groupByProperty returns an empty
		/// dictionary without running a query. Grouping by both ISNULL(value,'') and the raw value
		/// keeps null and '' as separate rows. Both become UnknownValue later and their Cnt values
		/// are summed, so 3 null rows and 2 empty rows give UnknownValue = 5.
		/// </summary>
		public Dictionary<string, int> GetEntityGroupsCount(string entityType, string groupByProperty)
		{

			if (String.IsNullOrEmpty(groupByProperty)) return new Dictionary<string, int>(0);

			EntityProperty property = GetProperties(entityType).FirstOrDefault(p => p.FullyQualifiedName == groupByProperty);
			if (property == null) { throw new ArgumentOutOfRangeException("groupByProperty", "EntityProperty is null for groupByProperty:" + groupByProperty + ";entityType:" + entityType); }

			string query = string.Format(@"SELECT DISTINCT {0} AS Value, COUNT(ISNULL({0},'')) AS Cnt
                      FROM {1}
						GROUP BY ISNULL({0},''), {0} ", property.QualifiedName, entityType);

			DataTable result = this.swis.Query(query);

			return GetEntityGroupsResult(result, property,true);
		}

		/// <summary>
		/// Builds one EntityGroup per displayed name. Column 0 is the name, translated to the
		/// status short description for status properties, and column 1 is a status. Two rows whose
		/// names resolve to the same text merge into one group.
		/// </summary>
		public IEnumerable<EntityGroup> GetEntityGroupsResultAsObjects(DataTable data, EntityProperty property)
		{
			Dictionary<string, EntityGroup> dictionary = new Dictionary<string, EntityGroup>();
				
			foreach (DataRow row in data.Rows)
			{
				string name = row[0].ToString();

				if (property.IsStatus)
				{
					name = StatusInfo.GetStatus(Convert.ToInt32(name)).ShortDescription;

				}

				int status = Convert.ToInt32(row[1]);
				if (string.IsNullOrEmpty(name)) { name = UnknownValue; }
				if (!dictionary.ContainsKey(name))
				{
					dictionary[name] = new EntityGroup {Name = name};
				}

				// Only tables that carry a Count column, such as the one built by the
				// five-argument GetEntityGroups, add to Count; otherwise every group's Count stays
				// 0.
				if (data.Columns.Contains("Count"))
				{
					dictionary[name].Count += (int) row["Count"];
				}
				dictionary[name].Statuses.Add(status);
			}
			// The sort is deferred and runs each time the result is enumerated.
			return from g in dictionary.Values orderby g.Name select g;
		}

		/// <summary>
		/// Collects the column 1 integers per name, then reduces each list either to their sum
		/// (skipRollUp) or to the worst roll-up status. Names are derived exactly as in
		/// GetEntityGroupsResultAsObjects.
		/// </summary>
		public Dictionary<string, int> GetEntityGroupsResult(DataTable data, EntityProperty property, bool skipRollUp)
		{
			Dictionary<string, List<int>> statusesPerName = new Dictionary<string, List<int>>();

			foreach (DataRow row in data.Rows)
			{
				string name = row[0].ToString();

				if (property.IsStatus)
				{
					name = StatusInfo.GetStatus(Convert.ToInt32(name)).ShortDescription;
				}

				int status = Convert.ToInt32(row[1]);
                if (string.IsNullOrEmpty(name)) { name = UnknownValue; }
				if (!statusesPerName.ContainsKey(name))
				{
					statusesPerName[name] = new List<int>();
				}

                statusesPerName[name].Add(status);
			}

			Dictionary<string, int> result = new Dictionary<string, int>(statusesPerName.Count);
			foreach (var pair in statusesPerName)
			{
				// With skipRollUp, the values in each group are summed. In the count
				// query, column 1 is Cnt, so each key maps to its row count and not to a status.
				result[pair.Key] = skipRollUp && (pair.Value.Count > 0) ? pair.Value.Sum() : StatusInfo.GroupRollupStatus(pair.Value, EvaluationMethod.Worst);
			}
			// Entries are added in key order, using the default string comparer for the current
			// culture.
			return result.OrderBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Value);
		}

		public Dictionary<string, int> GetEntityGroupsResult(DataTable data, EntityProperty property)
		{
			return GetEntityGroupsResult(data, property, false);
		}

		/// <summary>
		/// Lists every entity of the type, with no property filter, search or exclusions.
		/// </summary>
		public IEnumerable<Entity> GetEntities(string entityType)
		{
			return GetEntities(entityType, null, null);
		}

		/// <summary>
		/// Uses no search text and an empty exclusion set.
		/// </summary>
		public IEnumerable<Entity> GetEntities(string entityType, string propertyName, string propertyValue)
		{
			return this.GetEntities(entityType, propertyName, propertyValue, null, new HashSet<string>());
		}

		public IEnumerable<Entity> GetEntities(string entityType, string propertyName, string propertyValue, string searchValue, HashSet<string> excludeDefinitions)
		{
			// The UnknownValue label shown for empty groups is turned back into an empty value, so
			// GetWhere matches null or empty columns; the match ignores case.
			if (string.Compare(propertyValue, UnknownValue, StringComparison.OrdinalIgnoreCase) == 0) { propertyValue = string.Empty; }
			// entityType goes directly into the FROM clause, so it must pass the identifier check.
			EnsureIdentifier(entityType, "entityType");

			EntityProperty property = null;
			// The property filter is optional, but a name that is given and not found throws.
			if (!string.IsNullOrEmpty(propertyName))
			{
				property = GetProperties(entityType).FirstOrDefault(p => p.FullyQualifiedName == propertyName);
				if (property == null) { throw new ArgumentOutOfRangeException("propertyName", "EntityProperty is null for propertyName:" + propertyName + ";entityType:" + entityType); }
			}

			StringBuilder query = new StringBuilder();

			query.AppendFormat(@"SELECT DisplayName,
                                     Uri,
                                     Status,
                                     AncestorDisplayNames,
                                     AncestorDetailsUrls
                            FROM {0} ", entityType);

			if (property != null)
			{
				query.Append(" WHERE ").Append(GetWhere(property, propertyValue));
			}

			query.Append(" ORDER BY DisplayName");

			List<Entity> result = new List<Entity>();
			DataTable resultTable = this.swis.Query(query.ToString());

			bool hasFilter = !string.IsNullOrEmpty(searchValue);

			foreach (DataRow row in resultTable.Rows)
			{
				// Rows without a Uri and rows whose Uri is excluded are skipped before an Entity
				// is built.
				if (row["Uri"] is DBNull) {
					continue;
				}
				string uri = (string)row["Uri"];
				if (excludeDefinitions.Contains(uri))
				{
					continue;
				}
				
				
				// FullName is built from the ancestor names together with AncestorDetailsUrls, and
				// FullNameWithoutLinks from the names alone.
				Entity e = new Entity
				{
					Uri = row["Uri"].ToString(),
					Name = row["DisplayName"].ToString(),
					Status = Convert.ToInt32(row["Status"]),
					EntityType = entityType,
					FullName = FullNameHelper.GenerateFullName((string[]) row["AncestorDisplayNames"], (string[]) row["AncestorDetailsUrls"]),
					FullNameWithoutLinks = FullNameHelper.GenerateFullName((string[]) row["AncestorDisplayNames"])
				};

				// The search is applied after the query, against the name built without URLs,
				// ignoring case in the current culture.
				if (!hasFilter || e.FullNameWithoutLinks.IndexOf(searchValue, StringComparison.CurrentCultureIgnoreCase) != -1)
				{
					result.Add(e);
				}
			}

			return result;
		}

		/// <summary>
		/// Counts the entity's rows for one property value. The value "all", in any case, drops the
		/// WHERE clause. The property must still exist even then, and a missing result row gives 0.
		/// </summary>
		public int GetEntitiesCount(string entityType, string propertyName, string propertyValue)
		{
			EntityProperty property = GetProperties(entityType).FirstOrDefault(p => p.FullyQualifiedName == propertyName);
			if (property == null) { throw new ArgumentOutOfRangeException("propertyName", "EntityProperty is null for propertyName:" + propertyName + ";entityType:" + entityType); }

			StringBuilder query = new StringBuilder();

			query.AppendFormat(@"SELECT COUNT(DisplayName) AS Cnt
                            FROM {0} ", entityType);

			if (!propertyValue.Equals("all", StringComparison.OrdinalIgnoreCase))
			{
				query.Append(" WHERE ").Append(GetWhere(property, propertyValue));
			}
			
			DataTable result = this.swis.Query(query.ToString());

			if (result != null && result.Rows.Count > 0)
			{
				return int.Parse(result.Rows[0]["Cnt"].ToString());
			}

			return 0;
		}

		/// <summary>
		/// Returns one page of rows, with a display-name column for each parent property. For each
		/// parent name the column is the entity's last name segment, then the parent name, then
		/// DisplayName, aliased as the parent's last segment. With entity type Orion.NPM.Interfaces
		/// and a parent named Node this adds ", Interfaces.Node.DisplayName AS Node". A sortBy of
		/// "Node" is rewritten to that expression.
		/// </summary>
		public DataTable GetPageableEntities(string entityType, string propertyName, string propertyValue, string sortBy,
			string sortDir, int fromRow, int toRow)
		{
			EntityProperty property = GetProperties(entityType).FirstOrDefault(p => p.FullyQualifiedName == propertyName);
			string[] parentPropertyNames = EntityHelper.GetEntityParentPropertyNames(entityType);

			StringBuilder parents = new StringBuilder();
			if (parentPropertyNames.Length > 0)
			{
				foreach (string parentPropertyName in parentPropertyNames)
				{
					string column = parentPropertyName.Split('.').Last();
					string expression = string.Format("{0}.{1}", entityType.Split('.').Last(), parentPropertyName);

					parents.AppendFormat(", {0}.DisplayName AS {1}", expression, column);

					if (sortBy.Equals(column, StringComparison.OrdinalIgnoreCase))
					{
						sortBy = string.Format("{0}.DisplayName", expression);
					}
				}
			}

			// The property check comes after the parent loop; a missing property still throws
			// before any query runs.
			if (property == null) { throw new ArgumentOutOfRangeException("propertyName", "Property is null for propertyName:" + propertyName + ";entityType:" + entityType); }
			// Checked after the rewrite, so the expanded sort expression must also contain only
			// letters, digits, underscores and dots.
			EnsureIdentifier(sortBy, "sortBy");
			
			StringBuilder query = new StringBuilder();
			query.AppendFormat(@"SELECT DisplayName, Uri, Status {1}, StatusDescription AS StatusDesc 
                            FROM {0} ", entityType, parents);

			if (!propertyValue.Equals("all", StringComparison.OrdinalIgnoreCase))
			{
				query.Append(" WHERE ").Append(GetWhere(property, propertyValue));
			}

			// Any sortDir other than DESC, including null, sorts ascending.
			query.AppendFormat(" ORDER BY {0} {1} ", sortBy, string.Equals(sortDir, "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC");
			// WITH ROWS selects the page from fromRow to toRow.
			query.AppendFormat(" WITH ROWS {0} TO {1} ", fromRow, toRow);

			return this.swis.Query(query.ToString());
		}

		/// <summary>
		/// Returns a grid page with a column set chosen by entity type: nodes, groups, interfaces,
		/// or a set with an ApplicationID column for any other type. Each set aliases its id as ID.
		/// </summary>
		public DataTable GetEntitiesForGrid(string entityType, string propertyName, string propertyValue, string sortBy,
			string sortDir, int fromRow, int toRow, string searchText)
		{
			EntityProperty property = GetProperties(entityType).FirstOrDefault(p => p.FullyQualifiedName == propertyName);
			StringBuilder query = new StringBuilder();
			bool isNode = false;
			EnsureIdentifier(sortBy, "sortBy");
		
			if(entityType.Equals("Orion.Nodes", StringComparison.OrdinalIgnoreCase))
			{
				query.AppendFormat(@"SELECT NodeID As ID, IPAddress, DisplayName, Status, StatusLED, Uri, DetailsUrl, GroupStatus
                            FROM {0} ", entityType);

				isNode = true;
			}
			else if (entityType.Equals("Orion.Groups", StringComparison.OrdinalIgnoreCase))
			{
				query.AppendFormat(@"SELECT ContainerID AS ID, DisplayName, 'Group' AS ObjectType, Description, Status, Uri, DetailsUrl
                            FROM {0} ", entityType);
			}
			else if (entityType.Equals("Orion.NPM.Interfaces", StringComparison.OrdinalIgnoreCase))
			{
				// For interfaces, the interface name is aliased as Name and DisplayName holds the
				// node's name. A sort on DisplayName is therefore rewritten to the node's display
				// name path.
				query.AppendFormat(@"SELECT InterfaceID AS ID, DisplayName As Name, Interfaces.Node.DisplayName, InterfaceTypeName AS Type, Uri, Interfaces.DetailsUrl, Interfaces.StatusLED
                            FROM {0} ", entityType);

				if (sortBy.Equals("DisplayName", StringComparison.OrdinalIgnoreCase))
				{
					sortBy = "Interfaces.Node.DisplayName";
				}
			}
			else
			{
				query.AppendFormat(@"SELECT ApplicationID as ID, DisplayName, Status, StatusLED, Uri, DetailsUrl
                            FROM {0} ", entityType);
			}
			
			// An unknown or missing property adds no filter here, unlike the methods above that
			// throw.
			if (property != null)
			{
				// The clause is wrapped in parentheses because GetWhere can return OR terms, which
				// would otherwise bind with the AND search clause appended below.
				query.AppendFormat(" WHERE ({0}) ", GetWhere(property, propertyValue));
			}


			// Single quotes are doubled, nodes also match on IPAddress, and the clause starts with
			// WHERE or AND depending on whether a property filter was added. The text o'b on nodes
			// with no filter gives " WHERE (DisplayName Like '%o''b%' OR IPAddress Like
			// '%o''b%')".
			if (!string.IsNullOrEmpty(searchText))
			{
				searchText = searchText.Replace("'", "''");
				string ispCommand = isNode ? string.Format(" OR IPAddress Like '%{0}%'", searchText) : string.Empty;
				string newValue = (property == null) ? string.Format(" WHERE (DisplayName Like '%{0}%'{1})", searchText, ispCommand) : 
													   string.Format(" AND (DisplayName Like '%{0}%'{1})", searchText, ispCommand);
				query.Append(newValue);
			}

			query.AppendFormat(" ORDER BY {0} {1} ", sortBy, string.Equals(sortDir, "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC");
			query.AppendFormat(" WITH ROWS {0} TO {1} ", fromRow, toRow);

			return this.swis.Query(query.ToString());
		}

		/// <summary>
		/// Applies the same property filter and search rules as GetEntitiesForGrid, so the count
		/// matches the rows that method pages through.
		/// </summary>
		public int GetEntitiesCountForGrid(string entityType, string propertyName, string propertyValue, string searchText)
		{
			EntityProperty property = GetProperties(entityType).FirstOrDefault(p => p.FullyQualifiedName == propertyName);

			StringBuilder query = new StringBuilder();

			query.AppendFormat(@"SELECT COUNT(DisplayName) AS Cnt
                            FROM {0} ", entityType);

			if (property != null)
			{
				query.AppendFormat(" WHERE ({0}) ", GetWhere(property, propertyValue));
			}

			if (!string.IsNullOrEmpty(searchText))
			{
				searchText = searchText.Replace("'", "''");
				string ispCommand = entityType.Equals("Orion.Nodes", StringComparison.OrdinalIgnoreCase) ? string.Format(" OR IPAddress Like '%{0}%'", searchText) : string.Empty;
				string newValue = (property == null) ? string.Format(" WHERE (DisplayName Like '%{0}%'{1})", searchText, ispCommand ) :
													   string.Format(" AND (DisplayName Like '%{0}%'{1})", searchText, ispCommand);
				query.Append(newValue);
			}

			DataTable result = this.swis.Query(query.ToString());

			if (result != null && result.Rows.Count > 0)
			{
				return int.Parse(result.Rows[0]["Cnt"].ToString());
			}

			return 0;
		}

		/// <summary>
		/// Builds the condition for one property value. An empty value matches '' or NULL for
		/// strings. For statuses it matches the id of the status whose short description is
		/// "Unknown", or NULL, or ''. Other types match NULL. Dates and decimals that fail to parse
		/// throw. A status short description becomes its status id, and any other value is compared
		/// as a quoted literal with single quotes doubled.
		/// </summary>
		private static string GetWhere(EntityProperty property, string propertyValue)
		{
			if (string.IsNullOrEmpty(propertyValue))
			{
				if (property.IsString)
				{
					return string.Format(" {0} = '' OR {0} IS NULL ", property.QualifiedName);
				}
				if (property.IsStatus)
				{
				    propertyValue = "Unknown";
				    StatusInfo statusInfo = StatusInfo.AllStatuses.Values.FirstOrDefault(s => s.ShortDescription == propertyValue);
                    if (statusInfo != null)
                    {
                        propertyValue = statusInfo.StatusId.ToString();
                    }
					// When no status has the short description "Unknown", the literal text Unknown
					// is compared instead.
					return string.Format(" {0} = '{1}' OR {0} IS NULL OR {0} = '' ", property.QualifiedName, propertyValue);
				}

				return string.Format(" {0} IS NULL ", property.QualifiedName);
			}
			else
			{
				if (property.IsDateTime)
				{
					string dateTimeWhere;
					if (GetWhereForDateTimeProperty(propertyValue, property, out dateTimeWhere))
					{
						return dateTimeWhere;
					}
					throw new DateFormatException(string.Format(Core.Strings.Resources.ContainersMetadataDAL_DateFormatException, propertyValue));
				}

				if (property.IsDecimal)
				{
					string decimalWhere;
					if (GetWhereForDecimalProperty(propertyValue, property, out decimalWhere))
					{
						return decimalWhere;
					}
					throw new FloatFormatException(string.Format(Core.Strings.Resources.ContainersMetadataDAL_FloatFormatException, propertyValue));
				}
				
				// try to infer correct value for StatusDescription or StatusLED
				if (property.IsStatus)
				{
					StatusInfo statusInfo = StatusInfo.AllStatuses.Values.FirstOrDefault(s => s.ShortDescription == propertyValue);
					if (statusInfo != null)
					{
						// A value that matches no short description is left unchanged, so a
						// numeric status id typed directly still works.
						propertyValue = statusInfo.StatusId.ToString();
					}
				}

				if (property.IsString)
				{
					return string.Format(" {0} = '{1}' ", property.QualifiedName,
										 propertyValue.Replace("'", "''"));
				}

				return string.Format(" {0} = '{1}' ", property.QualifiedName, propertyValue.Replace("'", "''"));
			}
		}

		/// <summary>
		/// Tries the current culture first, then the invariant culture. NumberStyles.Float does not
		/// allow thousands separators, so in a culture that uses a comma for decimals "1,5" parses
		/// as 1.5 there, while "1.5" fails there and then parses invariantly. Either way the clause
		/// carries '1.5'.
		/// </summary>
		private static bool GetWhereForDecimalProperty(string propertyValue, EntityProperty property, out string where)
		{
			where = string.Empty;

			double temp;

			if (Double.TryParse(propertyValue, NumberStyles.Float, CultureInfo.CurrentCulture, out temp) ||
				Double.TryParse(propertyValue, NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
			{
				// use always invariant culture, because when querying SWIS we always use US format
				where = string.Format(" {0} = '{1}' ", property.QualifiedName, temp.ToString(CultureInfo.InvariantCulture));
				return true;
			}

			// failed to parse using both current and invariant culture
			return false;
		}

		/// <summary>
		/// Tries the current culture, then the invariant culture. The parsed value is written with
		/// the round-trip "o" format inside DateTime('...').
		/// </summary>
		private static bool GetWhereForDateTimeProperty(string propertyValue, EntityProperty property, out string where)
		{
			where = string.Empty;

			DateTime temp;

			if (DateTime.TryParse(propertyValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out temp) ||
				DateTime.TryParse(propertyValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out temp))
			{
				// use always invariant culture, because when querying SWIS we always use US format
				where = string.Format(" {0} = DateTime('{1:o}') ", property.QualifiedName, temp);
				return true;
			}

			// failed to parse using both current and invariant culture
			return false;
		}

		public IEnumerable<string> GetPropertyValues(string entityType, string propertyName, string valuePart, int limit)
		{
			return GetPropertyValues(entityType, propertyName, valuePart, limit, false);
		}

		/// <summary>
		/// Suggests values for a property that start with valuePart. Booleans return the fixed pair
		/// True and False. Statuses return every status short description, unsorted and not
		/// filtered by valuePart. Dates return nothing only when noDates is set; otherwise they
		/// fall through to the LIKE query. An unknown property throws.
		/// </summary>
		public IEnumerable<string> GetPropertyValues(string entityType, string propertyName, string valuePart, int limit, bool noDates)
		{
			IList<string> result = new List<string>();

			EntityProperty property = GetProperties(entityType).FirstOrDefault(p => p.FullyQualifiedName == propertyName);
			if (property == null) { throw new ArgumentOutOfRangeException("propertyName"); }

			if (property.IsDateTime)
			{
				if (noDates)
				{
					return new string[0];
				}
			}
			if (property.IsBoolean)
			{
				return new[] { "True", "False" };
			}
			if (property.IsStatus)
			{
				return StatusInfo.AllStatuses.Values.Select(s => s.ShortDescription);
			}

			// TOP {3} caps the distinct values at limit, and LIKE 'valuePart%' keeps only values
			// that start with the typed text.
			var query = string.Format(@"
                SELECT DISTINCT TOP {3}
                       {0} AS Value
                FROM {1}
                WHERE {0} LIKE '{2}%'", 
				property.QualifiedName, 
				entityType, 
				valuePart.Replace("'", "''"),
				limit);

			DataTable resultTable = this.swis.Query(query);

			if (resultTable != null)
			{
				foreach (DataRow row in resultTable.Rows)
				{
					// Values are formatted with the invariant culture so numbers and dates read
					// the same as the invariant text GetWhere parses.
					var val = String.Format(CultureInfo.InvariantCulture, "{0}", row[0]);
					result.Add(val);
				}
			}

			return result.OrderBy(v => v);
		}

		/// <summary>
		/// Returns the single entity with this Uri, or null when none exists. A null Uri is queried
		/// as an empty string, and quotes in it are doubled.
		/// </summary>
		public Entity GetEntity(string entityUri, string swisType)
		{
			Entity result = null;
			EnsureIdentifier(swisType, "swisType");

			string query = string.Format(@"SELECT TOP 1 DisplayName,
                                     Uri,
                                     Status,
                                     AncestorDisplayNames,
                                     AncestorDetailsUrls
                            FROM {0} 
                            WHERE Uri = '{1}'", swisType, (entityUri ?? string.Empty).Replace("'", "''"));

			DataTable resultTable = this.swis.Query(query.ToString());
			if (resultTable.Rows.Count > 0)
			{
				result = new Entity
				             {
				             	Uri = resultTable.Rows[0]["Uri"].ToString(),
				             	Name = resultTable.Rows[0]["DisplayName"].ToString(),
				             	Status = Convert.ToInt32(resultTable.Rows[0]["Status"]),
				             	EntityType = swisType,
				             	FullName =
				             		FullNameHelper.GenerateFullName((string[]) resultTable.Rows[0]["AncestorDisplayNames"],
				             		                                (string[]) resultTable.Rows[0]["AncestorDetailsUrls"]),
				             	FullNameWithoutLinks =
				             		FullNameHelper.GenerateFullName((string[]) resultTable.Rows[0]["AncestorDisplayNames"])
				             };
			}

			return result;
		}

		/// <summary>
		/// Any failure, including a name rejected by EnsureIdentifier, returns an empty string, and
		/// so does an empty result. The query text is built first but runs only after the check.
		/// </summary>
		public string GetEntityIdColumn(string entity)
		{
			string query = string.Format(@"SELECT TOP 1 OrionIDColumn From {0}", entity);

			try
			{
				EnsureIdentifier(entity, "entity");
				DataTable resultTable = this.swis.Query(query.ToString());
				if (resultTable.Rows.Count > 0)
				{
					return resultTable.Rows[0]["OrionIDColumn"].ToString();
				}

				return string.Empty;
			}
			catch (Exception)
			{
				return string.Empty;
			}

		}

		#endregion

		#region Private Methods and 

		/// <summary>
		/// Validates the name, loads the entity's properties into the static cache, then returns
		/// the cached sequence under the lock. The EntityProperty objects are shared with every
		/// caller and instance, so changing one affects all of them.
		/// </summary>
		private IEnumerable<EntityProperty> GetProperties(string entityName)
		{
			EnsureIdentifier(entityName, "entityName");

			bool doLoad = true;

			lock (syncRoot)
			{
				if (!propertiesCache.ContainsKey(entityName))
				{
					doLoad = true;
				}
			}

			if (doLoad)
			{
				LoadEntityPropertiesToCache(entityName);
			}

			lock (syncRoot)
			{
				return propertiesCache[entityName];
			}
		}

		/// <summary>
		/// Null or empty values pass unchecked. Anything else may contain only letters, digits, '_'
		/// and '.', so "Orion.Nodes" passes while "Orion.Nodes n" fails on the space.
		/// char.IsLetterOrDigit also accepts non-Latin letters.
		/// </summary>
		private static void EnsureIdentifier(string value, string paramName)
		{
			if (string.IsNullOrEmpty(value)) { return; }
			if (!value.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.'))
			{
				throw new ArgumentException("Value is not a valid identifier: " + value, paramName);
			}
		}

		/// <summary>
		/// Stores a deferred sort by DisplayName over the loaded list. When two loads of the same
		/// entity overlap, the later write replaces the earlier one.
		/// </summary>
		private void LoadEntityPropertiesToCache(string entityName)
		{
			List<EntityProperty> properties = LoadEntityProperties(entityName, true);
			
			lock (syncRoot)
			{
				propertiesCache[entityName] = properties.OrderBy(p => p.DisplayName);
			}
		}

		/// <summary>
		/// Reads the entity's group-by or filter-by properties. A CustomProperties row expands into
		/// the fields of the entity named by its Type, each marked IsCustom with the row's flags.
		/// Strings are included only if sortable, and these entries get no DisplayName. A navigable
		/// property, when expandNavigationProperties is set, pulls in its target's filterable,
		/// non-custom, non-navigable properties one level deep. The property itself then becomes a
		/// string comparison on the target's DisplayName.
		/// </summary>
		private List<EntityProperty> LoadEntityProperties(string entityName, bool expandNavigationProperties)
		{
			List<EntityProperty> result = new List<EntityProperty>();

			string query = @"SELECT Name,
                                          DisplayName,
                                          Type,
                                          IsNavigable,
                                          GroupBy,
                                          FilterBy
                                  FROM Metadata.Property
                                  WHERE EntityName = '{0}'
                                    AND (GroupBy = 'true'
                                      OR FilterBy = 'true')";

			// The entity name is quoted as a literal here, so quotes in it are doubled.
			string command = string.Format(query, (entityName ?? string.Empty).Replace("'", "''"));

			foreach (DataRow row in this.swis.Query(command).Rows)
			{
				string name = row["Name"].ToString();
				string type = row["Type"].ToString();
				bool groupBy = (bool)row["GroupBy"];
				bool filterBy = (bool)row["FilterBy"];
				bool isNavigable = (bool)row["IsNavigable"];

				// This a complex object with properties
				if (name.Equals(CustomPropertiesProperty, StringComparison.OrdinalIgnoreCase))
				{
					// type comes from the metadata row and names the entity that holds the custom
					// fields.
					string lookupCommand = string.Format(@"SELECT Name,
                                                                Type
                                                        FROM Metadata.Property
                                                        WHERE EntityName = '{0}'
                                                          AND IsNavigable = 'false'
                                                          AND IsInherited = 'false'
                                                          AND IsInjected = 'false'
                                                          AND (Type<>'System.String' OR IsSortable='true')", type);
					DataTable lookup = this.swis.Query(lookupCommand);
	
					foreach (DataRow lookupRow in lookup.Rows)
					{
						result.Add(new EntityProperty
						                	{
						                		EntityName = entityName,
						                		Name = lookupRow["Name"].ToString(),
						                		Type = lookupRow["Type"].ToString(),
						                		GroupBy = groupBy,
						                		FilterBy = filterBy,
						                		IsNavigable = false,
						                		IsCustom = true,
						                		CustomPropertyNavigationName = name
						                	});
					}

					continue;
				}

				EntityProperty property = new EntityProperty
				                          	{
				                          		EntityName = entityName,
				                          		Name = name,
				                          		DisplayName = row["DisplayName"].ToString(),
				                          		Type = type,
				                          		GroupBy = groupBy,
				                          		FilterBy = filterBy,
				                          		IsNavigable = isNavigable,
				                          		IsCustom = false
				                          	};
				result.Add(property);

				if (isNavigable)
				{
					if (expandNavigationProperties)
					{
						// Get children properties and prefix their properties with parent property name
						// Children properties are not group by
						List<EntityProperty> children = LoadEntityProperties(type, false);

						// For a navigable property Node with a child Vendor, the child becomes
						// Node.Vendor, displayed as the parent's display name, " - ", then the
						// child's display name. It is attributed to the queried entity and cannot
						// be used for grouping.
						children.ForEach(p =>
						                 	{
						                 		p.EntityName = property.EntityName;
						                 		p.DisplayName = property.DisplayName + " - " + p.DisplayName;
						                 		p.Name = property.Name + "." + p.Name; 
						                 		p.GroupBy = false;
						                 	});

						result.AddRange(children.Where(p => p.FilterBy && !p.IsCustom && !p.IsNavigable));

						property.DisplayName = property.DisplayName;
						// The parent becomes Node.DisplayName with type System.String, so grouping
						// and filtering compare the target's display name.
						property.Name += ".DisplayName";
						property.Type = "System.String";
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Thrown by GetWhere for values that parse as a number in neither culture; callers can
		/// catch it as a FormatException.
		/// </summary>
		private class FloatFormatException : FormatException
		{
			internal FloatFormatException(string message)
				: base(message)
			{
			}
		}

		/// <summary>
		/// Thrown by GetWhere for values that parse as a date in neither culture; callers can catch
		/// it as a FormatException.
		/// </summary>
		private class DateFormatException : FormatException
		{
			internal DateFormatException(string message)
				: base(message)
			{
			}
		}

		/// <summary>
		/// One group row with its displayed name, member count and the statuses collected from its
		/// rows. The list reference is fixed, and its contents are filled by
		/// GetEntityGroupsResultAsObjects.
		/// </summary>
		public class EntityGroup
		{
		    readonly List<int> statuses = new List<int>();

            public string Name { get; set; }
			/// <summary>
			/// A single collected status is returned as is; otherwise the statuses are rolled up to
			/// the worst one.
			/// </summary>
			public int Status
			{
				get
				{
				    if (Statuses.Count == 1)
				    {
				        return Statuses[0];
				    }
                    return StatusInfo.GroupRollupStatus(Statuses, EvaluationMethod.Worst);
				}
			}
		    public int Count { get; set; }
		    public List<int> Statuses { get { return statuses; } }
		}

		#endregion

		#region Static

		/// <summary>
		/// Keyed by entity name with case-sensitive matching. No entry is ever removed by this
		/// class, so an entry lives as long as the process.
		/// </summary>
		private static Dictionary<string, IEnumerable<EntityProperty>> propertiesCache = new Dictionary<string, IEnumerable<EntityProperty>>();
		/// <summary>
		/// Guards every read and write of propertiesCache.
		/// </summary>
		private static Object syncRoot = new Object();

		/// <summary>
		/// The values are distinct bits, but GetEntityProperties accepts only one of them at a
		/// time.
		/// </summary>
		[Flags]
		public enum PropertyType
		{
			GroupBy = 1,
			FilterBy = 2,
		}

		#endregion
	}
}
