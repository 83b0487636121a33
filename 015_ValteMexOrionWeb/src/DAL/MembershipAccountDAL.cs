using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// The Accounts table as the membership and profile providers use it. Account IDs compare without
    /// regard to case, as the database does.
    /// </summary>
    internal static class MembershipAccountDAL
    {
        private const string UserColumns = "AccountID, AccountEnabled, Expires, LastLogin, AccountType, GroupInfo, AccountSID";

        private static readonly Dictionary<string, Dictionary<string, object>> _settingsCache =
            new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The account with this ID, or null.</summary>
        public static OrionMembershipUser GetUser(string accountId, string providerName)
        {
            using (SqlCommand command = SqlHelper.GetTextCommand("SELECT " + UserColumns + " FROM Accounts WHERE AccountID = @AccountID"))
            {
                command.Parameters.AddWithValue("@AccountID", accountId);
                List<OrionMembershipUser> users = ReadUsers(command, providerName);
                return users.Count == 0 ? null : users[0];
            }
        }

        /// <summary>The Windows group accounts, the first to match a user first.</summary>
        public static IEnumerable<OrionMembershipUser> GetAllGroupsByPriority(string providerName)
        {
            using (SqlCommand command = SqlHelper.GetTextCommand("SELECT " + UserColumns + " FROM Accounts WHERE AccountType = @AccountType ORDER BY GroupPriority"))
            {
                command.Parameters.AddWithValue("@AccountType", (int)GroupAccountType.WindowsGroup);
                return ReadUsers(command, providerName);
            }
        }

        /// <summary>
        /// Stores the SID of the account with this ID; when there is none, gives the account with this SID
        /// the ID (a Windows account renamed or made anew). True when an account was changed.
        /// </summary>
        public static bool UpdateAccountIdOrSid(string accountId, string sid)
        {
            using (SqlCommand command = SqlHelper.GetTextCommand(@"IF EXISTS (SELECT AccountID FROM Accounts WHERE AccountID = @AccountID)
    UPDATE Accounts SET AccountSID = @Sid WHERE AccountID = @AccountID
ELSE
    UPDATE Accounts SET AccountID = @AccountID WHERE AccountSID = @Sid"))
            {
                command.Parameters.AddWithValue("@AccountID", accountId);
                command.Parameters.AddWithValue("@Sid", sid);
                bool changed = SqlHelper.ExecuteNonQuery(command) > 0;
                InvalidateCache(accountId);
                return changed;
            }
        }

        /// <summary>
        /// Writes the group member's own account anew as a copy of the group's account, named after the
        /// user and pointing at the group. 0 when done, -1 when the group has no account.
        /// </summary>
        public static int CloneGroupAccountToVirtualUser(string accountId, string groupName)
        {
            using (SqlCommand command = SqlHelper.GetTextCommand(@"SELECT * INTO #VirtualAccount FROM Accounts WHERE AccountID = @GroupName AND AccountType = @GroupType
IF @@ROWCOUNT = 0
    SELECT -1
ELSE
BEGIN
    UPDATE #VirtualAccount SET AccountID = @AccountID, AccountType = @VirtualType, GroupInfo = @GroupName, AccountSID = NULL
    BEGIN TRANSACTION
    DELETE FROM Accounts WHERE AccountID = @AccountID AND AccountType = @VirtualType
    INSERT INTO Accounts SELECT * FROM #VirtualAccount
    COMMIT TRANSACTION
    SELECT 0
END
DROP TABLE #VirtualAccount"))
            {
                command.Parameters.AddWithValue("@AccountID", accountId);
                command.Parameters.AddWithValue("@GroupName", groupName);
                command.Parameters.AddWithValue("@GroupType", (int)GroupAccountType.WindowsGroup);
                command.Parameters.AddWithValue("@VirtualType", (int)GroupAccountType.WindowsVirtual);
                int result = Convert.ToInt32(SqlHelper.ExecuteScalar(command));
                InvalidateCache(accountId);
                return result;
            }
        }

        /// <summary>Deletes the group members' accounts whose group account is gone.</summary>
        public static void CleanupWindowsVirtualAccounts()
        {
            using (SqlCommand command = SqlHelper.GetTextCommand(@"DELETE FROM Accounts WHERE AccountType = @VirtualType
AND NOT EXISTS (SELECT g.AccountID FROM Accounts g WHERE g.AccountType = @GroupType AND g.AccountID = Accounts.GroupInfo)"))
            {
                command.Parameters.AddWithValue("@GroupType", (int)GroupAccountType.WindowsGroup);
                command.Parameters.AddWithValue("@VirtualType", (int)GroupAccountType.WindowsVirtual);
                SqlHelper.ExecuteNonQuery(command);
            }
            lock (_settingsCache)
            {
                _settingsCache.Clear();
            }
        }

        /// <summary>The stored (encrypted) password, or null when there is no such account.</summary>
        public static string GetEncryptedPassword(string accountId)
        {
            using (SqlCommand command = SqlHelper.GetTextCommand("SELECT Password FROM Accounts WHERE AccountID = @AccountID"))
            {
                command.Parameters.AddWithValue("@AccountID", accountId);
                object password = SqlHelper.ExecuteScalar(command);
                return password == null || password == DBNull.Value ? null : password.ToString();
            }
        }

        /// <summary>Stores the encrypted password and records now as the last login.</summary>
        public static bool ChangePassword(string accountId, string encryptedPassword)
        {
            using (SqlCommand command = SqlHelper.GetTextCommand("UPDATE Accounts SET Password = @Password, LastLogin = GETDATE() WHERE AccountID = @AccountID"))
            {
                command.Parameters.AddWithValue("@AccountID", accountId);
                command.Parameters.AddWithValue("@Password", (object)encryptedPassword ?? DBNull.Value);
                bool changed = SqlHelper.ExecuteNonQuery(command) == 1;
                InvalidateCache(accountId);
                return changed;
            }
        }

        /// <summary>
        /// Every column of the account's row by name (DBNull for NULL), empty when there is no such account;
        /// kept until <see cref="InvalidateCache"/>.
        /// </summary>
        public static Dictionary<string, object> GetSettingsForAccount(string accountId)
        {
            lock (_settingsCache)
            {
                Dictionary<string, object> row;
                if (_settingsCache.TryGetValue(accountId, out row))
                    return new Dictionary<string, object>(row, StringComparer.OrdinalIgnoreCase);
            }

            var settings = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            using (SqlCommand command = SqlHelper.GetTextCommand("SELECT * FROM Accounts WHERE AccountID = @AccountID"))
            {
                command.Parameters.AddWithValue("@AccountID", accountId);
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    if (reader.Read())
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                            settings[reader.GetName(i)] = reader.GetValue(i);
                    }
                }
            }

            if (settings.Count > 0)
            {
                lock (_settingsCache)
                {
                    _settingsCache[accountId] = settings;
                }
            }
            return new Dictionary<string, object>(settings, StringComparer.OrdinalIgnoreCase);
        }

        public static void InvalidateCache(string accountId)
        {
            lock (_settingsCache)
            {
                _settingsCache.Remove(accountId ?? String.Empty);
            }
        }

        private static List<OrionMembershipUser> ReadUsers(SqlCommand command, string providerName)
        {
            var users = new List<OrionMembershipUser>();
            using (IDataReader reader = SqlHelper.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    users.Add(new OrionMembershipUser(providerName,
                        DatabaseFunctions.GetString(reader, "AccountID"),
                        "Y".Equals(Convert.ToString(reader["AccountEnabled"]).Trim(), StringComparison.OrdinalIgnoreCase),
                        reader["Expires"] == DBNull.Value ? SqlDateTime.MaxValue.Value : DatabaseFunctions.GetDateTime(reader, "Expires"),
                        DatabaseFunctions.GetDateTime(reader, "LastLogin"),
                        (OrionMembershipAccountType)DatabaseFunctions.GetInt32(reader, "AccountType"),
                        DatabaseFunctions.GetString(reader, "GroupInfo"),
                        DatabaseFunctions.GetString(reader, "AccountSID")));
                }
            }
            return users;
        }
    }
}
