/*
 * Stores and reads profile and host pairs in the DiscoveryProfileIPBulk table, where a row is
 * identified by both values together. The static readers and Insert create entries through the
 * private constructor, and the readers fill them via UpdateData. Delete removes the row that
 * matches the entry's own pair.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
    public class DiscoveryProfileIPBulkEntry : BaseEntry
    {
        public int ProfileID { get; private set; }

        public string Host { get; private set; }

        private DiscoveryProfileIPBulkEntry()
        {
            ProfileID = 0;
            Host = string.Empty;
        }

        /// <summary>
        /// Returns the entry for one profile and host, or null when the query yields no table; more
        /// than one row throws ResultCountException. The obsolete flag is an error, so any call
        /// site fails to compile.
        /// </summary>
        [Obsolete("This method belongs to old discovery process. Used by migration process.", true)]
        public static DiscoveryProfileIPBulkEntry GetIPBulkEntry(int profileID, string host)
        {
            // An empty host is rejected with the same ArgumentNullException as a null host.
            if (string.IsNullOrEmpty(host))
                throw new ArgumentNullException("host");

            DataTable dbData = ExecuteDataTable("SELECT ProfileID, Host FROM DiscoveryProfileIPBulk WHERE ProfileID = @ProfileID AND Host = @Host",
                                                new SqlParameter("@ProfileID", profileID),
                                                new SqlParameter("@Host", host));

            if (dbData == null)
                return null;

            if (dbData.Rows.Count > 1)
                throw new ResultCountException(1, dbData.Rows.Count);

            DiscoveryProfileIPBulkEntry entry = new DiscoveryProfileIPBulkEntry();
            entry.UpdateData(dbData.Rows[0]);
            return entry;
        }

        /// <summary>
        /// Obsolete only as a warning, so callers still compile. Returns every host of the profile;
        /// a null table gives an empty list.
        /// </summary>
        [Obsolete("This method belongs to old discovery process. Used by migrate process.", false)]
        public static ICollection<DiscoveryProfileIPBulkEntry> GetIPBulkByProfile(int profileID)
        {
            DataTable dbData = ExecuteDataTable("SELECT ProfileID, Host FROM DiscoveryProfileIPBulk WHERE ProfileID = @ProfileID",
                                                new SqlParameter("@ProfileID", profileID));

            ICollection<DiscoveryProfileIPBulkEntry> returnVal = new List<DiscoveryProfileIPBulkEntry>();

            if (dbData == null)
                return returnVal;

            foreach (DataRow row in dbData.Rows)
            {
                DiscoveryProfileIPBulkEntry propValue = new DiscoveryProfileIPBulkEntry();
                propValue.UpdateData(row);
                returnVal.Add(propValue);
            }

            return returnVal;
        }

        /// <summary>
        /// Returns null when no row was inserted; otherwise it returns an entry built from the
        /// arguments without reading the row back.
        /// </summary>
        public static DiscoveryProfileIPBulkEntry Insert(int profileID, string host)
        {
            int count = ExecuteNonQuery("INSERT INTO DiscoveryProfileIPBulk (ProfileID, Host) VALUES (@ProfileID, @Host)",
                                        new SqlParameter("@ProfileID", profileID),
                                        new SqlParameter("@Host", host));

            if (count == 0)
                return null;

            return new DiscoveryProfileIPBulkEntry()
            {
                ProfileID = profileID,
                Host = host,
            };
        }

        public bool Delete()
        {
            int count = ExecuteNonQuery("DELETE FROM DiscoveryProfileIPBulk WHERE ProfileID = @ProfileID AND Host = @Host",
                                        new SqlParameter("@ProfileID", this.ProfileID),
                                        new SqlParameter("@Host", this.Host));

            return count > 0;
        }

        /// <summary>
        /// Both columns must be present and non-null, because the casts throw on DBNull.
        /// </summary>
        protected override void UpdateData(DataRow dbData)
        {
            if (dbData == null)
                throw new ArgumentNullException("dbData");

            ProfileID = (int)dbData["ProfileID"];
            Host = (string)dbData["Host"];
        }
    }
}
