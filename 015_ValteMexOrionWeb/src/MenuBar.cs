/*
 * Represents a named menu bar and wraps MenuDAL, with static helpers for menu bars and menu items
 * and instance methods that edit one named menu. An instance loads its items when constructed and
 * keeps them in a list; each edit writes through MenuDAL and then reloads the whole list, so the
 * cached items reflect the stored order after every change. Enumeration and Count read the cached
 * list, not the store.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Web.DAL;
using ValteMex.Logging;

namespace ValteMex.Orion.Web
{
    public class MenuBar : IEnumerable<MenuItem>
    {
        private static Log myLog = new Log();
        private List<MenuItem> _items;
        private string _name;

        // this is our currently public API.
        public static IEnumerable<MenuBar> GetAllMenuBars()
        {
            return MenuDAL.GetAllMenuBars();
        }
        public static string GetMenuBarByExternalWebSite(int siteId)
        {
            return MenuDAL.GetMenuBarByExternalWebSite(siteId);
        }

        public static void DeleteMenu(string menuName)
        {
            MenuDAL.DeleteMenu(menuName);
        }
        public static IEnumerable<MenuItem> GetAllMenuItems()
        {
            return MenuDAL.GetAllMenuItems();
        }
        public static MenuItem GetMenuItem(int menuItemID)
        {
            return MenuDAL.GetItem(menuItemID);
        }
        public static void DeleteMenuItem(int menuItemID)
        {
            // Deletion needs only the ID, so a new MenuItem that carries just that ID is passed.
            MenuDAL.Delete(new MenuItem(menuItemID));
        }
        /// <summary>
        /// Creates a new Custom Menu Item
        /// </summary>
        /// <param name="title">The title shown in menus</param>
        /// <param name="description">The description displayed in the Menu Administration page.</param>
        /// <param name="url">The URL for this menu item</param>
        /// <param name="openInNewWindow">Whether or not the url should be opened in a new window.</param>
        public static void CreateCustomMenuItem(string title, string description, string url, bool openInNewWindow)
        {
            // The DAL call takes url before description, and the fixed false in third position is
            // not set by any parameter of this method.
            MenuDAL.CreateNew(title, url, false, openInNewWindow, description);
        }
        public static void UpdateCustomMenuItem(int id, string title, string description, string url, bool openInNewWindow)
        {
            // Builds an item from the ID and the new values and hands it to the DAL; fields not
            // set here keep MenuItem's defaults.
            MenuItem item = new MenuItem(id) {Title = title, Description = description, LinkTarget = url, OpenInNewWindow = openInNewWindow};
            MenuDAL.UpdateItem(item);
        }

        /// <summary>
        /// Leaves the name and item list unset; because it is private, outside code must use the
        /// named constructor.
        /// </summary>
        private MenuBar()
        {

        }
        public MenuBar(string name)
        {
            // An empty name is rejected too, and it also raises ArgumentNullException.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            _name = name;
            _items = new List<MenuItem>(MenuDAL.GetItemsByMenuName(Name));
        }

        public string Name
        {
            get { return _name; }
        }
        public int Count
        {
            get { return _items.Count; }
        }
        public bool IsSystemMenu
        {
            // The menu named Admin, compared case-insensitively, counts as the system menu.
            get { return Name.Equals("Admin", StringComparison.InvariantCultureIgnoreCase); }
        }

        public void Insert(MenuItem item, int index)
        {
            // Index may equal Count, which appends; negative indexes are not checked here.
            if (index > _items.Count) throw new ArgumentException("Index must be less than or equal to the number of MenuItems.", "index");

            MenuDAL.InsertIntoMenu(Name, item, index);
            _items = new List<MenuItem>(MenuDAL.GetItemsByMenuName(Name));
        }
        public void Remove(MenuItem item)
        {
            MenuDAL.RemoveItemFromMenu(Name, item);
            // After the removal the DAL reorders the remaining items, and only then is the list
            // reloaded.
            MenuDAL.ReorderItems(Name);

            _items = new List<MenuItem>(MenuDAL.GetItemsByMenuName(Name));
        }
        public IEnumerable<MenuItem> GetAvailableMenuItems()
        {
            List<MenuItem> result = new List<MenuItem>(MenuDAL.GetAllMenuItems());
            // Contains relies on MenuItem equality; items already on this menu are dropped from
            // the full list.
            result.RemoveAll(delegate(MenuItem item) { return _items.Contains(item); });
            return result;
        }

        // notice that we're not associating other item's with the menu.
        public void SetMenuItems(IEnumerable<int> menuItemIDs)
        {
            // Items are built from IDs alone and passed in the given order to replace the menu's
            // contents.
            List<MenuItem> menuItems = new List<MenuItem>();
            foreach (int menuItemID in menuItemIDs)
            {
                menuItems.Add(new MenuItem(menuItemID));
            }

            MenuDAL.SetMenuBar(Name, menuItems);
            _items = new List<MenuItem>(MenuDAL.GetItemsByMenuName(Name));
        }

        #region IEnumerator<MenuItem> Members

        public IEnumerator<MenuItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion
        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion
    }
}
