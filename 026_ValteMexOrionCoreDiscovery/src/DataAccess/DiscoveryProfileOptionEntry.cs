/*
 * Maps rows of DiscoveryProfileOptions to objects that can be read, inserted or deleted but not
 * edited; each row pairs a profile with one option stored as an int OptionID. UpdateData converts
 * OptionID back to the DiscoveryProfileOption enum, and every write casts the enum to int, so the
 * table and the enum share numeric values. None is the placeholder for an unloaded entry and is
 * refused by Insert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
    public class DiscoveryProfileOptionEntry : BaseEntry
    {
        #region Public Properties/Attributes
        public int ProfileID { get; private set; }
        public DiscoveryProfileOption OptionType { get; private set; }
        #endregion Public Properties

        #region Private Constructor
        private DiscoveryProfileOptionEntry()
        {
            this.ProfileID = 0;
            this.OptionType = DiscoveryProfileOption.None;
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// Obsolete as a warning only. Returns null when no table comes back and throws
        /// ResultCountException(1, n) when more than one row matches the profile and option pair.
        /// </summary>
        [Obsolete("This method belongs to old discovery process. Used in migration process.", false)]
        public static DiscoveryProfileOptionEntry GetDiscoveryOption(int profileID, DiscoveryProfileOption optionType)
        {
            var table = ExecuteDataTable("SELECT ProfileID, OptionID FROM DiscoveryProfileOptions WHERE ProfileID = @ProfileID AND OptionID = @OptionID",
                                        new SqlParameter("@ProfileID", profileID),
                                        new SqlParameter("@OptionID", (int)optionType));
            if (table == null) return null;
            if (table.Rows.Count > 1) { throw new ResultCountException(1, table.Rows.Count); }

            DiscoveryProfileOptionEntry options = new DiscoveryProfileOptionEntry();
            options.UpdateData(table.Rows[0]);
            return options;
        }

        /// <summary>
        /// Returns every option row for the profile in database order, or an empty list when no
        /// table comes back.
        /// </summary>
        public static ICollection<DiscoveryProfileOptionEntry> GetDiscoveryOptionsByProfile(int profileID)
        {
            var table = ExecuteDataTable("SELECT ProfileID, OptionID FROM DiscoveryProfileOptions WHERE ProfileID = @ProfileID",
                                        new SqlParameter("@ProfileID", profileID));

            ICollection<DiscoveryProfileOptionEntry> entries = new List<DiscoveryProfileOptionEntry>();
            if (table == null) return entries;

            foreach (DataRow row in table.Rows)
            {
                DiscoveryProfileOptionEntry entry = new DiscoveryProfileOptionEntry();
                entry.UpdateData(row);
                entries.Add(entry);
            }
            return entries;
        }

        public static DiscoveryProfileOptionEntry Insert(int profileID, DiscoveryProfileOption optionType)
        {
            // None is refused because it is the value the constructor gives an entry that has not
            // been loaded.
            if (optionType == DiscoveryProfileOption.None) { throw new ArgumentException("DiscoveryOptionTypes.None is not a value that can be assigned to a discovery configuration.", "optiontype"); }

            var rows = ExecuteNonQuery("INSERT INTO DiscoveryProfileOptions (ProfileID, OptionID) VALUES (@ProfileID, @OptionID)",
                                    new SqlParameter("@ProfileID", profileID),
                                    new SqlParameter("@OptionID", (int)optionType));
            // Zero affected rows gives null.
            if (rows == 0) return null;

            return new DiscoveryProfileOptionEntry { ProfileID = profileID, OptionType = optionType };
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Deletes by profile and option number; returns false if nothing matched, e.g. when the
        /// option was already removed.
        /// </summary>
        public bool Delete()
        {
            var rows = ExecuteNonQuery("DELETE FROM DiscoveryProfileOptions WHERE ProfileID = @ProfileID AND OptionID = @OptionID",
                    new SqlParameter("@ProfileID", this.ProfileID),
                    new SqlParameter("@OptionID", (int)this.OptionType));
            return (rows > 0);
        }
        #endregion Public Methods

        #region Protected Methods
        protected override void UpdateData(DataRow dbData)
        {
            if (dbData == null) { throw new ArgumentNullException("dbData"); }

            this.ProfileID = (int)dbData["ProfileID"];
            // Enum.ToObject does not check the int against the defined members, so an unknown
            // OptionID still yields an enum value rather than throwing.
            this.OptionType = (DiscoveryProfileOption)Enum.ToObject(typeof(DiscoveryProfileOption), (int)dbData["OptionID"]);
        }
        #endregion
    }
}
