/*
 * Reads and changes which interfaces have NetFlow or CBQoS collection switched on in the
 * NetFlowSources table, at vendor, node and interface level. QueryFilter keeps the selected device
 * type and search text for each web session, and every read query is chosen and narrowed by those
 * values. The read methods fill SQL templates by string formatting, run them, and return either a
 * single CountTotal number or lists of VendorItem, NodeItem and InterfaceItem. StoreData takes
 * checked and unchecked vendors, nodes and interfaces and splices a fragment for each into one
 * batch. It then sets the column for the chosen ConfigurationType and runs the batch in a single
 * transaction.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Netflow.Strings;
using ValteMex.Orion.Common;
using Convert=System.Convert;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;

namespace ValteMex.Netflow.DAL
{
  public partial class AllNetflowSourcesEditDAL
  {
    #region Filter

    /// <summary>
    /// The filter values are held per user, in the web session; callers without a session share
    /// one set.
    /// </summary>
    [Serializable]
    public class QueryFilter
    {

      /// <summary>
      /// Device type used by the reads; the values tested elsewhere are "Cisco", "Last 15 Minutes"
      /// and "Show All".
      /// </summary>
      private string deviceType = "Last 15 Minutes";

      private string searchCondition = string.Empty;

      private bool isSearchMode = false;

      /// <summary>
      /// Shared instance returned whenever there is no HTTP context or no session, so all such
      /// callers read and write the same values.
      /// </summary>
      private static readonly QueryFilter noSession = new QueryFilter();

      /// <summary>
      /// Looks up the session entry keyed by the type's full name and creates and stores a fresh
      /// instance on the first access, so a new session starts with the defaults.
      /// </summary>
      private static QueryFilter Current
      {
        get
        {
          HttpSessionState session = HttpContext.Current == null ? null : HttpContext.Current.Session;
          if (session == null)
            return noSession;

          var filter = session[typeof(QueryFilter).FullName] as QueryFilter;
          if (filter == null)
          {
            filter = new QueryFilter();
            session[typeof(QueryFilter).FullName] = filter;
          }
          return filter;
        }
      }

      public static string DeviceType 
      { 
        get
        {
         return Current.deviceType;
        }

        set 
        {
          Current.deviceType = value;
        } 
      }


      public static bool SearchMode
      {
        get
        {         
         return Current.isSearchMode;
        }

        set
        {
          Current.isSearchMode = value;
        }
      }

      /// <summary>
      /// The getter does not return the stored text: in search mode it returns a SQL fragment with
      /// single quotes doubled, otherwise an empty string. The setter stores raw text, so reading
      /// back after a set gives the fragment, not what was assigned.
      /// </summary>
      public static string SearchCondition
      {
        get
        {
          string condition;

          if (SearchMode)
          {

            condition = string.Format(
                                 AllNetflowSourcesEditDAL.CONDITION_SEARCH
                               , EscapeSqlString(Current.searchCondition));
          }
          else
            condition = string.Empty;

          return condition;
        }

        set
        {
          Current.searchCondition = value;
        }
      }

      /// <summary>
      /// Restores the same values the field initializers give. SearchCondition is set before
      /// SearchMode is turned off, and the setter only stores text.
      /// </summary>
      public static void SetDefault()
      {
        DeviceType = "Last 15 Minutes";
        SearchCondition = string.Empty;
        SearchMode = false;
      }


    }


    #endregion

    #region Query

    /// <summary>
    /// Per vendor, NetflowState and cbQoSState are 0 when no interface has the flag, 1 when all do,
    /// and 2 for a mix; for example, 4 interfaces with 2 enabled gives 2. {0} is the vendor
    /// condition and {1} the search fragment.
    /// </summary>
    private const string QUERY_VENDORS =
    @"
SELECT n.Vendor AS Vendor, MAX(N.VendorIcon) AS VendorIcon,
    CASE WHEN COUNT(ns.InterfaceID) = 0 THEN 0 ELSE 
   CASE WHEN COUNT(ns.InterfaceID)=COUNT(i.InterfaceID) THEN 1 ELSE 2 END
  END AS NetflowState,
  CASE WHEN COUNT(ns2.InterfaceID) = 0  THEN 0 ELSE 
   CASE WHEN COUNT(ns2.InterfaceID)=COUNT(i.InterfaceID) THEN 1 ELSE 2 END
  END AS cbQoSState     
FROM Nodes n
 INNER JOIN Interfaces i ON n.NodeID = i.NodeID
 LEFT JOIN NetFlowSources ns ON ns.InterfaceID = i.InterfaceID AND ns.Enabled=1
 LEFT JOIN NetFlowSources ns2 ON ns2.InterfaceID = i.InterfaceID AND ns2.cbQoSEnabled=1
WHERE {0} {1}  
GROUP BY n.Vendor
HAVING (COUNT(I.InterfaceID) > 0 ) 
ORDER BY N.Vendor ASC 
";

    /// <summary>
    /// {0} is an optional join and {1} the vendor OR-list. {2} becomes the literal "{0}" when
    /// filled, so the column name is added by the final format in StoreData. The ~~ marker is
    /// swapped per configuration type.
    /// </summary>
    private const string QUERY_VENDORS_DEL = @" Update NetFlowSources
                                                    SET {2} = 0 ~~SET_MANUALYDISABLED_FOR_NETFLOW~~
                                                    WHERE InterfaceID IN   
                                                    ( SELECT i.InterfaceID   
                                                      FROM Nodes n INNER JOIN Interfaces i ON n.NodeID = i.NodeID  
                                                      {0} 
                                                      WHERE {1} ) ";

    /// <summary>
    /// Sets the column to NULL instead of 0, and only for the interface IDs listed in {3} that also
    /// match the vendor condition.
    /// </summary>
    private const string DISABLE_NETFLOWSOURCES = @" Update NetFlowSources
                                                     SET {2} = NULL
                                                     WHERE InterfaceID IN ({3}) AND  InterfaceID IN   
                                                     ( SELECT i.InterfaceID   
                                                      FROM Nodes n INNER JOIN Interfaces i ON n.NodeID = i.NodeID  
                                                      {0} 
                                                      WHERE {1} ) ";

    /// <summary>
    /// Collects matching interface IDs into #tmp; the batch later enables every ID found there.
    /// </summary>
    private const string QUERY_VENDORS_INS =
                                                @" INSERT INTO #tmp   
                                                    SELECT I.InterfaceID   
                                                    FROM Nodes n INNER JOIN Interfaces i ON n.NodeID = i.NodeID  
                                                    {0} 
                                                    WHERE {1} ";

    /// <summary>
    /// Copies rows whose LastTime or cbQoSLastTime lies within 15 minute boundaries of now into a
    /// temp table. The inner join on it keeps only interfaces with such a row. The state columns
    /// are then built as in QUERY_VENDORS, and the temp table is dropped at the end.
    /// </summary>
    private const string QUERY_LAST15_VENDORS = @" -- query vendors last 15 minutes
SELECT * INTO #NetFlowSources FROM NetFlowSources ns 
WHERE ((DateDiff(minute, ns.LastTime , getDate()) <= 15) OR (DateDiff(minute, ns.cbQoSLastTime, getDate()) <= 15)) 

-- query vendors
SELECT n.Vendor AS Vendor, MAX(N.VendorIcon) AS VendorIcon,
   CASE WHEN COUNT(ns.InterfaceID) = 0 THEN 0 ELSE 
   CASE WHEN COUNT(ns.InterfaceID)=COUNT(i.InterfaceID) THEN 1 ELSE 2 END
  END AS NetflowState,
   CASE WHEN COUNT(ns2.InterfaceID) = 0  THEN 0 ELSE 
   CASE WHEN COUNT(ns2.InterfaceID)=COUNT(i.InterfaceID) THEN 1 ELSE 2 END
  END AS cbQoSState     
FROM Nodes n
 INNER JOIN Interfaces i ON n.NodeID = i.NodeID
 INNER JOIN #NetFlowSources s ON s.InterfaceID = i.InterfaceID
 LEFT JOIN #NetFlowSources ns ON ns.InterfaceID = i.InterfaceID AND ns.Enabled=1
 LEFT JOIN #NetFlowSources ns2 ON ns2.InterfaceID = i.InterfaceID AND ns2.cbQoSEnabled=1
WHERE 1=1 {0}
GROUP BY n.Vendor
HAVING (COUNT(I.InterfaceID) > 0 ) 
ORDER BY N.Vendor ASC 

DROP TABLE #NetFlowSources
";

    /// <summary>
    /// Same 0/1/2 state columns as the vendor query, grouped per node. The vendor goes inside
    /// quotes, so callers must escape it.
    /// </summary>
    private const string QUERY_NODES =
    @" SELECT n.NodeID, n.Caption,
    CASE WHEN COUNT(ns.InterfaceID) = 0 THEN 0 ELSE 
   CASE WHEN COUNT(ns.InterfaceID)=COUNT(i.InterfaceID) THEN 1 ELSE 2 END
  END AS NetflowState,
  CASE WHEN COUNT(ns2.InterfaceID) = 0  THEN 0 ELSE 
   CASE WHEN COUNT(ns2.InterfaceID)=COUNT(i.InterfaceID) THEN 1 ELSE 2 END
  END AS cbQoSState     
FROM Nodes n
 INNER JOIN Interfaces i ON n.NodeID = i.NodeID
 LEFT JOIN NetFlowSources ns ON ns.InterfaceID = i.InterfaceID AND ns.Enabled=1
 LEFT JOIN NetFlowSources ns2 ON ns2.InterfaceID = i.InterfaceID AND ns2.cbQoSEnabled=1
WHERE (Vendor = '{0}') {1}
GROUP BY n.NodeID, n.Caption
HAVING (COUNT(n.NodeID) > 0 ) 
ORDER BY N.Caption ASC
";

    private const string QUERY_NODES_DEL =
    @" Update NetFlowSources 
                                                  Set {2} = 0 ~~SET_MANUALYDISABLED_FOR_NETFLOW~~
                                                  WHERE InterfaceID IN 
                                                   ( SELECT i.InterfaceID  
                                                     FROM Nodes n INNER JOIN Interfaces i ON n.NodeID = i.NodeID
                                                     {0}    
                                                     WHERE {1} ) 
                                                ";

    /// <summary>
    /// Skips IDs already in #tmp, which may already hold interfaces added by the vendor insert that
    /// runs before it.
    /// </summary>
    private const string QUERY_NODES_INS =
    @" INSERT INTO #tmp  
                                                  SELECT InterfaceID  
                                                  FROM (   
                                                       SELECT i.InterfaceID  
                                                       FROM Nodes n INNER JOIN Interfaces i ON n.NodeID = i.NodeID  
                                                       {0}
                                                       WHERE {1} ) AS ResTable   
                                                  WHERE ResTable.InterfaceID NOT IN  
                                                        (SELECT InterfaceID FROM #tmp) ";

    /// <summary>
    /// Returns 0 when no interface of the node has Enabled = 1, 1 when every interface has it, and
    /// -1 otherwise. A node with no interfaces yields no row, which makes GetData throw.
    /// </summary>
    private const string NODE_STATE = @" SELECT CASE WHEN ( SELECT COUNT(NetFlowSources.InterfaceID) 
                                                                FROM Nodes INNER JOIN Interfaces ON Nodes.NodeID = Interfaces.NodeID 
                                                                           LEFT OUTER JOIN NetFlowSources ON Interfaces.InterfaceID = NetFlowSources.InterfaceID AND Enabled = 1 
                                                                WHERE Nodes.NodeID =  @nodeID  ) = 0 THEN 0 
                                                         WHEN ( SELECT COUNT(NetFlowSources.InterfaceID) 
                                                               FROM Nodes INNER JOIN Interfaces ON Nodes.NodeID = Interfaces.NodeID 
                                                                          LEFT OUTER JOIN NetFlowSources ON Interfaces.InterfaceID = NetFlowSources.InterfaceID AND Enabled = 1 
                                                               WHERE Nodes.NodeID =  @nodeID  ) = (SELECT COUNT(*) FROM Interfaces WHERE NodeID = @nodeID  ) THEN 1 
                                                         ELSE -1  END AS CountTotal 
                                              FROM Nodes N INNER Join Interfaces I ON N.NodeID = I.NodeID 
                                              WHERE N.NodeID = @nodeID 
                                              GROUP BY N.NodeID ";

    /// <summary>
    /// Node-level form of the recent-activity vendor query; the vendor is put inside quotes and {1}
    /// is the search fragment.
    /// </summary>
    private const string QUERY_LAST15_NODES = @" -- query last 15 nodes
SELECT * INTO #NetFlowSources FROM NetFlowSources ns 
WHERE ((DateDiff(minute, ns.LastTime , getDate()) <= 15) OR (DateDiff(minute, ns.cbQoSLastTime, getDate()) <= 15)) 

SELECT n.NodeID, n.Caption,
    CASE WHEN COUNT(ns.InterfaceID) = 0 THEN 0 ELSE 
   CASE WHEN COUNT(ns.InterfaceID)=COUNT(i.InterfaceID) THEN 1 ELSE 2 END
  END AS NetflowState,
  CASE WHEN COUNT(ns2.InterfaceID) = 0  THEN 0 ELSE 
   CASE WHEN COUNT(ns2.InterfaceID)=COUNT(i.InterfaceID) THEN 1 ELSE 2 END
  END AS cbQoSState     
FROM Nodes n
 INNER JOIN Interfaces i ON n.NodeID = i.NodeID
 INNER JOIN #NetFlowSources s ON s.InterfaceID = i.InterfaceID
 LEFT JOIN #NetFlowSources ns ON ns.InterfaceID = i.InterfaceID AND ns.Enabled=1
 LEFT JOIN #NetFlowSources ns2 ON ns2.InterfaceID = i.InterfaceID AND ns2.cbQoSEnabled=1
WHERE n.Vendor='{0}' {1}
GROUP BY n.NodeID, n.Caption
HAVING (COUNT(n.NodeID) > 0 ) 
ORDER BY N.Caption ASC";

    /// <summary>
    /// NetFlowID is NULL for an interface with no NetFlowSources row, and FormInterfacesList turns
    /// that into 0. CBQoSEnabled is forced to 0 when NULL.
    /// </summary>
    private const string QUERY_INTERFACES =
    @" SELECT I.InterfaceID AS OrionID, NFS.Enabled AS NetFlowEnabled, ISNULL(NFS.cbQoSEnabled,0) AS CBQoSEnabled,
                                                          I.InterfaceName, I.Caption AS Caption, 
                                                          NFS.InterfaceID AS NetFlowID, N.Vendor as Vendor 
                                                   FROM Nodes N INNER JOIN Interfaces I ON N.NodeID = I.NodeID 
                                                        LEFT OUTER JOIN NetFlowSources NFS ON I.InterfaceID = NFS.InterfaceID 
                                                   WHERE ( N.NodeID = {0} ) {1} 
                                                   ORDER BY I.InterfaceID ";

    private const string QUERY_INTERFACES_DEL =
    @" Update NetFlowSources
                                                    SET {1} = 0 ~~SET_MANUALYDISABLED_FOR_NETFLOW~~
                                                        WHERE InterfaceID IN ( {0} ) ";

    /// <summary>
    /// Because the time test is on the left-joined row, interfaces with no NetFlowSources row give
    /// NULL comparisons and drop out, as an inner join would.
    /// </summary>
    private const string QUERY_LAST15_INTERFACES = @" -- query last 15 interfaces
SELECT I.InterfaceID AS OrionID, ns.Enabled AS NetFlowEnabled, ISNULL(ns.cbQoSEnabled,0) AS CBQoSEnabled,
          I.InterfaceName, I.Caption AS Caption, 
          ns.InterfaceID AS NetFlowID, N.Vendor as Vendor        
FROM Nodes N INNER JOIN Interfaces I ON N.NodeID = I.NodeID 
    LEFT JOIN NetFlowSources ns ON ns.InterfaceID = I.InterfaceID
WHERE ( N.NodeID = {0} )
AND ((DateDiff(minute, ns.LastTime , getDate()) <= 15) OR (DateDiff(minute, ns.cbQoSLastTime, getDate()) <= 15))  {1}
ORDER BY I.InterfaceID ";

    /// <summary>
    /// The @ placeholders are replaced by the Check and Uncheck helpers, and {0} by the column
    /// name. Added IDs are recorded before they are inserted, because once inserted the NOT IN test
    /// would no longer find them. The final UPDATE runs after every disable statement, so an
    /// interface both unchecked and checked ends up enabled.
    /// </summary>
    private const string QUERY_STORE_DATA =
    @" 
-- store data for column {0}
SET NOCOUNT ON   
CREATE TABLE #tmp(InterfaceID int)   
CREATE TABLE #tmp2(InterfaceID int)
CREATE TABLE #tmpAddedInterfaceIDs(InterfaceID int)   
   
@VENDORS_DEL                                                     
@VENDORS_INS
@NODES_INS 
@NODES_DEL   
@INTERFACES_DEL   
@INTERFACES_INS   

INSERT INTO #tmpAddedInterfaceIDs(InterfaceID)  
    SELECT InterfaceID FROM #tmp t  
    WHERE t.InterfaceID NOT IN (SELECT InterfaceID FROM NetFlowSources) 

INSERT INTO NetFlowSources (InterfaceID)  
    SELECT InterfaceID FROM #tmp t  
    WHERE t.InterfaceID NOT IN (SELECT InterfaceID FROM NetFlowSources) 

INSERT INTO #tmpAddedInterfaceIDs(InterfaceID)  
    SELECT InterfaceID FROM #tmp2 t  
    WHERE t.InterfaceID NOT IN (SELECT InterfaceID FROM NetFlowSources)

INSERT INTO NetFlowSources (InterfaceID)  
    SELECT InterfaceID FROM #tmp2 t  
    WHERE t.InterfaceID NOT IN (SELECT InterfaceID FROM NetFlowSources) 

UPDATE NetFlowSources SET {0} = 1  
    WHERE InterfaceID IN (SELECT * FROM #tmp)   
UPDATE NetFlowSources SET {0} = 1  
    WHERE InterfaceID IN (SELECT * FROM #tmp2)  

SELECT InterfaceID FROM #tmpAddedInterfaceIDs

DROP TABLE #tmp  
DROP TABLE #tmp2  
DROP TABLE #tmpAddedInterfaceIDs
";

    /// <summary>
    /// {0} is the vendor condition and {1} the search fragment; the tables are joined in the WHERE
    /// clause.
    /// </summary>
    private const string QUERY_COUNT_TOT =
    @" SELECT COUNT(*) AS CountTotal 
                                                  FROM Interfaces I, Nodes N 
                                                  WHERE {0} {1} AND (I.NodeID = N.NodeID) ";

    /// <summary>
    /// Counts enabled NetFlow sources with a matching interface; the session filter plays no part
    /// here.
    /// </summary>
    private const string QUERY_COUNT_SEL =
    @" SELECT COUNT(*) AS CountTotal  
                                                  FROM NetFlowSources NFS JOIN Interfaces I ON 
                                                          NFS.InterfaceID = I.InterfaceID AND NFS.Enabled = 1 ";

    /// <summary>
    /// Tests only LastTime, unlike the other recent queries that also accept cbQoSLastTime.
    /// </summary>
    private const string QUERY_LAST15 =
    @" SELECT COUNT(*) AS CountTotal 
                                               FROM NetFlowSources  
                                               WHERE DateDiff(minute, LastTime , getDate()) <= 15 ";

    /// <summary>
    /// Join fragment that limits the store statements to interfaces with recent NetFlow or CBQoS
    /// activity, using the alias NFS.
    /// </summary>
    private const string LAST15_CONDITION =
    @" INNER JOIN (SELECT *  FROM NetFlowSources  
                                                               WHERE ((DateDiff(minute, LastTime , getDate()) <= 15) OR (DateDiff(minute, cbQoSLastTime, getDate()) <= 15))) AS NFS 
                                                         ON I.InterfaceID = NFS.InterfaceID ";

    private const string CONDITION_SEARCH = " AND (I.InterfaceName LIKE '%{0}%') ";

    #endregion

    #region Public Properties

    /// <summary>
    /// "Cisco" and "Show All" pick a vendor condition and add the search fragment, while "Last 15
    /// Minutes" returns the recent-source count with no search applied.
    /// </summary>
    public static int CountTotal
    {
      get
      {
        string condition = string.Empty;

        switch (QueryFilter.DeviceType)
        {
          case "Cisco":
            condition = "(Vendor = 'Cisco')";
            break;

          case "Last 15 Minutes":
            // we don't know about vendor or interface name in this case
            return GetData(QUERY_LAST15);

          case "Show All":
            condition = " (1=1) ";
            break;
        }
        return GetData(string.Format(QUERY_COUNT_TOT, condition, QueryFilter.SearchCondition));
      }
    }

    public static int CountEnabled
    {
      get
      {
        return GetData(QUERY_COUNT_SEL);
      }
    }

    public static string LoadedVendors { get; set; }

    #endregion

    #region Public Methods

    /// <summary>
    /// The node ID is sent as a parameter, not formatted into the text; null becomes DBNull.
    /// </summary>
    public static int GetNodeState(string nodeID)
    {
      return GetData(NODE_STATE, new SqlParameter("@nodeID", (object)nodeID ?? DBNull.Value));
    }

    /// <summary>
    /// Each case fills a template whose columns match those FormVendorsList reads: Vendor,
    /// VendorIcon, NetflowState and cbQoSState.
    /// </summary>
    public static ArrayList GetVendors()
    {
      string vendor;
      string query = string.Empty;

      switch (QueryFilter.DeviceType)
      {
        case "Cisco":
          vendor = " (Vendor = 'Cisco') ";
          query = string.Format(QUERY_VENDORS, vendor, QueryFilter.SearchCondition);
          break;

        case "Last 15 Minutes":
          query = string.Format(QUERY_LAST15_VENDORS, QueryFilter.SearchCondition, 15);
          break;

        case "Show All":
          vendor = " (1=1) ";
          query = string.Format(QUERY_VENDORS, vendor, QueryFilter.SearchCondition);
          break;
        default:
          break;
      }

      return GetData(query, 0);
    }

    /// <summary>
    /// The vendor is quote-escaped because the templates place it inside a string literal.
    /// </summary>
    public static ArrayList GetNodesByVendorID(string vendorID)
    {
      if (QueryFilter.DeviceType.Equals("Last 15 Minutes"))
      {
          return GetData(string.Format(QUERY_LAST15_NODES, EscapeSqlString(vendorID), QueryFilter.SearchCondition), 1);
      }

      return GetData(string.Format(QUERY_NODES, EscapeSqlString(vendorID), QueryFilter.SearchCondition), 1);
    }

    /// <summary>
    /// The node ID is escaped and wrapped in quotes, so it reaches SQL as a string literal compared
    /// with the NodeID column.
    /// </summary>
    public static ArrayList GetInterfacesByNodeID(string nodeID)
    {
      string quotedNodeID = "'" + EscapeSqlString(nodeID) + "'";

      if (QueryFilter.DeviceType.Equals("Last 15 Minutes"))
      {
          return GetData(string.Format(QUERY_LAST15_INTERFACES, quotedNodeID, QueryFilter.SearchCondition), 2);
      }

      return GetData(string.Format(QUERY_INTERFACES, quotedNodeID, QueryFilter.SearchCondition), 2);
    }

    #endregion

    #region Helper Functions

    /// <summary>
    /// Doubles each single quote, so O'Brien becomes O''Brien inside a literal; null stays null.
    /// </summary>
    private static string EscapeSqlString(string value)
    {
      return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Opens its own connection for each call and returns CountTotal from the last row read. It
    /// throws when the result has no rows, so zero rows is never reported as 0.
    /// </summary>
    private static int GetData(string query, params SqlParameter[] parameters)
    {
      using (SqlConnection conn = DatabaseFunctions.OpenNewDatabaseConnection())
      {
        using (SqlCommand sqlCommand = new SqlCommand())
        {
          sqlCommand.Connection = conn;
          sqlCommand.CommandText = query;
          sqlCommand.Parameters.AddRange(parameters);

          using (SqlDataReader reader = sqlCommand.ExecuteReader())
          {
            int result = 0;
            if (reader.HasRows)
            {
              while (reader.Read())
              {
                result = (int)reader["CountTotal"];
              }

              return result;
            }

            throw new Exception("There are no NetFlow interfaces were found.");
          }
        }
      }
    }

    /// <summary>
    /// The Vendor column fills the string ID declared on VendorItem, and the icon setter prefixes
    /// the image path.
    /// </summary>
    private static ArrayList FormVendorsList(IDataReader reader)
    {
      var vendorsList = new ArrayList();

      while (reader.Read())
      {
        var item = new VendorItem();

        item.ID = (string)reader["Vendor"];
        item.Icon = (string)reader["VendorIcon"];
        item.CheckBoxNetflowState = (int)reader["NetflowState"];
        item.CheckBoxCBQoSState = (int)reader["cbQosState"];

        vendorsList.Add(item);
      }

      return vendorsList;
    }

    private static ArrayList FormNodesList(IDataReader reader)
    {
      ArrayList _list = new ArrayList();

      while (reader.Read())
      {
        var item = new NodeItem();

        item.ID = (int)reader["NodeID"];
        item.Caption = (string)reader["Caption"];
        item.CheckBoxNetflowState = (int)reader["NetflowState"];
        item.CheckBoxCBQoSState = (int)reader["cbQosState"];

        _list.Add(item);
      }

      return _list;
    }

    /// <summary>
    /// The casts expect non-null Caption and Vendor columns; a NULL NetFlowID makes the int cast
    /// throw, and the catch stores 0.
    /// </summary>
    private static ArrayList FormInterfacesList(IDataReader reader)
    {
      ArrayList _list = new ArrayList();

      while (reader.Read())
      {
        InterfaceItem item = new InterfaceItem();

        object o = new object();

        item.ID = (int)reader["OrionID"];

        item.Caption = (string)reader["Caption"];

        try
        {
          item.NetFlowID = (int)reader["NetFlowID"];
        }
        catch
        {
          item.NetFlowID = 0;
        }

        item.Vendor = (string)reader["Vendor"];

        // DBNull.ToString() is empty, so a missing NetFlowEnabled leaves the state at 0. A bit
        // column arrives as bool, so "True" fails int parsing and converts to 1.
        o = reader["NetFlowEnabled"];
        string _ss = o.ToString();
        if (!string.IsNullOrEmpty(_ss))
        {
          int value;
          if (!Int32.TryParse(_ss, out value))
            value = Convert.ToInt16(Convert.ToBoolean(_ss));
          item.CheckBoxNetflowState = value;
        }

        o = reader["CBQoSEnabled"];
        _ss = o.ToString();
        if (!string.IsNullOrEmpty(_ss))
        {
          int value;
          if(!Int32.TryParse(_ss, out value))
            value = Convert.ToInt16(Convert.ToBoolean(_ss));
          item.CheckBoxCBQoSState = value;
        }

        _list.Add(item);
      }

      return _list;
    }

    /// <summary>
    /// Builds an OR-list such as (n.Vendor='A') OR (n.Vendor='B'); the counter only keeps the first
    /// item from getting " OR ". Elements are cast to string by foreach, so any other type throws.
    /// With no items the placeholder is removed.
    /// </summary>
    private static void CheckVendors(ArrayList items, ref string storeSQL)
    {
      string conStr = string.Empty;
      int i = 0;

      if (items.Count > 0)
      {
        foreach (string el in items)
        {
          if (i == 0)
          {
            conStr += string.Format(" {0} (n.Vendor='{1}') ", string.Empty, EscapeSqlString(el));
            i++;
          }
          else
          {
            conStr += string.Format(" {0} (n.Vendor='{1}') ", " OR ", EscapeSqlString(el));
          }
        }
        string sqlIns;

        // Under "Last 15 Minutes" the insert joins LAST15_CONDITION, so only interfaces with
        // recent activity are enabled.
        if (QueryFilter.DeviceType.Equals("Last 15 Minutes"))
        {
          sqlIns = string.Format(QUERY_VENDORS_INS, LAST15_CONDITION, conStr);
        }
        else
        {
          sqlIns = string.Format(QUERY_VENDORS_INS, string.Empty, conStr);
        }

        storeSQL = storeSQL.Replace("@VENDORS_INS", sqlIns);
      }
      else
        storeSQL = storeSQL.Replace("@VENDORS_INS", string.Empty);
    }

    /// <summary>
    /// With a non-empty addedInterfaceIDs, the matching listed interfaces get NULL through
    /// DISABLE_NETFLOWSOURCES. Otherwise all matching interfaces get 0, plus the ManualyDisabled
    /// marker. "{0}" is passed through so the column name survives until StoreData's final format.
    /// </summary>
    private static void UncheckVendors(ArrayList items, List<int> addedInterfaceIDs, ref string storeSQL)
    {
      string conStr = string.Empty;
      int i = 0;

      if (items.Count > 0)
      {
        foreach (string el in items)
        {
          if (i == 0)
          {
            conStr += string.Format(" {0} (n.Vendor='{1}') ", string.Empty, EscapeSqlString(el));
            i++;
          }
          else
          {
            conStr += string.Format(" {0} (n.Vendor='{1}') ", " OR ", EscapeSqlString(el));
          }
        }
        string sqlDel;

        if (QueryFilter.DeviceType.Equals("Last 15 Minutes"))
        {
          if (addedInterfaceIDs != null && addedInterfaceIDs.Count > 0)
          {
            sqlDel = string.Format(DISABLE_NETFLOWSOURCES, LAST15_CONDITION, conStr, "{0}", FormatAddedInterfacesList(addedInterfaceIDs));
          }
          else
          {
            sqlDel = string.Format(QUERY_VENDORS_DEL, LAST15_CONDITION, conStr, "{0}");
          }
        }
        else
        {
          if (addedInterfaceIDs != null && addedInterfaceIDs.Count > 0)
          {
            sqlDel = string.Format(DISABLE_NETFLOWSOURCES, string.Empty, conStr, "{0}", FormatAddedInterfacesList(addedInterfaceIDs));
          }
          else
          {
            sqlDel = string.Format(QUERY_VENDORS_DEL, string.Empty, conStr, "{0}");
          }
        }

        storeSQL = storeSQL.Replace("@VENDORS_DEL", sqlDel);
      }
      else
        storeSQL = storeSQL.Replace("@VENDORS_DEL", string.Empty);
    }

    /// <summary>
    /// For [3, 7] the loop builds "3, 7, " and cutting at the last comma gives "3, 7". Empty or
    /// null input gives an empty string.
    /// </summary>
    private static string FormatAddedInterfacesList(List<int> addedInterfaceIDs)
    {
      if (addedInterfaceIDs == null || addedInterfaceIDs.Count == 0)
        return string.Empty;

      string result = string.Empty;

      foreach (int id in addedInterfaceIDs)
      {
        result += id + ", ";
      }
      result = result.Remove(result.LastIndexOf(','));
      return result;
    }

    /// <summary>
    /// Node IDs are quoted, for example (n.NodeID='5') OR (n.NodeID='9'). The resulting insert runs
    /// after the vendor insert and skips IDs already in #tmp.
    /// </summary>
    private static void CheckNodes(ArrayList items, ref string storeSQL)
    {
      string conStr = string.Empty;
      int i = 0;

      if (items.Count > 0)
      {
        foreach (string el in items)
        {
          if (i == 0)
          {
            conStr += string.Format(" {0} (n.NodeID='{1}') ", string.Empty, EscapeSqlString(el));
            i++;
          }
          else
          {
            conStr += string.Format(" {0} (n.NodeID='{1}') ", " OR ", EscapeSqlString(el));
          }
        }

        string sqlIns;

        if (QueryFilter.DeviceType.Equals("Last 15 Minutes"))
        {
          sqlIns = string.Format(QUERY_NODES_INS, LAST15_CONDITION, conStr);
        }
        else
        {
          sqlIns = string.Format(QUERY_NODES_INS, string.Empty, conStr);
        }

        storeSQL = storeSQL.Replace("@NODES_INS", sqlIns);
      }
      else
        storeSQL = storeSQL.Replace("@NODES_INS", string.Empty);
    }

    /// <summary>
    /// Same OR-list as CheckNodes, set to 0 through QUERY_NODES_DEL; unlike vendors, there is no
    /// NULL path for added IDs.
    /// </summary>
    private static void UncheckNodes(ArrayList items, ref string storeSQL)
    {
      string conStr = string.Empty;
      int i = 0;

      if (items.Count > 0)
      {
        foreach (string el in items)
        {
          if (i == 0)
          {
            conStr += string.Format(" {0} (n.NodeID='{1}') ", string.Empty, EscapeSqlString(el));
            i++;
          }
          else
          {
            conStr += string.Format(" {0} (n.NodeID='{1}') ", " OR ", EscapeSqlString(el));
          }
        }

        string sqlDel;

        if (QueryFilter.DeviceType.Equals("Last 15 Minutes"))
        {
          sqlDel = string.Format(QUERY_NODES_DEL, LAST15_CONDITION, conStr, "{0}");
        }
        else
        {
          sqlDel = string.Format(QUERY_NODES_DEL, string.Empty, conStr, "{0}");
        }

        storeSQL = storeSQL.Replace("@NODES_DEL", sqlDel);
      }
      else
        storeSQL = storeSQL.Replace("@NODES_DEL", string.Empty);
    }

    /// <summary>
    /// Emits one INSERT INTO #tmp2 statement per interface ID. #tmp2 rows are inserted and enabled
    /// like #tmp rows, but the node insert does not check them for duplicates.
    /// </summary>
    private static void CheckInterfaces(ArrayList items, ref string storeSQL)
    {
      string conStr = string.Empty;

      if (items.Count > 0)
      {
        foreach (string el in items)
        {
          conStr += string.Format(" INSERT INTO #tmp2 VALUES ('{0}') ", EscapeSqlString(el));
        }

        storeSQL = storeSQL.Replace("@INTERFACES_INS", conStr);
      }
      else
        storeSQL = storeSQL.Replace("@INTERFACES_INS", string.Empty);
    }

    /// <summary>
    /// Builds a quoted, comma-separated list such as '4','8' for the IN clause. This disable has no
    /// recent-activity join, even under "Last 15 Minutes".
    /// </summary>
    private static void UncheckInterfaces(ArrayList items, ref string storeSQL)
    {
      string conStr = string.Empty;
      int i = 0;

      if (items.Count > 0)
      {
        foreach (string el in items)
        {
          if (i == 0)
          {
            conStr += string.Format("{0}'{1}'", string.Empty, EscapeSqlString(el));
            i++;
          }
          else
          {
            conStr += string.Format("{0}'{1}'", ",", EscapeSqlString(el));
          }
        }

        storeSQL = storeSQL.Replace("@INTERFACES_DEL",
                                    string.Format(QUERY_INTERFACES_DEL, conStr, "{0}"));
      }
      else
        storeSQL = storeSQL.Replace("@INTERFACES_DEL", string.Empty);
    }

    /// <summary>
    /// The helpers must all run before the final string.Format, because each fills one @
    /// placeholder and carries "{0}" along for the column name. A null addedInterfaceID reads back
    /// the IDs the batch newly inserted into NetFlowSources. A non-null list runs the batch without
    /// reading, and the method returns an empty list.
    /// </summary>
    public static List<int> StoreData(ConfigurationType type, ArrayList checked_Vendors, ArrayList unchecked_Vendors,
                             ArrayList checked_Nodes, ArrayList unchecked_Nodes,
                             ArrayList checked_Interfaces, ArrayList unchecked_Interfaces, List<int> addedInterfaceID)
    {
      string storeSQL = QUERY_STORE_DATA;

      CheckVendors(checked_Vendors, ref storeSQL);
      UncheckVendors(unchecked_Vendors, addedInterfaceID, ref storeSQL);
      CheckNodes(checked_Nodes, ref storeSQL);
      UncheckNodes(unchecked_Nodes, ref storeSQL);
      CheckInterfaces(checked_Interfaces, ref storeSQL);
      UncheckInterfaces(unchecked_Interfaces, ref storeSQL);
      string columnName = string.Empty;

      // For Netflow, the disable statements also set ManualyDisabled = 1; for CBQoS the marker is
      // simply removed. Any other value throws before the database is touched.
      if (type == ConfigurationType.CBQoS)
      {
        columnName = "cbQoSEnabled";
        storeSQL = storeSQL.Replace("~~SET_MANUALYDISABLED_FOR_NETFLOW~~", string.Empty);
      }
      else if (type == ConfigurationType.Netflow)
      {
        columnName = "Enabled";
        storeSQL = storeSQL.Replace("~~SET_MANUALYDISABLED_FOR_NETFLOW~~", ", ManualyDisabled = 1");
      }
      else
      {
        throw new NotImplementedException(string.Format("Unknown configuration type {0}", type));
      }

      // Fills every {0} left in the batch, including those carried through the helpers, with the
      // chosen column name.
      storeSQL = string.Format(storeSQL, columnName);

      var result = new List<int>();

      // Store
      using (var conn = DatabaseFunctions.OpenNewDatabaseConnection())
      {
        SqlTransaction sqlTransaction = conn.BeginTransaction();

        using (SqlCommand sqlCommand = new SqlCommand())
        {
          sqlCommand.Connection = conn;
          sqlCommand.CommandText = storeSQL;
          sqlCommand.Transaction = sqlTransaction;

          try
          {
            // Only the read path collects IDs, from the batch's final SELECT of
            // #tmpAddedInterfaceIDs.
            if (addedInterfaceID == null)
            {
              using (var reader = sqlCommand.ExecuteReader())
              {
                while (reader.Read())
                  result.Add(reader.GetInt32(0));
              }
            }
            else
            {
              sqlCommand.ExecuteNonQuery();
            }

            sqlTransaction.Commit();
          }
          catch (Exception ex)
          {
            // Rolls back the whole batch, logs the original exception, and throws a new generic
            // one, so callers do not see the database error.
            sqlTransaction.Rollback();
            new Log().Warn(ex);
            throw new Exception("Error occured in transaction.");
          }
        }
      }

      return result;
    }
    #endregion

    /// <summary>
    /// Shared fields of the three list item types; the two CheckBox states carry the 0/1/2 (or 0/1)
    /// values from the queries.
    /// </summary>
    public abstract class NetflowSourcesItem
    {
      public int ID { get; set; }

      public string Caption { get; set; }

      public int CheckBoxNetflowState { get; set; }

      public int CheckBoxCBQoSState { get; set; }
    }

    public class VendorItem : NetflowSourcesItem
    {
      public const string IMG_PATH = "/NetPerfMon/images/Vendors/{0}";

      private string icon = string.Empty;

      public string Icon
      {
        get { return icon; }
        // Stores the image path built from the file name, so reading Icon never returns the raw
        // value that was assigned.
        set { icon = string.Format(IMG_PATH, value); }
      }

      public int State { get; set; }

      /// <summary>
      /// Hides the base int ID with a string. Through a NetflowSourcesItem reference the int ID is
      /// read, and FormVendorsList never sets it.
      /// </summary>
      public new string ID { get; set; }
    }

    public class NodeItem : NetflowSourcesItem
    {
    }


    /// <summary>
    /// NetFlowID is 0 when the interface has no NetFlowSources row.
    /// </summary>
    public class InterfaceItem : NetflowSourcesItem
    {
      public int NetFlowID { get; set; }
      public string Vendor { get; set; }
    }

    /// <summary>
    /// StoreData maps Netflow to the Enabled column and CBQoS to cbQoSEnabled.
    /// </summary>
    public enum ConfigurationType
    {
      Netflow = 1,
      CBQoS = 2
    }






  }
}
