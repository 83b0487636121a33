using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// Data access for the navigation tabs: Tabs (ID, Name, TabPosition, TabImageAppPath, DefaultMenuBar) and the
    /// per-account UserTabs (AccountID, TabID, MenuBarID, TabPosition). A tab an account has no UserTabs row for
    /// shows the tab's own position and default menu bar; the menu bar 'none' hides the tab.
    /// </summary>
    internal static class TabDAL
    {
        private const string NoneBar = "none";

        private const string UserTabsSql = @"SELECT t.ID, t.Name, t.TabImageAppPath, @AccountID AS AccountID,
    ISNULL(ut.MenuBarID, t.DefaultMenuBar) AS MenuBarID, ISNULL(ut.TabPosition, t.TabPosition) AS TabPosition
FROM Tabs t LEFT JOIN UserTabs ut ON ut.TabID = t.ID AND ut.AccountID = @AccountID";

        // The links of the menu items on the bars the account sees on its tabs.
        private const string AccountLinksSql = @"SELECT mi.Link FROM (" + UserTabsSql + @") tabs
INNER JOIN MenuBars mb ON mb.MenuName = tabs.MenuBarID
INNER JOIN MenuItems mi ON mi.MenuItemID = mb.MenuItemID";

        public static void GetAllTabs(Action<IDataReader> readRow)
        {
            Read(SqlHelper.GetTextCommand("SELECT ID, Name FROM Tabs ORDER BY TabPosition"), readRow);
        }

        public static void GetTab(int tabId, Action<IDataReader> readRow)
        {
            SqlCommand command = SqlHelper.GetTextCommand("SELECT ID, Name FROM Tabs WHERE ID = @TabID");
            command.Parameters.AddWithValue("@TabID", tabId);
            Read(command, readRow);
        }

        /// <summary>The tab as each account that has its own settings for it sees it.</summary>
        public static void GetTabs(int tabId, Action<IDataReader> readRow)
        {
            SqlCommand command = SqlHelper.GetTextCommand(@"SELECT t.ID, t.Name, t.TabImageAppPath, ut.AccountID, ut.MenuBarID, ut.TabPosition
FROM UserTabs ut INNER JOIN Tabs t ON t.ID = ut.TabID WHERE ut.TabID = @TabID ORDER BY ut.AccountID");
            command.Parameters.AddWithValue("@TabID", tabId);
            Read(command, readRow);
        }

        public static void GetTabs(string accountId, bool includeNoneBars, Action<IDataReader> readRow)
        {
            SqlCommand command = SqlHelper.GetTextCommand("SELECT * FROM (" + UserTabsSql + @") tabs
WHERE @IncludeNone = 1 OR ISNULL(tabs.MenuBarID, '') <> @None ORDER BY tabs.TabPosition");
            command.Parameters.AddWithValue("@AccountID", accountId ?? String.Empty);
            command.Parameters.AddWithValue("@IncludeNone", includeNoneBars);
            command.Parameters.AddWithValue("@None", NoneBar);
            Read(command, readRow);
        }

        public static string GetCurrentBarName(string accountId, int tabId)
        {
            using (SqlCommand command = SqlHelper.GetTextCommand("SELECT MenuBarID FROM (" + UserTabsSql + ") tabs WHERE tabs.ID = @TabID"))
            {
                command.Parameters.AddWithValue("@AccountID", accountId);
                command.Parameters.AddWithValue("@TabID", tabId);
                object bar = SqlHelper.ExecuteScalar(command);
                return bar == null || bar == DBNull.Value ? null : bar.ToString().Trim();
            }
        }

        public static void SetPositionById(string accountId, int tabId, int position)
        {
            SaveUserTab(accountId, tabId, "TabPosition", position);
        }

        public static void AssignBarToTab(string accountId, int tabId, string menuBar)
        {
            SaveUserTab(accountId, tabId, "MenuBarID", menuBar);
        }

        /// <summary>Drops the account's bar for the tab, so the tab's default bar shows again.</summary>
        public static void UnassignMenuBar(string accountId, int tabId)
        {
            SaveUserTab(accountId, tabId, "MenuBarID", DBNull.Value);
        }

        /// <summary>True when a menu item on the account's bars links to exactly this URL.</summary>
        public static bool CheckViewPermission(string accountId, string url)
        {
            return SqlHelper.ExecuteExistsParams(AccountLinksSql + " WHERE mi.Link = @Url",
                new SqlParameter("@AccountID", accountId), new SqlParameter("@Url", url));
        }

        /// <summary>True when a menu item on the account's bars links to this page, whatever its query string.</summary>
        public static bool CheckPagePermission(string accountId, string url)
        {
            return SqlHelper.ExecuteExistsParams(AccountLinksSql + " WHERE mi.Link = @Url OR mi.Link LIKE @Url + '?%'",
                new SqlParameter("@AccountID", accountId), new SqlParameter("@Url", PagePath(url)));
        }

        /// <summary>True when a menu item on a menu bar links to this page.</summary>
        public static bool IsUrlExists(string url)
        {
            return SqlHelper.ExecuteExistsParams(@"SELECT mi.Link FROM MenuBars mb INNER JOIN MenuItems mi ON mi.MenuItemID = mb.MenuItemID
WHERE mi.Link = @Url OR mi.Link LIKE @Url + '?%'", new SqlParameter("@Url", PagePath(url)));
        }

        public static bool IsTabExists(int tabId)
        {
            return SqlHelper.ExecuteExistsParams("SELECT ID FROM Tabs WHERE ID = @TabID", new SqlParameter("@TabID", tabId));
        }

        /// <summary>The default menu bar of the tab with this name, or null.</summary>
        public static string CheckTabBarName(string tabName)
        {
            using (SqlCommand command = SqlHelper.GetTextCommand("SELECT DefaultMenuBar FROM Tabs WHERE Name = @Name"))
            {
                command.Parameters.AddWithValue("@Name", tabName);
                object bar = SqlHelper.ExecuteScalar(command);
                return bar == null || bar == DBNull.Value ? null : bar.ToString().Trim();
            }
        }

        private static string PagePath(string url)
        {
            int query = (url ?? String.Empty).IndexOf('?');
            return query < 0 ? url : url.Substring(0, query);
        }

        private static void SaveUserTab(string accountId, int tabId, string column, object value)
        {
            // column is one of this class's constants, never caller input
            using (SqlCommand command = SqlHelper.GetTextCommand(String.Format(@"UPDATE UserTabs SET {0} = @Value WHERE AccountID = @AccountID AND TabID = @TabID
IF @@ROWCOUNT = 0
BEGIN
    INSERT INTO UserTabs (AccountID, TabID, MenuBarID, TabPosition)
    SELECT @AccountID, ID, DefaultMenuBar, TabPosition FROM Tabs WHERE ID = @TabID
    UPDATE UserTabs SET {0} = @Value WHERE AccountID = @AccountID AND TabID = @TabID
END", column)))
            {
                command.Parameters.AddWithValue("@AccountID", accountId);
                command.Parameters.AddWithValue("@TabID", tabId);
                command.Parameters.AddWithValue("@Value", value);
                SqlHelper.ExecuteNonQuery(command);
            }
        }

        private static void Read(SqlCommand command, Action<IDataReader> readRow)
        {
            using (command)
            using (IDataReader reader = SqlHelper.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    readRow(reader);
                }
            }
        }
    }
}
