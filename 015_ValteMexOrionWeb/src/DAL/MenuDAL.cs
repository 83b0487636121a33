/*
 * Reads and edits menu data in SQL Server: MenuItems rows hold each link, MenuBars rows place
 * items in a named bar at a 1-based Position, and UserTabMenu rows list items per account and tab.
 * Each method builds a text command through SqlHelper, binds parameters, and turns rows into
 * MenuItem objects with ConstructFromReader. The item listing methods for all items and for a
 * named bar also drop items whose feature is switched off, using a RemoteFeatureManager that is
 * created lazily and shared by all callers. The bar editing methods keep positions numbered from
 * 1, and ReorderItems can close gaps that removals leave behind.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Logging;

namespace ValteMex.Orion.Web.DAL
{
  internal static class MenuDAL
  {
    /// <summary>
    /// Shared logger for every method here; read methods log and return null or a partial list
    /// instead of throwing.
    /// </summary>
    public static readonly Log myLog = new Log();
    /// <summary>
    /// Created on first use by IsMenuItemAllowed and kept for later calls; it stays null if
    /// construction threw, and the next call tries again.
    /// </summary>
    private static RemoteFeatureManager featureManager;
    /// <summary>
    /// Link fragments that IsMenuItemAllowed searches for, case-insensitively and anywhere in the
    /// link, to hide the Syslog and Traps pages.
    /// </summary>
    private const string SYSLOG_MENU_ITEM_LINK = "Syslog.aspx";
    private const string TRAPS_MENU_ITEM_LINK = "Traps.aspx";

	// -------------------function GetItem-----------------
	public static MenuItem GetItem(int menuItemID)
	{
		// Any exception, including one from ConstructFromReader's caller chain or the database, is
		// logged and turned into a null result, so callers cannot tell a missing row from a
		// failure.
		try
		{
			string strSql = @"SELECT * FROM MenuItems WHERE MenuItemID=@MenuItemID";
			using (SqlCommand cmd = SqlHelper.GetTextCommand(strSql))
			{
				cmd.Parameters.AddWithValue("@MenuItemID", menuItemID);
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					if (reader.Read())
					{
						// Only the first row is used; MenuItemID is expected to be unique.
						return ConstructFromReader(reader);
					}
					else
					{
						return null;
					}
				}
			}
		}
		catch (Exception ex)
		{
			myLog.ErrorFormat("Caught exception while attempting to get MenuItem {0}: {1}",
				menuItemID, ex);
			return null;
		}
	}

	// -------------------function GetAllMenuBars-----------------
	public static IEnumerable<MenuBar> GetAllMenuBars()
	{
		// Errors from the query itself are not caught here and reach the caller; only a failure
		// building a single MenuBar is logged and skipped.
		List<MenuBar> items = new List<MenuBar>();
		string strSql = @"SELECT DISTINCT MenuName FROM MenuBars";
		using (SqlCommand cmd = SqlHelper.GetTextCommand(strSql))
		{
			using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
			{
				while (reader.Read())
				{
					try
					{
						items.Add(new MenuBar(reader["MenuName"].ToString()));
					}
					catch (Exception ex)
					{
						myLog.ErrorFormat("Failure constructing menu item: {0}", ex);
					}
				}
				return items;
			}
		}
	}

	// -------------------function GetMenuBarByExternalWebSite-----------------
	public static string GetMenuBarByExternalWebSite(int siteId)
	{
		string menu = string.Empty;
		string strSql = @"SELECT MenuName
                                 FROM MenuBars
                                 INNER JOIN MenuItems ON MenuItems.MenuItemID = MenuBars.MenuItemID
                                 WHERE MenuItems.Link = @Link";
		using (SqlCommand cmd = SqlHelper.GetTextCommand(strSql))
		{
			// The link must match exactly, for example siteId 5 gives
			// "/Orion/External.aspx?Site=5"; an empty string is returned when no bar holds such an
			// item.
			cmd.Parameters.AddWithValue("@Link", "/Orion/External.aspx?Site=" + siteId);
			using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
			{
				if (reader.Read())
				{
					try
					{
						menu = reader["MenuName"].ToString();
					}
					catch (Exception ex)
					{
						myLog.ErrorFormat("Failure constructing menu item: {0}", ex);
					}
				}
				return menu;
			}
		}
	}

	// -------------------function GetAllMenuItems-----------------
    public static IEnumerable<MenuItem> GetAllMenuItems()
    {
      // The list is created before the try so that rows read before a failure are still returned.
      List<MenuItem> menus = new List<MenuItem>();
      try
      {
        string strSql = @"SELECT * FROM MenuItems";
        using (SqlCommand cmd = SqlHelper.GetTextCommand(strSql))
        {
          using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
          {
              while (reader.Read())
              {
                  MenuItem menu = ConstructFromReader(reader);
                  // Rows that fail to convert come back as null and are skipped, as are items
                  // hidden by a disabled feature.
                  if (menu != null && IsMenuItemAllowed(menu))
                      menus.Add(menu);
              }
            return menus;
          }
        }
      }
      catch (Exception ex)
      {
        myLog.ErrorFormat("Caught Exception while getting all MenuItems: {0}", ex);
        return menus;
      }
    }

    // -------------------function GetItemsByMenuName-----------------
    public static IEnumerable<MenuItem> GetItemsByMenuName(string menuName)
    {
      List<MenuItem> items = new List<MenuItem>();
      try
      {
        // Rows come back in bar order because of ORDER BY Position; ReorderItems and
        // CreateNewMenuBar depend on this list.
        string strSql = @"SELECT * FROM MenuItems INNER JOIN MenuBars ON MenuItems.MenuItemID=MenuBars.MenuItemID
                                     WHERE MenuBars.MenuName = @menuName ORDER BY Position";
        using (SqlCommand cmd = SqlHelper.GetTextCommand(strSql))
        {
          cmd.Parameters.AddWithValue("@menuName", menuName);
          using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
          {
              while (reader.Read())
              {
                  MenuItem menu = ConstructFromReader(reader);
                  if (menu != null && IsMenuItemAllowed(menu))
                      items.Add(menu);
              }
            return items;
          }
        }
      }
      catch (Exception ex)
      {
        myLog.ErrorFormat("Caught exception while attempting to get MenuItems for menu {0}: {1}", menuName, ex);
        return items;
      }
    }

	// -------------------function GetTabItemsByUser-----------------
	public static IEnumerable<MenuItem> GetTabItemsByUser(int tabid, string userName)
	{
		List<MenuItem> items = new List<MenuItem>();
		try
		{
			// AccountID is compared with LIKE, so the user name is matched as a pattern; unlike
			// the other listings, these items are not filtered by IsMenuItemAllowed.
			string strSql = @"SELECT * FROM MenuItems INNER JOIN UserTabMenu ON MenuItems.MenuItemID=UserTabMenu.MenuItemID
WHERE UserTabMenu.AccountID LIKE @UserName AND UserTabMenu.TabID=@TabId
ORDER BY MenuItemPosition";
			using (SqlCommand cmd = SqlHelper.GetTextCommand(strSql))
			{
				cmd.Parameters.AddWithValue("@UserName", userName);
				cmd.Parameters.AddWithValue("@TabId", tabid);
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					while (reader.Read())
					{
						MenuItem menu = ConstructFromReader(reader);
						if (menu != null)
							items.Add(menu);
					}
					return items;
				}
			}
		}
		catch (Exception ex)
		{
			myLog.ErrorFormat("Caught exception while attempting to get MenuItems for user {0}: {1}",
				userName, ex);
			return items;
		}
	}

	// -------------------function UpdateItem-----------------
    public static void UpdateItem(MenuItem item)
    {
      if (item == null)
      {
        throw new ArgumentNullException("item");
      }
      // Zero and negative IDs are refused because only stored rows, which come from an identity
      // column, can be updated.
      if (item.MenuItemID < 1)
      {
        throw new ArgumentException("MenuItem must have a positive MenuItemID.", "item");
      }
      string strSql = @"UPDATE MenuItems SET Title=@Title, Link=@Link, System=@System, 
                                            NewWindow=@NewWindow, Description=@Description
                                            WHERE MenuItemID=@MenuItemID";
      using (SqlCommand cmd = SqlHelper.GetTextCommand(strSql))
      {
        cmd.Parameters.AddWithValue("@Title", item.Title);
        cmd.Parameters.AddWithValue("@Link", item.LinkTarget);
        // Booleans are stored as "Y" or "N", matching what ConstructFromReader reads back.
        cmd.Parameters.AddWithValue("@System", item.IsSystem ? "Y" : "N");
        cmd.Parameters.AddWithValue("@NewWindow", item.OpenInNewWindow ? "Y" : "N");
        cmd.Parameters.AddWithValue("@Description", item.Description);
        cmd.Parameters.AddWithValue("@MenuItemID", item.MenuItemID);
        int rowsAffected = SqlHelper.ExecuteNonQuery(cmd);

        // A row count other than one is logged but not thrown, so the caller gets no signal that
        // nothing changed.
        if (1 != rowsAffected)
        {
          myLog.ErrorFormat("Problem encountered while updating MenuItems table; " +
            "MenuItemID={0}, rows affected = {1}.", item.MenuItemID, rowsAffected);
        }
      }
    }

	// -------------------function CreateNew-----------------
    public static MenuItem CreateNew(string title, string linkTarget,
      bool isSystem, bool newWindow, string description)
    {
      // The INSERT and SELECT Scope_Identity() run as one batch, so the scalar result is the
      // identity created by this insert.
      string strSql = @"INSERT INTO MenuItems (Title, Link, System, NewWindow, Description) VALUES 
                                    (@Title, @Link, @System, @NewWindow, @Description)
									SELECT Scope_Identity();";
      using (SqlCommand cmd = SqlHelper.GetTextCommand(strSql))
      {
          try
          {
              cmd.Parameters.AddWithValue("@Title", title);
              cmd.Parameters.AddWithValue("@Link", linkTarget);
              cmd.Parameters.AddWithValue("@System", isSystem ? "Y" : "N");
              cmd.Parameters.AddWithValue("@NewWindow", newWindow ? "Y" : "N");
              cmd.Parameters.AddWithValue("@Description", description);
              int returnValue = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd));
              // The new row is read back through GetItem, so the returned object shows what was
              // stored; any failure in these steps gives null.
              return GetItem(returnValue);
          }
          catch (Exception ex)
          {
              myLog.Error("Problem encountered while inserting into MenuItems table",ex);
              return null;
          }
      }
    }

	// -------------------function Delete-----------------
    public static void Delete(MenuItem item)
    {
      // Only the MenuItems row is deleted; MenuBars rows pointing at this ID are left for other
      // methods to handle.
      string strSql = @"DELETE FROM MenuItems WHERE MenuItemID=@MenuItemID";
      using (SqlCommand cmd = SqlHelper.GetTextCommand(strSql))
      {
        cmd.Parameters.AddWithValue("@MenuItemID", item.MenuItemID);
        int rowsAffected = SqlHelper.ExecuteNonQuery(cmd);
        if (rowsAffected == 0)
        {
          myLog.ErrorFormat("Attempted delete of MenuItem {0} failed; item does not exist.", item.MenuItemID);
        }
      }
    }

	// -------------------function CreateNewMenuBar-----------------
    public static void CreateNewMenuBar(string menuName, IEnumerable<MenuItem> items)
    {
      if (string.IsNullOrEmpty(menuName))
      {
        throw new ArgumentNullException("menuName");
      }
      if (items == null)
      {
        throw new ArgumentNullException("items");
      }

      // Whether the bar exists is judged from GetItemsByMenuName, so only rows that convert and
      // pass IsMenuItemAllowed count.
      List<MenuItem> itemList = new List<MenuItem>(GetItemsByMenuName(menuName));
      if (itemList.Count > 0)
      {
        throw new ArgumentException("Menu already exists.", "menuName");
      }
      // The VALUES list has no column names, so it depends on MenuBars having the columns
      // MenuName, MenuItemID, Position in that order.
      string strSql = @"INSERT INTO MenuBars VALUES (@MenuName, @MenuItemID, @Position)";
      using (SqlCommand cmd = SqlHelper.GetTextCommand(strSql))
      {
        cmd.Parameters.AddWithValue("@MenuName", menuName);
        cmd.Parameters.Add("@MenuItemID", SqlDbType.Int);
        cmd.Parameters.Add("@Position", SqlDbType.SmallInt);
        // Positions start at 1 and follow the order of items; the same command is run once per
        // item with new parameter values.
        int i = 1;
        foreach (MenuItem item in items)
        {
          cmd.Parameters["@Position"].Value = i;
          cmd.Parameters["@MenuItemID"].Value = item.MenuItemID;
          SqlHelper.ExecuteNonQuery(cmd);
          i++;
        }
      }
      return;
    }

	// -------------------function InsertIntoMenu-----------------
    public static void InsertIntoMenu(string menuName, MenuItem item, int index)
    {
      if (string.IsNullOrEmpty(menuName))
      {
        throw new ArgumentNullException("menuName");
      }
      if (item == null)
      {
        throw new ArgumentNullException("item");
      }
      if (index < 0)
      {
        throw new ArgumentException("Index must not be negative.", "index");
      }
      // One command runs three statements in turn; parameters added earlier stay attached, so
      // @MenuName serves all three.
      using (SqlCommand cmd = SqlHelper.GetTextCommand(""))
      {
        cmd.CommandText = "SELECT MAX(Position) FROM MenuBars WHERE MenuName LIKE @MenuName";
        cmd.Parameters.AddWithValue("@MenuName", menuName);
        // The current highest position stands in for the item count. For an unknown menu MAX is
        // NULL and is treated as 0, so only index 0 is accepted.
        object maxPosition = SqlHelper.ExecuteScalar(cmd);
        int rows = Convert.IsDBNull(maxPosition) ? 0 : Convert.ToInt32(maxPosition);
        if (index > rows)
        {
          throw new ArgumentException("Index must be less than or equal to the number of items.", "index");
        }
        // index is 0-based while Position is 1-based: for positions 1 to 3 and index 1, rows at 2
        // and 3 move to 3 and 4 and the new item takes position 2.
        cmd.CommandText = "UPDATE MenuBars SET Position = Position + 1 WHERE MenuName LIKE @MenuName AND Position >= @Index";
        cmd.Parameters.AddWithValue("@Index", index + 1);
        SqlHelper.ExecuteNonQuery(cmd);
        cmd.CommandText = "INSERT INTO MenuBars (MenuName, MenuItemID, Position) VALUES (@MenuName, @MenuItemID, @Index)";
        cmd.Parameters.AddWithValue("@MenuItemID", item.MenuItemID);
        SqlHelper.ExecuteNonQuery(cmd);
      }
      return;
    }

	// -------------------function RemoveItemFromMenu-----------------
    public static void RemoveItemFromMenu(string menuName, MenuItem item)
    {
      if (string.IsNullOrEmpty(menuName))
      {
        throw new ArgumentNullException("menuName");
      }
      if (item == null)
      {
        throw new ArgumentNullException("item");
      }
      // The removed item's slot is left empty, so positions can have a gap until ReorderItems
      // runs.
      using (SqlCommand cmd = SqlHelper.GetTextCommand("DELETE FROM MenuBars WHERE MenuName LIKE @MenuName AND MenuItemID=@MenuItemID"))
      {
        cmd.Parameters.AddWithValue("@MenuName", menuName);
        cmd.Parameters.AddWithValue("@MenuItemID", item.MenuItemID);
        SqlHelper.ExecuteNonQuery(cmd);
      }
      return;
    }

	// -------------------function ReorderItems-----------------
    public static void ReorderItems(string menuName)
    {
      if (string.IsNullOrEmpty(menuName))
      {
        throw new ArgumentNullException("menuName");
      }
      int i = 1;
      // Positions are rewritten 1, 2, 3 and so on in the current Position order; for positions 1,
      // 3, 7 the items become 1, 2, 3.
      using (SqlCommand cmd = SqlHelper.GetTextCommand(@"UPDATE MenuBars SET Position=@Position WHERE MenuItemID=@MenuItemID AND MenuName LIKE @MenuName"))
      {
        // Items hidden by IsMenuItemAllowed or failing conversion are not in this list and keep
        // their old Position.
        List<MenuItem> itemList = new List<MenuItem>(GetItemsByMenuName(menuName));
        cmd.Parameters.Add("@Position", SqlDbType.Int);
        cmd.Parameters.Add("@MenuItemID", SqlDbType.Int);
        cmd.Parameters.AddWithValue("@MenuName", menuName);
        foreach (MenuItem item in itemList)
        {
          cmd.Parameters["@Position"].Value = i;
          cmd.Parameters["@MenuItemID"].Value = item.MenuItemID;
          SqlHelper.ExecuteNonQuery(cmd);
          i++;
        }
      }
      return;
    }

	// -------------------function DeleteMenu-----------------
    public static void DeleteMenu(string menuName)
    {
      if (string.IsNullOrEmpty(menuName))
      {
        throw new ArgumentNullException("menuName");
      }
      // This uses an exact match, whereas other bar methods compare MenuName with LIKE.
      using (SqlCommand cmd = SqlHelper.GetTextCommand("DELETE FROM MenuBars WHERE MenuName = @MenuName"))
      {
        cmd.Parameters.AddWithValue("@MenuName", menuName);
        SqlHelper.ExecuteNonQuery(cmd);
      }
      return;
    }

	// -------------------function SetMenuBar-----------------
    public static void SetMenuBar(string menuName, IEnumerable<MenuItem> items)
    {
      if (string.IsNullOrEmpty(menuName))
      {
        throw new ArgumentNullException("menuName");
      }
      if (items == null)
      {
        throw new ArgumentNullException("items");
      }
      using (SqlCommand cmd = SqlHelper.GetTextCommand(""))
      {
        // The whole bar is replaced: all its rows are deleted, then items are inserted at
        // positions 1 and up; an empty items list leaves the bar with no rows.
        cmd.CommandText = "DELETE FROM MenuBars WHERE MenuName = @MenuName";
        cmd.Parameters.AddWithValue("@MenuName", menuName);
        SqlHelper.ExecuteNonQuery(cmd);
        cmd.CommandText = "INSERT INTO MenuBars VALUES (@MenuName, @MenuItemID, @Position)";
        cmd.Parameters.Add("@MenuItemID", SqlDbType.Int);
        cmd.Parameters.Add("@Position", SqlDbType.SmallInt);
        int i = 1;
        foreach (MenuItem item in items)
        {
          cmd.Parameters["@Position"].Value = i;
          cmd.Parameters["@MenuItemID"].Value = item.MenuItemID;
          SqlHelper.ExecuteNonQuery(cmd);
          i++;
        }
      }
      return;
    }

    /// <summary>
    /// Maps one MenuItems row to a MenuItem; database NULLs in text columns become empty strings
    /// through ToString, and any failure, such as a NULL MenuItemID, is logged and gives null.
    /// </summary>
    private static MenuItem ConstructFromReader(IDataRecord reader)
    {
      try
      {
        int menuItemID = Convert.ToInt32(reader["MenuItemID"]);
        return new MenuItem(menuItemID)
        {
          Title = reader["Title"].ToString(),
          LinkTarget = reader["Link"].ToString(),
          IsSystem = reader["System"].ToString().Equals("Y", StringComparison.InvariantCultureIgnoreCase),
          OpenInNewWindow = reader["NewWindow"].ToString().Equals("Y", StringComparison.InvariantCultureIgnoreCase),
          Description = reader["Description"].ToString()
        };
      }
      catch (Exception ex)
      {
        myLog.ErrorFormat("Error constructing MenuItem from DataReader: {0}", ex);
        return null;
      }
    }

    /// <summary>
    /// Returns false only when the link contains Syslog.aspx while the "Syslog" feature is off, or
    /// Traps.aspx while "Traps" is off.
    /// </summary>
    private static bool IsMenuItemAllowed(MenuItem menuItem)
    {
        if (featureManager == null)
        {
            try
            {
                featureManager = new RemoteFeatureManager();
            }
            catch(Exception ex)
            {
                myLog.ErrorFormat("Error constructing RemoteFeatureManager: {0}", ex);
                featureManager = null;
            }
        }

        // If no feature manager could be created, both checks are skipped and every item is
        // allowed.
        if (menuItem.LinkTarget.IndexOf(SYSLOG_MENU_ITEM_LINK, StringComparison.OrdinalIgnoreCase) > -1 && featureManager != null && !featureManager.IsFeatureEnabled("Syslog")
            || (menuItem.LinkTarget.IndexOf(TRAPS_MENU_ITEM_LINK, StringComparison.OrdinalIgnoreCase) > -1 && featureManager != null && !featureManager.IsFeatureEnabled("Traps")))
        {
            return false;
        }
        return true;
    }
  }
}
