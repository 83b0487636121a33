using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Orion.Core.Common;
using System.Text;
using ValteMex.Orion.Web.Helpers;

namespace ValteMex.Orion.Web.Dependencies
{
    public class DependencyUIItem
    {
        private static Dictionary<string, string> TypeToId =
            new Dictionary<string, string>() { { "Orion.Nodes", "NodeID" }, { "Orion.NPM.Interfaces", "InterfaceID" }, { "Orion.Groups", "ContainerID" } };

        /// <summary>
        ///     Gets or sets the dependency id.
        /// </summary>
        /// <value>
        ///     The dependency id.
        /// </value>
        public int DependencyId { get; set; }

        /// <summary>
        ///     Gets or sets the name of the dependency.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the parent URI.
        /// </summary>
        /// <value>
        ///     The parent URI.
        /// </value>
        public string ParentUri { get; set; }

        /// <summary>
        ///     Gets or sets the child URI.
        /// </summary>
        /// <value>
        ///     The child URI.
        /// </value>
        public string ChildUri { get; set; }

        /// <summary>
        ///     Gets or sets the last update UTC.
        /// </summary>
        /// <value>
        ///     The last update UTC.
        /// </value>
        public DateTime LastUpdateUtc { get; set; }

        /// <summary>
        ///     Gets the parent status.
        /// </summary>
        /// <value>
        ///     The parent status.
        /// </value>
        public int ParentStatus
        {
            get { return Parent != null ? Parent.Status : 0; }
        }

        /// <summary>
        ///     Gets the parent details URL.
        /// </summary>
        /// <value>
        ///     The parent details URL.
        /// </value>
        public string ParentDetailsUrl
        {
            get { return Parent != null ? Parent.DetailsUrl : string.Empty; }
        }

        /// <summary>
        ///     Gets the parent entity name.
        /// </summary>
        /// <value>
        ///     The parent entity name.
        /// </value>
        public string ParentEntity
        {
            get { return Parent != null ? Parent.Entity : string.Empty; }
        }

        /// <summary>
        ///     Gets the display name of the parent instance.
        /// </summary>
        /// <value>
        ///     The display name of the parent.
        /// </value>
        public string ParentDisplayName
        {
            get { return Parent != null ? Parent.DisplayName : string.Empty; }
        }

        /// <summary>
        ///     Gets the child status.
        /// </summary>
        /// <value>
        ///     The child status.
        /// </value>
        public int ChildStatus
        {
            get { return Child != null ? Child.Status : 0; }
        }

        /// <summary>
        ///     Gets the child details URL.
        /// </summary>
        /// <value>
        ///     The child details URL.
        /// </value>
        public string ChildDetailsUrl
        {
            get { return Child != null ? Child.DetailsUrl : string.Empty; }
        }

        /// <summary>
        ///     Gets the child entity name.
        /// </summary>
        /// <value>
        ///     The child entity name.
        /// </value>
        public string ChildEntity
        {
            get { return Child != null ? Child.Entity : string.Empty; }
        }

        /// <summary>
        ///     Gets the display name of the child instance.
        /// </summary>
        /// <value>
        ///     The display name of the child.
        /// </value>
        public string ChildDisplayName
        {
            get { return Child != null ? Child.DisplayName : string.Empty; }
        }

        /// <summary>
        ///     Gets or sets the child.
        /// </summary>
        /// <value>
        ///     The child.
        /// </value>
        public DependencyUIStatusItem Child { get; set; }

        /// <summary>
        ///     Gets or sets the parent.
        /// </summary>
        /// <value>
        ///     The parent.
        /// </value>
        public DependencyUIStatusItem Parent { get; set; }

