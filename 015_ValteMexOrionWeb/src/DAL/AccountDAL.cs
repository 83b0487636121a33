/*
 * Reads, inserts, updates and deletes rows of the dbo.Accounts table as Account objects, using
 * parameterised text commands from SqlHelper. Insert and update share SetSqlParameters, so both
 * SQL statements must use the same parameter names. Booleans are stored as "Y"/"N" strings and
 * turned back into bools by BoolFromYn on read. Lookups by account ID and by SID both go through
 * GetAccount, which appends a fixed WHERE fragment using @p and maps the first returned row onto a
 * new Account, with defaults for NULL columns. Update requires exactly one affected row; insert
 * and delete do not check the count.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Security.Principal;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// Has no fields; each method builds its own command and disposes it before returning.
    /// </summary>
    internal class AccountDAL : IAccountDAL
    {
        public void InsertAccount(Account account)
        {
            // The column list and the VALUES list are in matching order, and every @name here must
            // be added by SetSqlParameters, so a new column needs a matching parameter there.
            using (var sqlCommand = SqlHelper.GetTextCommand(@"
INSERT INTO [dbo].[Accounts]
           ([AccountID]
           ,[Password]
           ,[Expires]
           ,[AccountEnabled]
           ,[MenuName]
           ,[HomePageViewID]
           ,[DefaultNetObjectID]
           ,[DefaultNetObject]
           ,[SummaryViewID]
           ,[NodeDetailsViewID]
           ,[AllowAdmin]
           ,[AllowNodeManagement]
           ,[AllowCustomize]
           ,[AllowEventClear]
           ,[LastLogin]
           ,[ReportFolder]
           ,[LimitationID1]
           ,[LimitationID2]
           ,[LimitationID3]
           ,[ToolsetIntegration]
           ,[DisableSessionTimeout]
           ,[AccountType]
           ,[GroupInfo]
           ,[GroupPriority]
           ,[AccountSID])
     VALUES
           (@AccountID
           ,@Password
           ,@Expires
           ,@AccountEnabled
           ,@MenuName
           ,@HomePageViewID
           ,@DefaultNetObjectID
           ,@DefaultNetObject
           ,@SummaryViewID
           ,@NodeDetailsViewID
           ,@AllowAdmin
           ,@AllowNodeManagement
           ,@AllowCustomize
           ,@AllowEventClear
           ,@LastLogin
           ,@ReportFolder
           ,@LimitationID1
           ,@LimitationID2
           ,@LimitationID3
           ,@ToolsetIntegration
           ,@DisableSessionTimeout
           ,@AccountType
           ,@GroupInfo
           ,@GroupPriority
           ,@AccountSID)
"))
            {
                SetSqlParameters(sqlCommand, account);
                SqlHelper.ExecuteNonQuery(sqlCommand);
            }
            
        }

        /// <summary>
        /// Adds all 25 named parameters for both the INSERT and the UPDATE; in the UPDATE,
        /// AccountID is used only in the WHERE clause, so the row key cannot be changed through
        /// this path.
        /// </summary>
        private static void SetSqlParameters(SqlCommand command, Account account)
        {
            command.Parameters.AddWithValue("AccountID", account.AccountID);
            // The Password column receives EncryptedPassword exactly as the Account holds it;
            // nothing in this class encrypts or decrypts it.
            command.Parameters.AddWithValue("Password", account.EncryptedPassword);
            command.Parameters.AddWithValue("Expires", account.Expires);
            command.Parameters.AddWithValue("AccountEnabled",
                                            YnFromBool(account.AccountEnabled));
            // A null MenuName becomes DBNull because AddWithValue with a plain null leaves the
            // parameter without a value, and the command then fails for a missing parameter;
            // GroupInfo and AccountSid below get the same treatment.
            command.Parameters.AddWithValue("MenuName", account.MenuName ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("HomePageViewID", account.HomePageViewID);
            command.Parameters.AddWithValue("DefaultNetObjectID", account.DefaultNetObjectID);
            command.Parameters.AddWithValue("DefaultNetObject", account.DefaultNetObject);
            command.Parameters.AddWithValue("SummaryViewID", account.SummaryViewID);
            command.Parameters.AddWithValue("NodeDetailsViewID", account.NodeDetailsViewID);
            command.Parameters.AddWithValue("AllowAdmin",
                                            YnFromBool(account.AllowAdmin));
            command.Parameters.AddWithValue("AllowNodeManagement",
                                            YnFromBool(account.AllowNodeManagement));
            command.Parameters.AddWithValue("AllowCustomize",
                                            YnFromBool(account.AllowCustomize));
            command.Parameters.AddWithValue("AllowEventClear",
                                            YnFromBool(account.AllowEventClear));
            command.Parameters.AddWithValue("LastLogin", account.LastLogin);
            command.Parameters.AddWithValue("ReportFolder", account.ReportFolder);
            command.Parameters.AddWithValue("LimitationID1", account.LimitationID1);
            command.Parameters.AddWithValue("LimitationID2", account.LimitationID2);
            command.Parameters.AddWithValue("LimitationID3", account.LimitationID3);
            command.Parameters.AddWithValue("ToolsetIntegration",
                                            YnFromBool(account.ToolsetIntegration));
            command.Parameters.AddWithValue("DisableSessionTimeout",
                                            YnFromBool(account.DisableSessionTimeout));
            // The enum is sent as an int, but GetAccount reads it back with GetInt16, so the
            // stored column is expected to hold a 16-bit value.
            command.Parameters.AddWithValue("AccountType", (int)account.AccountType);
            command.Parameters.AddWithValue("GroupInfo", account.GroupInfo ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("GroupPriority", account.GroupPriority);
            command.Parameters.AddWithValue("AccountSID", account.AccountSid ?? (object)DBNull.Value);
        }

        public Account GetAccountByAccountID(string accountID)
        {
            return GetAccount("AccountID = @p", accountID);
        }

        public Account GetAccountBySid(SecurityIdentifier sid)
        {
            // SecurityIdentifier.ToString yields the SDDL text form, so AccountSID must be stored
            // in that same string form for a match.
            return GetAccount("AccountSID = @p", sid.ToString());
        }

        private static Account GetAccount(string whereClause, object paramValue)
        {
            using (var sqlCommand =
                SqlHelper.GetTextCommand(
                    "SELECT [AccountID],[Password],[Expires],[AccountEnabled],[MenuName],[HomePageViewID],[DefaultNetObjectID],[DefaultNetObject],[SummaryViewID],\r\n[NodeDetailsViewID],[AllowAdmin],[AllowNodeManagement],[AllowCustomize],[AllowEventClear],[LastLogin],[ReportFolder],[LimitationID1],[LimitationID2],[LimitationID3],\r\n[ToolsetIntegration],[DisableSessionTimeout],[AccountType],[GroupInfo],[GroupPriority],[AccountSID]\r\nFROM [dbo].[Accounts]\r\nWHERE " +
                    whereClause))
            {
                sqlCommand.Parameters.AddWithValue("p", paramValue);
                using (var reader = SqlHelper.ExecuteReader(sqlCommand))
                {
                    if (reader.Read())
                    {
                        // Convert.ToString turns a DBNull column into an empty string, so nullable
                        // text columns come back as "" rather than null. AccountID is cast
                        // directly and so must not be NULL. A NULL Expires becomes the largest SQL
                        // datetime, and a NULL LastLogin becomes the smallest.
                        return new Account()
                            {
                                AccountID = (string)reader["AccountID"],
                                EncryptedPassword = Convert.ToString(reader["Password"]),
                                Expires = GetDateTime(reader, "Expires", SqlDateTime.MaxValue.Value),
                                AccountEnabled = BoolFromYn(reader["AccountEnabled"]),
                                MenuName = Convert.ToString(reader["MenuName"]),
                                HomePageViewID = GetInt(reader, "HomePageViewID"),
                                DefaultNetObjectID = Convert.ToString(reader["DefaultNetObjectID"]),
                                DefaultNetObject = Convert.ToString(reader["DefaultNetObject"]),
                                SummaryViewID = GetInt(reader, "SummaryViewID"),
                                NodeDetailsViewID = GetInt(reader, "NodeDetailsViewID"),
                                AllowAdmin = BoolFromYn(reader["AllowAdmin"]),
                                AllowNodeManagement = BoolFromYn(reader["AllowNodeManagement"]),
                                AllowCustomize = BoolFromYn(reader["AllowCustomize"]),
                                AllowEventClear = BoolFromYn(reader["AllowEventClear"]),
                                LastLogin = GetDateTime(reader, "LastLogin", SqlDateTime.MinValue.Value),
                                ReportFolder = Convert.ToString(reader["ReportFolder"]),
                                LimitationID1 = GetInt(reader, "LimitationID1"),
                                LimitationID2 = GetInt(reader, "LimitationID2"),
                                LimitationID3 = GetInt(reader, "LimitationID3"),
                                ToolsetIntegration = BoolFromYn(reader["ToolsetIntegration"]),
                                DisableSessionTimeout = BoolFromYn(reader["DisableSessionTimeout"]),
                                AccountType =
                                    (GroupAccountType)GetShort(reader, "AccountType"),
                                GroupInfo = Convert.ToString(reader["GroupInfo"]),
                                GroupPriority = GetShort(reader, "GroupPriority"),
                                AccountSid = Convert.ToString(reader["AccountSID"]),
                            };
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the column by name; NULL yields defaultValue (0 unless given), otherwise
        /// GetInt16, which requires the stored value to be a 16-bit integer. GetInt and GetDateTime
        /// below follow the same pattern for their types.
        /// </summary>
        private static short GetShort(IDataReader reader, string name, short defaultValue = 0)
        {
            var ordinal = reader.GetOrdinal(name);
            return reader.IsDBNull(ordinal) ? defaultValue : reader.GetInt16(ordinal);
        }

        private static int GetInt(IDataReader reader, string name, int defaultValue = 0)
        {
            var ordinal = reader.GetOrdinal(name);
            return reader.IsDBNull(ordinal) ? defaultValue : reader.GetInt32(ordinal);
        }

        private static DateTime GetDateTime(IDataReader reader, string name, DateTime defaultValue)
        {
            var ordinal = reader.GetOrdinal(name);
            return reader.IsDBNull(ordinal) ? defaultValue : reader.GetDateTime(ordinal);
        }

        /// <summary>
        /// Overwrites every column except AccountID from the given account. The row count check
        /// turns both a missing AccountID (0 rows) and a duplicated one (more than 1 row) into an
        /// InvalidOperationException.
        /// </summary>
        public void UpdateAccount(Account account)
        {
            using (var sqlCommand = SqlHelper.GetTextCommand(
                @"UPDATE [dbo].[Accounts]
   SET [Password] = @Password
      ,[Expires] = @Expires
      ,[AccountEnabled] = @AccountEnabled
      ,[MenuName] = @MenuName
      ,[HomePageViewID] = @HomePageViewID
      ,[DefaultNetObjectID] = @DefaultNetObjectID
      ,[DefaultNetObject] = @DefaultNetObject
      ,[SummaryViewID] = @SummaryViewID
      ,[NodeDetailsViewID] = @NodeDetailsViewID
      ,[AllowAdmin] = @AllowAdmin
      ,[AllowNodeManagement] = @AllowNodeManagement
      ,[AllowCustomize] = @AllowCustomize
      ,[AllowEventClear] = @AllowEventClear
      ,[LastLogin] = @LastLogin
      ,[ReportFolder] = @ReportFolder
      ,[LimitationID1] = @LimitationID1
      ,[LimitationID2] = @LimitationID2
      ,[LimitationID3] = @LimitationID3
      ,[ToolsetIntegration] = @ToolsetIntegration
      ,[DisableSessionTimeout] = @DisableSessionTimeout
      ,[AccountType] = @AccountType
      ,[GroupInfo] = @GroupInfo
      ,[GroupPriority] = @GroupPriority
      ,[AccountSID] = @AccountSID
 WHERE [AccountID] = @AccountID"))
            {
                SetSqlParameters(sqlCommand, account);
                int count = SqlHelper.ExecuteNonQuery(sqlCommand);
                if (count != 1)
                {
                    throw new InvalidOperationException("Failed to modify account " + account.AccountID);
                }
            }

        }

        /// <summary>
        /// Unlike update, the affected-row count is ignored, so deleting an unknown ID completes
        /// without error.
        /// </summary>
        public void DeleteAccount(string accountID)
        {
            using (var sqlCommand = SqlHelper.GetTextCommand(@"DELETE FROM [Accounts] WHERE [AccountID] = @AccountID"))
            {
                sqlCommand.Parameters.AddWithValue("AccountID", accountID);
                SqlHelper.ExecuteNonQuery(sqlCommand);
            }
            
        }

        /// <summary>
        /// "as string" yields null for DBNull or non-string values, which becomes "" and so false.
        /// Only "Y" in either case is true; "N", "", NULL and any other text are false.
        /// </summary>
        private static bool BoolFromYn(object value)
        {
            string Y = "Y";
            return Y.Equals(value as string ?? "", StringComparison.OrdinalIgnoreCase);
        }

        private static string YnFromBool(bool value)
        {
            return value ? "Y" : "N";
        }
    }
}
