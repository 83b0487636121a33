/*
 * Caches chart definition XML nodes per UI culture and lists the charts that apply to a given
 * object type. Chart files matching "*NetPerfMon.Charts" in the install folder are parsed once per
 * culture under a lock on the culture set. Each chart is then stored under a key made of its short
 * name plus "|" and the culture name. For example, chart "CPULoad" under "de-DE" becomes
 * "CPULoad|de-DE". GetChartSelection shares that initialization, but it reads the chart files
 * again itself rather than using the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Shared;
using System.IO;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web.Charting
{
	public static class ChartXMLConfigManager
	{
		/// <summary>
		/// Keys are chart short name plus the culture suffix, compared case-insensitively, so one
		/// name can hold a separate node for each culture.
		/// </summary>
		private static Dictionary<string, XmlNode> _configs = new Dictionary<string, XmlNode>(StringComparer.InvariantCultureIgnoreCase);
	    /// <summary>
	    /// Holds the culture suffixes already loaded; it is also the lock object for every read and
	    /// load of the cache.
	    /// </summary>
	    private static readonly HashSet<string> _isLocaleInitialized = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

        private static string GetCurrentLocaleKey()
        {
            // The leading "|" separates the suffix from the chart name; the invariant culture
            // yields just "|".
            return "|" + Thread.CurrentThread.CurrentUICulture.Name;
        }

		public static XmlNode GetXMLConfig(string chartName)
		{
            lock (_isLocaleInitialized)
            {
                // Loading happens at most once per culture, on the first request made under that
                // culture.
                bool isCurLocaleInitialized = _isLocaleInitialized.Contains(GetCurrentLocaleKey());
                if (!isCurLocaleInitialized)
				{
					LoadConfigs();
                    _isLocaleInitialized.Add(GetCurrentLocaleKey());
				}

                // The lookup uses the same suffix as LoadConfigs, so a name is found only if a
                // file loaded under the current culture defined it.
                if (!_configs.ContainsKey(chartName + GetCurrentLocaleKey()))
                {
                    throw new ArgumentOutOfRangeException("chartName", string.Format("Unrecognized chart name \"{0}\"", chartName));
                }

                return _configs[chartName + GetCurrentLocaleKey()];
            }
		}

		private static void LoadConfigs()
		{
		    string curLocaleKey = GetCurrentLocaleKey();
		    var configsInCurLocale = _configs.Keys.Where(item => item.EndsWith(curLocaleKey));
		    // ToList is needed because the Where query enumerates _configs.Keys lazily, and
		    // removing keys during that enumeration would throw.
		    configsInCurLocale.ToList().ForEach(item => _configs.Remove(item));

            string dir = RegistrySettings.GetInstallLocation();
            string[] charts = Directory.GetFiles(dir, "*NetPerfMon.Charts");

            foreach (var chart in charts)
            {
                var xmlDoc = new XmlDocument();
                TokenSubstitution.LoadXml(xmlDoc, chart);
                foreach (XmlNode node in xmlDoc.SelectNodes("Charts/*"))
                {
                    var name = ChartInfo.GetChartShortName(node);
                    // Nodes without a short name are skipped, and a later file with the same name
                    // overwrites an earlier one.
                    if (name != null) _configs[name + curLocaleKey] = node;
                }
            }
		}

		public static Dictionary<string, string> GetChartSelection(string netObject)
		{
            // Only the culture initialization is done under the lock; the file reading below runs
            // outside it.
            lock (_isLocaleInitialized)
            {
                bool isCurLocaleInitialized = _isLocaleInitialized.Contains(GetCurrentLocaleKey());
                if (!isCurLocaleInitialized)
                {
                    LoadConfigs();
                    _isLocaleInitialized.Add(GetCurrentLocaleKey());
                }
            }

            string netType;
			Dictionary<string, string> result = new Dictionary<string, string>();

			var dir = RegistrySettings.GetInstallLocation();
			var charts = Directory.GetFiles(dir, "*NetPerfMon.Charts");

			foreach (string chart in charts)
			{
				var xmlDoc = new XmlDocument();
                TokenSubstitution.LoadXml(xmlDoc, chart);
				foreach (XmlNode i in xmlDoc.SelectNodes("Charts/*"))
				{
					XmlNode poller = i.SelectSingleNode("Poller");
					if (poller != null)
					{
						// Comparison is on the upper-cased poller text, so the case used in the
						// file does not matter.
						switch (poller.InnerText.ToUpper())
						{
							case "POLLER_RT":
							case "POLLER_CR":
								netType = "N";
								break;
							case "POLLER_IT":
							case "POLLER_IE": 
							case "POLLER_SN":
								netType = "I";
								break;
							case "POLLER_VO":
								netType = "V";
								break;
							case "SUMMARY":
								netType = "S";
								break;
							case "APPLICATION":
								netType = "A";
								break;
							case "MODEMDISCOVERY":
								netType = "B";
								break;
							case "NETWORKSERVICE":
								netType = "P";
								break;
                            case "WIRELESSACCESSPOINT":
                                netType = "AP";
                                break;
                            case "WIRELESSSESSION":
                                netType = "W";
                                break;
                            case "WIRELESSCLIENT":
                                netType = "C";
                                break;
                            case "NETFLOWENDPOINT":
                                netType = "NE";
                                break;
                            case "NETFLOWPROTOCOL":
                                netType = "NP";
                                break;
                            case "NETFLOWAPPLICATION":
                                netType = "NA";
                                break;
                            case "NETFLOWCOUNTRY":
                                netType = "NL1";
                                break;
                            case "NETFLOWCONVERSATION":
                                netType = "NC";
                                break;
							// Unknown pollers, like nodes with no Poller element, get an empty
							// type. A caller passing an empty netObject therefore matches all of
							// them.
							default:
                                netType = string.Empty;
								break;
						}
					}
                    else
                    {
                        netType = string.Empty;
                    }

                    // Exact, case-sensitive match, so "n" does not select charts of type "N".
                    if (netType == netObject)
                    {
                        string chartId = i.SelectSingleNode("ID").InnerText;
                        string chartTitle = i.SelectSingleNode("Name").InnerText;
                        // Matching nodes must contain ID and Name elements, since InnerText is
                        // read without a null check. A repeated ID keeps the last title.
                        result[chartId] = chartTitle;
                    }
				}
			}

			return result;
		}

	}
}
