/*
 * Supplies status definitions read from the StatusInfo table, loading them once per provider
 * instance and returning the same cached list on later calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ValteMex.Shared;
using ValteMex.Orion.Common;
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.Web
{
    public class StatusInfoProvider : IStatusInfoProvider
    {


        /// <summary>
        /// Null until the first successful load, and assigned only while it is still null.
        /// </summary>
        List<StatusInfo> statuses;
        #region IStatusInfoProvider Members

        public IEnumerable<StatusInfo> GetStatusInfo()
        {
            // There is no lock, so two concurrent first calls can both query; each builds its own
            // list and the last assignment wins.
            if (statuses == null)
            {
                // Rows go into a local list that is assigned to the field only after every row is
                // read, so a failing query or conversion leaves the cache null and the next call
                // tries again.
                List<StatusInfo> loaded = new List<StatusInfo>();
                string selectQuery =
                    "SELECT [StatusId]\r\n" +
                    "                              ,[StatusName]\r\n" +
                    "                              ,[ShortDescription]\r\n" +
                    "                              ,[RollupType]\r\n" +
                    "                              ,[Ranking]\r\n" +
                    "                              ,[Color]\r\n" +
                    "                              ,[IconPostfix]\r\n" +
                    "                              ,[ChildStatusMap]\r\n" +
                    "                              ,[DefaultIconName]\r\n" +
                    "                          FROM [StatusInfo]";
                using(SqlCommand cmd = SqlHelper.GetTextCommand(selectQuery))
                {
                    DataTable dtStatus = SqlHelper.ExecuteDataTable(cmd);

                    foreach (DataRow row in dtStatus.Rows)
                    {
                        // Text columns use ToString, so a DBNull becomes an empty string; the
                        // integer columns use Convert.ToInt32, which throws on DBNull.
                        loaded.Add(new StatusInfo
                                         {
                                             Color = row["Color"].ToString(),
                                             DefaultIconName = row["DefaultIconName"].ToString(),
                                             IconPostfix = row["IconPostfix"].ToString(),
                                             ChildStatusMap = Convert.ToInt32(row["ChildStatusMap"]),
                                             Ranking = Convert.ToInt32(row["Ranking"]),
                                             RollupType = Convert.ToInt32(row["RollupType"]),
                                             ShortDescription = row["ShortDescription"].ToString(),
                                             StatusId = Convert.ToInt32(row["StatusId"]),
                                             StatusName = row["StatusName"].ToString()
                                         });
                    }
                }
                statuses = loaded;
            }

            return statuses;
        }
        #endregion
    }
}
