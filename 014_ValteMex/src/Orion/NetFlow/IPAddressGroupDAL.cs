/*
 * Keeps IP address groups and their address ranges in SQL tables. UpdateGroup and DeleteGroup run
 * all their writes on one connection and transaction, then re-verify every application tied to the
 * group through IApplicationsDAL. Any collision rolls everything back and is rethrown as an
 * ApplicationCollisionException. The read methods join groups to ranges and fold the rows into
 * IPAddressGroup objects. Successful writes record a timestamp in global settings through
 * DataUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using System.Data;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow
{
  public class IPAddressGroupDAL : IIPAddressGroupDAL
  {
    /// <summary>
    /// Used to list the applications that reference a group and to verify them against pending
    /// changes.
    /// </summary>
    private IApplicationsDAL _appDAL;

    
    public IPAddressGroupDAL()
      :this(new ApplicationsDAL())
    { }

    public IPAddressGroupDAL(IApplicationsDAL appDAL)
    {
      if (appDAL == null)
        throw new ArgumentNullException("appDAL");

      _appDAL = appDAL;
    }
   

    public void UpdateGroup(IPAddressGroup group, bool includeRanges)
    {
      if (group == null)
        throw new ArgumentNullException("group");

      
      bool commit = false;
      // Collected before any insert, so the rollback path knows which ranges this call added and
      // gave IDs.
      List<Range> newRanges = includeRanges ? group.Ranges.FindAll(r => r.IsNew) : new List<Range>();
      string sql;
      if (group.IsNew)
      {
        sql = "INSERT INTO [NetFlowIPGroups](Name, Enabled) VALUES(@Name, @Enabled); SELECT @@IDENTITY";
      }
      else
      {
        sql = "UPDATE [NetFlowIPGroups] SET Name=@Name, Enabled=@Enabled WHERE IPGroupID=@IPGroupID;SELECT @IPGroupID";
      }

      // verification must be done with data from database
      DataTable currentApps = null;
      // The linked applications are read before the transaction starts, so they reflect the
      // committed state. A new group has none to verify.
      if (!group.IsNew)
      {
        ApplicationDALCriteria sc = new ApplicationDALCriteria();
        sc.SearchIPGroupID = group.ID;
        _appDAL.GetRawData(sc, -1, 0, out currentApps);
      }

      using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
      using (SqlTransaction tran = connection.BeginTransaction())
      {
        try
        {
          // The new-group state is captured before group.ID is overwritten below.
          bool newGroup = group.IsNew;

          using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
          {
            if (!group.IsNew) cmd.Parameters.AddWithValue("@IPGroupID", group.ID);

            cmd.Parameters.AddWithValue("@Name", group.Name);
            cmd.Parameters.AddWithValue("@Enabled", group.Enabled);

            // An insert returns @@IDENTITY and an update echoes @IPGroupID, so group.ID is valid
            // in both cases.
            group.ID = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd, connection, tran));
          }

          if (includeRanges)
          {
            // cleanup old ranges from database
            sql = "DELETE FROM NetFlowIPGroupRanges WHERE IPGroupID=@GroupID ";
            // When the group has no ranges, the WHERE clause has no NOT IN part and every stored
            // range of the group is deleted.
            if (group.Ranges.Count > 0)
            {
              StringBuilder sb = new StringBuilder();
              foreach (Range range in group.Ranges)
              {
                UpdateRange(group.ID, range, connection, tran);
                // The ID is appended after UpdateRange, so new ranges contribute their freshly
                // inserted IDs. For example, IDs 4, 7 and 12 give "AND RangeID NOT IN(4,7,12)".
                sb.AppendFormat("{0},", range.ID);
              }

              string ids = sb.ToString().TrimEnd(',');

              // delete all persistent ranges which are not in the group anymore
              sql += string.Format("AND RangeID NOT IN({0})", ids);
            }

            // don't delete ranges for new groups (since they don't exist yet)
            if (!newGroup)
            {
              using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
              {
                cmd.Parameters.AddWithValue("@GroupID", group.ID);
                SqlHelper.ExecuteNonQuery(cmd, connection, tran);
              }
            }
          }


          // Verify that all known applications can be updated, so that resulting 
          // data won't have any collisions.
          if (currentApps != null)
          {
            ApplicationCollisionException ex = new ApplicationCollisionException();
            ApplicationCollisionsCollection collisions;
            foreach (DataRow appRow in currentApps.Rows)
            {
              // Verification runs on the same connection and transaction, so it sees the
              // uncommitted group and range changes.
              if (!_appDAL.VerifyApplication((int)appRow["AppID"], out collisions, connection, tran))
              {
                ex.Items.AddRange(collisions);
              }
            }

            // Throwing leaves commit false. The finally block then rolls back, and the exception
            // propagates to the caller.
            if (ex.Items.Count > 0)
              throw ex;
          }

          commit = true;
        }
        finally
        {
          if (commit)
          {
            tran.Commit();
            DataUpdated();
          }
          else
          {
            // Ranges inserted by the rolled-back transaction become new again.
            foreach (Range range in newRanges)
              group.Ranges[group.Ranges.IndexOf(range)] = new Range(range.Start, range.End);
            // Rollback happens after the ranges are reset, inside the same finally block.
            tran.Rollback();
          }
        }
      }
    }

    /// <summary>
    /// Without a connection or transaction, the range is saved by a standalone command.
    /// </summary>
    public void UpdateRange(int groupID, Range newOrUpdateRange)
    {
      UpdateRange(groupID, newOrUpdateRange, null, null);
    }

    public void DeleteGroup(int groupID)
    {
      ApplicationDALCriteria criteria = new ApplicationDALCriteria();
      criteria.SearchIPGroupID = groupID;

      DataTable currentApps;
      // Applications are listed before the delete, because the NetFlowAppIPGroups rows that link
      // them are removed below.
      _appDAL.GetRawData(criteria, -1, 0, out currentApps);
     
      using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
      using (SqlTransaction tran = connection.BeginTransaction())
      {
        bool commit = false;
        try
        {
          // One batch deletes the group, its ranges and its application links inside the
          // transaction.
          string sql =
          @"DELETE FROM NetFlowIPGroups WHERE IPGroupID=@GroupID;
DELETE FROM NetFlowIPGroupRanges WHERE IPGroupID=@GroupID;
DELETE FROM NetFlowAppIPGroups WHERE IPGroupID=@GroupID;";

          using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
          {
            cmd.Parameters.AddWithValue("@GroupID", groupID);
            SqlHelper.ExecuteNonQuery(cmd, connection, tran);
          }

          ApplicationCollisionException ex = new ApplicationCollisionException();
          if (currentApps != null)
          {
            ApplicationCollisionsCollection collisions;
            foreach (DataRow appRow in currentApps.Rows)
            {
              if (!_appDAL.VerifyApplication((int)appRow["AppID"], out collisions, connection, tran))
              {
                ex.Items.AddRange(collisions);
              }
            }
          }

          if (ex.Items.Count > 0)
            throw ex;

          commit = true;
        }
        finally
        {
          if (commit)
          {
            tran.Commit();
            DataUpdated();
          }
          else
            tran.Rollback();

        }
      }
    }

    public int EnabledCount()
    {
      string sql = "SELECT COUNT(*) FROM NetFlowIPGroups WHERE Enabled = 1";
      using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
      {
        return Convert.ToInt32(SqlHelper.ExecuteScalar(cmd));
      }
    }

    /// <summary>
    /// No existence check is made. DataUpdated runs even when no row matches.
    /// </summary>
    public void Enable(int groupID, bool enableState)
    {
      string sql = "UPDATE NetFlowIPGroups SET Enabled=@Enabled WHERE IPGroupID=@IPGroupID";
      using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
      {
        cmd.Parameters.AddWithValue("@IPGroupID", groupID);
        cmd.Parameters.AddWithValue("@Enabled", enableState ? 1 : 0);
        SqlHelper.ExecuteNonQuery(cmd);
      }
      DataUpdated();
    }

    /// <summary>
    /// Every joined row repeats the group columns. The first row builds the group, and rows with a
    /// non-null RangeID add ranges, so a group with no ranges yields one row with null range
    /// columns. If there are no rows, an ArgumentOutOfRangeException is thrown.
    /// </summary>
    public IPAddressGroup GetGroupByID(int groupID)
    {
      string sql =
      @"SELECT g.IPGroupID, g.Name, g.Enabled, r.Low, r.High, r.RangeID
FROM NetFlowIPGroups g
    LEFT JOIN NetFlowIPGroupRanges r ON r.IPGroupID=g.IPGroupID
WHERE g.IPGroupID=@IPGroupID";
      using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
      {
        cmd.Parameters.AddWithValue("@IPGroupID", groupID);
        using (IDataReader rdr = SqlHelper.ExecuteReader(cmd))
        {
          if (rdr.Read())
          {
            IPAddressGroup group = new IPAddressGroup(rdr.GetInt32(0));
            group.Name = rdr.GetString(1);
            group.Enabled = rdr.GetBoolean(2);

            do
            {
              if (!rdr.IsDBNull(5))
              {
                long ip1 = rdr.GetInt64(3);
                long ip2 = rdr.GetInt64(4);
                int id = rdr.GetInt32(5);
                group.AddRange(id, NetflowIPAddress.FromLong(ip1), NetflowIPAddress.FromLong(ip2));
              }
            } while (rdr.Read());
            return group;
          }
        }
      }
      throw new ArgumentOutOfRangeException(string.Format("Can't find IPAddressGroup for ID=[{0}]", groupID));
    }

    /// <summary>
    /// Rows are ordered by group ID, so rows of one group arrive together. The current group is
    /// added to the dictionary when the ID changes, and once more after the loop.
    /// </summary>
    public Dictionary<int, IPAddressGroup> EnumerateGroups(bool enabledOnly)
    {
      Dictionary<int, IPAddressGroup> retVal = new Dictionary<int, IPAddressGroup>();

      string sql =
@"SELECT g.IPGroupID, g.Name, g.Enabled, r.Low, r.High, r.RangeID
FROM NetFlowIPGroups g
    LEFT JOIN NetFlowIPGroupRanges r ON r.IPGroupID=g.IPGroupID {0}
ORDER BY g.IPGroupID";

      // filter enable state of the group
      sql = string.Format(sql, enabledOnly ? "AND g.Enabled=1" : string.Empty);

      // Because the enabled filter sits in the LEFT JOIN condition, disabled groups still come
      // back, but with null range columns.
      using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
      {
        using (IDataReader rdr = SqlHelper.ExecuteReader(cmd))
        {
          IPAddressGroup ag = null;
          while (rdr.Read())
          {
            // watch out, SQl query in fact ignores the very first condition (g.Enabled=1)
            // it looks like it only for improving sql query engine performance

            int groupid = rdr.GetInt32(0);
            // For rows of groups 3, 3 and 5, group 3 is stored when the first row of group 5 is
            // read.
            if (ag != null && ag.ID != groupid)
            {
              retVal.Add(ag.ID, ag);
              ag = null;
            }
            
            if (ag == null)
            {
              bool enabled = rdr.GetBoolean(2);
              ag = new IPAddressGroup(groupid, enabled);
              ag.Name = rdr.GetString(1);
            }

            if (!rdr.IsDBNull(5))
            {
              long ip1 = rdr.GetInt64(3);
              long ip2 = rdr.GetInt64(4);
              int id = rdr.GetInt32(5);
              ag.AddRange(id, NetflowIPAddress.FromLong(ip1), NetflowIPAddress.FromLong(ip2));
            }
          }

          if (ag != null)
          {
            retVal.Add(ag.ID, ag);
          }
        }
      }
      return retVal;
    }

    /// <summary>
    /// The connection and transaction arguments decide which ExecuteScalar overload runs. The new
    /// or echoed ID is written back to the range.
    /// </summary>
    private void UpdateRange(int groupID, Range newOrUpdateRange, SqlConnection connection, SqlTransaction tran)
    {
      if (newOrUpdateRange == null)
        throw new ArgumentNullException("newOrUpdateRange");

      string sql;
      if (newOrUpdateRange.IsNew)
      {
        sql = "INSERT INTO [NetFlowIPGroupRanges](IPGroupID, Low, High) VALUES(@IPGroupID, @Low, @High); SELECT @@IDENTITY";
      }
      else
      {
        sql = "UPDATE [NetFlowIPGroupRanges] SET Low=@Low, High=@High WHERE RangeID=@RangeID; SELECT @RangeID";
      }

      using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
      {
        if (!newOrUpdateRange.IsNew) cmd.Parameters.AddWithValue("@RangeID", newOrUpdateRange.ID);
        cmd.Parameters.AddWithValue("@IPGroupID", groupID);
        cmd.Parameters.AddWithValue("@Low", newOrUpdateRange.Start.ToLong());
        cmd.Parameters.AddWithValue("@High", newOrUpdateRange.End.ToLong());

        if (connection != null && tran != null)
          newOrUpdateRange.ID = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd, connection, tran));
        else if (connection != null)
          newOrUpdateRange.ID = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd, connection));
        else
          newOrUpdateRange.ID = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd));
      }
      // Runs for each range, so UpdateGroup records an update for every range before it commits or
      // rolls back.
      DataUpdated();
    }

    // update the cross-dictionary change
    private void DataUpdated()
    {
      // Stores the current local time as a string formatted with the current culture.
      GlobalSettingsDAL.SetData("LastIPAddressGroupUpdate", DateTime.Now.ToString(), "string");
    }

  }

}
