/*
 * Saves, deletes, enables and loads IP address groups and their address ranges in the
 * NetFlowIPGroups and NetFlowIPGroupRanges tables. Saving or deleting a group runs in one
 * transaction and then re-checks every application that was linked to the group before the change,
 * through the injected IApplicationsDAL, rolling everything back if any of them now collides.
 * After each successful write, DataUpdated records a timestamp in the global settings. Loading
 * joins groups to their ranges and rebuilds IPAddressGroup objects from the flattened rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Generic;

using ValteMex.Orion.Common;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Strings;

namespace ValteMex.Orion.NetFlow
{
    public class IPAddressGroupDAL : IIPAddressGroupDAL
    {
        /// <summary>
        /// Supplies the applications linked to a group and checks them for collisions; it is set
        /// once by a constructor and is never null.
        /// </summary>
        private IApplicationsDAL _appDAL;

        public IPAddressGroupDAL()
            : this(new ApplicationsDAL())
        {
        }

        // We provide this CTOR in addition to the default CTOR
        // in order to allow us to unit test this DAL in isolation
        // with respect to the dependency of _appDAL. Mockery of
        // _appDAL can then be achieved by providing a mocked
        // IApplicationsDAL instance here.
        public IPAddressGroupDAL(IApplicationsDAL appDAL)
        {
            if (appDAL == null)
            {
                throw new ArgumentNullException("appDAL");
            }

            _appDAL = appDAL;
        }

        /// <summary>
        /// Inserts or updates the group row and, when includeRanges is set, writes every range and
        /// deletes stored ranges no longer in the group, all in one transaction. Applications
        /// linked to the group before the save are then re-verified, and any collision rolls the
        /// transaction back and throws.
        /// </summary>
        public void UpdateGroup(IPAddressGroup group, bool includeRanges)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }

            bool successfullyCommited = false;
            // These are collected before anything is written, because UpdateRange assigns database
            // IDs to new ranges and the rollback path must still know which ones were new when the
            // save began.
            List<Range> newRanges = includeRanges ? group.Ranges.FindAll(r => r.IsNew) : new List<Range>();

            string sql;
            if (group.IsNew)
            {
                sql = "INSERT INTO [NetFlowIPGroups](Name, Enabled) VALUES(@Name, @Enabled); SELECT @@IDENTITY";
            }
            else
            {
                sql = @"UPDATE [NetFlowIPGroups] SET Name=@Name, Enabled=@Enabled WHERE IPGroupID=@IPGroupID;SELECT @IPGroupID";
            }

            // Stays null for a new group, which has no linked applications yet, so the
            // verification step is skipped for it.
            DataTable previousApps = null;
            if (!group.IsNew)
            {
                // Cache old applications to numerate changes
                ApplicationDALCriteria appCriteria = new ApplicationDALCriteria();
                appCriteria.SearchIPGroupID = group.ID;
                // The applications are read outside the transaction and before the update, so they
                // reflect the group's links as they were before this save.
                _appDAL.GetRawData(appCriteria, -1, 0, out previousApps);
            }

            // Update required also when applications changes, because editing of groups/applications connections
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
            using (SqlTransaction transaction = connection.BeginTransaction())
            {
                try
                {
                    // Captured before the group's ID is reassigned below, so the later choice to
                    // delete old ranges reflects whether the group was new when the save started.
                    bool isNew = group.IsNew;

                    using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
                    {
                        if (!group.IsNew) cmd.Parameters.AddWithValue("@IPGroupID", group.ID);
                        cmd.Parameters.AddWithValue("@Name", group.Name);
                        cmd.Parameters.AddWithValue("@Enabled", group.Enabled);

                        // Both statements end with a SELECT. The insert returns the new identity
                        // and the update echoes the parameter, so the group always ends up holding
                        // its database ID.
                        group.ID = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd, connection, transaction));
                    }

                    if (includeRanges)
                    {
                        // The trailing space is needed because an AND clause may be appended. With
                        // no ranges left, the statement removes every stored range of the group.
                        sql = "DELETE FROM NetFlowIPGroupRanges WHERE IPGroupID=@GroupID ";
                        if (group.Ranges.Count > 0)
                        {
                            StringBuilder sb = new StringBuilder();
                            foreach (Range rng in group.Ranges)
                            {
                                UpdateRange(group.ID, rng, connection, transaction);
                                // Range IDs are read after UpdateRange, so ranges inserted just
                                // above already carry their new IDs and are kept. For example,
                                // ranges 4 and 7 yield "... AND RangeID NOT IN(4,7)".
                                sb.AppendFormat("{0},", rng.ID);
                            }

                            string ranges = sb.ToString().TrimEnd(',');
                            sql += String.Format("AND RangeID NOT IN({0})", ranges);
                        }

                        // if new object, no ranges to delete
                        if (!isNew)
                        {
                            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
                            {
                                cmd.Parameters.AddWithValue("@GroupID", group.ID);
                                SqlHelper.ExecuteNonQuery(cmd, connection, transaction);
                            }
                        }
                    }

                    // Verify applications
                    if (previousApps != null)
                    {
                        // Collisions from all affected applications are gathered into one
                        // exception, so the caller sees every conflict at once.
                        ApplicationCollisionException appCollisionException = new ApplicationCollisionException();

                        foreach (DataRow row in previousApps.Rows)
                        {
                            ApplicationCollisionsCollection tempAppCollisions;
                            if (!_appDAL.VerifyApplication((int)row["AppID"], out tempAppCollisions, connection, transaction))
                            {
                                appCollisionException.Items.AddRange(tempAppCollisions);
                            }
                        }

                        if (appCollisionException.Items.Count > 0)
                        {
                            throw appCollisionException;
                        }
                    }

                    // This is reached only if every step succeeded. Any exception, including the
                    // collision exception, leaves the flag false so the finally block rolls back
                    // and the exception still propagates.
                    successfullyCommited = true;
                }
                finally
                {
                    if (successfullyCommited)
                    {
                        transaction.Commit();
                        DataUpdated();
                    }
                    else
                    {
                        // Ranges inserted by the rolled-back transaction become new again.
                        foreach (Range range in newRanges)
                            group.Ranges[group.Ranges.IndexOf(range)] = new Range(range.Start, range.End);
                        transaction.Rollback();
                    }
                }
            }
        }
        
        /// <summary>
        /// Saves a single range outside any transaction by passing no connection, so the command
        /// runs through SqlHelper's own execution.
        /// </summary>
        public void UpdateRange(int groupID, Range newOrUpdateRange) 
        {
           UpdateRange(groupID, newOrUpdateRange, null, null);
        }

        /// <summary>
        /// Deletes the group together with its ranges and application links in one transaction. It
        /// then verifies the applications that were linked before the delete and rolls back if any
        /// of them collides.
        /// </summary>
        public void DeleteGroup(int groupID)
        {
            // Cache old applications to numerate changes
            ApplicationDALCriteria appCriteria = new ApplicationDALCriteria();
            appCriteria.SearchIPGroupID = groupID;

            DataTable previousApps;
            // These are read before the delete, because the delete below removes the group's
            // application links that this lookup is filtered on.
            _appDAL.GetRawData(appCriteria, -1, 0, out previousApps);

            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
            using (SqlTransaction tran = connection.BeginTransaction())
            {
                bool successTran = false;

                try
                {
                    // delete group with ranges and applications connections
                    using (SqlCommand cmd = SqlHelper.GetTextCommand("DELETE FROM NetFlowIPGroups WHERE IPGroupID=@GroupID;\r\nDELETE FROM NetFlowIPGroupRanges WHERE IPGroupID=@GroupID;\r\nDELETE FROM NetFlowAppIPGroups WHERE IPGroupID=@GroupID;"))
                    {
                        cmd.Parameters.AddWithValue("@GroupID", groupID);
                        SqlHelper.ExecuteNonQuery(cmd, connection, tran);
                    }

                    // handle application collision
                    ApplicationCollisionException appCollisionException = new ApplicationCollisionException();

                    foreach (DataRow row in previousApps.Rows)
                    {
                        ApplicationCollisionsCollection tempAppCollisions;
                        if (!_appDAL.VerifyApplication((int)row["AppID"], out tempAppCollisions, connection, tran))
                        {
                            appCollisionException.Items.AddRange(tempAppCollisions);
                        }
                    }

                    if (appCollisionException.Items.Count > 0)
                    {
                        throw appCollisionException;
                    }

                    successTran = true;
                }
                finally
                {
                    if (successTran)
                    {
                        tran.Commit();
                        DataUpdated();
                    }
                    else
                    {
                        tran.Rollback();
                    }
                }
            }
        }

        /// <summary>
        /// Returns how many groups have Enabled set to 1.
        /// </summary>
        public int EnabledCount()
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT COUNT(*) FROM NetFlowIPGroups WHERE Enabled = 1"))
            {
                return Convert.ToInt32(SqlHelper.ExecuteScalar(cmd));
            }
        }

        /// <summary>
        /// Stores the flag as 1 or 0 and then marks the data as updated, even when no row matches
        /// the ID.
        /// </summary>
        public void Enable(int groupID, bool enableState)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("UPDATE NetFlowIPGroups SET Enabled=@Enabled WHERE IPGroupID=@IPGroupID"))
            {
                cmd.Parameters.AddWithValue("@IPGroupID", groupID);
                cmd.Parameters.AddWithValue("@Enabled", enableState ? 1 : 0);
                SqlHelper.ExecuteNonQuery(cmd);
            }

            DataUpdated();    // sensor
        }

        /// <summary>
        /// The LEFT JOIN returns one row per range, or a single row with NULL range columns when
        /// the group has none. Group fields come from the first row, and the do/while loop also
        /// reads the ranges on that first row.
        /// </summary>
        public IPAddressGroup GetGroupByID(int groupID)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand(@"SELECT g.IPGroupID, g.Name, g.Enabled, r.Low, r.High, r.RangeID
FROM NetFlowIPGroups g
    LEFT JOIN NetFlowIPGroupRanges r ON r.IPGroupID=g.IPGroupID
WHERE g.IPGroupID=@IPGroupID"))
            {
                cmd.Parameters.AddWithValue("@IPGroupID", groupID);

                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        IPAddressGroup tmpGroup = new IPAddressGroup(reader.GetInt32(0));
                        tmpGroup.Name = reader.GetString(1);
                        tmpGroup.Enabled = reader.GetBoolean(2);

                        do
                        {
                            if (!reader.IsDBNull(5))
                            {
                                // range exists
                                long low = reader.GetInt64(3);
                                long high = reader.GetInt64(4);
                                int rangeID = reader.GetInt32(5);

                                tmpGroup.AddRange(rangeID, NetflowIPAddress.FromLong(low), NetflowIPAddress.FromLong(high));
                            }
                        }
                        while (reader.Read());

                        return tmpGroup;
                    }
                }
            }

            // This is reached only when the query returned no rows, meaning no group has this ID.
            throw new ArgumentOutOfRangeException(String.Format("Can't find IPAddressGroup for ID=[{0}]", groupID));
        }

        /// <summary>
        /// Returns groups keyed by ID, optionally only enabled ones, each holding its ranges.
        /// Groups without ranges are included with an empty range list.
        /// </summary>
        public Dictionary<int, IPAddressGroup> EnumerateGroups(bool enabledOnly)
        {
            Dictionary<int, IPAddressGroup> result = new Dictionary<int, IPAddressGroup>();

            string sql = @"SELECT g.IPGroupID, g.Name, g.Enabled, r.Low, r.High, r.RangeID
FROM NetFlowIPGroups g
    LEFT JOIN NetFlowIPGroupRanges r ON r.IPGroupID=g.IPGroupID {0}
ORDER BY g.IPGroupID";
            // The placeholder sits between the JOIN and the ORDER BY, so the filter becomes the
            // query's WHERE clause, or nothing.
            sql = string.Format(sql, enabledOnly ? "WHERE g.Enabled=1" : string.Empty);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    IPAddressGroup tmpGroup = null;
                    while (reader.Read())
                    {
                        int ipGroupID = reader.GetInt32(0);

                        // add to result 
                        if (tmpGroup != null && tmpGroup.ID != ipGroupID)
                        {
                            result.Add(tmpGroup.ID, tmpGroup);
                            tmpGroup = null;
                        }

                        if (tmpGroup == null)
                        {
                            bool enabled = reader.GetBoolean(2);
                            tmpGroup = new IPAddressGroup(ipGroupID, enabled);
                            tmpGroup.Name = reader.GetString(1);
                        }

                        if (!reader.IsDBNull(5))
                        {
                            // range exists
                            long low = reader.GetInt64(3);
                            long high = reader.GetInt64(4);
                            int rangeID = reader.GetInt32(5);

                            tmpGroup.AddRange(rangeID, NetflowIPAddress.FromLong(low), NetflowIPAddress.FromLong(high));
                        }
                    }

                    // The last group never sees a following ID change, so it is added here after
                    // the loop.
                    if (tmpGroup != null)
                    {
                        result.Add(tmpGroup.ID, tmpGroup);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Inserts a new range or updates an existing one, then writes the resulting database ID
        /// back into the range object. It uses the transaction or connection when given one, and
        /// SqlHelper's default execution otherwise.
        /// </summary>
        private void UpdateRange(int groupID, Range newOrUpdateRange, SqlConnection connection, SqlTransaction tran)
        {
            if (newOrUpdateRange == null)
            {
                throw new ArgumentNullException("newOrUpdateRange");
            }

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
                // This parameter is always added, although only the INSERT statement uses it.
                cmd.Parameters.AddWithValue("@IPGroupID", groupID);
                // Addresses are stored as their long form, and GetGroupByID and EnumerateGroups
                // turn them back with NetflowIPAddress.FromLong.
                cmd.Parameters.AddWithValue("@Low", newOrUpdateRange.Start.ToLong());
                cmd.Parameters.AddWithValue("@High", newOrUpdateRange.End.ToLong());

                if ((connection != null) && (tran != null))
                {
                    newOrUpdateRange.ID = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd, connection, tran));
                }
                else if (connection != null)
                {
                    newOrUpdateRange.ID = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd, connection));
                }
                else
                {
                    newOrUpdateRange.ID = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd));
                }
            }

            DataUpdated();
        }

        /// <summary>
        /// Writes the current local time, as a string, under the LastIPAddressGroupUpdate global
        /// setting. It runs after each successful change to groups or ranges.
        /// </summary>
        private void DataUpdated()
        {
            GlobalSettingsDAL.SetData("LastIPAddressGroupUpdate", DateTime.Now.ToString(), "string");
        }
    }
}
