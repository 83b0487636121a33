/*
 * Persists discovered interfaces for one discovery profile in the DiscoveredInterfaces table, and
 * keeps their poller types in a separate store through DiscoveredPollersDAL. That store is keyed
 * by interface ID and the interface net object type. Inserting bulk-copies the interface rows,
 * then writes one poller row for each interface and poller type pair. Reading selects the
 * interfaces by profile and attaches the stored poller types back to each one. Deleting removes
 * both sets of rows for the profile. Strings are shortened before insert when the plugin-wide
 * TruncateStringData flag is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.Orion.Core.Discovery.DAL;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using System.Data.SqlClient;
using ValteMex.NPM.DiscoveryPlugin.DAL;

namespace ValteMex.NPM.DiscoveryPlugin.DAL
{
    public class DiscoveredInterfacesDAL
    {
        /// <summary>
        /// Shared by every query here and by the bulk copy as its destination table name.
        /// </summary>
        private static string InterfacesTable = "DiscoveredInterfaces";


        /// <summary>
        /// Interface rows go first, then the poller rows of the interface net object type for the
        /// same profile, as two separate calls.
        /// </summary>
        public void DeleteDiscoveredInterfaces(int profileID)
        {
            string sql = string.Format("DELETE [dbo].[{0}] WHERE [ProfileID] = @ProfileID", InterfacesTable);
            using (SqlCommand command = new SqlCommand(sql))
            {
                command.Parameters.Add(new SqlParameter("@ProfileID", profileID));
                SqlHelper.ExecuteNonQuery(command);
            }

            var dpd = new DiscoveredPollersDAL();
            dpd.DeleteDiscoveredPollers(profileID, DiscoveredInterface.netObjectType);
        }

        /// <summary>
        /// A null list throws. An empty list returns before any connection opens, so no poller rows
        /// are written either.
        /// </summary>
        public void InsertDiscoveredInterfaces(List<DiscoveredInterface> interfaces, int profileID)
        {
            if (interfaces == null) throw new ArgumentNullException("interfaces");
            if (interfaces.Count == 0) return;

            using (var connection = DatabaseFunctions.CreateConnection())
            using (var bulkCopy = new SqlBulkCopy(connection, SqlBulkCopyOptions.Default, null))
            {
                // No column mappings are added, so SqlBulkCopy maps the DataTable columns by
                // position. GetInsertTable's column order must therefore match the table's.
                bulkCopy.DestinationTableName = InterfacesTable;
                // A timeout of zero lets the bulk copy run with no time limit.
                bulkCopy.BulkCopyTimeout = 0; // Otherwise Unlimited
                bulkCopy.WriteToServer(GetInsertTable(interfaces, profileID));
            }

            // Poller rows use DiscoveredInterfaceID exactly as the caller set it. For example, an
            // interface with ID 7 and two poller types yields two rows, both with NetObjectID 7.
            var dlist = new List<DiscoveredPoller>();
            foreach (var di in interfaces)
            {
                foreach (var poller in di.Pollers)
                {
                    dlist.Add(new DiscoveredPoller()
                        {
                            NetObjectID = di.DiscoveredInterfaceID,
                            NetObjectType = DiscoveredInterface.netObjectType,
                            PollerType = poller,
                            ProfileID = profileID
                        });
                }
            }

            var dpd = new DiscoveredPollersDAL();
            dpd.InsertDiscoveredPollers(dlist);
        }

        /// <summary>
        /// The first three columns are read without a null check. The other columns fall back to an
        /// empty string or 0 when they are NULL.
        /// </summary>
        public List<DiscoveredInterface> GetDiscoveredInterfacesByProfile(int profileID)
        {
            string sql = string.Format(@"
SELECT [DiscoveredNodeID],[DiscoveredInterfaceID],[InterfaceIndex],[InterfaceName],[InterfaceType],[InterfaceSubType],[InterfaceTypeDescription],[OperStatus],[AdminStatus],[PhysicalAddress],[IfName],[InterfaceAlias],[InterfaceTypeName]
FROM [dbo].[{0}]
WHERE [ProfileID] = @ProfileID", InterfacesTable);
            var interfaces = new List<DiscoveredInterface>();
            
            using (SqlCommand command = new SqlCommand(sql))
            {
                command.Parameters.Add(new SqlParameter("@ProfileID", profileID));
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        interfaces.Add(
                            new DiscoveredInterface
                                {
                                    DiscoveredNodeID = reader.GetInt32(0),
                                    DiscoveredInterfaceID = reader.GetInt32(1),
                                    InterfaceIndex = reader.GetInt32(2),
                                    InterfaceName = reader.IsDBNull(3) ? string.Empty : reader.GetString(3),
                                    InterfaceType = reader.IsDBNull(4) ? 0 : reader.GetInt32(4),
                                    InterfaceSubType = reader.IsDBNull(5) ? 0 : reader.GetInt32(5),
                                    InterfaceTypeDescription = reader.IsDBNull(6) ? string.Empty : reader.GetString(6),
                                    OperStatus = reader.IsDBNull(7) ? 0 : reader.GetInt32(7),
                                    AdminStatus = reader.IsDBNull(8) ? 0 : reader.GetInt32(8),
                                    PhysicalAddress = reader.IsDBNull(9) ? string.Empty : reader.GetString(9),
                                    IfName = reader.IsDBNull(10) ? string.Empty : reader.GetString(10),
                                    InterfaceAlias = reader.IsDBNull(11) ? string.Empty : reader.GetString(11),
                                    InterfaceTypeName = reader.IsDBNull(12) ? string.Empty : reader.GetString(12)
                                });
                    }
                }
            }

            //load pollers for interfaces
            var dpd = new DiscoveredPollersDAL();
            // Each poller is matched to its interface with Find. A poller row whose NetObjectID
            // matches no loaded interface gives Find a null result, and the Pollers access then
            // throws. Where IDs repeat, only the first matching interface receives the poller.
            var ds = dpd.GetDiscoveredPollers(profileID, DiscoveredInterface.netObjectType);
            ds.ForEach(p => interfaces.Find(i => i.DiscoveredInterfaceID == p.NetObjectID).Pollers.Add(p.PollerType));

            return interfaces;
        }

        /// <summary>
        /// Column order here is the order the bulk copy writes in, and the values in Rows.Add
        /// follow the same order.
        /// </summary>
        private DataTable GetInsertTable(List<DiscoveredInterface> interfaces, int profileID)
        {
            if (interfaces == null) throw new ArgumentNullException("interfaces");

            var result = new DataTable();
            result.Columns.Add("ProfileID", typeof(int));
            result.Columns.Add("DiscoveredNodeID", typeof(int));
            result.Columns.Add("DiscoveredInterfaceID", typeof(int));
            result.Columns.Add("InterfaceIndex", typeof(int));
            result.Columns.Add("InterfaceName", typeof(string));
            result.Columns.Add("InterfaceType", typeof(int));
            result.Columns.Add("InterfaceSubType", typeof(int));
            result.Columns.Add("InterfaceTypeDescription", typeof(string));
            result.Columns.Add("OperStatus", typeof(int));
            result.Columns.Add("AdminStatus", typeof(int));
            result.Columns.Add("PhysicalAddress", typeof(string));
            result.Columns.Add("IfName", typeof(string));
            result.Columns.Add("InterfaceAlias", typeof(string));
            result.Columns.Add("InterfaceTypeName", typeof(string));

            // Truncation assigns back onto the caller's DiscoveredInterface objects, so the
            // caller's list keeps the shortened strings after the insert.
            foreach (var di in interfaces)
            {
                //truncate strings
                if (NPMDiscoveryPlugin.TruncateStringData)
                {
                    TruncateStrings (di);
                }

                result.Rows.Add(profileID,
                    di.DiscoveredNodeID,
                    di.DiscoveredInterfaceID,
                    di.InterfaceIndex,
                    di.InterfaceName,
                    di.InterfaceType,
                    di.InterfaceSubType,
                    di.InterfaceTypeDescription,
                    di.OperStatus,
                    di.AdminStatus,
                    di.PhysicalAddress,
                    di.IfName,
                    di.InterfaceAlias,
                    di.InterfaceTypeName
                    );
            }
            return result;
        }

        /// <summary>
        /// InterfaceName is cut to 512 characters, and InterfaceAlias and IfName to 100 each. The
        /// other strings are left as they are.
        /// </summary>
        private void TruncateStrings(DiscoveredInterface di)
        {
            if (di == null) throw new ArgumentNullException("di");

            di.InterfaceName        = ImportDAL.TruncateString(di.InterfaceName,    512);
            di.InterfaceAlias       = ImportDAL.TruncateString(di.InterfaceAlias,   100);
            di.IfName               = ImportDAL.TruncateString(di.IfName,           100);
        }
    }
}
