/*
 * Queries polling-engine data, partly with direct SQL against the database and partly in SWQL
 * through the information service proxy. GetEnginesTable reads the engine rows and then fills two
 * locale columns from EngineProperties rows. The paging method pairs one page of engines with
 * their total count, taken from the same proxy. The other methods return single values: the latest
 * node sync time, how long ago it was, engine counts or ids, and per-engine element counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Web.InformationService;

namespace ValteMex.Orion.Web.DAL
{
  public class EnginesDAL
  {
    /// <summary>
    /// Logger used only by GetNodeSyncDelta to record query failures.
    /// </summary>
    private static readonly Log log = new Log();

    public static DataTable GetEnginesTable()
    {
        var sql = new StringBuilder();
        sql.AppendLine("SELECT [EngineID]");
        sql.AppendLine(",[ServerName]");
        sql.AppendLine(",[IP]");
        sql.AppendLine(",[ServerType]");
        sql.AppendLine(",[PrimaryServers]");
        // Shifts KeepAlive by the whole-hour difference between the database server's local time
        // and UTC, so it is returned in UTC like CurrDate; for example, a server at UTC-5 adds 5
        // hours.
        sql.AppendLine(",DATEADD(Hour, DATEDIFF(Hour, GETDATE(), GETUTCDATE()), [KeepAlive]) AS KeepAlive");
        sql.AppendLine(",[FailOverActive]");
        sql.AppendLine(",[SysLogKeepAlive]");
        sql.AppendLine(",[TrapsKeepAlive]");
        sql.AppendLine(",[Restart]");
        sql.AppendLine(",[Elements]");
        sql.AppendLine(",[Nodes]");
        sql.AppendLine(",[Interfaces]");
        sql.AppendLine(",[Volumes]");
        sql.AppendLine(",[Pollers]");
        sql.AppendLine(",[MaxPollsPerSecond]");
        sql.AppendLine(",[MaxStatPollsPerSecond]");
        sql.AppendLine(",[NodePollInterval]");
        sql.AppendLine(",[InterfacePollInterval]");
        sql.AppendLine(",[VolumePollInterval]");
        sql.AppendLine(",[NodeStatPollInterval]");
        sql.AppendLine(",[InterfaceStatPollInterval]");
        sql.AppendLine(",[VolumeStatPollInterval]");
        sql.AppendLine(",[RediscoveryInterval]");
        sql.AppendLine(",[LicensedElements]");
        sql.AppendLine(",[SerialNumber]");
        sql.AppendLine(",[LicenseKey]");
        sql.AppendLine(",[StartTime]");
        sql.AppendLine(",[CompanyName]");
        sql.AppendLine(",[CustomerID]");
        sql.AppendLine(",[Evaluation]");
        sql.AppendLine(",[EvalDaysLeft]");
        sql.AppendLine(",[PackageName]");
        sql.AppendLine(",[EngineVersion]");
        sql.AppendLine(",[WindowsVersion]");
        sql.AppendLine(",[ServicePack]");
        sql.AppendLine(",[AvgCPUUtil]");
        sql.AppendLine(",[MemoryUtil]");
        sql.AppendLine(",[PollingCompletion]");
        sql.AppendLine(",[StatPollInterval]");
        sql.AppendLine(",[BusinessLayerPort]");
        sql.AppendLine(",GETUTCDATE() AS CurrDate");
        // Hot-standby engines are left out of the table.
        sql.AppendLine("  FROM [dbo].[Engines] WHERE [ServerType] NOT LIKE 'Hot-Standby%'");
        
        DataTable engines;
        using (SqlCommand cmd = SqlHelper.GetTextCommand(sql.ToString()))
        {
            engines = SqlHelper.ExecuteDataTable(cmd);
        }

        // Add columns for primary locale and OS locale.
        engines.Columns.Add("PrimaryLocale", typeof(string));
        // These two columns start empty and are filled only from matching EngineProperties rows
        // below.
        engines.Columns.Add("OSLocale", typeof(string));

        // Join EngineProperties into Engines type.
        using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT * FROM EngineProperties"))
        {
            // All property rows are loaded at once and filtered per engine in memory. A property
            // is copied only when its PropertyName equals a column of the engines table, such as
            // PrimaryLocale or OSLocale; other names are ignored.
            DataTable engineProps = SqlHelper.ExecuteDataTable(cmd);
            foreach (DataRow engine in engines.Rows)
            {
                string engineId = engine["EngineID"].ToString();
                DataRow[] properties = engineProps.Select("EngineID=" + engineId);
                foreach (DataRow property in properties)
                {
                    string name = property["PropertyName"] as string;
                    string value = property["PropertyValue"] as string;
                    if (engines.Columns.Contains(name))
                    {
                        engine[name] = value;
                    }
                }
            }
        }

        return engines;
    }

      public static DateTime GetLastNodeSyncScalar()
      {
          // Reads only the single most recent LastSync across all nodes, without waiting on locks.
          const string sql = "SELECT TOP 1 LastSync FROM Nodes WITH (NOLOCK) ORDER BY LastSync DESC";
          using (var cmd = SqlHelper.GetTextCommand(sql))
          {
              cmd.CommandText = Limitation.LimitSQL(cmd.CommandText);

              object lastSyncScalar = SqlHelper.ExecuteScalar(cmd);
              // A NULL LastSync, or a value that cannot be converted to DateTime, yields
              // DateTime.MinValue.
              if (lastSyncScalar is DBNull)
              {
                  return DateTime.MinValue;
              }

              try
              {
                  return Convert.ToDateTime(lastSyncScalar);
              }
              catch (InvalidCastException)
              {
                  return DateTime.MinValue;
              }
          }
      }

      public static TimeSpan GetNodeSyncDelta()
      {
          // This default is kept if the query fails, returns no row, or returns a non-numeric
          // TimeDiff: the span from DateTime.MinValue to now, a very large value returned instead
          // of an exception.
          var delta = DateTime.Now - DateTime.MinValue;
          using (var swis = InformationServiceProxy.CreateV3())
          {
              const string sql = @"
					SELECT TOP 1 SecondDiff(LastSync,GetDate()) AS TimeDiff
						FROM Orion.Nodes NOLOCK
					ORDER BY LastSync DESC";
              try
              {
                  var diff = swis.Query(sql);

                  long timeDiff;
                  if ((null != diff)
                      && (0 != diff.Rows.Count)
                      && (long.TryParse(diff.Rows[0]["TimeDiff"].ToString(), out timeDiff)))
                  {
                      // TimeDiff is whole seconds from the newest LastSync to the current time;
                      // for example, 90 becomes a span of 1 minute 30 seconds.
                      delta = TimeSpan.FromSeconds(timeDiff);
                  }
              }
              catch (Exception ex)
              {
                  // Query errors are logged as a warning and the default delta is returned.
                  log.Warn("Last node sync error", ex);
              }
          }
          return delta;
      }

      public static int GetEnginesCount()
      {
          using (var swis = InformationServiceProxy.CreateV3())
              return GetEnginesCount(swis);
      }

      /// <summary>
      /// Takes an open proxy so that GetPagebleEngines can reuse it for the total. Returns 0 when
      /// the query gives no table or no rows.
      /// </summary>
      private static int GetEnginesCount(InformationServiceProxy swis)
      {

          const string sql = "Select COUNT(EngineID) AS cnt From Orion.Engines";
          var dt = swis.Query(sql);

          if (dt != null && dt.Rows.Count > 0)
            return int.Parse(dt.Rows[0]["cnt"].ToString());

          return 0;
      }

      public static PageableDataTable GetPagebleEngines(string column, string direction, int start, int end)
      {
          // Column and direction are inserted into the query text, so column is limited to word
          // characters and dots, falling back to EngineID. Direction is normalized to DESC or ASC,
          // with any other value meaning ASC.
          if (column == null || !Regex.IsMatch(column, @"^[\w.]+$"))
              column = "EngineID";
          direction = string.Equals(direction, "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";

          using (var swis = InformationServiceProxy.CreateV3())
          {
              // WITH ROWS takes the rows from start to end of the ordered result; DatabaseTimeDiff
              // is the minutes since each engine's KeepAlive.
              string sql = String.Format(@"
					SELECT EngineID, ServerName, ServerType, KeepAlive, Elements, MinuteDiff(KeepAlive, GetDate()) AS DatabaseTimeDiff
						FROM Orion.Engines
					ORDER BY {0} {1}
					WITH ROWS {2} TO {3}"
          , column, direction, start, end);

              var engines = swis.Query(sql);
              // The page is returned together with the total engine count; a null query result
              // makes the method return null.
              if (engines != null)
                  return new PageableDataTable(engines, GetEnginesCount(swis));
          }
          return null;
      }

      public static DataTable GetEngineById(int engineId)
      {
          using (var swis = InformationServiceProxy.CreateV3())
          {
              // The int id is formatted directly into the WHERE clause; the table may have no rows
              // when no engine has that id.
              string sql = String.Format(@"
					SELECT EngineID, ServerName, ServerType, KeepAlive, Elements
						FROM Orion.Engines
					WHERE EngineID={0}", engineId);

              return swis.Query(sql);
          }
      }

      public static IEnumerable<int> GetEngineIds()
      {
          var result = new List<int>();
          using (var swis = InformationServiceProxy.CreateV3())
          {
              const string sql = @"SELECT EngineID FROM Orion.Engines";
              var table = swis.Query(sql);
              // Each row's first column, EngineID, is unboxed directly as int.
              result.AddRange(table.Rows.Cast<DataRow>().Select(row => (int) row[0]));
          }

          return result;
      }

      public static DataTable GetEnginesRealNumberOfElements()
      {
          var sqlBuilder = new StringBuilder();
          // Counts are computed per engine from the Nodes and Volumes tables rather than read from
          // the Engines counters; a volume is tied to an engine through its node.
          sqlBuilder.Append(@"SELECT e.EngineID
                                       ,(SELECT COUNT(*) FROM Nodes n WITH(NOLOCK) WHERE n.EngineID = e.EngineID) as Nodes
                                       ,(SELECT COUNT(*) FROM Volumes v WITH(NOLOCK) JOIN Nodes n WITH(NOLOCK) ON n.NodeID = v.NodeID WHERE n.EngineID = e.EngineID) as Volumes");

          var featureManager = new FeatureManager();
          // Interfaces are counted only when the feature manager allows them; otherwise the column
          // is the constant 0, so the Elements expression below still finds an Interfaces column.
          sqlBuilder.AppendLine(featureManager.AllowInterfaces
                                    ? ",(SELECT COUNT(*) FROM Interfaces i WITH(NOLOCK) JOIN Nodes n WITH(NOLOCK) ON n.NodeID = i.NodeID WHERE n.EngineID = e.EngineID) as Interfaces"
                                    : ",0 as Interfaces");


          sqlBuilder.AppendLine("FROM Engines e WITH(NOLOCK)");

          using (var sqlCommand = SqlHelper.GetTextCommand(sqlBuilder.ToString()))
          {
              var table = SqlHelper.ExecuteDataTable(sqlCommand);
              // Elements is a computed DataColumn that the DataTable evaluates per row; for
              // example, 10 nodes, 4 volumes and 20 interfaces give 34.
              table.Columns.Add("Elements", typeof(int), "Nodes + Volumes + Interfaces");
              return table;
          }
      }
    }

}
