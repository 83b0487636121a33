/*
 * Renders the main navigation: a row of tab links and one hidden menu bar per tab, plus a startup
 * script that tells client code which tab is active and how fast hover reacts. Render fetches the
 * user's tabs and removes those whose every view page is turned off in the profile. The active tab
 * comes from session state, or after session expiry from cookies, and falls back to tab 1.
 * OnPreRender runs before Render and registers the CSS, scripts and init call.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Web.Profile;
using System.Security;
using System.Security.Authentication;
using System.Security.Permissions;
using System.Resources;

using ValteMex.Orion.Web;
using ValteMex.Orion.Web.UI;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.i18n.Registrar;

namespace ValteMex.Orion.Web.UI
{
    public class SWTab : WebControl
    {
        // Timeout values to be used by javascript
        private static readonly int TabsMouseOverTimeout;
        /// <summary>
        /// Set once per process in the static constructor from app settings, with defaults when a
        /// setting is missing or not an integer.
        /// </summary>
        private static readonly int TabsMouseOutTimeout;
        private static readonly int TabsSensitivity;

        private string user;

        public string User
        {
            // A null or empty user falls back to "Admin" when tabs are fetched.
            get { return !string.IsNullOrEmpty(user) ? user : "Admin"; }
            set { user = value; }
        }

        readonly ITabManager manager = new TabManager();

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // A hidden control registers no CSS or script.
            if (!Visible)
                return;
            
            OrionInclude.CoreFile("Navtabs.css", OrionInclude.Section.Top);

            OrionInclude moduleFile = OrionInclude.CoreFile("OrionMaster.js", OrionInclude.Section.Bottom);
            OrionInclude.CoreFile("jquery/jquery.hoverintent.js", OrionInclude.Section.Middle);
            // The init call is attached to the OrionMaster.js include, so it is emitted with that
            // script at the bottom of the page.
            moduleFile.AddJsInit(AsJavaScript());
        }

        public static void SetActiveTabId(string tabId)
        {
            // Stored under the same session key GetActiveTabId reads.
            HttpContext.Current.Session[ "ActiveTabId" ] = tabId;
        }

        /// <summary>
        /// Removes a tab only when at least one of its menu links goes to a known view page and
        /// every such link has profile value 0. Tabs with no view links, and tab 1, are always
        /// kept. For example, a tab linking to a view page with value 0 and to a non-view page is
        /// removed.
        /// </summary>
        private static void FilterTabs(IList<Tab> tabs)
        {
            ProfileBase profile = HttpContext.Current.Profile;
            // Maps each view page path to its view type, ignoring case, so menu link targets can
            // be looked up directly.
            var css = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string viewType in ViewManager.GetViewTypes())
            {
                css[ViewManager.GetPagePathByViewType(viewType)] = viewType;
            }
            string foundViewType;
            string propertyName;
            int viewCode;
            // Walking from the end means removing a tab does not shift the indexes still to be
            // visited.
            for (int index = tabs.Count - 1; index >= 0; index--)
            {
                Tab tab = tabs[index];
                if (tab.TabId == 1) continue;

                bool hideTab = true;
                bool found = false;
                foreach (MenuItem menuItem in tab.TabMenuBar)
                {
                    if (css.TryGetValue(menuItem.LinkTarget, out foundViewType))
                    {
                        found = true;
                        propertyName = ViewManager.GetUserPropertyNameByViewType(foundViewType);
                        viewCode = (int) profile.GetPropertyValue(propertyName);
                        
                        // The first view link with a nonzero value keeps the tab, and the rest of
                        // its links are not checked.
                        if (viewCode != 0)
                        {
                            hideTab = false;
                            break;
                        }
                    }
                }

                if (!hideTab) continue;
                if (!found) continue;

                tabs.Remove(tab);

            }
        }

        private string GetTabText(String key)
        {
            ValteMex.Orion.Core.Common.i18n.Registrar.ResourceManagerRegistrar resourceManagerRegistrar = ValteMex.Orion.Core.Common.i18n.Registrar.ResourceManagerRegistrar.Instance;

            // The key is cleaned under the "NavigationTab" prefix and searched in Core.Strings;
            // when nothing is found the raw tab name is shown.
            string defKey = resourceManagerRegistrar.CleanResxKey("NavigationTab", key);

            string res = resourceManagerRegistrar.SearchAll(defKey, new string[] {"Core.Strings"});
            
            if (null == res)
                res = key;

            return res;            
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The tabs are fetched and filtered on every render.
            var theTabs = manager.GetTabs(User, true);
            FilterTabs(theTabs);

            writer.WriteLine("<div id=\"tabs\">");

            writer.WriteLine("<div class=\"sw-mainnav-tabs\"><ul>");
            // The anchor's "#tabs-{id}" matches the id of the menu bar written below for the same
            // tab.
            foreach (var tab in theTabs)
                writer.WriteLine( "<li id=\"{0}\"><a href=\"#tabs-{1}\"><span>{2}</span></a></li>", HttpUtility.HtmlAttributeEncode(tab.TabName), tab.TabId, HttpUtility.HtmlEncode(GetTabText(tab.TabName)) );
            writer.WriteLine("</ul></div>");
            
            writer.WriteLine("<div class=\"sw-mainnav-box\"><div class=\"sw-mainnav-bars\">");
            
            // An empty bar is written ahead of the per-tab bars, which all start hidden.
            writer.WriteLine("<ul id=\"tabs-empty\"><li>&nbsp;</li></ul>");
            foreach (var tab in theTabs)
            {
                writer.WriteLine("<ul id=\"tabs-{0}\" style=\"display: none;\">", tab.TabId);
                
                foreach (var menuItem in tab.TabMenuBar)
                {
                    // Link targets are trimmed and encoded, and titles HTML-encoded; only items
                    // marked for a new window get target="_blank".
                    writer.WriteLine("<li><a href=\"{0}\" {2}>{1}</a></li>", HttpUtility.HtmlAttributeEncode(menuItem.LinkTarget.Trim()), HttpUtility.HtmlEncode(menuItem.Title),
                                menuItem.OpenInNewWindow ? "target=\"_blank\"" : string.Empty);
                }
                
                writer.WriteLine("</ul>");
            }

            writer.WriteLine("</div><div style=\"clear: both;\"><!-- --></div></div>");
            writer.WriteLine("</div>");
        }

        private string AsJavaScript()
        {
            int tabId = GetActiveTabId();
            // The doubled braces are literal braces in string.Format; with the defaults and tab 2
            // this yields TabsInit({ CurrentTabId: 2, TabsSensitivity: 3, TabsMouseOverTimeout:
            // 200, TabsMouseOutTimeout: 600 }).
            return string.Format(
                  @"$(function(){{SW.Core.Header.TabsInit({{ CurrentTabId: {0}, TabsSensitivity: {1}, TabsMouseOverTimeout: {2}, TabsMouseOutTimeout: {3} }});}});",
                  tabId, TabsSensitivity, TabsMouseOverTimeout, TabsMouseOutTimeout);
        }

        private static int? GetSetting(string name)
        {
            int settingResult;
            // A missing key or a value that is not an integer gives null.
            if (Int32.TryParse(ConfigurationManager.AppSettings[name], out settingResult))
                return settingResult;
            return null;
        }

        private int GetActiveTabId()
        {
            int tabId = 1;
            
            // Without session state tab 1 is used and nothing is stored.
            if (Context.Session == null)
                return 1;
            
            if (Context.Session[ "ActiveTabId" ] != null)
            {
                int value = 0;
                // A stored value that does not parse falls back to 1.
                tabId = Int32.TryParse(Context.Session[ "ActiveTabId" ].ToString(), out value) ? value : 1;

            }
            else if (Context.Request.Browser.Cookies &&
                     Context.Request.Cookies[ "Orion_IsSessionExp" ] != null &&
                     Context.Request.Cookies[ "Orion_IsSessionExp" ].Value.Equals("True", StringComparison.OrdinalIgnoreCase))
            {
                // After session expiry the tab comes from the SelectedTab cookie; both cookies are
                // expired by dating them a day back, so they are used once, and the result is put
                // back into session.
                Context.Response.Cookies[("Orion_IsSessionExp")].Expires = DateTime.Now.AddDays(-1);

                int value;
                tabId = Context.Request.Cookies[ "SelectedTab" ] != null &&
                        Int32.TryParse(Context.Request.Cookies[ "SelectedTab" ].Value, out value)
                            ? value
                            : 1;
                if (Context.Request.Cookies[ "SelectedTab" ] != null)
                    Context.Response.Cookies[("SelectedTab")].Expires = DateTime.Now.AddDays(-1);
                Context.Session[ "ActiveTabId" ] = tabId;
            }
            else
            {
                // With no session value and no expiry cookie, tab 1 is stored so later requests
                // take the first branch.
                tabId = 1;
                Context.Session[ "ActiveTabId" ] = 1;
            }

            // An ID from session or cookie that names no existing tab falls back to 1.
            return manager.IsTabExists(tabId) ? tabId : 1;
        }

        static SWTab()
        {
            // Each setting is read twice, once to test for null and once for the value; the
            // defaults are 200, 600 and 3.
            TabsMouseOverTimeout = GetSetting("TabsMouseOverTimeout") != null ? GetSetting("TabsMouseOverTimeout").Value : 200;
            TabsMouseOutTimeout = GetSetting("TabsMouseOutTimeout") != null ? GetSetting("TabsMouseOutTimeout").Value : 600;
            TabsSensitivity = GetSetting("TabsSensitivity") != null ? GetSetting("TabsSensitivity").Value : 3;
        }
    }
}
