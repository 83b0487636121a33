/*
 * Builds the list of installed modules shown for polling engines, along with each module's license
 * text. The string overload asks the core business layer for all engines grouped by poller type,
 * picks one group, and passes its engine-id-to-server-name map to the second overload. That
 * overload opens a proxy to each engine in turn, collects its modules and applies its license
 * data. GetOtherModuleDetails takes the modules of the "Primary" engines and drops those that an
 * Orion module handles through its own detail plugins. The shared logger is created on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Web;
using System.Xml;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.Helpers
{
    public static class ModuleDetailsHelper
    {
        private static Log _log;
        private static Log Logger
        {
            get { return _log ?? (_log = new Log()); }
        }

        /// <summary>
        /// Loads reduced set of module details for engines - only for module having same ProductTag
        /// as Orion
        /// </summary>
        /// <param name="pollerType">Primary, Advanced,...</param>
        public static List<ModuleInfo> LoadModuleInfoForEngines(string pollerType, bool addOnlyOrionModule)
        {
            var info = new List<ModuleInfo>();
            Dictionary<string, Dictionary<int, string>> pollerTypeToEngines = null;

            // If the proxy reports an error, the callback only logs it, so pollerTypeToEngines may
            // stay null and the null check below returns an empty list.
            using (var siProxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(ex => Logger.ErrorFormat ("Error while loading polling engines data: {0}", ex.ToString ()) ))
            {
                pollerTypeToEngines = siProxy.GetEngines();
            }

            if (pollerTypeToEngines == null) return info;

            // The poller type is matched case-insensitively, so "primary" finds "Primary". With no
            // match, FirstOrDefault yields a default pair whose Key is null, and an empty list is
            // returned.
            var kvp = pollerTypeToEngines.FirstOrDefault(engine => engine.Key.Equals(pollerType, StringComparison.OrdinalIgnoreCase));
            if (kvp.Key == null) return info;

            return LoadModuleInfoForEngines(kvp.Value, addOnlyOrionModule);
        }

        public static List<ModuleInfo> LoadModuleInfoForEngines(Dictionary<int, string> engineIdToServerName, bool addOnlyOrionModule)
        {
            var info = new List<ModuleInfo>();

            foreach (var pair in engineIdToServerName)
            {
                var engineId = pair.Key;
                var engineName = pair.Value;

                try
                {
                    // Only EndpointNotFoundException is caught below, so any other failure while
                    // talking to this engine leaves the method and drops the modules already
                    // collected.
                    using (var siProxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(ex => { throw ex; }, engineId, false))
                    {
                        foreach (var module in siProxy.GetInstalledModules())
                        {
                            // In Orion-only mode, only the first module tagged "Orion" on each
                            // engine is added, and the break skips the rest. Its display name is
                            // formatted with the tag and the engine name so that entries from
                            // different engines can be told apart.
                            if (addOnlyOrionModule)
                            {
                                //Orion module
                                if (!module.ProductTag.Equals("Orion", StringComparison.OrdinalIgnoreCase)) continue;

                                module.ProductDisplayName = String.Format(Resources.LIBCODE_AK0_17, module.ProductTag, engineName);
                                info.Add(module);
                                break;
                            }
                            else
                            {
                                module.ProductDisplayName = module.ProductShortName;
                                info.Add(module);
                            }
                        }

                        var licenses = siProxy.GetModuleLicenseInformation();
                        // This gets the whole list collected so far, so entries added for earlier
                        // engines have their license text reset and set again from this engine's
                        // licenses.
                        UpdateLicenseInformation(info, licenses);
                    }
                }
                catch (EndpointNotFoundException ex)
                {
                    Logger.Error("Could not connect to Orion Module Engine service on " + engineName, ex);

                    // An unreachable engine still gets a placeholder row carrying its name, and
                    // the loop goes on to the next engine.
                    var emptyInfo = new ModuleInfo
                                    {
                                        ProductDisplayName = String.Format(Resources.LIBCODE_AK0_19, engineName),
                                        HotfixVersion = Resources.LIBCODE_AK0_18,
                                        NavigationTabName = String.Empty,
                                        ProductName = Resources.LIBCODE_AK0_18,
                                        ProductLicense = String.Empty,
                                        LicenseInfo = String.Empty,
                                        Version = Resources.LIBCODE_AK0_18,
                                    };

                    info.Add(emptyInfo);
                }
            }

            return info;
        }

        public static List<ModuleInfo> GetOtherModuleDetails()
        {
            List<ModuleInfo> info = LoadModuleInfoForEngines("Primary", false);

            HttpContext.Current.Server.MapPath("/Orion");

            XmlDocument doc = new XmlDocument();
            XmlNodeList moduleDetailPlugins;
            ModuleInfo moduleToRemove;
            var orionModules = OrionModuleManager.GetModules();

            foreach (OrionModule module in orionModules)
            {
                try
                {
                    doc = module.GetModuleConfiguration().ToXmlDocument();
                    moduleDetailPlugins = doc.DocumentElement.SelectNodes("moduleDetailPlugins/moduleDetailPlugin");

                    // Only modules with at least one moduleDetailPlugin entry in their
                    // configuration cause a removal. Then only the first entry whose ProductTag
                    // matches the module's ShortTitle, ignoring case, is taken out.
                    if (moduleDetailPlugins.Count != 0)
                    {
                        moduleToRemove = info.Where(m => string.Compare(m.ProductTag, module.ShortTitle, StringComparison.OrdinalIgnoreCase) == 0).FirstOrDefault();

                        if (moduleToRemove != null)
                        {
                            info.Remove(moduleToRemove);
                        }
                    }

                }
                catch (Exception ex)
                {
                    // A module whose configuration fails to load or parse is logged and skipped,
                    // and its entry stays in the list.
                    Logger.ErrorFormat("Error while filtering module details plugins {0}. Details: {1}",module.Name, ex.ToString());
                }
            }
            return info;
        }


        private static void UpdateLicenseInformation (IEnumerable<ModuleInfo> allModuleInfo, IEnumerable<ModuleLicenseInfo> allModuleLicenseInfo)
        {
            foreach (var info in allModuleInfo)
            {
                var thisInfo = info;
                var licenseInfo = allModuleLicenseInfo.FirstOrDefault(x => x.ModuleName.Equals(thisInfo.ProductTag, StringComparison.OrdinalIgnoreCase));

                // The text is cleared first, so a module with no matching license entry ends with
                // an empty string rather than older text.
                info.LicenseInfo = String.Empty;
                if (licenseInfo != null)
                {
                    if (licenseInfo.IsEval)
                    {
                        if (licenseInfo.IsExpired)
                        {
                            info.LicenseInfo = Resources.LIBCODE_SO0_1;
                        }
                        else
                        {
                            // The format gets the days remaining and an icon file: 11 days picks
                            // "icon.info.gif", while 10 or fewer picks "warning_16x16.gif".
                            string json = String.Format(Resources.LIBCODE_SO0_0, licenseInfo.DaysRemaining, licenseInfo.DaysRemaining > 10 ? "icon.info.gif" : "warning_16x16.gif");
                            info.LicenseInfo = json;
                        }
                    }
                    else
                    {
                        info.LicenseInfo = Resources.LIBCODE_AK0_20;
                    }
                }

            }
        }
    }
}
