/*
 * Supports chart building in two ways. First, it scans sparse data arrays for gaps, meaning null
 * or DBNull entries, and fills those gaps by linear interpolation. Second, it decides which entity
 * ids a chart shows. GetEntitiesFilteredByNetObject is the main path for this: a "C:" net object
 * goes to the container members, and any other net object is turned into a WHERE clause by
 * GetNetObjectFilter, combined with a sanitized id list, given TOP and ORDER BY by
 * GetFilteredEntitiesQuery, and run through the information service. The ids come back as one
 * comma-joined string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Web.Charting;
using ValteMex.Orion.Web.InformationService;
using ValteMex.NPM.Common.Models;

namespace ValteMex.Orion.Web.Helpers
{
    /// <summary>
    /// Helper for creating NPM charts
    /// </summary>
    public class OrionChartingHelper
    {
        /// <summary>
        /// This shared logger records interpolation warnings and errors.
        /// </summary>
        static Log log = new Log();

        /// <summary>
        /// Returns the index of the first element at or after startIndex that is neither null nor
        /// DBNull, or Length if there is none. For example, [null, DBNull, 5] from 0 gives 2.
        /// </summary>
        protected internal static int FindNextFilledValue(Array arrayToSearch, int startIndex)
        {
            int x = 0;
            for (x = startIndex; x < arrayToSearch.Length; x++)
            {
                object currTick = arrayToSearch.GetValue(x);
                if (currTick != null && currTick != DBNull.Value)
                {
                    break;
                }
            }
            return x;
        }

        /// <summary>
        /// Returns the index of the first null or DBNull element at or after startIndex, or Length
        /// if every remaining element is filled.
        /// </summary>
        protected internal static int FindNextNullValue(Array arrayToSearch, int startIndex)
        {
            int x = 0;
            for (x = startIndex; x < arrayToSearch.Length; x++)
            {
                object currTick = arrayToSearch.GetValue(x);
                if (currTick == null || currTick == DBNull.Value)
                {
                    break;
                }
            }
            return x;
        }

        /// <summary>
        /// Returns the first index x where x is filled and x+1 is empty, which is the last value
        /// before a gap. If no such pair exists, the loop stops at Length-1 and returns that index.
        /// For example, [1, 2, null] from 0 gives 1.
        /// </summary>
        protected internal static int FindNextFilledBeforeNull(Array arrayToSearch, int startIndex)
        {
            int x = 0;
            for (x = startIndex; x < arrayToSearch.Length - 1; x++)
            {
                object currTick = arrayToSearch.GetValue(x);
                object nextTick = arrayToSearch.GetValue(x + 1);
                if (currTick != null && currTick != DBNull.Value &&
                    (nextTick == null || nextTick == DBNull.Value))
                {
                    break;
                }
            }
            return x;
        }

        /// <summary>
        /// Returns x+1 for the first x that is empty while x+1 is filled, which is the first value
        /// after a gap. If no such pair exists, it returns Length. For example, [null, null, 7]
        /// from 0 stops at x=1 and returns 2.
        /// </summary>
        protected internal static int FindNextFilledAfterNull(Array arrayToSearch, int startIndex)
        {
            int x = 0;
            for (x = startIndex; x < arrayToSearch.Length - 1; x++)
            {
                object currTick = arrayToSearch.GetValue(x);
                object nextTick = arrayToSearch.GetValue(x + 1);
                if ((currTick == null || currTick == DBNull.Value) &&
                    (nextTick != null && nextTick != DBNull.Value))
                {
                    break;
                }
            }
            return x + 1;
        }

        /// <summary>
        /// Fills the entries strictly between firstValueIndex and lastValueIndex. Both endpoints
        /// are expected to hold values, such as the indexes returned by FindNextFilledBeforeNull
        /// and FindNextFilledAfterNull.
        /// </summary>
        protected internal static void InterpolateInterval(int firstValueIndex, int lastValueIndex, Array arrayToPopulate, Type elementType)
        {
            // When the end index is past the array or before the start, it is clamped to the final
            // element. That element then receives the first value, so a trailing gap ends up flat
            // rather than sloped.
            if (lastValueIndex > arrayToPopulate.Length - 1 || lastValueIndex < firstValueIndex)
            {
                lastValueIndex = arrayToPopulate.Length - 1;
                arrayToPopulate.SetValue(arrayToPopulate.GetValue(firstValueIndex), lastValueIndex);
            }

            object firstValue = arrayToPopulate.GetValue(firstValueIndex);
            if (elementType != typeof(Double))
            {
                // non-double types can't be interpolated
                for (int x = firstValueIndex + 1; x < lastValueIndex; x++)
                {
                    // For non-double arrays, only null entries get the first value. DBNull entries
                    // are left as they are.
                    if (arrayToPopulate.GetValue(x) == null)
                    {
                        arrayToPopulate.SetValue(firstValue, x);
                    }
                }
                log.Warn(string.Format("Chart data interpolation: expected Double, got {0}. Doing simple interpolation only.", elementType));
                return;
            }

            // A boxed double unboxes through "as double?". A DBNull or any other type yields null,
            // so an error is logged and the array is left unchanged.
            double? first = firstValue as double?;
            double? last = arrayToPopulate.GetValue(lastValueIndex) as double?;
            if (!first.HasValue || !last.HasValue)
            {
                log.Error("Unable to interpolate data: data type mismatch");
                return;
            }

            // For example, take first=10 at index 2 and last=20 at index 7. The step is
            // (20-10)/5=2, so indexes 3 to 6 become 12, 14, 16 and 18.
            double step = (double)((last - first) / (lastValueIndex - firstValueIndex));
            double tempo = step;
            for (int x = firstValueIndex + 1; x < lastValueIndex; x++)
            {
                arrayToPopulate.SetValue((double)(first + tempo), x);
                tempo += step;
            }
        }

        /// <summary>
        /// An empty id string, or one that is not a valid Guid, leaves customPollerId as
        /// Guid.Empty, and that value is still passed to the adapter.
        /// </summary>
        public static CustomPoller GetCustomPoller(ValteMex.Orion.Web.NpmAdapters.INpmCustomPollerAdapter adapter, string customPollerIdString)
        {
            Guid customPollerId = new Guid();
            if (!string.IsNullOrEmpty(customPollerIdString))
            {
                try
                {
                    customPollerId = new Guid(customPollerIdString);
                }
                catch
                { }
            }

            return adapter.GetCustomPoller(customPollerId);
        }

        public static EPlotStyle ParsePlotStyle(string plotStyleName)
        {
            // The match ignores case. An unknown name throws ArgumentException.
            return (EPlotStyle)Enum.Parse(typeof(EPlotStyle), plotStyleName, true);
        }

        /// <summary>
        /// Builds a WHERE fragment on alias e that limits entityType to rows related to the net
        /// object. The N:, I: and V: prefixes are matched case-insensitively. Any other prefix must
        /// match, case-sensitively, the mapper's prefix for entityType. The result is empty when
        /// either input is empty, the factory returns null, or no prefix and entity pair applies.
        /// </summary>
        private static string GetNetObjectFilter(string netObject, string entityType)
        {
            if (string.IsNullOrEmpty(netObject) || string.IsNullOrEmpty(entityType))
            {
                return string.Empty;
            }
            NetObject theNetObject = NetObjectFactory.Create(netObject);
            if (theNetObject != null)
            {
                if (netObject.ToUpper().StartsWith("N:"))
                {
                    switch (entityType)
                    {
                        case "Orion.Nodes":
                        case "Orion.Volumes":
                        case "Orion.NPM.Interfaces":
                            // A node net object filters nodes, volumes and interfaces by its own
                            // NodeID.
                            return string.Format("(e.NodeID = {0})", theNetObject["NodeID"]);
                        default:
                            break;
                    }
                }
                else if (netObject.ToUpper().StartsWith("I:"))
                {
                    switch (entityType)
                    {
                        case "Orion.Nodes":
                            return string.Format("(e.NodeID = {0})", theNetObject["NodeID"]);
                        case "Orion.NPM.Interfaces":
                            // An interface net object filters interfaces by InterfaceID, but
                            // filters nodes and volumes by the NodeID of its parent node.
                            return string.Format("(e.InterfaceID = {0})", theNetObject["InterfaceID"]);
                        case "Orion.Volumes":
                            return string.Format("(e.NodeID = {0})", theNetObject["NodeID"]);
                        default:
                            break;
                    }
                }
                else if (netObject.ToUpper().StartsWith("V:"))
                {
                    switch (entityType)
                    {
                        case "Orion.Nodes":
                        case "Orion.NPM.Interfaces":
                            return string.Format("(e.NodeID = {0})", theNetObject["NodeID"]);
                        case "Orion.Volumes":
                            return string.Format("(e.VolumeID = {0})", theNetObject["VolumeID"]);
                        default:
                            break;
                    }
                }
                else if (netObject.StartsWith(string.Format("{0}:", NetObjectTypeToSWISEntityMapper.GetNetObjectPrefix(entityType))))
                {
                    // Here the id is the text after the colon in NetObjectID. Anything other than
                    // exactly two parts with an integer second part produces no filter.
                    int id = 0;
                    if (!string.IsNullOrEmpty(theNetObject.NetObjectID))
                    {
                        string[] parts = theNetObject.NetObjectID.Split(':');
                        if (parts.Length == 2 && int.TryParse(parts[1], out id))
                        {
                            return string.Format("(e.{0} = {1})", NetObjectTypeToSWISEntityMapper.GetIdColumn(entityType), id);
                        }
                    }
                }
            }
            return string.Empty;
        }

        public static string TableTopXXOrderBy(string entityType, string tablePrefix)
        {
            return TableTopXXOrderBy(entityType, tablePrefix, true); 
        }

        /// <summary>
        /// Interfaces in top-N mode sort by combined in and out percent utilization, highest first,
        /// then by FullName. Interfaces otherwise, and volumes, sort by FullName. All other entity
        /// types sort by DisplayName. tablePrefix is the alias used in the query.
        /// </summary>
        public static string TableTopXXOrderBy(string entityType, string tablePrefix, bool isTopXX)
        {
            switch (entityType)
            {
                case "Orion.NPM.Interfaces":
                    if (isTopXX)
                    {
                        return String.Format(" ORDER BY ({0}.InPercentUtil + {0}.OutPercentUtil) DESC, {0}.FullName ASC ", tablePrefix);
                    }
                    return String.Format("ORDER BY {0}.FullName ASC", tablePrefix); 
                case "Orion.Volumes":
                    return String.Format("ORDER BY {0}.FullName ASC", tablePrefix); 
            }

            return String.Format(" ORDER BY {0}.DisplayName ASC ", tablePrefix);
        }

        public static string GetEntitiesFilteredByNetObject(string entityType, string netObject, string selectedEntities, string topXX)
        {
            // container is special case; calling IS does not yield correct results
            if (netObject.ToUpper().StartsWith("C:"))
            {
                int groupId = 0;
                // The text after "C:" must parse as a group id, otherwise the result is empty. The
                // container path ignores selectedEntities and topXX.
                if (Int32.TryParse(netObject.Substring(2), out groupId))
                {
                    return GetContainerMembers(groupId, entityType);
                }
                return string.Empty;
            }

            string whereClause = GetNetObjectFilter(netObject, entityType);
            List<string> filterClauses = new List<string>();
            if (!string.IsNullOrEmpty(whereClause))
            {
                filterClauses.Add(whereClause);
            }

            if (!string.IsNullOrEmpty(selectedEntities))
            {
                // Ids go through SanitizeIdList before being put into the query text. If none of
                // them parse, nothing matches.
                string sanitizedIds = SanitizeIdList(selectedEntities);
                if (string.IsNullOrEmpty(sanitizedIds))
                {
                    return string.Empty;
                }
                filterClauses.Add(string.Format("(e.{0} IN ({1}))", NetObjectTypeToSWISEntityMapper.GetIdColumn(entityType), sanitizedIds));
            }

            // Filters are joined with AND. For example, "(e.NodeID = 5)" and "(e.NodeID IN (1,2))"
            // give " WHERE (e.NodeID = 5) AND (e.NodeID IN (1,2)) ".
            string chartNodesWhereClause = filterClauses.Count > 0 ? string.Format(" WHERE {0} ", string.Join(" AND ", filterClauses.ToArray())) : string.Empty;

            string entitiesQuery = GetFilteredEntitiesQuery(entityType, chartNodesWhereClause, topXX);

            using (var proxy = InformationServiceProxy.CreateV3())
            {
                DataTable dt = proxy.Query(entitiesQuery);
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<string> entityIds = new List<string>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Ids are read from the mapper's id column for the entity type. A query
                        // with no rows returns an empty string.
                        entityIds.Add(dr[NetObjectTypeToSWISEntityMapper.GetIdColumn(entityType)].ToString()); 
                    }

                    return string.Join(",", entityIds.ToArray());
                }
            }

            return string.Empty;            
        }

        /// <summary>
        /// Splits on commas, trims each part and keeps only the parts that parse as a long in the
        /// invariant culture, rewritten in canonical form. For example, " 3, x,007" becomes "3,7".
        /// Values outside the long range are dropped, and a null or empty input is returned
        /// unchanged.
        /// </summary>
        private static string SanitizeIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }

            List<string> validIds = new List<string>();
            foreach (string part in ids.Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                {
                    validIds.Add(id.ToString(CultureInfo.InvariantCulture));
                }
            }

            return string.Join(",", validIds.ToArray());
        }


        /// <summary>
        /// Keeps only members whose MemberEntityType equals entityType exactly, which is ordinal
        /// and case-sensitive. It joins their MemberPrimaryID values with commas and returns an
        /// empty string when none match.
        /// </summary>
        private static string GetContainerMembers(int GroupId, string entityType)
        {
            IEnumerable<ContainerMember> members = new ValteMex.Orion.Web.DAL.ContainersDAL().GetMembers(GroupId);
            var queryText = string.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (ContainerMember member in members.Where(member => member.MemberEntityType == entityType))
            {
                sb.Append(member.MemberPrimaryID.ToString());
                sb.Append(",");
            }

            queryText = sb.ToString().TrimEnd(',');
            return queryText;
        }

        private static string GetFilteredEntitiesQuery(string entityType, string whereClause, string topXX)
        {
            string topClause = string.Empty;
            string orderClause = string.Empty;
            // A non-empty topXX switches the sort to top-N order. A TOP clause is added only when
            // topXX parses as an int, so non-numeric text still changes the sort but does not
            // limit the rows.
            bool clipFinalResults = !string.IsNullOrEmpty(topXX); 

            if (clipFinalResults)
            {
                int topCount;
                if (int.TryParse(topXX, NumberStyles.Integer, CultureInfo.InvariantCulture, out topCount))
                {
                    topClause = string.Format(" TOP {0} ", topCount);
                }
                orderClause = TableTopXXOrderBy(entityType, "e");
            }
            else
            {
                orderClause = TableTopXXOrderBy(entityType, "e", false);
            }

            switch((entityType.ToLowerInvariant()))
            {
                case "orion.npm.interfaces":
                    // The returned ids are the N most utilized interfaces, listed alphabetically,
                    // because the outer query re-sorts the rows kept by the inner TOP.
                    if (clipFinalResults)
                    {
                        // we use select * from (select blah) a to order by. After ordering by percent utilization
                        // we must also order by FullName where full name is alias name in select blah since the percent utilization is not created by default
                        // a select of top x creates the double sorting issue
                        return String.Format(@"
SELECT a.{0} 
FROM
( SELECT {3} e.{0}, e.FullName
FROM {1} e
{2} {4} ) a {5}", NetObjectTypeToSWISEntityMapper.GetIdColumn(entityType), entityType, whereClause, topClause, orderClause,
                        TableTopXXOrderBy(entityType, "a", false));
                    }
                    else
                    {
                        return FormatFilteredEntitiesQuery(entityType, whereClause, topClause, orderClause);
                    }

                default:
                    return FormatFilteredEntitiesQuery(entityType, whereClause, topClause, orderClause);
            }
        }

        /// <summary>
        /// The placeholders are {0} the id column, {1} the entity table, {2} the WHERE clause, {3}
        /// the TOP clause and {4} the ORDER BY clause. For example, Orion.Volumes without topXX
        /// gives "SELECT e.&lt;id column&gt; FROM Orion.Volumes e ... ORDER BY e.FullName ASC".
        /// </summary>
        private static string FormatFilteredEntitiesQuery(string entityType, string whereClause, string topClause, string orderClause)
        {
            return string.Format(@"
SELECT {3} e.{0}
FROM {1} e
{2} {4}", NetObjectTypeToSWISEntityMapper.GetIdColumn(entityType), entityType, whereClause, topClause, orderClause);
        }

        /// <summary>
        /// Returns those input ids that belong to nodes with SNMPVersion above 0, comma-joined in
        /// the order the query returns them. The result is empty when no id is valid or no node
        /// matches.
        /// </summary>
        public static string FilterSnmpNodeIds(string nodeIds)
        {

            string sanitizedIds = SanitizeIdList(nodeIds);
            if (string.IsNullOrEmpty(sanitizedIds))
            {
                return string.Empty;
            }
            var query = string.Format(@"SELECT e.NodeID
FROM Orion.Nodes e
WHERE e.SNMPVersion>0 AND e.NodeID in ({0})", sanitizedIds);

            using (var proxy = InformationServiceProxy.CreateV3())
            {
                DataTable dt = proxy.Query(query);
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<string> entityIds = new List<string>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        entityIds.Add(dr["NodeID"].ToString());
                    }

                    return string.Join(",", entityIds.ToArray());
                }
            }

            return string.Empty;
        }
    }
}
