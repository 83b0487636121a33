/*
 * Builds Tab objects from rows that TabDAL hands to callbacks, and passes the remaining tab,
 * menu-bar and permission calls straight through to TabDAL or MenuDAL. Each callback builds one
 * tab from the reader's current row. A row that fails to build is logged and skipped, so the other
 * rows still load. When module checking is on, a tab is kept only if its module is installed. That
 * is checked locally through ModulesCollector on web-only installs, and otherwise through a core
 * business layer proxy that stays open for the whole read. The overloads of GetTabs chain toward
 * the four-argument version and fill in defaults along the way.
 */
using System;
using System.Collections.Generic;
using System.Data;

using ValteMex.Logging;
using ValteMex.Orion.Web.DAL;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Creates tabs based on database stored parameters
    /// </summary>
    public class TabManager : ITabManager
    {
        /// <summary>
        /// Shared by every TabManager instance and by the exception handler given to the proxy, so
        /// all failures go to one log.
        /// </summary>
        private static readonly Log Log = new Log();

        /// <summary>
        /// Given to the proxy factory, so errors raised inside the business layer are logged here.
        /// </summary>
        protected static void BusinessLayerExceptionHandler(Exception ex)
        {
            Log.Error(ex);
        }

        public IList<Tab> GetAllTabs()
        {
            List<Tab> tabs = new List<Tab>();

            // The callback below uses this proxy, so it is valid only while TabDAL.GetAllTabs runs
            // inside this using block.
            using (CoreBusinessLayerProxy proxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
            {
                TabDAL.GetAllTabs(
                reader =>
                    {
                        // The try is inside the callback so that one bad row is logged and dropped
                        // instead of stopping the rows after it.
                        try
                        {
                            bool isModuleInstalled = false;

                            // Only the name and ID are read here, so the position is 0 and the
                            // account ID is empty.
                            Tab tab = CreateSimpleTab(reader);

                            // Web-only installs check modules locally, and other installs ask the
                            // core business layer through the proxy.
                            if (ValteMex.Orion.Core.Common.RegistrySettings.IsWebOnly())
                            {
                                isModuleInstalled = ModulesCollector.IsModuleInstalledbyTabName(tab.TabName);
                            }
                            else
                            {
                                isModuleInstalled = proxy.IsModuleInstalledbyTabName(tab.TabName);
                            }
                            // A tab whose module is not installed is left out without being
                            // logged.
                            if (isModuleInstalled)
                            {

                                tabs.Add(tab);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.ErrorFormat("Failure creating Tab from IDataReader: {0}", ex);
                        }
                    });
            }

            // The list is empty when there are no rows or every row failed.
            return tabs;
        }

        /// <summary>
        /// Builds full tabs with their menu bars and does no module-install check, so no proxy is
        /// opened.
        /// </summary>
        public IList<Tab> GetTabs(int tabId)
        {
            List<Tab> tabs = new List<Tab>();
            TabDAL.GetTabs(tabId,
                reader =>
                    {
                        try
                        {
                            tabs.Add(CreateFromReader(reader, true));
                        }
                        catch (Exception ex)
                        {
                            Log.ErrorFormat("Failure creating Tab from IDataReader: {0}", ex);
                        }
                    });

            return tabs;
        }

        /// <summary>
        /// Returns null when no row arrives or the row fails to convert. If the callback runs more
        /// than once, the last tab that built successfully wins.
        /// </summary>
        public Tab GetTab(int tabId)
        {
            Tab tab = null;
            TabDAL.GetTab(tabId,
                          reader =>
                              {
                                  try
                                  {
                                      tab = CreateSimpleTab(reader);
                                  }
                                  catch (Exception ex)
                                  {
                                      Log.ErrorFormat("Failure creating Tab from IDataReader: {0}", ex);
                                  }
                              });

            return tab;
        }

        /// <summary>
        /// Same as GetTabs(userId, false, true, false): no menu bars, module check on, and
        /// none-bars left out.
        /// </summary>
        public IList<Tab> GetTabs(string userId)
        {
            return this.GetTabs(userId, false);
        }

        public string GetCurrentBarName(string accountId, int tabId)
        {
            return TabDAL.GetCurrentBarName(accountId, tabId);
        }

        public void SetPositionById(string userId, int tabId, int position)
        {
            TabDAL.SetPositionById(userId, tabId, position);
        }

            
        /// <summary>
        /// Retrieves all the tabs for a specific user, includes a specific indicator if the module is installed (used for tabs added by the packager)
        /// </summary>
        /// <param name="userId">Account ID of the user currently being executed. If no account ID is found, system tabs are returned</param>
        /// <param name="includeMenuItems">Include menu information for the current tab</param>
        /// <returns>All of the tabs and their menus for an account ID</returns>
        public IList<Tab> GetTabs(string userId, bool includeMenuItems, bool useModuleInstallChecker)
        {
            // Fills in false for includeNoneBars.
            return this.GetTabs(userId, includeMenuItems, useModuleInstallChecker, false);
        }

        /// <summary>
        /// The proxy is opened even when useModuleInstallChecker is false, although it is only used
        /// when checking.
        /// </summary>
        public IList<Tab> GetTabs(string userId, bool includeMenuItems, bool useModuleInstallChecker, bool includeNoneBars)
        {
            List<Tab> tabs = new List<Tab>();

            using (CoreBusinessLayerProxy proxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
            {
                TabDAL.GetTabs(userId, includeNoneBars,
                reader =>
                    {
                        try
                        {
                            bool isModuleInstalled = false;
                            Tab tab = CreateFromReader(reader, includeMenuItems);
                            if (useModuleInstallChecker)
                            {
                                if (ValteMex.Orion.Core.Common.RegistrySettings.IsWebOnly())
                                {
                                    isModuleInstalled = ModulesCollector.IsModuleInstalledbyTabName(tab.TabName);
                                }
                                else
                                {
                                    isModuleInstalled = proxy.IsModuleInstalledbyTabName(tab.TabName);
                                }                              
                            }                         

                            // With checking off, isModuleInstalled stays false but is never
                            // consulted, so every tab that builds is added.
                            if (!useModuleInstallChecker || isModuleInstalled)
                            {
                                tabs.Add(tab);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.ErrorFormat("Failure creating Tab from IDataReader: {0}", ex);
                        }
                    });
            }

            return tabs;
        }

        /// <summary>
        /// Retrieves all the tabs for a specific user
        /// </summary>
        /// <param name="userId">Account ID of the user currently being executed. If no account ID is found, system tabs are returned</param>
        /// <param name="includeMenuItems">Include menu information for the current tab</param>
        /// <returns>All of the tabs and their menus for an account ID</returns>
        public IList<Tab> GetTabs(string userId, bool includeMenuItems)
        {
            // Turns on the module-install check by default.
            return this.GetTabs(userId, includeMenuItems, true);
        }
        

        public void AssignBarToTab(string accountId, int tabId, string menuBar)
        {
            TabDAL.AssignBarToTab(accountId, tabId, menuBar);
        }

        public void UnassignMenuBar(string accountId, int tabId)
        {
            TabDAL.UnassignMenuBar(accountId, tabId);
        }

        public bool CheckViewPermission(string accountId, string url)
        {
            return TabDAL.CheckViewPermission(accountId, url);
        }

        public bool CheckPagePermission(string accountId, string url)
        {
            return TabDAL.CheckPagePermission(accountId, url);
        }

        public bool IsUrlExists(string url)
        {
            return TabDAL.IsUrlExists(url);
        }

        public IEnumerable<MenuItem> GetAllMenuItems()
        {
            var menuItems = new List<MenuItem>();
            try
            {
                // The list is only replaced after the DAL result has been fully copied, so a
                // failure returns the empty list rather than a partial one.
                menuItems = new List<MenuItem>(MenuDAL.GetAllMenuItems());
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Failure creating menu item from IDataReader: {0}", ex);
            }
            return menuItems;
        }

        public bool IsTabExists(int tabId)
        {
            return TabDAL.IsTabExists(tabId);
        }

        private Tab CreateFromReader(IDataReader reader)
        {
            // Leaves out menu bars.
            return CreateFromReader(reader, false);
        }

        /// <summary>
        /// Converts DBNull to an empty string or 0 and trims text values. For example, Name "
        /// Reports " gives "Reports", and a null MenuBarID gives MenuBar("") when menus are
        /// requested.
        /// </summary>
        private static Tab CreateFromReader(IDataReader reader, bool includeMenuItems)
        {
            //Create the tab
            string tabName = reader["Name"] != DBNull.Value ? reader["Name"].ToString().Trim() : string.Empty;
            // Convert.ToInt32 throws on a non-numeric value, and the caller's try/catch then skips
            // the whole row.
            int position = reader["TabPosition"] != DBNull.Value ? Convert.ToInt32(reader["TabPosition"]) : 0;
            int tabID = reader["ID"] != DBNull.Value ? Convert.ToInt32(reader["ID"]) : 0;
            string accountID = reader["AccountID"] != DBNull.Value ? reader["AccountID"].ToString().Trim() : string.Empty;
            string menuBarId = reader["MenuBarID"] != DBNull.Value ? reader["MenuBarID"].ToString().Trim() : string.Empty;
            string tabImageAppPath = reader["TabImageAppPath"] != DBNull.Value ? reader["TabImageAppPath"].ToString().Trim() : string.Empty;

            Tab tab = new Tab(position, tabName, tabID, accountID)
            {
                TabImageAppPath = tabImageAppPath
            };

            //If they want the menu items then go build it
            if (includeMenuItems)
            {
                // TabMenuBar is set only on request. Otherwise it keeps whatever Tab starts with.
                tab.TabMenuBar = new MenuBar(menuBarId);
            }

            return tab;
        }

        private static Tab CreateSimpleTab(IDataReader reader)
        {
            string tabName = reader["Name"] != DBNull.Value ? reader["Name"].ToString().Trim() : string.Empty;
            int tabID = reader["ID"] != DBNull.Value ? Convert.ToInt32(reader["ID"]) : 0;

            // Position 0 and an empty account ID take the place of the columns that are not read.
            Tab tab = new Tab(0, tabName, tabID, string.Empty);

            return tab;
        }

        public string GetDefaultBarForTab(string tabName)
        {
            // Looks up the default bar by tab name, not by tab ID.
            return TabDAL.CheckTabBarName(tabName);
        }
    }
}