        /// <summary>
        /// Gets the dependency UI status query.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>sql query that will populate DependencyUIStatusItem</returns>
        public static string GetDependencyUiStatusQuery(Dictionary<string, HashSet<int>> dictionary)
        {
            // Builds one query per supported entity type and joins them with UNION ALL. Each part
            // after the first is wrapped in parentheses. Returns an empty string when no entry
            // qualifies, so callers must check for that before running it.
            var sb = new StringBuilder();
            bool first = true;
            foreach (var item in dictionary)
            {
                // Entries whose type has no id column in TypeToId are skipped, and so are empty id
                // sets. An empty set would otherwise produce "IN ()", which is invalid SQL.
                if (!TypeToId.ContainsKey(item.Key)
                    || item.Value.Count <= 0)
                {
                    continue;
                }
                if (!first)
                {
                    // Only the second and later selects are wrapped. The matching closing
                    // parenthesis is added after the IN list below.
                    sb.Append(" UNION ALL (");
                }
                sb.Append("SELECT Status, DetailsUrl, DisplayName, Uri, InstanceType FROM ");
                sb.Append(item.Key);
                sb.Append(" WHERE ");
                sb.Append(TypeToId[item.Key]);
                sb.Append(" IN (");
                bool firstID = true;
                foreach (int id in item.Value)
                {
                    if (!firstID)
                    {
                        sb.Append(", ");
                    }
                    // The ids are ints appended as literal text, so each IN list holds only
                    // numbers. With types {Orion.Nodes:[3,7]} the result is "... FROM Orion.Nodes
                    // WHERE NodeID IN (3, 7)".
                    sb.Append(id);
                    firstID = false;
                }
                sb.Append(")");
                // This closes the parenthesis opened by " UNION ALL (" for the same entry. Both
                // checks must stay on the same condition or the parentheses will not match.
                if (!first)
                {
                    sb.Append(")");
                }
                first = false;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets the ids for orion type.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <returns></returns>
        public static Dictionary<string, HashSet<int>> GetIdsForType(List<DependencyUIItem> items)
        {

            // The result is null when items is null, and empty when items is an empty list.
            // Callers have to tell these two cases apart.
            Dictionary<string, HashSet<int>> dictionary = null;
            if (items != null)
            {
                dictionary = new Dictionary<string, HashSet<int>>();

                foreach (DependencyUIItem item in items)
                {
                    // Parent and child URIs are collected into the same per-type sets. The HashSet
                    // removes ids that appear in several dependencies, so each object is queried
                    // once.
                    var parent = GetTypeAndIdFromUri(item.ParentUri);
                    var child = GetTypeAndIdFromUri(item.ChildUri);
                    AddItemToDictionaryHash(dictionary, parent);
                    AddItemToDictionaryHash(dictionary, child);
                }
            }

            return dictionary;
        }

        private static void AddItemToDictionaryHash(Dictionary<string, HashSet<int>> dictionary, KeyValuePair<string, int> item)
        {
            // A null key comes from an empty URI in GetTypeAndIdFromUri, and such entries are
            // dropped. A pair with id 0 and a non-empty type is still added.
            if (string.IsNullOrEmpty(item.Key))
            {
                return;
            }
            HashSet<int> hashset = null;
            if (!dictionary.TryGetValue(item.Key, out hashset))
            {
                hashset = new HashSet<int>();
                dictionary[item.Key] = hashset;
            }
            hashset.Add(item.Value);
        }

        /// <summary>
        /// Gets the type and id from URI.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns></returns>
        public static KeyValuePair<string, int> GetTypeAndIdFromUri(string uri)
        {
            if (!string.IsNullOrEmpty(uri))
            {
                var id = UriHelper.GetId(uri);
                var type = GetSwisEntityTypeByUri(uri);
                return new KeyValuePair<string, int>(type, id);
            }
            // For a null or empty URI this returns a null type and id 0. AddItemToDictionaryHash
            // ignores that pair.
            return new KeyValuePair<string, int>(null, 0);
        }

        private static string GetSwisEntityTypeByUri(string uri)
        {
            var type = UriHelper.GetUriType(uri);
            // Interface types get the "Orion.NPM." prefix and application types get "Orion.APM.".
            // For example, "Interfaces" becomes "Orion.NPM.Interfaces", which matches a TypeToId
            // key. Any other type is returned unchanged.
            if (type.StartsWith("interfaces", StringComparison.OrdinalIgnoreCase))
            {
                return string.Format("Orion.NPM.{0}", type);
            }
            if (type.StartsWith("application", StringComparison.OrdinalIgnoreCase))
            {
                return string.Format("Orion.APM.{0}", type);
            }
            return type;
        }

        /// <summary>
        ///     Gets the sorted list.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="direction">The direction.</param>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        public static IEnumerable<DependencyUIItem> GetSortedList(IEnumerable<DependencyUIItem> items,
                                                                  string direction,
                                                                  string column)
        {
            // A null or empty direction means ascending. Any value other than "ASC", ignoring
            // case, means descending.
            bool ascdending = (string.IsNullOrEmpty(direction) || string.Equals("ASC",
                                                                                direction,
                                                                                StringComparison.OrdinalIgnoreCase));

            // "ParentObjects" is a second name for the parent display name column. Any column that
            // is not recognised falls back to sorting by Name. A null column throws here.
            if (column.Equals("ParentDisplayName", StringComparison.OrdinalIgnoreCase) || column.Equals("ParentObjects", StringComparison.OrdinalIgnoreCase))
            {
                return ascdending
                                ? items.OrderBy(d => d.ParentDisplayName)
                                : items.OrderByDescending(d => d.ParentDisplayName);
            }
            if (column.Equals("ChildDisplayName", StringComparison.OrdinalIgnoreCase))
            {
                return ascdending
                                ? items.OrderBy(d => d.ChildDisplayName)
                                : items.OrderByDescending(d => d.ChildDisplayName);
            }
            return ascdending
                            ? items.OrderBy(d => d.Name)
                            : items.OrderByDescending(d => d.Name);
        }

        /// <summary>
        ///     Filters the dependency items.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="property">The property.</param>
        /// <param name="type">The type.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static IEnumerable<DependencyUIItem> FilterDependencyItems(IEnumerable<DependencyUIItem> items,
                                                                          string property,
                                                                          string type,
                                                                          string value)
        {
            var result = items;
            // Each status filter uses int.Parse, so a value that is not numeric throws
            // FormatException. An unknown property returns the items unfiltered. A null property
            // throws.
            if (property.Equals("Status", StringComparison.OrdinalIgnoreCase))
            {
                var intValue = int.Parse(value);
                // "Status" matches when either end of the dependency has the value. A missing
                // Parent or Child reports status 0, so filtering on 0 also matches missing ends.
                result = items.Where(i => i.ChildStatus == intValue || i.ParentStatus == intValue);
            }
            else if (property.Equals("ParentStatus", StringComparison.OrdinalIgnoreCase))
            {
                var intValue = int.Parse(value);
                result = items.Where(i => i.ParentStatus == intValue);
            }
            else if (property.Equals("ChildStatus", StringComparison.OrdinalIgnoreCase))
            {
                var intValue = int.Parse(value);
                result = items.Where(i => i.ChildStatus == intValue);
            }
            else if (property.Equals("Name", StringComparison.OrdinalIgnoreCase))
            {
                // A null Name throws NullReferenceException here. Rows built from a DataRow hold
                // "" rather than null.
                result = items.Where(i => i.Name.Equals(value, StringComparison.InvariantCultureIgnoreCase));
            }
            else if (property.Equals("DisplayName", StringComparison.OrdinalIgnoreCase))
            {
                result =
                        items.Where(
                                    i =>
                                    i.ParentDisplayName.Equals(value, StringComparison.InvariantCultureIgnoreCase) ||
                                    i.ChildDisplayName.Equals(value, StringComparison.InvariantCultureIgnoreCase));
            }
            else if (property.Equals("ParentDisplayName", StringComparison.OrdinalIgnoreCase) || property.Equals("ParentObjects", StringComparison.OrdinalIgnoreCase))
            {
                result = items.Where(i => i.ParentDisplayName.Equals(value, StringComparison.InvariantCultureIgnoreCase));
            }
            else if (property.Equals("ChildDisplayName", StringComparison.OrdinalIgnoreCase))
            {
                result = items.Where(i => i.ChildDisplayName.Equals(value, StringComparison.InvariantCultureIgnoreCase));
            }
            return result;
        }

