/*
 * Stores IP address groups as ranges whose endpoints the database keeps as numbers that pack the
 * four octets of a dotted IPv4 address in base 1000. The nested Utility class converts them back
 * to dotted strings on read. Each public method opens its own connection for one command. Update,
 * Delete and Enable then record the change time in a global setting. ValidateNestedGroups reloads
 * every group through GetData to reject a range that contains, or lies inside, another group's
 * range.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Netflow.Reporting.Common;
using ValteMex.Netflow.Common;

namespace ValteMex.Netflow.DAL
{
  public class NetflowIPAddressGroupsDAL
  {
    /// <summary>
    /// Global setting key that receives the current local time after each successful Update, Delete
    /// and Enable.
    /// </summary>
    private const string lastIPAddressGroupUpdate = "LastIPAddressGroupUpdate";

    /// <summary>
    /// Returns every group sorted by the numeric range start, with both range columns turned into
    /// dotted strings by Double2IP; with no rows, an empty table comes back.
    /// </summary>
    public static DataTable GetData()
    {
      using (SqlConnection conn = DatabaseFunctions.OpenNewDatabaseConnection())
      using (SqlCommand cmd = new SqlCommand())
      {
          cmd.Connection = conn;
          cmd.CommandText = @" SELECT ALL IPAddressGroupID, IPRangeStart, IPRangeEnd, IPAddressGroupName, Enabled
		                                 FROM IPAddressGroups ORDER BY IPRangeStart ";
          using (SqlDataReader dr = cmd.ExecuteReader())
          {
            DataTable dt = new DataTable();
            dt.Columns.Add("IPAddressGroupID", typeof(int));
            dt.Columns.Add("IPAddressGroupName", typeof(string));
            dt.Columns.Add("Enabled", typeof(bool));
            dt.Columns.Add("IPRangeStart", typeof(string));
            dt.Columns.Add("IPRangeEnd", typeof(string));

            while (dr.Read())
            {
              // Values follow the DataTable's column order (ID, name, Enabled, start, end), not
              // the SELECT order, so the two must change together.
              dt.Rows.Add(new Object[] { 
                dr["IPAddressGroupID"], dr["IPAddressGroupName"], dr["Enabled"], 
                ValteMex.Netflow.DAL.NetflowIPAddressGroupsDAL.Utility.Double2IP(Convert.ToDouble(dr["IPRangeStart"])),
	              ValteMex.Netflow.DAL.NetflowIPAddressGroupsDAL.Utility.Double2IP(Convert.ToDouble(dr["IPRangeEnd"]))});
            }
            return dt;
          }
      }
    }

    public static void Update(int groupID, string groupName, string ipStart, string ipEnd)
    {
      using (SqlConnection conn = DatabaseFunctions.OpenNewDatabaseConnection())
      using (SqlCommand cmd = new SqlCommand())
      {
          cmd.Connection = conn;
          // A positive ID updates that row's range and name and leaves Enabled as it is; zero or
          // less inserts a new group that starts enabled.
          if (groupID > 0)
          {
            cmd.CommandText = @" UPDATE IPAddressGroups SET IPRangeStart = @ipStart, IPRangeEnd = @ipEnd, IPAddressGroupName = @groupName WHERE (IPAddressGroupID = @groupID) ";
            cmd.Parameters.AddWithValue("groupID", groupID);
          }
          else { cmd.CommandText = @" INSERT INTO IPAddressGroups (IPRangeStart, IPRangeEnd, IPAddressGroupName, Enabled) VALUES (@ipStart, @ipEnd, @groupName, 1) "; }
          cmd.Parameters.AddWithValue("@groupName", groupName);
          cmd.Parameters.AddWithValue("@ipStart", ValteMex.Netflow.DAL.NetflowIPAddressGroupsDAL.Utility.IP2Double(ipStart));
          cmd.Parameters.AddWithValue("@ipEnd", ValteMex.Netflow.DAL.NetflowIPAddressGroupsDAL.Utility.IP2Double(ipEnd));
          cmd.ExecuteNonQuery();
      }
      // Reached only if the command did not throw, because it runs after the using block.
      GlobalSettingsDAL.SetData(lastIPAddressGroupUpdate, DateTime.Now.ToString(), "string");
    }

    public static void Delete(int groupID)
    {
      using (SqlConnection conn = DatabaseFunctions.OpenNewDatabaseConnection())
      using (SqlCommand cmd = new SqlCommand())
      {
          cmd.Connection = conn;
          cmd.CommandText = @" DELETE FROM IPAddressGroups WHERE (IPAddressGroupID = @groupID) ";
          cmd.Parameters.AddWithValue("@groupID", groupID); 
          cmd.ExecuteNonQuery();
      }
      GlobalSettingsDAL.SetData(lastIPAddressGroupUpdate, DateTime.Now.ToString(), "string");
    }

    public static int SelectedCount()
    {
      using (SqlConnection conn = DatabaseFunctions.OpenNewDatabaseConnection())
      using (SqlCommand cmd = new SqlCommand())
      {
          cmd.Connection = conn;
          cmd.CommandText = @" SELECT count(*) FROM IPAddressGroups WHERE Enabled = 1 ";
          return Convert.ToInt32(cmd.ExecuteScalar());
      }
    }

    public static void Enable(int groupID, bool enableState)
    {
      using (SqlConnection conn = DatabaseFunctions.OpenNewDatabaseConnection())
      using (SqlCommand cmd = new SqlCommand())
      {
          cmd.Connection = conn;
          cmd.CommandText = "UPDATE IPAddressGroups SET Enabled=@enabled where IPAddressGroupID = @groupID";
          cmd.Parameters.AddWithValue("@groupID", groupID);
          cmd.Parameters.AddWithValue("@enabled", enableState ? 1 : 0);
          cmd.ExecuteNonQuery();
      }
      GlobalSettingsDAL.SetData(lastIPAddressGroupUpdate, DateTime.Now.ToString(), "string");
    }

    public class Utility
    {
      /// <summary>
      /// Splits off base-1000 digits from the low end and puts each in front with a dot:
      /// 192168001010 gives 10, then 1, 168 and 192, so the result is 192.168.1.10.
      /// </summary>
      public static string Double2IP(double ipDouble)
      {
        string ip = string.Empty;
        double dbTmp = 0;
        for (int i = 0; i < 4; i++)
        {
          dbTmp = ipDouble % 1000;
          ip = (i == 0) ? dbTmp.ToString() : dbTmp.ToString() + '.' + ip;
          ipDouble = (ipDouble - ipDouble % 1000) / 1000;
        }
        return ip;
      }

      public static double IP2Double(string ipString)
      {
        double dbTmp = 0;
        string[] parts = new string[4];

        parts = ipString.Split('.');
        for (int i = 0; i < 4; i++)
        {
          dbTmp = dbTmp * 1000 + int.Parse(parts[i]);
        }
        return dbTmp;
      }

      /// <summary>
      /// Returns false if the range equals, contains or lies inside the range of any group other
      /// than id; ranges that only partly overlap pass. Each call queries the database through
      /// GetData.
      /// </summary>
      public static bool ValidateNestedGroups(int id, double ipStart, double ipEnd)
      {
        bool result = true;
        DataTable dt = NetflowIPAddressGroupsDAL.GetData();

        foreach (DataRow dr in dt.Rows)
        {
          if ((int)dr["IPAddressGroupID"] != id)
          {
            double dblIPStart = IP2Double((string)dr["IPRangeStart"]);
            double dblIPEnd = IP2Double((string)dr["IPRangeEnd"]);

            if ((ipStart >= dblIPStart) && (ipEnd <= dblIPEnd) || (ipStart <= dblIPStart) && (ipEnd >= dblIPEnd))
              {
                result = false;
                break;
              }
          }
        }
        return result;
      }
    }
  }
}
