/*
 * Keeps a process-wide registry that maps chart names to chart-info types declared in module
 * configuration XML. InitializeModule reads each module's chartInfoPlugins section and resolves
 * every declared type by name. If the type derives from ChartInfo, it stores the type and a
 * CoreEntityChartInfo descriptor under the chart name in the lazily created singleton. The static
 * lookups then answer by chart name or entity type from those two dictionaries, so they find only
 * charts from modules already initialized. Reset drops the singleton, and the next access starts
 * from empty dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ValteMex.Logging;
using ValteMex.Orion.Web;

namespace ValteMex.Orion.Web.Charting
{
    public class ChartInfoFactoryPluginManager
    {
        #region Static members

        private static readonly Log log = new Log();

        /// <summary>
        /// Both dictionaries are keyed by chart name and are filled side by side in
        /// InitializeModule.
        /// </summary>
        private Dictionary<string, Type> chartInfoMapping;
        private Dictionary<string, CoreEntityChartInfo> availableCharts;

        private static ChartInfoFactoryPluginManager instance;

        public static ChartInfoFactoryPluginManager Instance
        {
            get
            {
                // The instance is created on first access; Reset sets it back to null, so the next
                // access builds a fresh, empty manager and earlier registrations are gone.
                if( instance == null )
                {
                    instance = new ChartInfoFactoryPluginManager();
                }
                return instance;
            }
        }

        internal static void Reset()
        {
            instance = null;
        }

        #endregion

        #region Instance members

        private object syncRoot = new object();

        private ChartInfoFactoryPluginManager()
        {
            chartInfoMapping = new Dictionary<string, Type>();
            availableCharts = new Dictionary<string, CoreEntityChartInfo>();
        }

        #endregion

        public static void InitializeModule(string moduleName, XmlDocument doc)
        {
            log.DebugFormat("Searching for chart info plugins for module {0}.", moduleName);

            try
            {
                // Only the first chartInfoPlugins section under configuration is read; if the
                // section is missing, the module contributes no charts.
                XmlNode chartInfoTypesNode = doc.SelectSingleNode("configuration/chartInfoPlugins");

                if (chartInfoTypesNode == null)
                {
                    log.DebugFormat("Configuration section not found for module {0}.", moduleName);
                }
                else
                {
                    log.DebugFormat("'Configuration section found for module {0}.", moduleName);
                }

                if (chartInfoTypesNode != null)
                {
                    XmlNodeList chartInfoNodes = chartInfoTypesNode.SelectNodes("chartInfoType");

                    log.DebugFormat("Found {0} chart info types for module {1}.", chartInfoNodes.Count, moduleName);

                    foreach (XmlNode chartInfoNode in chartInfoNodes)
                    {
                        try
                        {
                            // chartInfoType and chartName are required: if one is missing, the
                            // attribute lookup gives null, the Value access throws, and the
                            // per-node catch logs it before moving to the next node. displayName
                            // and entityType stay null when absent.
                            string chartInfoClassname = chartInfoNode.Attributes["chartInfoType"].Value;
                            string chartInfoChartName = chartInfoNode.Attributes["chartName"].Value;
                            string chartInfoChartDisplayName = null;
                            string chartInfoEntityType = null;

                            if (chartInfoNode.Attributes["displayName"] != null)
                            {
                                chartInfoChartDisplayName = chartInfoNode.Attributes["displayName"].Value;
                            }

                            if (chartInfoNode.Attributes["entityType"] != null)
                            {
                                chartInfoEntityType = chartInfoNode.Attributes["entityType"].Value;
                            }

                            log.InfoFormat("Found chart info for chart \"{0}\", type \"{1}\".", chartInfoChartName, chartInfoClassname);

                            // Type.GetType yields null for a name it cannot resolve, so that entry
                            // is skipped with a warning.
                            Type chartInfoType = System.Type.GetType(chartInfoClassname);

                            if (chartInfoType == null)
                            {
                                log.WarnFormat("Type \"{0}\" can't be found.", chartInfoClassname);
                            }
                            else
                            {
                                if (typeof(ChartInfo).IsAssignableFrom(chartInfoType))
                                {
                                    log.DebugFormat("Added chart info for chart \"{0}\", type \"{1}\".", chartInfoChartName, chartInfoClassname);

                                    // Dictionary.Add throws on a chart name already registered by
                                    // an earlier node or module; the per-node catch logs that, so
                                    // the first registration of a name is the one kept.
                                    Instance.chartInfoMapping.Add(chartInfoChartName, chartInfoType);

                                    Instance.availableCharts.Add(chartInfoChartName, new CoreEntityChartInfo()
                                    {
                                        ChartName = chartInfoChartName,
                                        DisplayName = chartInfoChartDisplayName,
                                        EntityType = chartInfoEntityType
                                    });
                                }
                                else
                                {
                                    log.WarnFormat("Type \"{0}\" is not inheritable from ChartInfo! Chart {1} won't be added!", chartInfoClassname, chartInfoChartName);
                                }
                            }
                        }
                        catch (Exception x)
                        {
                            log.ErrorFormat("Problem parsing chart info specification.\n\tType Specification: {0}\n\tError: {1}", chartInfoTypesNode.OuterXml, x);
                        }
                    }
                }
                else
                {
                    log.DebugFormat("No chart info plugins found for module {0}.", moduleName);
                }
            }
            catch (Exception ex)
            {
                log.WarnFormat("Failure locating chart info plugins for for module {0}: {1}", moduleName, ex);
            }
        }

        /// <summary>
        /// Returns type of ChartInfo which was assigned to "chartName". There is a possibility that
        /// some chart don't have assigned any ChartInfo class, then return value will be null.
        /// </summary>
        public static Type GetChartInfoTypeByChartName(string chartName)
        {
            // Unknown names are logged and give null rather than an exception, so callers must
            // check the result.
            if (Instance.chartInfoMapping.ContainsKey(chartName))
            {
                return Instance.chartInfoMapping[chartName];
            }

            log.WarnFormat("Unknown chart info requested by chart \"{0}\"", chartName);

            return null;
        }

        /// <summary>
        /// Returns collection of all available charts.
        /// </summary>
        public static Dictionary<string, CoreEntityChartInfo> GetAvailableChartsInfo()
        {
            // Returns a new dictionary, so callers can add or remove entries without touching the
            // registry; the CoreEntityChartInfo values are the same objects the registry holds.
            return new Dictionary<string, CoreEntityChartInfo>(Instance.availableCharts);
        }

        /// <summary>
        /// Returns if chartInfo is available for entity.
        /// </summary>
        public static bool ChartInfoPluginSupported( string entity )
        {
            // Compares entity with each chart's EntityType, ignoring case. A null or empty entity
            // never matches, and neither do charts without an entity type. For example, "node"
            // matches a chart registered with entityType "Node".
            return !string.IsNullOrEmpty( entity ) &&
                Instance.availableCharts.Any( item => !string.IsNullOrEmpty( item.Value.EntityType ) && item.Value.EntityType.Equals( entity, StringComparison.OrdinalIgnoreCase ) );
        }
    }
}
