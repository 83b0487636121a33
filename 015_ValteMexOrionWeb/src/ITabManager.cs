using System.Collections.Generic;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Service that provides a collection of tabs based on Navigation.SiteMapConfiguration.xml
    /// </summary>
    public interface ITabManager
    {
        /// <summary>
        /// Gets all tabs.
        /// </summary>
        /// <returns></returns>
        IList<Tab> GetAllTabs();

        /// <summary>
        /// Gets the tabs with a given id.
        /// </summary>
        /// <param name="tabId">Unique Id of the tab.</param>
        /// <returns></returns>
        IList<Tab> GetTabs(int tabId);

        /// <summary>
        /// Gets the tab with a given id.
        /// </summary>
        /// <param name="tabId">Unique Id of the tab.</param>
        /// <returns></returns>
        Tab GetTab(int tabId);

        /// <summary>
        /// Gets all tabs which can be seen by a given user.
        /// </summary>
        /// <param name="userId">Account ID.</param>
        /// <param name="includeMenuItems">If set to <c>true</c> include probided menus.</param>
        /// <returns></returns>
        IList<Tab> GetTabs(string userId, bool includeMenuItems);

        /// <summary>
        /// Gets all tabs which can be seen by a given user.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="includeMenuItems">if set to <c>true</c> [include menu items].</param>
        /// <param name="useModuleInstallChecker">if set to <c>true</c> [use installation checker].</param>
        /// <returns></returns>
        IList<Tab> GetTabs(string userId, bool includeMenuItems, bool useModuleInstallChecker);

        /// <summary>
        /// Gets all tabs which can be seen by a given user.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="includeMenuItems">if set to <c>true</c> [include menu items].</param>
        /// <param name="useModuleInstallChecker">if set to <c>true</c> [use installation checker].</param>
        /// <param name="includeNoneBars">if set to <c>true</c> [include empty tabs].</param>
        /// <returns></returns>
        IList<Tab> GetTabs(string userId, bool includeMenuItems, bool useModuleInstallChecker, bool includeNoneBars);

        /// <summary>
        /// Gets all menu items.
        /// </summary>
        /// <returns></returns>
        IEnumerable<MenuItem> GetAllMenuItems();


        /// <summary>
        /// Determines whether is tab exists by tab id.
        /// </summary>
        /// <param name="tabId">The tab id.</param>
        /// <returns>
        /// 	<c>true</c> if tab exists by tab id; otherwise, <c>false</c>.
        /// </returns>
        bool IsTabExists(int tabId);

        /// <summary>
        /// Assigns MenuBar to the user and the tab
        /// </summary>
        /// <param name="accountId">Account ID</param>
        /// <param name="tabId">Tab ID</param>
        /// <param name="menuBar">File name of the menu bar</param>
        void AssignBarToTab(string accountId, int tabId, string menuBar);

        /// <summary>
        /// Returns current assigned bar for the user and the non-default tab, otherwise defautl bar.
        /// </summary>
        /// <param name="accountId">Account id to get the currect menu bar for.</param>
        /// <param name="tabId">ID of the tab.</param>
        /// <returns>File name of the current assigned bar, otherwise default bar</returns>
        string GetCurrentBarName(string accountId, int tabId);

        /// <summary>
        /// Using to unassign menu bar in case, when the provided menu bar was deleted via the Resource Server Storage
        /// </summary>
        /// <param name="accountId">Account ID</param>
        /// <param name="tabId">Tab ID</param>
        void UnassignMenuBar(string accountId, int tabId);

        /// <summary>
        /// Returns true if user has permissions to view page, otherwise false
        /// </summary>
        /// <param name="accountId">Account ID</param>
        /// <param name="url">A page url</param>
        /// <returns></returns>
        bool CheckViewPermission(string accountId, string url);

        /// <summary>
        /// Determines whether the specified account has got permission for the page with a specified url.
        /// </summary>
        /// <param name="accountId">The account id.</param>
        /// <param name="url">The url.</param>
        /// <returns>
        /// 	<c>true</c> if [is permition granted] [the specified account id]; otherwise, <c>false</c>.
        /// </returns>
        bool CheckPagePermission(string accountId, string url);

        /// <summary>
        /// True when the URL appears in the tab configuration.
        /// </summary>
        bool IsUrlExists(string url);

        /// <summary>
        /// Looks the tab up by name, where the other methods use its ID.
        /// </summary>
        string GetDefaultBarForTab(string tabName);
    }
}
