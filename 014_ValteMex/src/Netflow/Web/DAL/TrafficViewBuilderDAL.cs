/*
 * Static data access for the traffic view builder. Most methods send a SWIS query through
 * SWISHelper and return a DataTable of ID and Caption pairs for pickers such as nodes, interfaces,
 * protocols, countries, ToS and autonomous systems. Others check whether a domain or address
 * appears in DNS correlation data. Applications and IP groups come from ApplicationsDAL and
 * IPAddressGroupDAL. SaveUserLink is the only writer: it uses SqlHelper commands on the menu
 * tables in a fixed order, first reading the user's menu bar, then the next position, then
 * inserting the item and its bar link.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Netflow.Web.Reporting;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow;
using ValteMex.Netflow.Contracts;
using ValteMex.Netflow.Web.Utility;
using ValteMex.Netflow.Web;

namespace ValteMex.Netflow.Web.DAL
{
  /// <summary>
  /// Summary description for TrafficViewBuilderDAL
  /// </summary>
  public class TrafficViewBuilderDAL
  {
    /// <summary>
    /// Written to only by SaveUserLink, when the account has no NTA menu bar.
    /// </summary>
    private static readonly Log log = new Log();

    /// <summary>
    /// Checks whether domain name lives in Orion database
    /// </summary>
    /// <param name="domainName">Domain name</param>
    /// <returns></returns>
    public static bool CheckDomain(string domainName)
    {
      // Because of LIKE, any % or _ in domainName acts as a wildcard, so a pattern can match
      // several domains and one row is enough.
      const string sql = @"SELECT TOP 1 Domain FROM Orion.NetFlow.CorrelationPostDNS WHERE Domain LIKE @domain";

      IDictionary<string, object> prms = new Dictionary<string, object>
                                             {
                                               {"domain", domainName},
                                             };
      object ret = SWISHelper.ExecuteScalar(sql, prms);
      // A missing result and a database null both count as not found.
      if (ret == null || ret == DBNull.Value)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Checks whether address key lives in Orion database
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns></returns>
    public static bool CheckEndpoint(double address)
    {
      const string sql = @"SELECT count(*) FROM Orion.NetFlow.CorrelationPostDNS WHERE IPAddressSort = @address";

      IDictionary<string, object> prms = new Dictionary<string, object>
                                             {
                                               {"address", address},
                                             };

      // The scalar is unboxed directly as an int count; any nonzero count means the address
      // exists.
      return !(0 == (int)SWISHelper.ExecuteScalar(sql, prms));
    }

    public static string GetIPAddressSort(string address)
    {
      // If several rows share the hostname, only the single scalar returned is used. A null result
      // comes back as an empty string through Convert.ToString.
      const string sql = @"SELECT IPAddressSort FROM Orion.NetFlow.CorrelationPostDNS WHERE Hostname = @address";

      IDictionary<string, object> prms = new Dictionary<string, object>
                                             {
                                               {"address", address},
                                             };

      return Convert.ToString(SWISHelper.ExecuteScalar(sql, prms));
    }

    /// <summary>
    /// This overload keeps the view limitations applied.
    /// </summary>
    public static DataTable GetNodes()
    {
      return GetNodes(false);
    }

    /// <summary>
    /// DISTINCT collapses a node with several qualifying interfaces into one row. The
    /// ignoreViewLimitations flag is passed straight to SWISHelper.Query.
    /// </summary>
    public static DataTable GetNodes(bool ignoreViewLimitations)
    {
		// Removes nodes without any interfaces enabled for Netflow or CBQoS
        const string sql = @"
SELECT DISTINCT Nodes.NodeID AS ID, Nodes.Caption AS Caption
FROM Orion.NetFlow.Source AS Sources

INNER JOIN Orion.NPM.Interfaces AS Interfaces ON Sources.InterfaceID = Interfaces.InterfaceID AND (Sources.Enabled = 1 OR Sources.CBQoSEnabled=1)
INNER JOIN Orion.Nodes AS Nodes ON Interfaces.NodeID = Nodes.NodeID

ORDER BY Nodes.Caption ASC
 ";

      return SWISHelper.Query(sql, ignoreViewLimitations);
    }

    /// <summary>
    /// Saves link from traffic report to Orion user account
    /// </summary>
    /// <param name="userName">Account Id</param>
    /// <param name="linkName">Child menu link name</param>
    /// <param name="linkUrl">Child menu Url</param>
    public static void SaveUserLink(string userName, string linkName, string linkUrl)
    {
      // Finds the menu bar configured for the NTA module tab of this account, skipping bars set to
      // 'none'.
      const string linkToModulesSql = @"
SELECT MenuBarID 
FROM UserTabs ut
INNER JOIN Modules m ON m.ID=ut.TabID AND m.Name='NTA'
WHERE AccountID=@account AND MenuBarID != 'none'";

      string menuBar;
      int position;
      int newMenuId;

      // get current menu Name
      using (SqlCommand cmd = SqlHelper.GetTextCommand(linkToModulesSql))
      {
        cmd.Parameters.AddWithValue("@account", userName);
        // A result that is not a string becomes null through as. That case, like an empty name,
        // ends the method early with only a debug log, and nothing is inserted.
        menuBar = SqlHelper.ExecuteScalar(cmd) as string;
        if (string.IsNullOrEmpty(menuBar))
        {
          log.DebugFormat("User {0} has no MenuBar specified for NTA!", userName);
          return;
        }
      }// using cmd

      const string maxPositionSql = @"
SELECT ISNULL(MAX(Position),0)+1 FROM MenuBars WHERE MenuName=@menu";

      // The batch inserts the item and then returns @@IDENTITY, which is read as the new MenuItems
      // ID.
      const string updateMenuItemsSql = @"
INSERT INTO MenuItems(Title, Link, System, NewWindow, Description) VALUES (@title, @link, 'N', 'N', '');
SELECT @@IDENTITY
";

      const string updateMenuBarsSql = @"
INSERT INTO MenuBars (MenuName, MenuItemID, Position) VALUES (@name, @id, @pos)";
      
      // get new position order
      using (SqlCommand cmdGetPOS = SqlHelper.GetTextCommand(maxPositionSql))
      {
        cmdGetPOS.Parameters.AddWithValue("@menu", menuBar);
        // A menu with no items yields position 1, as ISNULL replaces the null MAX with 0.
        position = (int)SqlHelper.ExecuteScalar(cmdGetPOS);
      } // using cmdGetPOS

      // insert new child menu
      using (SqlCommand cmdInsetItems = SqlHelper.GetTextCommand(updateMenuItemsSql))
      {
        cmdInsetItems.Parameters.AddWithValue("@title", linkName);
        cmdInsetItems.Parameters.AddWithValue("@link", linkUrl);
        // @@IDENTITY comes back as a decimal, so Convert.ToInt32 is used here rather than a cast.
        newMenuId = Convert.ToInt32(SqlHelper.ExecuteScalar(cmdInsetItems));
      } // using cmdInsetItems

      // link parent and child menu together
      using (SqlCommand cmdInsetBars = SqlHelper.GetTextCommand(updateMenuBarsSql))
      {
        cmdInsetBars.Parameters.AddWithValue("@name", menuBar);
        cmdInsetBars.Parameters.AddWithValue("@id", newMenuId);
        cmdInsetBars.Parameters.AddWithValue("@pos", position);
        // Links the new item to the bar at the position computed above, which places it after the
        // existing entries.
        SqlHelper.ExecuteNonQuery(cmdInsetBars);
      }// using cmdInsetBars
    }

    public static DataTable GetInterfaces(int nodeID)
    {
      return GetInterfaces(nodeID, false);
    }

    public static DataTable GetInterfaces(int nodeID, bool ignoreViewLimitations)
    {
        // There is no DISTINCT here, so each qualifying source row gives one interface row. Rows
        // are ordered by interface name and then by index.
        const string sql = @"
SELECT Sources.InterfaceID AS ID, Interfaces.Caption AS Caption
FROM Orion.NetFlow.Source AS Sources

INNER JOIN Orion.NPM.Interfaces AS Interfaces ON Sources.InterfaceID = Interfaces.InterfaceID AND (Sources.Enabled = 1 OR Sources.CBQoSEnabled=1)
INNER JOIN Orion.Nodes AS Nodes ON Interfaces.NodeID = Nodes.NodeID
WHERE Nodes.NodeID = @nodeID
ORDER BY Interfaces.InterfaceName, Interfaces.InterfaceIndex
";

      IDictionary<string, object> prm = new Dictionary<string, object>
                                            {
                                                {"nodeID", nodeID}
                                            };

      return SWISHelper.Query(sql, prm, ignoreViewLimitations);
    }

    public static DataTable GetProtocols()
    {
      // The caption joins the ID and description, so ID 17 with description UDP gives "17 - UDP".
      // Only enabled protocols are listed.
      const string sql = @" 
SELECT ProtocolID AS ID, ToString(ProtocolID) + ' - ' + ProtocolDesc AS Caption
FROM Orion.NetFlow.Protocols
WHERE Enabled = 1";

      return SWISHelper.Query(sql);
    }

    public static DataTable GetCountries()
    {
      // Captions have the form "Country (CODE)" and are sorted alphabetically.
      const string sql = @"
SELECT DISTINCT CountryCode AS ID, Country + ' ('+ ToString(CountryCode) +')' as Caption
FROM Orion.NetFlow.CountryCode
ORDER BY Caption
";
      return SWISHelper.Query(sql);
    }

    public static DataTable GetTos()
    {
      const string sql = @"
SELECT ToSID AS ID, ToSName as Caption
FROM Orion.NetFlow.TypesOfService
";

      return SWISHelper.Query(sql);
    }

    public static DataTable GetDomains()
    {
      // Empty domains are excluded, and the domain fills both columns. The second column is named
      // Name, not Caption.
      const string sql = @"
SELECT DISTINCT Domain as ID, Domain as Name
FROM Orion.NetFlow.CorrelationPostDNS
WHERE Domain <> ''
";
      return SWISHelper.Query(sql);
    }

    public static DataTable GetApplications()
    {
      DataTable dt;
      // These criteria ask for the application key, the full name and unmonitored traffic, sorted
      // by port. The table is returned through the out parameter.
      ApplicationDALCriteria criteria = new ApplicationDALCriteria();
      criteria.IncludeAppKey = true;
      criteria.IncludeFullAppName = true;
      criteria.IncludeUnmonitoredTraffic = true;
      criteria.SortColumn = AppSortColumn.Port;
      new ApplicationsDAL().GetRawData(criteria, -1, 0, out dt);

      return dt;
    }

    public static Dictionary<int, IPAddressGroup> GetIPGroups()
    {
      // Passing true returns only enabled groups, keyed by group ID.
      return new IPAddressGroupDAL().EnumerateGroups(true);
    }

    public static DataTable GetCBQoSClassMap(int interfaceID)
    {
      // Sorting on EndDate descending lists the paths with the latest end date first, and Path
      // breaks ties.
      const string sql = @"
SELECT PolicyID, Path, StartDate, EndDate
FROM Orion.NetFlow.cbQoSPolicyClassPaths
WHERE InterfaceID = @interfaceID
ORDER BY EndDate DESC, Path
";
      var prm = new Dictionary<string, object>() { {"interfaceID", interfaceID} };
      return SWISHelper.Query(sql, prm);
    }

    public static DataTable GetAutonomousSystems()
    {
      const string sql = @"
SELECT ID AS ID, ToString(ID) + ' - ' + Name AS Caption
FROM Orion.NetFlow.AutonomousSystems
";
      return SWISHelper.Query(sql);
    }
    
    public static string GetAutonomousSystemName(int asId)
    {
      const string sql = @"
SELECT ToString(ID) + ' - ' + Name AS Caption
FROM Orion.NetFlow.AutonomousSystems
WHERE ID = @asId";
      var prm = new Dictionary<string, object>() { {"asId", asId} };
      object result = SWISHelper.ExecuteScalar(sql, prm);
      // Both a null and a DBNull result give null.
      return result != DBNull.Value ? (string)result : null;
    }
  }
}