        /// <summary>
        ///     Gets the table.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="number">The number.</param>
        /// <param name="size">The size.</param>
        /// <returns></returns>
        public static DataTable GetTable(IEnumerable<DependencyUIItem> items,
                                         int number,
                                         int size)
        {
            var dt = new DataTable();
            dt.Columns.Add("DependencyId", typeof(int));
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("ParentUri", typeof(string));
            dt.Columns.Add("ChildUri", typeof(string));
            dt.Columns.Add("LastUpdateUTC", typeof(DateTime));
            dt.Columns.Add("ParentStatus", typeof(int));
            dt.Columns.Add("ParentEntity", typeof(string));
            dt.Columns.Add("ParentDisplayName", typeof(string));
            dt.Columns.Add("ChildStatus", typeof(int));
            dt.Columns.Add("ChildEntity", typeof(string));
            dt.Columns.Add("ChildDisplayName", typeof(string));
            dt.Columns.Add("ParentDetailsUrl");
            dt.Columns.Add("ChildDetailsUrl");

            // At least 10 rows are shown on a page, whatever size is requested. For example,
            // number=20 and size=5 give the items at indexes 20 to 29.
            var items2Show = Math.Max(size, 10);
            var from = number;
            var to = number + items2Show;
            // A negative start is clamped to 0. Because to was computed before the clamp,
            // number=-5 with size 10 shows indexes 0 to 4.
            from = Math.Max(0, from);
            var index = 0;
            // The whole sequence is enumerated even after the page has been filled, so any
            // deferred sort or filter runs over every item.
            foreach (var item in items)
            {
                if ((index >= from) && (index < to))
                {
                    dt.Rows.Add(new object[]
                                    {
                                        item.DependencyId,
                                        item.Name,
                                        item.ParentUri,
                                        item.ChildUri,
                                        item.LastUpdateUtc,
                                        item.ParentStatus,
                                        item.ParentEntity,
                                        item.ParentDisplayName,
                                        item.ChildStatus,
                                        item.ChildEntity,
                                        item.ChildDisplayName,
                                        item.ParentDetailsUrl,
                                        item.ChildDetailsUrl,
                                    });
                }
                index++;
            }
            return dt;
        }

        /// <summary>
        ///     Populates the dependency information from data row.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns></returns>
        public static DependencyUIItem PopulateDependencyInformationFromDataRow(DataRow row)
        {
            var retval = new DependencyUIItem();
            // A null row gives an item with default values instead of throwing.
            if (row != null)
            {
                // The cast requires the column to hold a boxed int. A DBNull or another numeric
                // type throws InvalidCastException.
                retval.DependencyId = (int)row["DependencyId"];
                retval.Name = row["Name"].ToString();
                retval.ParentUri = row["ParentUri"].ToString();
                retval.ChildUri = row["ChildUri"].ToString();
                // The date goes through a string and is parsed again using the current culture.
                retval.LastUpdateUtc = DateTime.Parse(row["LastUpdateUTC"].ToString());
            }
            return retval;
        }
    }
}
