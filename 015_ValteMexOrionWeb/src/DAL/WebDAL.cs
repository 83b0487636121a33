/*
 * Builds query text for the Orion information service and turns the returned DataTables into
 * tables, counts, strings, dictionaries or flags for the web layer. Every query goes through the
 * single proxy opened in the constructor, and Dispose closes it, so an instance must not be
 * queried after it is disposed. Settings lookups share a per-instance cache of parsed numbers. The
 * four topology methods share one pipeline: each caller filter is passed through FormatFilter and
 * ApplyFilter, which put a table alias and, where needed, a CustomProperties prefix on the field
 * names. The pieces are joined into one WHERE clause, UNIONed with the reversed link direction on
 * drilldown, and the table variants then cut out the requested page in memory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;

using ValteMex.Orion.Core.Common;
using ValteMex.Logging;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Common;
using ValteMex.Orion.Web.InformationService;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// Holds one proxy connection and a settings cache for its whole life, so create an instance
    /// per unit of work and dispose it when done.
    /// </summary>
    public class WebDAL: IDisposable
    {
        /// <summary>
        /// Created once in a constructor and never replaced; every query method and Dispose use
        /// this same instance.
        /// </summary>
        private readonly InformationServiceProxy proxy;
        /// <summary>
        /// Maps a setting ID to its parsed value. Only values that converted to double are stored,
        /// so a missing or non-numeric setting is queried again on every call, while a cached value
        /// is never refreshed for the life of this object.
        /// </summary>
        private readonly Dictionary<string, double> settingsCache;

        private const int DiscoveryStatusInProgress = 1;
        /// <summary>
        /// The second status value that IsDiscoveryProfileRunning accepts as running.
        /// </summary>
        private const int DiscoveryStatusCanceling = 7;

        #region Constructors

        /// <summary>
        /// Opens the proxy through CreateV3 with no server name; the settings cache starts empty.
        /// </summary>
        public WebDAL()
        {
            proxy = InformationServiceProxy.CreateV3();
            settingsCache = new Dictionary<string, double>();
        }

        /// <summary>
        /// Same as the default constructor, but serverName is handed to CreateV3 to pick the server
        /// the proxy connects to.
        /// </summary>
        public WebDAL(string serverName)
        {
            proxy = InformationServiceProxy.CreateV3(serverName);
            settingsCache = new Dictionary<string, double>();
        }

        #endregion Constructors

        #region IDisposable implementation

        /// <summary>
        /// Only the proxy is released; the settings cache is left as it is, and any later query
        /// would run on the disposed proxy.
        /// </summary>
        public void Dispose()
        {
            proxy.Dispose();
        }

        #endregion IDisposable implementation

        #region Settings

        /// <summary>
        /// Wraps the nullable overload, so defaultValue is returned both when no row exists and
        /// when the stored value does not convert to double. For example, a missing setting with
        /// defaultValue 5.0 yields 5.0, and nothing is cached.
        /// </summary>
        public double LookupSetting(string name, double defaultValue)
        {
            double? result = LookupSetting(name);
            return result.HasValue ? result.Value : defaultValue;
        }

        /// <summary>
        /// Answers from the cache first, and otherwise reads CurrentValue for the matching
        /// SettingID through a named parameter. Only the first row's first column is used.
        /// </summary>
        public double? LookupSetting(string name)
        {
            // Cache hits skip the proxy completely, so a setting changed on the server after the
            // first successful read is not seen by this instance.
            if (settingsCache.ContainsKey(name))
                return settingsCache[name];

            // The name travels as the SettingId parameter rather than being pasted into the text,
            // so it needs no quoting here.
            DataTable result = proxy.Query("SELECT S.CurrentValue FROM Orion.Settings S WHERE S.SettingID=@SettingId",
                new Dictionary<string, object> { { "SettingId", name } });
            
            // An empty result leaves the cache untouched and falls through to return null.
            if (result.Rows.Count > 0)
            {
                try
                {
                    return settingsCache[name] = Convert.ToDouble(result.Rows[0][0]);
                }
                catch
                {
                    // settings was not a parseable number... do nothing
                }
            }

            // Reached when no row matched or conversion failed; because nothing was cached, the
            // next call repeats the query.
            return null;
        }

        #endregion Settings
    
        /// <summary>
        /// Returns interface utilization data for specified node.
        /// </summary>
        /// <param name="nodeId">Node ID</param>
        /// <param name="sort">Sort query</param>
        /// <returns>Interface Utilization DataTable</returns>
        public DataTable GetInterfaceUtilization(int nodeId, string sort)
        {
            // nodeId is an int and is appended straight into the WHERE. The LEFT OUTER JOIN keeps
            // interfaces whose node has no community-string row, so in those rows the GUID column
            // is DBNull.
            StringBuilder query = new StringBuilder(@"
SELECT Interfaces.InterfaceID, Interfaces.Status, Interfaces.StatusLed, Interfaces.OutPercentUtil, 
       Interfaces.InPercentUtil, Interfaces.Icon, Interfaces.Caption,
       Interfaces.Node.IPAddress, Interfaces.Node.DNS, Interfaces.Node.SysName, C.GUID, Interfaces.Name, Interfaces.Index 
FROM Orion.NPM.Interfaces Interfaces
LEFT OUTER JOIN Orion.NodesWebCommunityStrings C ON C.NodeID=Interfaces.NodeID
WHERE Interfaces.NodeID=" + nodeId);
            // Null or empty sort leaves the rows unordered. Any other value is appended verbatim
            // after ORDER BY, so it must be a valid column list against the Interfaces alias or C,
            // e.g. "Interfaces.Caption ASC".
            if (!string.IsNullOrEmpty(sort))
            {
                query.AppendFormat(" ORDER BY {0}", sort);
            }
            // Returns the proxy's table as is, with no paging or post-processing.
            return proxy.Query(query.ToString());
        }

        /// <summary>
        /// Returns a list of all of the polling engines.
        /// </summary>
        /// <returns>Polling Engines DataTable</returns>
        public DataTable GetPollingEngineStatus()
        {
            // Lists every engine with no filter and no ORDER BY, so row order is whatever the
            // service returns.
            return proxy.Query(@"SELECT Engines.EngineID, Engines.ServerName, Engines.IP, Engines.ServerType, Engines.Elements, Engines.Nodes, Engines.LicensedElements,
Engines.Interfaces, Engines.Volumes, Engines.KeepAlive, Engines.StartTime,
Engines.PollingCompletion, Engines.WindowsVersion, Engines.ServicePack,
Engines.PackageName FROM Orion.Engines");
        }

        /// <summary>
        /// Returns a data table containing interface polling details
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <returns></returns>
        public DataTable GetInterfacePollingDetails(int interfaceId)
        {
            // Both joins are inner, so an interface whose node or engine row cannot be matched
            // gives an empty table rather than a row with blank engine fields. The nolock hint
            // applies to Orion.Nodes only.
            string query = string.Format(@"
SELECT Engines.ServerName, Engines.IP, Interfaces.InterfaceID, Interfaces.PollInterval, 
Interfaces.NextPoll, Interfaces.RediscoveryInterval, Interfaces.NextRediscovery, 
Interfaces.StatCollection, Interfaces.LastSync, Nodes.Allow64BitCounters 
FROM Orion.Nodes (nolock=true)
INNER JOIN Orion.NPM.Interfaces ON Nodes.NodeID = Interfaces.NodeID
INNER JOIN Orion.Engines ON Nodes.EngineID = Engines.EngineID
WHERE Interfaces.InterfaceID = {0}", interfaceId);
            // At most one row is expected, since InterfaceID selects a single interface.
            return proxy.Query(query);
        }

        /// <summary>
        /// Returns a data table containing node polling details
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public DataTable GetNodePollingDetails(int nodeId)
        {
            // Same shape as the interface version without the Interfaces join: polling fields come
            // from Nodes, and the inner join to Engines drops a node with no matching engine.
            string query = string.Format(@"
SELECT Engines.ServerName, Engines.IP, Nodes.PollInterval, 
Nodes.NextPoll, Nodes.RediscoveryInterval, Nodes.NextRediscovery, 
Nodes.StatCollection, Nodes.LastSync, Nodes.Allow64BitCounters 
FROM Orion.Nodes (nolock=true)
INNER JOIN Orion.Engines ON Nodes.EngineID = Engines.EngineID
WHERE Nodes.NodeID = {0}", nodeId);
            // The table is returned unchanged; callers must handle the empty case when the node ID
            // does not exist.
            return proxy.Query(query);
        }

        #region NetPerfMon

        /// <summary>
        /// Applies a filter to the columns of the Nodes table.
        /// </summary>
        /// <param name="filter">The filter to apply</param>
        /// <returns>The filter, with added table aliasing</returns>
        private static string ApplyFilter(string filter)
        {
            // Fixes the table to Nodes and the alias to N1, the same pair the topology methods
            // pass for source-node filters.
            return ApplyFilter("Nodes", "N1", filter);
        }

        /// <summary>
        /// Prefixes the clause with the custom property table when its field is a custom property.
        /// </summary>
        /// <param name="tableName">The name of the table onto which to apply the filter.</param>
        /// <param name="fieldClause">The clause on which to test the filter.</param>
        /// <returns>If fieldClause represents a custom property, return a filter clause that will select from the 
        /// custom property table.</returns>
        private static string UpdateWithCustomIfNeeded(string tableName, string fieldClause)
        {
            // Null or empty clauses go back unchanged, so callers can pass pieces without checking
            // them first.
            if (string.IsNullOrEmpty(fieldClause))
                return fieldClause;

            // Splits on the operators and spaces in splitList and drops empty pieces, so the field
            // name is always the first token. For example, "Vendor = 'X'" becomes ["Vendor",
            // "'X'"] and "Caption LIKE 'a%'" becomes ["Caption", "LIKE", "'a%'"].
            string[] conditionParts = fieldClause.Split(splitList, StringSplitOptions.RemoveEmptyEntries);

            // A clause that yields one token, such as a bare column name, has no operator or value
            // to separate and is returned unprefixed.
            if (conditionParts.Length < 2)
                return fieldClause;

            // When CustomPropertyMgr.IsCustom reports the first token as a custom property of
            // tableName, the clause is redirected to the CustomProperties navigation. ApplyFilter
            // then puts the alias in front, giving e.g. "N1.CustomProperties.City='X'".
            if (CustomPropertyMgr.IsCustom(tableName, conditionParts[0]))
                return @"CustomProperties." + fieldClause;

            // Ordinary columns come back unchanged; the caller adds the table alias in either
            // case.
            return fieldClause;
        }

        /// <summary>
        /// Applies a filter to the columns of the given table and table alias.
        /// </summary>
        /// <param name="tableName">The unformatted name of the table onto which to apply the filter</param>
        /// <param name="tableAlias">The alias of the table onto which to apply the filter</param>
        /// <param name="filter">The filter to apply</param>
        /// <returns>The filter, with added table aliasing</returns>
        private static string ApplyFilter(string tableName, string tableAlias, string filter)
        {
            // Empty input gives an empty string, not null, so the result can be concatenated
            // without further checks.
            if (string.IsNullOrEmpty(filter))
                return string.Empty;

            // Top-level AND splitting takes priority, with OR handled one level down inside each
            // AND part. The test is "> 0", so " AND " at the very start of the filter does not
            // trigger splitting. Matching ignores case, so "and" and "And" also split.
            if (filter.IndexOf(" AND ", StringComparison.OrdinalIgnoreCase) > 0)
            {
                // Regex.Split with a plain pattern and IgnoreCase cuts the filter at every " AND "
                // regardless of case and leaves the operators out of the parts.
                string[] filterParts = Regex.Split(filter, " AND ", RegexOptions.IgnoreCase);
                // Each part is located in the growing filter string by text and replaced there, so
                // the original operators and spacing between parts are kept.
                foreach (string filterPart in filterParts)
                {
                    // A part that still contains " OR " is split again so that every single
                    // condition gets its own alias prefix.
                    if (filterPart.IndexOf(" OR ", StringComparison.OrdinalIgnoreCase) > 0)
                    {
                        // Yields the OR pieces of one AND part, for example "(Vendor='A'" and
                        // "Vendor='B')" from "(Vendor='A' OR Vendor='B')".
                        string[] part = Regex.Split(filterPart, " OR ", RegexOptions.IgnoreCase);
                        foreach (string p in part)
                            filter = filter.Replace(p, tableAlias + "." + UpdateWithCustomIfNeeded(tableName, p));
                    }
                    else
                    {
                        // A part with no OR is a single condition; it is replaced by its aliased
                        // and possibly CustomProperties-prefixed form.
                        filter = filter.Replace(filterPart, tableAlias + "." + UpdateWithCustomIfNeeded(tableName, filterPart));
                    }
                }
            }
            else if (filter.IndexOf(" OR ", StringComparison.OrdinalIgnoreCase) > 0)
            {
                // Reached only when there is no " AND " past the start, so the filter is treated
                // as a flat list of OR conditions.
                string[] filterParts = Regex.Split(filter, " OR ", RegexOptions.IgnoreCase);
                foreach (string filterPart in filterParts)
                {
                    if (filterPart.IndexOf(" AND ", StringComparison.OrdinalIgnoreCase) > 0)
                    {
                        string[] part = Regex.Split(filterPart, " AND ", RegexOptions.IgnoreCase);
                        foreach (string p in part)
                            filter = filter.Replace(p, tableAlias + "." + UpdateWithCustomIfNeeded(tableName, p));
                    }
                    else
                    {
                        // Each OR piece is swapped for its aliased form. For example, with alias
                        // N2, "Status=1 OR Status=2" becomes "N2.Status=1 OR N2.Status=2".
                        filter = filter.Replace(filterPart, tableAlias + "." + UpdateWithCustomIfNeeded(tableName, filterPart));
                    }
                }
            }
            else
            {
                // No connector at all: the whole filter is one condition, e.g. "Status=1" with
                // alias I1 becomes "I1.Status=1".
                filter = tableAlias + "." + UpdateWithCustomIfNeeded(tableName, filter);
            }

            // Pieces that began with an opening parenthesis were prefixed outside it, as in
            // "N1.(Vendor='A'"; this moves the alias inside. Traced: "(Vendor='A' OR Vendor='B')
            // AND Status=1" ends as "(N1.Vendor='A' OR N1.Vendor='B') AND N1.Status=1". Only the
            // "alias.(" form is fixed, so a piece opening with two parentheses keeps one outside
            // the alias.
            filter = filter.Replace(tableAlias + ".(", "(" + tableAlias + ".");
            // The caller wraps this result in parentheses when it joins an existing WHERE clause.
            return filter;
        }
        
        /// <summary>
        /// Returns the number of rows in the topology for NPM
        /// </summary>
        public int GetNPMNetworkTopologyItemsCount(string netObjectType, int netObjectID, string srcNodeFilter, string dstNodeFilter,
                                                    string srcInterfaceFilter, string dstInterfaceFilter, string searchStr)
        {
            // Accumulates the whole WHERE clause, starting with " where" from whichever part is
            // set first. It must be built exactly as in GetNPMNetworkTopologyDataTable, or the
            // count will not match the rows shown on the pages.
            string strCompleteFilter = string.Empty;
            // Stays empty unless in drilldown mode, so the plain listing shows each link only in
            // its stored direction.
            string strReverseTopology = string.Empty;

            // If this is drilldown page, then filter SQL on netObjectType
            if (!string.IsNullOrEmpty(netObjectType) && netObjectID > 0)
            {
                // Drilldown applies only when netObjectType is non-empty and netObjectID is
                // positive. With ID 0 or less, the type is ignored entirely, even an unknown one.
                // "N" narrows to the source node and "I" to the source interface, ignoring case.
                if (netObjectType.Equals("N", StringComparison.OrdinalIgnoreCase)) //node
                {
                    // we are interested in just one node, put its nodeID to the SQL where
                    strCompleteFilter = string.Format(" where N1.NodeID={0}", netObjectID);
                }
                else if (netObjectType.Equals("I", StringComparison.OrdinalIgnoreCase)) //interface
                {
                    // we are interested in just one interface, put its interfaceID to the SQL where
                    strCompleteFilter = string.Format(" where I1.InterfaceID={0}", netObjectID);
                }
                else
                {
                    // An unknown type with a positive ID yields a count of 0 without querying.
                    return 0;
                }
            }

            // Filter SQL further with node filterY
            if (!string.IsNullOrEmpty(srcNodeFilter))
            {
                // Source-node filters are aliased to N1 and checked against the Nodes custom
                // properties.
                srcNodeFilter = ApplyFilter("Nodes", "N1", srcNodeFilter.FormatFilter());
                // The first active filter opens the clause as " where ..."; each later one is
                // appended as " AND (...)". For example, drilldown "N", 12 with source filter
                // "Vendor='X'" gives " where N1.NodeID=12 AND (N1.Vendor='X')".
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? string.Format(" where {0} ", srcNodeFilter) : string.Format("{0} AND ({1})", strCompleteFilter, srcNodeFilter);
            }

            if (!string.IsNullOrEmpty(dstNodeFilter))
            {
                // Destination-node filters use alias N2, so they restrict the far end of each
                // link.
                dstNodeFilter = ApplyFilter("Nodes", "N2", dstNodeFilter.FormatFilter());
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? string.Format(" where {0} ", dstNodeFilter) : string.Format("{0} AND ({1})", strCompleteFilter, dstNodeFilter);
            }


            // Filter SQL further with interface filter
            if (!string.IsNullOrEmpty(srcInterfaceFilter))
            {
                // Interface filters use the Interfaces table for the custom-property check and
                // alias I1 for the source side. Because I1 comes from a left join, any condition
                // on it drops links without a source interface.
                srcInterfaceFilter = ApplyFilter("Interfaces", "I1", srcInterfaceFilter.FormatFilter());
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? string.Format(" where {0} ", srcInterfaceFilter) : string.Format("{0} AND ({1})", strCompleteFilter, srcInterfaceFilter);
            }

            if (!string.IsNullOrEmpty(dstInterfaceFilter))
            {
                // I2 is the destination interface; it is filtered the same way as I1.
                dstInterfaceFilter = ApplyFilter("Interfaces", "I2", dstInterfaceFilter.FormatFilter());
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? string.Format(" where {0} ", dstInterfaceFilter) : string.Format("{0} AND ({1})", strCompleteFilter, dstInterfaceFilter);
            }

            // Holds the extra OR branch that brings back links missing an interface name; it stays
            // empty unless the search text qualifies.
            string strTempWhereUnknown = string.Empty;
            // Filter SQL further with toolbar selection
            if (!string.IsNullOrEmpty(searchStr))
            {
                // Add Lines Not Attached To Interface to the search only when a search string has the word "unknown"
                if (Resources.SQLDATA_MZ_1_Unknown.IndexOf(searchStr, StringComparison.OrdinalIgnoreCase)>-1)
                {
                    // only retrieve null interface names when "unknown" search string is specified 
                    strTempWhereUnknown = " OR (I1.InterfaceName is NULL OR I2.InterfaceName is NULL)";
                }

                // The search text, after FormatFilter, is matched as a substring against both node
                // captions and both interface names. The unknown branch is chosen when the search
                // text occurs inside Resources.SQLDATA_MZ_1_Unknown, ignoring case, so a partial
                // entry also qualifies.
                searchStr = string.Format(" (N1.Caption Like '%{0}%' OR  N2.Caption Like '%{0}%' OR I1.InterfaceName Like '%{0}%' OR I2.InterfaceName Like '%{0}%')", searchStr.FormatFilter()) + strTempWhereUnknown;
                // When combined with earlier filters, the whole search, including the appended OR
                // branch, is wrapped in parentheses so that OR cannot override the preceding AND
                // conditions.
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? " where" + searchStr : strCompleteFilter + " AND (" + searchStr + ")";
            }

            // Query to give us the topology            
            string query = string.Format(@"SELECT Distinct
  N1.NodeID as N1ID, I1.InterfaceID as I1ID, N2.NodeID as N2ID, I2.InterfaceID as I2ID
  FROM Orion.TopologyData as TopologyData
		Inner join Orion.Nodes as N1 on TopologyData.SrcNodeID=N1.NodeID 
		Inner join Orion.Nodes as N2 on TopologyData.DestNodeID=N2.NodeID
		Left join Orion.NPM.Interfaces as I1 on TopologyData.SrcInterfaceID=I1.InterfaceID
		Left join Orion.NPM.Interfaces as I2 on TopologyData.DestInterfaceID=I2.InterfaceID
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C1 ON C1.NodeID=N1.NodeID
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C2 ON C2.NodeID=N2.NodeID
{0}
 ", strCompleteFilter);

            // Reverse topology
            if (!string.IsNullOrEmpty(netObjectType) && netObjectID > 0)
            {
                // The second half swaps Src and Dest in every join and reuses the same WHERE. In
                // this way an object that appears only as the destination of a link still matches
                // the N1 or I1 drilldown condition. UNION then removes rows that appear in both
                // directions.
                strReverseTopology = string.Format(@"
Union
(
SELECT N1.NodeID as N1ID, I1.InterfaceID as I1ID, N2.NodeID as N2ID, I2.InterfaceID as I2ID
FROM Orion.TopologyData as TopologyData
		Inner join Orion.Nodes as N1 on TopologyData.DestNodeID=N1.NodeID 
		Inner join Orion.Nodes as N2 on TopologyData.SrcNodeID=N2.NodeID
		Left join Orion.NPM.Interfaces as I1 on TopologyData.DestInterfaceID=I1.InterfaceID 
		Left join Orion.NPM.Interfaces as I2 on TopologyData.SrcInterfaceID=I2.InterfaceID
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C1 ON C1.NodeID=N1.NodeID
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C2 ON C2.NodeID=N2.NodeID
{0}
)
 ", strCompleteFilter);
            }


            // Both halves become the derived table t1 and are counted there; the count covers
            // DISTINCT rows of the first half plus the UNION, so duplicates are counted once.
            query = string.Format(@"
					Select Count(t1.N1ID) AS Num FROM
(
{0} {1}
) t1 ", query, strReverseTopology);

            // This is the only round trip; all filtering and counting happen on the service side.
            DataTable Result = proxy.Query(query);

            if (Result != null && Result.Rows.Count > 0)
            {
                // The count is read through its string form and parsed, so a missing Num column or
                // a non-numeric value would throw here rather than return 0.
                return int.Parse(Result.Rows[0]["Num"].ToString());
            }

            // A null or empty result table is treated as zero links.
            return 0;
        }

        /// <summary>
        /// Returns the topology for NPM in a DataTable ordered by Node.Caption and NPM.Interfaces.Name 
        /// </summary>
        public DataTable GetNPMNetworkTopologyDataTable(string netObjectType, int netObjectID, string srcNodeFilter, string dstNodeFilter,
                                                        string srcInterfaceFilter, string dstInterfaceFilter, string searchStr, int fromRow, int toRow)
        {
            // The filter and drilldown logic repeats GetNPMNetworkTopologyItemsCount line for
            // line, so the pager's total and the rows shown stay consistent; change both together.
            string strCompleteFilter = string.Empty;
            string strReverseTopology = string.Empty;

            // If this is drilldown page, then filter SQL on netObjectType
            if (!string.IsNullOrEmpty(netObjectType) && netObjectID > 0)
            {
                if (netObjectType.Equals("N", StringComparison.OrdinalIgnoreCase)) //node
                {
                    // we are interested in just one node, put its nodeID to the SQL where
                    strCompleteFilter = string.Format(" where N1.NodeID={0}", netObjectID);
                }
                else if (netObjectType.Equals("I", StringComparison.OrdinalIgnoreCase)) //interface
                {
                    // we are interested in just one interface, put its interfaceID to the SQL where
                    strCompleteFilter = string.Format(" where I1.InterfaceID={0}", netObjectID);
                }
                else
                {
                    // Unlike the count method, an unknown drilldown type returns null rather than
                    // an empty table, so callers must check for null.
                    return null;
                }
            }

            // Filter SQL further with node filterY
            if (!string.IsNullOrEmpty(srcNodeFilter))
            {
                // Same N1 aliasing as the count method, so a source-node filter means the same
                // thing in both queries.
                srcNodeFilter = ApplyFilter("Nodes", "N1", srcNodeFilter.FormatFilter());
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? string.Format(" where {0} ", srcNodeFilter) : string.Format("{0} AND ({1})", strCompleteFilter, srcNodeFilter);
            }

            if (!string.IsNullOrEmpty(dstNodeFilter))
            {
                // N2 restricts the destination node of each link.
                dstNodeFilter = ApplyFilter("Nodes", "N2", dstNodeFilter.FormatFilter());
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? string.Format(" where {0} ", dstNodeFilter) : string.Format("{0} AND ({1})", strCompleteFilter, dstNodeFilter);
            }


            // Filter SQL further with interface filter
            if (!string.IsNullOrEmpty(srcInterfaceFilter))
            {
                // I1 and I2 filters exclude links whose interface on that side is missing, because
                // the left join leaves those columns null.
                srcInterfaceFilter = ApplyFilter("Interfaces", "I1", srcInterfaceFilter.FormatFilter());
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? string.Format(" where {0} ", srcInterfaceFilter) : string.Format("{0} AND ({1})", strCompleteFilter, srcInterfaceFilter);
            }

            if (!string.IsNullOrEmpty(dstInterfaceFilter))
            {
                // Destination-interface filter, aliased to I2 to match the second interface join.
                dstInterfaceFilter = ApplyFilter("Interfaces", "I2", dstInterfaceFilter.FormatFilter());
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? string.Format(" where {0} ", dstInterfaceFilter) : string.Format("{0} AND ({1})", strCompleteFilter, dstInterfaceFilter);
            }

            // Reset for each call; it is filled only when the search text qualifies for the
            // unknown-interface branch.
            string strTempWhereUnknown = string.Empty;
            // Filter SQL further with toolbar selection
            if (!string.IsNullOrEmpty(searchStr))
            {
                // Add Lines Not Attached To Interface to the search only when a search string has the word "unknown"
                if (Resources.SQLDATA_MZ_1_Unknown.IndexOf(searchStr, StringComparison.OrdinalIgnoreCase)>-1)
                {
                    // only retrieve null interface names when "unknown" search string is specified 
                    strTempWhereUnknown = " OR (I1.InterfaceName is NULL OR I2.InterfaceName is NULL)";
                }

                // The search condition is built the same way as in the count method, so a search
                // narrows both queries identically.
                searchStr = string.Format(" (N1.Caption Like '%{0}%' OR  N2.Caption Like '%{0}%' OR I1.InterfaceName Like '%{0}%' OR I2.InterfaceName Like '%{0}%')", searchStr.FormatFilter()) + strTempWhereUnknown;
                // Parenthesised on the AND side so that the optional OR branch stays inside the
                // search condition.
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? " where" + searchStr : strCompleteFilter + " AND (" + searchStr + ")";
            }

            // Query to give us the topology            
            string query = string.Format(@"SELECT Distinct
		N1.NodeID as ANodeID, N1.Caption as ACaption, N1.GroupStatus as AGroupStatus, 
		I1.InterfaceID as AInterfaceID, I1.InterfaceName as AInterfaceName, I1.OperStatusLED as AOperStatusLED, I1.InterfaceType as AIntType,
		N2.NodeID as BNodeID, N2.Caption as BCaption, N2.GroupStatus as BGroupStatus, 
		I2.InterfaceID as BInterfaceID, I2.InterfaceName as BInterfaceName, I2.OperStatusLED as BOperStatusLED, I2.InterfaceType as BIntType,
		C1.GUID as AGuid, C2.GUID as BGuid,
		N1.IPAddress As AIPAddress, N1.DNS As ADNS, N1.SysName as ASysName,
		N2.IPAddress As BIPAddress, N2.DNS As BDNS, N2.SysName as BSysName
  FROM Orion.TopologyData as TopologyData
		Inner join Orion.Nodes as N1 on TopologyData.SrcNodeID=N1.NodeID 
		Inner join Orion.Nodes as N2 on TopologyData.DestNodeID=N2.NodeID
		Left join Orion.NPM.Interfaces as I1 on TopologyData.SrcInterfaceID=I1.InterfaceID 
		Left join Orion.NPM.Interfaces as I2 on TopologyData.DestInterfaceID=I2.InterfaceID
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C1 ON C1.NodeID=N1.NodeID
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C2 ON C2.NodeID=N2.NodeID
{0}
 ", strCompleteFilter);

            // Reverse topology
            if (!string.IsNullOrEmpty(netObjectType) && netObjectID > 0)
            {
                // Reverses source and destination so that the drilled object is shown in the A
                // columns whichever end of the link it was on. Both SELECTs must list the same
                // columns in the same order for UNION to line up.
                strReverseTopology = string.Format(@"
Union
(
SELECT 
		N1.NodeID as ANodeID, N1.Caption as ACaption, N1.GroupStatus as AGroupStatus, 
		I1.InterfaceID as AInterfaceID, I1.InterfaceName as AInterfaceName, I1.OperStatusLED as AOperStatusLED, I1.InterfaceType as AIntType,
		N2.NodeID as BNodeID, N2.Caption as BCaption, N2.GroupStatus as BGroupStatus, 
		I2.InterfaceID as BInterfaceID, I2.InterfaceName as BInterfaceName, I2.OperStatusLED as BOperStatusLED, I2.InterfaceType as BIntType,
		C1.GUID as AGuid, C2.GUID as BGuid,
		N1.IPAddress As AIPAddress, N1.DNS As ADNS, N1.SysName as ASysName,
		N2.IPAddress As BIPAddress, N2.DNS As BDNS, N2.SysName as BSysName
  FROM Orion.TopologyData as TopologyData
		Inner join Orion.Nodes as N1 on TopologyData.DestNodeID=N1.NodeID 
		Inner join Orion.Nodes as N2 on TopologyData.SrcNodeID=N2.NodeID
		Left join Orion.NPM.Interfaces as I1 on TopologyData.DestInterfaceID=I1.InterfaceID 
		Left join Orion.NPM.Interfaces as I2 on TopologyData.SrcInterfaceID=I2.InterfaceID
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C1 ON C1.NodeID=N1.NodeID
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C2 ON C2.NodeID=N2.NodeID
{0}
)
 ", strCompleteFilter);
            }

            // The outer select fills missing interface data for display: the name falls back to
            // the Resources.SQLDATA_MZ_1_Unknown text, the LED image to 'Unknown.gif' and the type
            // to 0. It then sorts by A caption, A interface, B caption and B interface so that
            // paging is stable.
            query = string.Format(@"
					Select t1.ANodeID, t1.ACaption, t1.AGroupStatus, 
		t1.AInterfaceID,
		ISNULL(t1.AInterfaceName, '{2}') AS AInterfaceName,
		ISNULL(t1.AOperStatusLED, 'Unknown.gif') AS AOperStatusLED,
		ISNULL(t1.AIntType, 0) AS AIntType,
		t1.BNodeID, t1.BCaption, t1.BGroupStatus, 
		t1.BInterfaceID,
		ISNULL(t1.BInterfaceName, '{2}') AS BInterfaceName,
		ISNULL(t1.BOperStatusLED, 'Unknown.gif') AS BOperStatusLED,
		ISNULL(t1.BIntType, 0) as BIntType,
		t1.AGuid, t1.BGuid,
		t1.AIPAddress, t1.ADNS, t1.ASysName,
		t1.BIPAddress, t1.BDNS, t1.BSysName
		FROM
(
{0} {1}
) t1
Order by t1.ACaption, t1.AInterfaceName, t1.BCaption, t1.BInterfaceName", query, strReverseTopology, Resources.SQLDATA_MZ_1_Unknown);


            // load all data
            DataTable dt = proxy.Query(query);
            
            // Null or empty results skip paging and are returned unchanged; a null result
            // therefore reaches the caller as null.
            if (dt == null || dt.Rows.Count == 0)
            {
                return dt;
            }

            // filter out rows with paging
            DataTable dtTemp = dt.Clone();
            // fromRow and toRow are 1-based and inclusive. toRow is clamped to the row count, and
            // fromRow is shifted to 0-based and floored at 0. For example, fromRow 11, toRow 20
            // over 35 rows copies indices 10 to 19, i.e. rows 11 to 20; toRow 40 would stop at
            // index 34.
            toRow = Math.Min(toRow, dt.Rows.Count);
            fromRow = Math.Max(0, fromRow - 1);
            // A fromRow past toRow makes this loop run zero times and gives an empty table that
            // keeps the schema.
            for (int i = fromRow; i < toRow; i++)
            {
                // dt.Clone copied only the columns, so each page row is created on dtTemp and
                // filled through ItemArray, which copies the values rather than sharing the row.
                DataRow dRow = dtTemp.NewRow();
                dRow.ItemArray = dt.Rows[i].ItemArray;
                dtTemp.Rows.Add(dRow);
            }

            // The page table has the same schema as the full result but holds only the selected
            // slice.
            return dtTemp;
        }
        
        /// <summary>
        /// Returns the number of rows in the topology for CORE
        /// </summary>
        public int GetCoreNetworkTopologyItemsCount(string netObjectType, int netObjectID,
            string srcFilter, string dstFilter, string searchStr)
        {
            // Core topology works at node level only: no interface columns are selected, and
            // interfaces or volumes appear only through the drilldown join.
            string strCompleteFilter = string.Empty;
            string strReverseTopology = string.Empty;
            // Filled only for interface or volume drilldown, where it adds a join that ties the
            // object to the source node N1.
            string strJoinInterfaceOrVolumeTable = string.Empty;

            // If this is drilldown page, then filter SQL on netObjectType
            if (!string.IsNullOrEmpty(netObjectType) && netObjectID > 0)
            {
                // Drilldown needs a non-empty type and a positive ID; "N", "I" and "V" are
                // accepted, ignoring case.
                if (netObjectType.Equals("N", StringComparison.OrdinalIgnoreCase)) //node
                {
                    // we are interested in just one node, put its nodeID to the SQL where
                    strCompleteFilter = string.Format(" where N1.NodeID={0}", netObjectID);
                }
                else if (netObjectType.Equals("I", StringComparison.OrdinalIgnoreCase)) //interface
                {
                    // Joining interfaces on N1 and filtering by InterfaceID limits the links to
                    // those whose source node owns that interface. The alias here is I, while the
                    // table method uses I1; both apply the same condition.
                    strJoinInterfaceOrVolumeTable = "Inner join Orion.NPM.Interfaces as I on N1.NodeID=I.NodeID";
                    // we are interested in just one interface, put its interfaceID to the SQL where
                    strCompleteFilter = string.Format(" where I.InterfaceID={0} ", netObjectID);
                }
                else if (netObjectType.Equals("V", StringComparison.OrdinalIgnoreCase)) //volume
                {
                    // Volume drilldown works the same way: the links of the node that owns the
                    // volume are shown.
                    strJoinInterfaceOrVolumeTable = "Inner join Orion.Volumes as V on N1.NodeID=V.NodeID";
                    // we are interested in just one volume, put its volumeID to the SQL where
                    strCompleteFilter = string.Format(" where V.VolumeID={0} ", netObjectID);
                }
                else
                {
                    // An unknown type with a positive ID gives 0 without a query, matching the
                    // null returned by GetCoreNetworkTopologyDataTable.
                    return 0;
                }
            }

            // Filter SQL further with node filter
            if (!string.IsNullOrEmpty(srcFilter))
            {
                // Only node filters exist here, with N1 for the source end and N2 for the
                // destination end.
                srcFilter = ApplyFilter("Nodes", "N1", srcFilter.FormatFilter());
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? string.Format(" where {0} ", srcFilter) : string.Format("{0} AND ({1})", strCompleteFilter, srcFilter);
            }

            if (!string.IsNullOrEmpty(dstFilter))
            {
                // Combined with earlier parts as " AND (...)", as in the NPM methods.
                dstFilter = ApplyFilter("Nodes", "N2", dstFilter.FormatFilter());
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? string.Format(" where {0} ", dstFilter) : string.Format("{0} AND ({1})", strCompleteFilter, dstFilter);
            }

            // Filter SQL further with toolbar selection
            if (!string.IsNullOrEmpty(searchStr))
            {
                // Search matches node captions only; there are no interface names here and no
                // unknown branch.
                searchStr = string.Format(" (N1.Caption Like '%{0}%' OR  N2.Caption Like '%{0}%')", searchStr.FormatFilter());
                // No extra parentheses are added, because searchStr is already wrapped and holds
                // only ORs.
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? " WHERE" + searchStr : strCompleteFilter + " AND" + searchStr;
            }

            // Query to give us the topology            
            string query = string.Format(@"
SELECT Distinct N1.NodeID as N1ID, N2.NodeID as N2ID
  FROM Orion.TopologyData as TopologyData
		Inner join Orion.Nodes as N1 on TopologyData.SrcNodeID=N1.NodeID 
		Inner join Orion.Nodes as N2 on TopologyData.DestNodeID=N2.NodeID
		{0}
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C1 ON C1.NodeID=N1.NodeID
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C2 ON C2.NodeID=N2.NodeID
{1} ", strJoinInterfaceOrVolumeTable, strCompleteFilter);

            // Show Full Topology
            if (!string.IsNullOrEmpty(netObjectType) && netObjectID > 0)
            {
                // Reverse topology
                strReverseTopology = string.Format(@"
Union
(
SELECT
N1.NodeID as N1ID, N2.NodeID as N2ID
  FROM Orion.TopologyData as TopologyData
		Inner join Orion.Nodes as N1 on TopologyData.DestNodeID=N1.NodeID 
		Inner join Orion.Nodes as N2 on TopologyData.SrcNodeID=N2.NodeID
		{0}
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C1 ON C1.NodeID=N1.NodeID
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C2 ON C2.NodeID=N2.NodeID
{1}
)", strJoinInterfaceOrVolumeTable, strCompleteFilter);
            }


            // Counts the rows of the derived table made of the first half and, on drilldown, the
            // reversed half.
            query = string.Format(@"SELECT Count(t1.N1ID) as Num
FROM
({0} {1}) t1", query, strReverseTopology);

            // The join and WHERE strings are reused unchanged in both halves, so the drilldown
            // condition applies in each direction.
            DataTable Result = proxy.Query(query);

            if (Result != null && Result.Rows.Count > 0)
            {
                // Parsing through the string form means a missing or non-numeric Num throws
                // instead of returning 0.
                return int.Parse(Result.Rows[0]["Num"].ToString());
            }
            else
            {
                // Treats a null or empty response as no links.
                return 0;
            }
        }

        /// <summary>
        /// Returns the topology for CORE in a DataTable ordered by Node.Caption and NPM.Interfaces.Name 
        /// </summary>
        public DataTable GetCoreNetworkTopologyDataTable(string netObjectType, int netObjectID,
            string srcFilter, string dstFilter, string searchStr, int fromRow, int toRow)
        {
            // Filter building must stay identical to GetCoreNetworkTopologyItemsCount, or page
            // totals and page contents drift apart.
            string strCompleteFilter = string.Empty;
            string strReverseTopology = string.Empty;
            string strJoinInterfaceOrVolumeTable = string.Empty;
            // With an ID of 0 or less, no drilldown filter or reverse half is built and all links
            // are listed in their stored direction.
            if (!string.IsNullOrEmpty(netObjectType) && netObjectID > 0)
            {
                // "N" restricts the source node directly, with no extra join.
                if (netObjectType.Equals("N", StringComparison.OrdinalIgnoreCase)) //node
                {
                    // we are interested in just one node, put its nodeID to the SQL where
                    strCompleteFilter = string.Format(" where N1.NodeID={0}", netObjectID);
                }
                else if (netObjectType.Equals("I", StringComparison.OrdinalIgnoreCase)) //interface
                {
                    // Adds the interface join on N1 under alias I1 so that the WHERE below can
                    // select one interface.
                    strJoinInterfaceOrVolumeTable = "Inner join Orion.NPM.Interfaces as I1 on N1.NodeID=I1.NodeID";
                    // we are interested in just one interface, put its interfaceID to the SQL where
                    strCompleteFilter = string.Format(" where I1.InterfaceID={0} ", netObjectID);
                }
                else if (netObjectType.Equals("V", StringComparison.OrdinalIgnoreCase)) //volume
                {
                    // The volume join uses alias V1; only links from the node that owns the volume
                    // remain.
                    strJoinInterfaceOrVolumeTable = "Inner join Orion.Volumes as V1 on N1.NodeID=V1.NodeID";
                    // we are interested in just one volume, put its volumeID to the SQL where
                    strCompleteFilter = string.Format(" where V1.VolumeID={0} ", netObjectID);
                }
                else
                {
                    // An unknown type returns null instead of a table.
                    return null;
                }
            }


            // Filter SQL further with node filter
            if (!string.IsNullOrEmpty(srcFilter))
            {
                // Source-node filter aliased to N1.
                srcFilter = ApplyFilter("Nodes", "N1", srcFilter.FormatFilter());
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? string.Format(" where {0} ", srcFilter) : string.Format("{0} AND ({1})", strCompleteFilter, srcFilter);
            }

            if (!string.IsNullOrEmpty(dstFilter))
            {
                // Destination-node filter aliased to N2.
                dstFilter = ApplyFilter("Nodes", "N2", dstFilter.FormatFilter());
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? string.Format(" where {0} ", dstFilter) : string.Format("{0} AND ({1})", strCompleteFilter, dstFilter);
            }

            // Filter SQL further with toolbar selection
            if (!string.IsNullOrEmpty(searchStr))
            {
                // Same caption-only search as the count method.
                searchStr = string.Format(" (N1.Caption Like '%{0}%' OR  N2.Caption Like '%{0}%')", searchStr.FormatFilter());
                // Either opens the clause with " WHERE" or is appended with " AND"; searchStr
                // starts with a space, so the keywords stay separated.
                strCompleteFilter = string.IsNullOrEmpty(strCompleteFilter) ? " WHERE" + searchStr : strCompleteFilter + " AND" + searchStr;
            }

            // Query to give us the topology            
            string query = string.Format(@"SELECT Distinct
		N1.NodeID as ANodeID, N1.Caption as ACaption, N1.GroupStatus as AGroupStatus, 
		N2.NodeID as BNodeID, N2.Caption as BCaption, N2.GroupStatus as BGroupStatus,
		C1.GUID as AGuid, C2.GUID as BGuid,
		N1.IPAddress As AIPAddress, N1.DNS As ADNS, N1.SysName as ASysName,
		N2.IPAddress As BIPAddress, N2.DNS As BDNS, N2.SysName as BSysName
  FROM Orion.TopologyData as TopologyData
		Inner join Orion.Nodes as N1 on TopologyData.SrcNodeID=N1.NodeID 
		Inner join Orion.Nodes as N2 on TopologyData.DestNodeID=N2.NodeID
		{0}
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C1 ON C1.NodeID=N1.NodeID
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C2 ON C2.NodeID=N2.NodeID
{1}", strJoinInterfaceOrVolumeTable, strCompleteFilter);

            // Show Full Topology
            if (!string.IsNullOrEmpty(netObjectType) && netObjectID > 0)
            {
                // Reverse topology
                strReverseTopology = string.Format(@"
				Union
(
SELECT 
		N1.NodeID as ANodeID, N1.Caption as ACaption, N1.GroupStatus as AGroupStatus, 
		N2.NodeID as BNodeID, N2.Caption as BCaption, N2.GroupStatus as BGroupStatus,
		C1.GUID as AGuid, C2.GUID as BGuid,
		N1.IPAddress As AIPAddress, N1.DNS As ADNS, N1.SysName as ASysName,
		N2.IPAddress As BIPAddress, N2.DNS As BDNS, N2.SysName as BSysName
  FROM Orion.TopologyData as TopologyData
		Inner join Orion.Nodes as N1 on TopologyData.DestNodeID=N1.NodeID 
		Inner join Orion.Nodes as N2 on TopologyData.SrcNodeID=N2.NodeID
		{0}
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C1 ON C1.NodeID=N1.NodeID
		LEFT OUTER JOIN Orion.NodesWebCommunityStrings C2 ON C2.NodeID=N2.NodeID
{1}
)", strJoinInterfaceOrVolumeTable, strCompleteFilter);
            }

            // Sorts by A caption then B caption over the union; links that share both captions
            // have no further tiebreak, so their order between pages is not fixed.
            query = string.Format(@"
SELECT
		t1.ANodeID, t1.ACaption, t1.AGroupStatus, 
		t1.BNodeID, t1.BCaption, t1.BGroupStatus,
		t1.AGuid, t1.BGuid,
		t1.AIPAddress, t1.ADNS, t1.ASysName,
		t1.BIPAddress, t1.BDNS, t1.BSysName
FROM
({0} {1}) t1
order by t1.ACaption, t1.BCaption
", query, strReverseTopology);

            // Unlike the NPM table method, there is no empty-result shortcut; an empty table goes
            // through paging and returns an empty clone.
            DataTable dt = proxy.Query(query);
            DataTable dtTemp = dt.Clone();
            // Same 1-based inclusive paging as GetNPMNetworkTopologyDataTable: fromRow 1, toRow 25
            // copies indices 0 to 24.
            toRow = Math.Min(toRow, dt.Rows.Count);
            fromRow = Math.Max(0, fromRow - 1);
            for (int i = fromRow; i < toRow; i++)
            {
                // Copies values through ItemArray because rows cannot belong to two tables.
                DataRow dRow = dtTemp.NewRow();
                dRow.ItemArray = dt.Rows[i].ItemArray;
                dtTemp.Rows.Add(dRow);
            }

            // Holds only the page slice; the total comes from GetCoreNetworkTopologyItemsCount.
            return dtTemp;
        }

        /// <summary>
        /// A negative nodeID means all sources: no node filter, and a LEFT OUTER JOIN so messages
        /// from addresses without a node are kept. For example, nodeID 5 and maxMessages 100 give
        /// "SELECT TOP 100 ... INNER JOIN Orion.Nodes ... AND Nodes.NodeID=5".
        /// </summary>
        public DataTable GetSysLogMessages(int nodeID, int maxMessages, string filterText, string periodBegin, string periodEnd)
        {
            // The node condition starts with AND, because it always follows the period filter.
            string filterNodeIDQuery = nodeID < 0 ? string.Empty : string.Format("AND Nodes.NodeID={0}", nodeID);
            // A specific node needs an INNER JOIN so that messages are matched to that node's IP
            // address.
            string joinClause = nodeID < 0 ? "LEFT OUTER JOIN" : "INNER JOIN";
            // A negative maxMessages removes TOP and returns every matching message.
            string maxRowsQuery = maxMessages < 0 ? string.Empty : string.Format("TOP {0}", maxMessages);

            // Both bounds are strict, so messages stamped exactly at periodBegin or periodEnd are
            // excluded; the values arrive as the @PeriodBegin and @PeriodEnd parameters.
            string periodFilter = "(SysLog.DateTime > DateTime(@PeriodBegin)) AND  (SysLog.DateTime < DateTime(@PeriodEnd))";

            // Caller filter text is first passed through DatabaseFunctions.CleanSQLParam and
            // FormatFilter, then wrapped as "AND (...)" after the node condition.
            filterText = string.IsNullOrEmpty(filterText) ? string.Empty : string.Format("AND ({0})", DatabaseFunctions.CleanSQLParam(filterText).FormatFilter());

            // Placeholders: {0} TOP clause, {1} join type, {2} period, {3} node condition, {4}
            // text filter. Results are newest first.
            string query = string.Format(@"
SELECT {0}
    SysLog.MessageID, SysLog.EngineID, SysLog.DateTime, SysLog.IPAddress, SysLog.Acknowledged, SysLog.SysLogFacility, SysLog.SysLogSeverity, SysLog.Hostname, SysLog.MessageType, SysLog.Message, SysLog.SysLogTag, SysLog.FirstIPInMessage, SysLog.SecIPInMessage, SysLog.MacInMessage,
    Nodes.WebCommunityString.GUID, Nodes.MachineType, Nodes.Vendor, Nodes.Caption, Nodes.DNS, Nodes.SysName, Nodes.DynamicIP, Nodes.NodeID, SysLogFacilities.FacilityName AS FacilityName, SysLogSeverities.SeverityName AS SeverityName
FROM Orion.SysLog (nolock = true)
{1} Orion.Nodes ON SysLog.IPAddress = Nodes.IPAddress 
LEFT OUTER JOIN Orion.SysLogFacilities ON SysLog.SysLogFacility = SysLogFacilities.FacilityCode 
LEFT OUTER JOIN Orion.SysLogSeverities ON SysLog.SysLogSeverity = SysLogSeverities.SeverityCode
WHERE {2} {3} {4} ORDER BY SysLog.DateTime DESC", maxRowsQuery, joinClause, periodFilter, filterNodeIDQuery, filterText);

            // PeriodParameters supplies the two period values by name; the rest is already
            // embedded in the text.
            return proxy.Query(query, PeriodParameters(periodBegin, periodEnd));
        }

        /// <summary>
        /// gruppedBy names the column to count by; FacilityName and SeverityName are read from
        /// their lookup tables, and any other name is taken from SysLog. gruppedBy must be
        /// non-null, since it is trimmed before use.
        /// </summary>
        public DataTable GetSysLogMessagesSummary(int nodeID, string gruppedBy, string periodBegin, string periodEnd)
        {
            // The join to Nodes is always LEFT OUTER here, so a node filter on a node with no
            // match simply yields no rows.
            string filterNodeIDQuery = nodeID < 0 ? string.Empty : string.Format("AND Nodes.NodeID={0}", nodeID);
            string  periodFilter = "(SysLog.DateTime > DateTime(@PeriodBegin)) AND  (SysLog.DateTime < DateTime(@PeriodEnd))";
            
            // {0} is the source table, {1} the column, {2} the WHERE clause, and {3} the extra
            // columns placed in both SELECT and GROUP BY, so that every selected column is
            // grouped.
            string query = @"
SELECT {0}.{1} as Data,
Count({0}.{1}) as Total {3}
FROM Orion.SysLog (nolock = true)
LEFT OUTER JOIN Orion.Nodes ON Nodes.IPAddress=SysLog.IPAddress
LEFT OUTER JOIN Orion.SysLogFacilities ON SysLogFacilities.FacilityCode=SysLog.SysLogFacility
LEFT OUTER JOIN Orion.SysLogSeverities ON SysLogSeverities.SeverityCode=SysLog.SysLogSeverity
{2}
GROUP BY {0}.{1} {3}
ORDER BY Count({0}.{1}) DESC";

            // Same exclusive period window as the message list, followed by the optional node
            // condition.
            string query_filter = string.Format("WHERE {0} {1}", periodFilter, filterNodeIDQuery);

            // The comparisons use the trimmed value and are case-sensitive, but the untrimmed
            // gruppedBy goes into the query. For example, "SeverityName" gives
            // "SysLogSeverities.SeverityName as Data".
            string source_tbl = "SysLog";
            if (gruppedBy.Trim() == "FacilityName")
                source_tbl = "SysLogFacilities";
            else if (gruppedBy.Trim() == "SeverityName")
                source_tbl = "SysLogSeverities";

            // additional group by Nodes.NodeID allows to redirect messages drilldown
            query = string.Format(query, source_tbl, gruppedBy, query_filter, gruppedBy.Equals("HostName", StringComparison.OrdinalIgnoreCase) ? ", SysLog.NodeID, SysLog.IPAddress" : "");

            // Rows come back ordered by count, largest group first.
            return proxy.Query(query, PeriodParameters(periodBegin, periodEnd));
        }

        /// <summary>
        /// Here the period comes as DateTime values and is embedded in the text in the "s" sortable
        /// pattern (yyyy-MM-ddTHH:mm:ss). Fractions of a second are dropped and DateTime.Kind is
        /// not taken into account.
        /// </summary>
        public DataTable GetSysLogMessagesCountsForAdvancedWho(string messageType, int sysLogSeverity, DateTime periodBegin, DateTime periodEnd)
        {
            string periodFilter = string.Format("(SysLog.DateTime > DateTime('{0}')) AND  (SysLog.DateTime < DateTime('{1}'))", 
                periodBegin.ToString("s"), periodEnd.ToString("s"));  

            string query = string.Format(
@"
SELECT SysLog.IPAddress, Nodes.Caption, Nodes.NodeID, SysLog.MessageType, SysLog.SysLogSeverity, COUNT(SysLog.MessageID) AS Total
FROM Orion.SysLog (nolock=true) LEFT JOIN Orion.Nodes ON (SysLog.IPAddress = Nodes.IPAddress)
WHERE {0}
", periodFilter);

            // The dictionary can stay empty when no message type is given; the proxy receives it
            // in either case.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(messageType))
            {
                // The message type is bound as @MessageType rather than pasted into the text.
                query = string.Format("{0} AND (SysLog.MessageType=@MessageType)", query);
                parameters["MessageType"] = messageType;
            }
            // -1 means any severity; every other value, including other negatives, becomes an
            // equality filter.
            if (sysLogSeverity != -1)
            {
                // Severity is an int, so it is embedded directly.
                query = string.Format("{0} AND (SysLog.SysLogSeverity={1})", query, sysLogSeverity);
            }

            // GROUP BY is appended last because the optional conditions above must extend the
            // WHERE clause before it.
            query += @"
GROUP BY SysLog.IPAddress, Nodes.Caption, Nodes.NodeID, SysLog.MessageType,SysLog.SysLogSeverity
ORDER BY COUNT(SysLog.MessageID) desc";

            // Returned as received: one row per address, node, message type and severity, with its
            // count.
            DataTable Result = proxy.Query(query, parameters);
            return Result;
        }

        /// <summary>
        /// Counts unacknowledged messages per severity within the exclusive period window.
        /// </summary>
        public DataTable GetSysLogMessagesCountsForAdvancedParser(string periodBegin, string periodEnd)
        {
            string periodFilter = "(SysLog.DateTime > DateTime(@PeriodBegin)) AND  (SysLog.DateTime < DateTime(@PeriodEnd))";

            string query = string.Format(
@"
SELECT SysLog.SysLogSeverity, Count(SysLog.MessageID) as Total
FROM Orion.SysLog (nolock=true)
WHERE {0}
AND (SysLog.Acknowledged=0)
GROUP BY SysLog.SysLogSeverity", periodFilter);

            DataTable Result = proxy.Query(query, PeriodParameters(periodBegin, periodEnd));
            return Result;
        }

        /// <summary>
        /// order is inserted after ORDER BY. The two recognised shorthands are rewritten, and any
        /// other text is used verbatim, so it must be valid for the grouped columns.
        /// </summary>
        public DataTable GetSysLogMessagesSummaryForAdvancedParser(string order, string periodBegin, string periodEnd)
        {
            string periodFilter = "(SysLog.DateTime > DateTime(@PeriodBegin)) AND  (SysLog.DateTime < DateTime(@PeriodEnd))";

            // Exact, case-sensitive match; "Total DESC" would not be rewritten, and would be used
            // as written.
            if (order == "total desc")
		        order = "Count(SysLog.MessageID) desc";
	        // The second shorthand maps to an ascending severity sort.
	        if (order == "syslogseverity asc")
		        order = "SysLog.SysLogSeverity ASC";

            string query = string.Format(@"
SELECT SysLog.MessageType, SysLog.SysLogSeverity, Count(SysLog.MessageID) as Total
FROM Orion.SysLog (nolock=true)
WHERE {0}
AND (SysLog.Acknowledged=0)
GROUP BY SysLog.MessageType, SysLog.SysLogSeverity Order By {1}", periodFilter, order);

            // Both period values are bound as parameters; the order text is already in the query.
            DataTable Result = proxy.Query(query, PeriodParameters(periodBegin, periodEnd));
            return Result;
        }

        /// <summary>
        /// Returns the top sources for one severity and pads the table to exactly top rows. top and
        /// syslogSeverity are embedded as numbers.
        /// </summary>
        public DataTable GetSysLogMessagesCounts(int top, int syslogSeverity, string periodBegin, string periodEnd)
        {
            string periodFilter = "(SysLog.DateTime > DateTime(@PeriodBegin)) AND  (SysLog.DateTime < DateTime(@PeriodEnd))";

            // ISNULL makes addresses without a node show their IP as the caption and 0 as the
            // NodeID, grouped per address.
            string query = string.Format(@"
SELECT Top {0} ISNULL(Nodes.Caption, SysLog.IPAddress) as Caption, ISNULL(Nodes.NodeID, 0) as NodeID, SysLog.IPAddress,
SysLog.SysLogSeverity, Count(SysLog.MessageID) as Total
FROM Orion.SysLog (nolock=true) left JOIN Orion.Nodes on (Nodes.IPAddress=SysLog.IPAddress)
WHERE
SysLog.SysLogSeverity={1}AND {2}group by Nodes.Caption,Nodes.NodeID,SysLog.IPAddress, SysLog.SysLogSeverity
ORDER BY Count(SysLog.MessageID) DESC", top, syslogSeverity, periodFilter);

            // Only the period values are parameters here.
            DataTable Result = proxy.Query(query, PeriodParameters(periodBegin, periodEnd));
            // Short results are padded with filler rows. For example, top 5 with 2 real rows adds
            // 3 rows using the WEBCODE_VB0_1 caption, NodeID "0" and Total 0. With top at 0 or
            // below, nothing is added.
            if (Result.Rows.Count < top)
            {
                //Fill in missing rows with empty values
                int missingRows = top - Result.Rows.Count;
                for (int i = 0; i < missingRows; i++)
                {
                    // NewRow uses the result's own schema, so the filler rows fit the table the
                    // proxy returned.
                    DataRow row = Result.NewRow();
                    row["Caption"] = Resources.WEBCODE_VB0_1;
                    row["NodeID"] = "0";
                    row["IPAddress"] = "summ";   //empty string causes EFB: list IP, click the last item => error infobox, but works properly
                    // Filler rows carry the requested severity, so they still match the severity
                    // this table was built for.
                    row["SysLogSeverity"] = syslogSeverity;
                    row["Total"] = 0;
                    Result.Rows.Add(row);
                }
            }
            return Result;
        }
        
        
        /// <summary>
        /// Returns the list of interfaces for specified node.
        /// </summary>
        public DataTable GetInterfaces(int nodeID, string orderBy)
        {
            // Both placeholders are filled below. {1} always follows ORDER BY, so orderBy must be
            // a non-empty sort expression.
            string query = @"
SELECT Interfaces.Index, Interfaces.Name, Interfaces.TypeDescription, 
Interfaces.InterfaceID, Interfaces.Caption, Interfaces.InPercentUtil, Interfaces.OutPercentUtil, Interfaces.Status, 
Interfaces.StatusLED, Interfaces.Icon, Interfaces.Inbps, Interfaces.Outbps,
Nodes.NodeID, Nodes.IPAddress, Nodes.DNS, Nodes.SysName, NodesWebCommunityStrings.GUID as GUID
FROM Orion.NPM.Interfaces (nolock=true)
LEFT OUTER JOIN Orion.Nodes ON Nodes.NodeID=Interfaces.NodeID
LEFT OUTER JOIN Orion.NodesWebCommunityStrings ON NodesWebCommunityStrings.NodeID=Nodes.NodeID
{0} 
ORDER BY {1}";

            // nodeID is embedded as an int. The filter on Nodes.NodeID turns the left join into an
            // effective inner join for this query.
            string filter = string.Format("WHERE Nodes.NodeID={0}", nodeID);
            query = string.Format(query, filter, orderBy);

            // No paging: every interface of the node is returned.
            return proxy.Query(query);
        }

        /// <summary>
        /// Returns the list of downed interfaces for specified node.
        /// </summary>
        public DataTable GetDownInterfaces(int nodeID, string orderBy)
        {
            // Same column list and joins as GetInterfaces, so callers can bind both tables to the
            // same grid.
            string query = @"
SELECT Interfaces.Index, Interfaces.Name, Interfaces.TypeDescription, 
Interfaces.InterfaceID, Interfaces.Caption, Interfaces.InPercentUtil, Interfaces.OutPercentUtil, Interfaces.Status, 
Interfaces.StatusLED, Interfaces.Icon, Interfaces.Inbps, Interfaces.Outbps,
Nodes.NodeID, Nodes.IPAddress, Nodes.DNS, Nodes.SysName, NodesWebCommunityStrings.GUID as GUID
FROM Orion.NPM.Interfaces (nolock=true)
LEFT OUTER JOIN Orion.Nodes ON Nodes.NodeID=Interfaces.NodeID
LEFT OUTER JOIN Orion.NodesWebCommunityStrings ON NodesWebCommunityStrings.NodeID=Nodes.NodeID
{0} 
ORDER BY {1}";

            // Adds Status = 2 and a positive Severity to the node condition; both must hold for an
            // interface to be listed.
            string filter = string.Format("WHERE Nodes.NodeID={0} AND Interfaces.Status = 2 AND Interfaces.Severity > 0", nodeID);
            query = string.Format(query, filter, orderBy);

            return proxy.Query(query);
        }

        /// <summary>
        /// Returns the list of volumes for specified node.
        /// </summary>
        public DataTable GetVolumes(int nodeID)
        {
            // Reads percent and space used from the Volumes.Stats navigation, sorted by caption.
            string query = @"
SELECT Volumes.NodeID, Volumes.VolumeID, Volumes.Caption, Volumes.Icon, Volumes.Stats.PercentUsed, Volumes.Stats.SpaceUsed, Volumes.Size
FROM Orion.Volumes
{0} 
ORDER BY Volumes.Caption ASC";
            // The trailing space keeps the WHERE clause separate from the ORDER BY that follows it
            // in the template.
            string filter = string.Format("WHERE Volumes.NodeID={0} ", nodeID);
            query = string.Format(query, filter);
            
            return proxy.Query(query);
        }

        /// <summary>
        /// Returns the node status.
        /// </summary>
        public DataTable GetNodeStatus(int nodeID)
        {
            // Reads CPU, memory and response statistics through Nodes.Stats; one row is expected
            // for an existing node.
            string query = @"
SELECT Nodes.NodeID, Nodes.Stats.CPULoad, Nodes.TotalMemory, Nodes.Stats.MemoryUsed, Nodes.Stats.PercentMemoryUsed, 
Nodes.Stats.ResponseTime, Nodes.Stats.PercentLoss, Nodes.Stats.AvgResponseTime, Nodes.Stats.MinResponseTime, Nodes.Stats.MaxResponseTime
FROM Orion.Nodes (nolock=true) {0}";
            // An unknown node ID gives an empty table, not an error.
            string filter = string.Format("WHERE Nodes.NodeID={0} ", nodeID);
            query = string.Format(query, filter);

            return proxy.Query(query);
        }

        /// <summary>
        /// Returns the number of alerts.
        /// </summary>
        public int GetAlertCount()
        {
            // All the count helpers follow one pattern: a null or empty result gives 0, and
            // otherwise the first cell is converted with Convert.ToInt32.
            const string query = "SELECT Count(AlertStatus.ActiveObject) as Total FROM Orion.AlertStatus (nolock=true)";
            DataTable dt = proxy.Query(query);
            if (dt == null || dt.Rows.Count == 0)
            {
                return 0;
            }

            // Convert.ToInt32 accepts any numeric type the service returns for Count.
            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// Returns the number of events.
        /// </summary>
        public int GetEventCount()
        {
            // Counts rows of Orion.Events, with the same zero fallback.
            const string query = "SELECT Count(Events.EventID) as Total FROM Orion.Events (nolock=true)";
            DataTable dt = proxy.Query(query);
            if (dt == null || dt.Rows.Count == 0)
            {
                return 0;
            }

            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// Returns the number of pollers.
        /// </summary>
        public int GetPollerCount()
        {
            // Counts rows of Orion.Pollers.
            const string query = "SELECT Count(Pollers.PollerID) as Total FROM Orion.Pollers (nolock=true)";
            DataTable dt = proxy.Query(query);
            if (dt == null || dt.Rows.Count == 0)
            {
                return 0;
            }

            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// Returns the number of polling engines.
        /// </summary>
        public int EnginesCount()
        {
            // Counts every engine, without the nolock hint the other counts use.
            const string query = "SELECT Count(Engines.EngineID) as Total From Orion.Engines";
            DataTable dt = proxy.Query(query);
            if (dt == null || dt.Rows.Count == 0)
            {
                return 0;
            }

            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// Returns the number of primary polling engines.
        /// </summary>
        public int PrimaryEnginesCount()
        {
            // Excludes engines whose ServerType starts with 'Hot-Standby'; NOT LIKE also drops
            // rows where ServerType is null.
            const string query = @"SELECT Count(Engines.EngineID) as Total From Orion.Engines WHERE Engines.ServerType NOT LIKE 'Hot-Standby%'";
            DataTable dt = proxy.Query(query);
            if (dt == null || dt.Rows.Count == 0)
                return 0;

            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// Returns the number of nodes.
        /// </summary>
        public int GetNodeCount()
        {
            // Counts all nodes.
            const string query = "SELECT Count(Nodes.NodeID) AS Total FROM Orion.Nodes (nolock=true)";
            DataTable dt = proxy.Query(query);
            if (dt == null || dt.Rows.Count == 0)
            {
                return 0;
            }

            return Convert.ToInt32(dt.Rows[0][0]);
        }
        
        /// <summary>
        /// Returns the number of interfaces
        /// </summary>
        public int GetInterfaceCount()
        {
            // Same count pattern for interfaces; unlike its siblings the query is a local variable
            // rather than a const, with no change in behaviour.
            string query = "SELECT Count(Interfaces.InterfaceID) AS Total FROM Orion.NPM.Interfaces (nolock=true)";
            DataTable dt = proxy.Query(query);
            if (dt == null || dt.Rows.Count == 0)
            {
                return 0;
            }

            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// Returns the number of volumes.
        /// </summary>
        public int GetVolumeCount()
        {
            // Counts all volumes.
            const string query = "SELECT Count(Volumes.VolumeID) AS Total FROM Orion.Volumes (nolock=true)";
            DataTable dt = proxy.Query(query);
            if (dt == null || dt.Rows.Count == 0)
            {
                return 0;
            }

            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// tableName is placed after "Orion." as the entity to read, so that entity must have
        /// NodeID and DateTime columns, and an Archive column when byNode is false. byNode gives
        /// the row count and oldest and newest times per node; otherwise the same figures are given
        /// per Archive value.
        /// </summary>
        public DataTable GetStatisticRange(string tableName, bool byNode)
        {	
            string query = string.Empty;

            if (byNode == true)
            {
                // The inner join to Nodes drops statistic rows whose NodeID has no node, so their
                // counts are missing from the per-node figures.
                query = @"
SELECT Nodes.NodeID, Nodes.Caption, 
COUNT(x.NodeID) AS Total, 
MIN(x.DateTime) AS Oldest, 
MAX(x.DateTime) As Newest 
FROM Orion.{0} x
INNER JOIN Orion.Nodes ON Nodes.NodeID = x.NodeID
GROUP BY Nodes.NodeID, Nodes.Caption 
ORDER BY Nodes.Caption";                
            }
            else
            {
                // The Archive grouping needs no join, so it counts every row, including those of
                // removed nodes.
                query = @"
SELECT 
COUNT(x.NodeID) AS Total, 
MIN(x.DateTime) AS Oldest, 
MAX(x.DateTime) AS Newest, 
x.Archive
From Orion.{0} x
GROUP BY x.Archive
ORDER BY x.Archive";                
            }

            // Only {0} is filled, so both templates must keep tableName as their only placeholder.
            query = string.Format(query, tableName);
            return proxy.Query(query);
        }

        /// <summary>
        /// Returns active discovery profiles.
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllDiscoveryProfiles()
        {
            // Only profiles with Active = 1 are returned, in no set order.
            string query = @"SELECT DiscoveryProfiles.ProfileID, DiscoveryProfiles.Name, DiscoveryProfiles.Description, DiscoveryProfiles.RunTimeInSeconds,
DiscoveryProfiles.LastRun, DiscoveryProfiles.EngineID, DiscoveryProfiles.Status, DiscoveryProfiles.StatusDescription, DiscoveryProfiles.JobID, DiscoveryProfiles.SIPPort,
DiscoveryProfiles.HopCount, DiscoveryProfiles.SearchTimeout, DiscoveryProfiles.SNMPTimeout, DiscoveryProfiles.SNMPRetries, 
DiscoveryProfiles.RepeatInterval, DiscoveryProfiles.Active, DiscoveryProfiles.DuplicateNodes, DiscoveryProfiles.ImportUpInterface, 
DiscoveryProfiles.ImportDownInterface, DiscoveryProfiles.ImportShutdownInterface,
DiscoveryProfiles.SelectionMethod, DiscoveryProfiles.ScheduleRunAtTime, DiscoveryProfiles.ScheduleRunFrequency 
 FROM Orion.DiscoveryProfiles WHERE DiscoveryProfiles.Active = 1";

            return proxy.Query(query);

        }

        public DataTable GetNodeVendors()
        {
            // DISTINCT works on the pair, so a vendor listed with two different icons appears
            // twice.
            return proxy.Query("SELECT DISTINCT [Nodes].[Vendor], [Nodes].[VendorIcon] FROM [Orion].[Nodes]");
        }

        public DataTable GetInterfaceType()
        {
            // One row per distinct description, icon and type triple.
            return proxy.Query("SELECT DISTINCT [Interfaces].[TypeDescription], [Interfaces].[Icon],[Interfaces].[InterfaceType] FROM [Orion].[NPM].[Interfaces]");
        }

        /// <summary>
        /// Throws ArgumentException when no engine has this ID, so callers cannot mistake a missing
        /// engine for an empty name.
        /// </summary>
        public string GetEngineNameByEngineID(int engineID)
        {
            string query = "SELECT Engines.ServerName FROM Orion.Engines WHERE Engines.EngineID=" + engineID;
            DataTable dt = proxy.Query(query);
            if (dt==null || dt.Rows.Count == 0)
                throw new ArgumentException(string.Format("Engine ID: {0} doesn't exists.", engineID));
            return Convert.ToString(dt.Rows[0][0]);
        }

        /// <summary>
        /// A profile counts as running when a row exists for it with one of the two status
        /// constants.
        /// </summary>
        public bool IsDiscoveryProfileRunning(int profileID)
        {            
            bool bIsDiscoveryProfileRunning = false;

            const string query = @"SELECT DiscoveryProfiles.Status FROM Orion.DiscoveryProfiles 
WHERE DiscoveryProfiles.ProfileID = @ProfileId AND 
 (DiscoveryProfiles.Status = @StatusInProgress OR DiscoveryProfiles.Status = @StatusCanceling)";
            // All three values are bound as parameters; only whether any row came back matters.
            DataTable dt = proxy.Query(query, new Dictionary<string, object>
                                                  {
                                                      {"ProfileId", profileID},
                                                      {"StatusInProgress", DiscoveryStatusInProgress},
                                                      {"StatusCanceling", DiscoveryStatusCanceling}
                                                  });

            if (dt != null && dt.Rows.Count > 0)
            {
                bIsDiscoveryProfileRunning = true;
            }

            return bIsDiscoveryProfileRunning;
        }

        /// <summary>
        /// Throws ArgumentException for an unknown profile ID, as GetEngineNameByEngineID does for
        /// engines.
        /// </summary>
        public string GetProfileName(int profileID)
        {
            string query = "SELECT DiscoveryProfiles.Name FROM Orion.DiscoveryProfiles WHERE DiscoveryProfiles.ProfileID="+profileID;
            DataTable dt = proxy.Query(query);
            if (dt==null || dt.Rows.Count == 0)
                throw new ArgumentException(string.Format("Profile ID: {0} doesn't exists.", profileID));
            return Convert.ToString(dt.Rows[0][0]);   
        }

        /// <summary>
        /// The subquery finds the newest TimeStampUTC for the node, and the outer query counts the
        /// CPUIndex rows at that moment. For example, 4 rows at an older time and 2 at the newest
        /// give 2.
        /// </summary>
        public int GetNodeCPUIndexCount(int nodeId)
        {
            const string query = @"SELECT COUNT(CPUIndex) AS cores 
	FROM Orion.CPUMultiLoad 
WHERE NodeID=@nodeId AND TimeStampUTC IN 
(
	SELECT TOP 1 TimeStampUTC 
		FROM Orion.CPUMultiLoad 
	WHERE NodeID=@nodeId ORDER BY TimeStampUTC DESC
)";

            // The same nodeId parameter is used in both the outer query and the subquery.
            DataTable dt = proxy.Query(query, new Dictionary<string, object> { { "nodeId", nodeId } });


            if (dt != null && dt.Rows.Count > 0)
            {
                // The direct (int) cast needs cores to arrive as a boxed Int32; any other numeric
                // type throws an InvalidCastException.
                return (int) dt.Rows[0]["cores"];
            }

            // Covers a null or row-less response; a node with no CPU samples counts as 0 through
            // the query itself.
            return 0;

        }

        /// <summary>
        /// Returns false when the node is missing or its values cannot be read; ip and engineId
        /// then hold IPAddress.None and 0.
        /// </summary>
        public bool TryGetIpAndEngineForNode(int nodeId, out IPAddress ip, out int engineId)
        {
            const string query = "SELECT IPAddress, EngineID FROM Orion.Nodes WHERE NodeId = @NodeId";
            DataTable dt = proxy.Query(query, new Dictionary<string, object> { { "NodeId", nodeId } });
            
            // The out values are set before any early return, as C# requires, so callers see these
            // defaults on every false path.
            ip = IPAddress.None;
            engineId = 0;

            if (dt == null || dt.Rows.Count == 0)
            {
                return false;
            }

            try
            {
                // IPAddress must arrive as a string and EngineID as a boxed Int32. A null, a
                // differently typed value or unparsable text throws, and the catch below reports
                // that as false.
                ip = IPAddress.Parse((string) dt.Rows[0][0]);
                engineId = (int) dt.Rows[0][1];
            }
            catch (Exception ex)
            {
                // The failure is logged with the node ID and swallowed, so callers see only the
                // false return.
                log.Error(string.Format("Exception occured when parsing IP and EngineId for node {0}", nodeId), ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null for an unknown node; otherwise the Caption cell is cast directly to string.
        /// </summary>
        public string GetNodeCaption(int nodeId)
        {
            const string query = "SELECT Caption FROM Orion.Nodes WHERE NodeId = @NodeId";
            DataTable dt = proxy.Query(query, new Dictionary<string, object> {{"NodeId", nodeId}});

            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }

            return (string)dt.Rows[0][0];
        }

        /// <summary>
        /// A missing profile raises InvalidOperationException rather than returning a sentinel
        /// engine ID.
        /// </summary>
        public int GetEngineIdForDiscoveryProfile(int profileId)
        {
            const string query = "SELECT [EngineID] FROM [Orion].[DiscoveryProfiles] WHERE [ProfileID] = @ProfileId";
            DataTable dt = proxy.Query(query, new Dictionary<string, object> {{"ProfileId", profileId}});

            if (dt == null || dt.Rows.Count == 0)
            {
                throw new InvalidOperationException(string.Format("Unable to find profile {0}", profileId));
            }

            return (int)dt.Rows[0][0];
        }

        /// <summary>
        /// Groups nodes by the value of their WMICredential setting and counts them, giving
        /// credential ID to node count.
        /// </summary>
        public Dictionary<int, int> GetNodesAssignedCountsByWmiCredentialIds()
        {
            const string query =
               @"SELECT	S.SettingValue AS CredentialID, 
	COUNT(N.NodeID) AS NodeCount 
FROM Orion.Nodes N
INNER JOIN Orion.NodeSettings S ON N.NodeID = S.NodeID
WHERE S.SettingName = 'WMICredential'
GROUP BY S.SettingValue";
            
            DataTable dt = proxy.Query(query);

            Dictionary<int, int> result = new Dictionary<int, int>();

            // An empty dictionary, never null, is returned when no node has that setting.
            if (dt == null || dt.Rows.Count == 0)
            {
                return result;
            }

            foreach (DataRow dr in dt.Rows)
            {
                // The setting value is turned into the key with Convert.ToInt32, so it must be
                // numeric text. The count is unboxed directly and must therefore be an Int32. Add
                // throws if two groups convert to the same key.
                result.Add(Convert.ToInt32(dr[0]), (int)dr[1]);
            }

            return result;
        }

        private static Dictionary<string, object> PeriodParameters(string periodBegin, string periodEnd)
        {
            return new Dictionary<string, object> { { "PeriodBegin", periodBegin }, { "PeriodEnd", periodEnd } };
        }

        /// <summary>
        /// Shared by all instances; used by TryGetIpAndEngineForNode to record parse failures.
        /// </summary>
        private static readonly Log log = new Log();
        /// <summary>
        /// Separators for UpdateWithCustomIfNeeded. Where several match at one position, the
        /// earlier entry wins: "&lt;&gt;" is listed before "&lt;" and "&gt;", and "&gt;=" before
        /// "&gt;". A bare space lets LIKE and IS conditions split as well.
        /// </summary>
        static readonly string[] splitList = new string[] { "<>", "=", ">=", "<=", " ", "<", ">" };

        #endregion
    }
}
