using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using ValteMex.Logging;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;

namespace ValteMex.Orion.Discovery.Framework.Pluggability
{
    /// <summary>
    /// Finds the discovery plug-ins from their registrations and creates them. A module registers
    /// its plug-in with a file "*.DiscoveryPlugin.xml" beside the program: a data contract
    /// <see cref="DiscoveryPluginInfo"/> naming the assembly, the type and the processing order.
    /// </summary>
    public class DiscoveryPluginFactory
    {
        public const string RegistrationPattern = "*.DiscoveryPlugin.xml";

        private static readonly Log _log = new Log();

        /// <summary>
        /// The folder searched for registrations and plug-in assemblies; the program's folder unless set.
        /// </summary>
        public static string PluginDirectory { get; set; }

        private static string Directory
        {
            get { return PluginDirectory ?? AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// The registrations found; an unreadable one is logged and skipped.
        /// </summary>
        public static List<DiscoveryPluginInfo> GetDiscoveryPluginInfos()
        {
            var infos = new List<DiscoveryPluginInfo>();
            var serializer = new DataContractSerializer(typeof(DiscoveryPluginInfo));
            foreach (string file in System.IO.Directory.GetFiles(Directory, RegistrationPattern))
            {
                try
                {
                    using (XmlReader reader = XmlReader.Create(file))
                    {
                        infos.Add((DiscoveryPluginInfo)serializer.ReadObject(reader));
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("Cannot read discovery plug-in registration {0}.", file), ex);
                }
            }
            return infos;
        }

        /// <summary>
        /// Creates a plug-in for each registration; one that cannot be loaded is logged and left out.
        /// </summary>
        public IList<IDiscoveryPlugin> GetPlugins(IEnumerable<DiscoveryPluginInfo> pluginInfos)
        {
            var plugins = new List<IDiscoveryPlugin>();
            foreach (DiscoveryPluginInfo info in pluginInfos)
            {
                try
                {
                    string path = Path.Combine(Directory, info.PluginAssemblyName);
                    Assembly assembly = File.Exists(path)
                        ? Assembly.LoadFrom(path)
                        : Assembly.Load(Path.GetFileNameWithoutExtension(info.PluginAssemblyName));
                    Type type = assembly.GetType(info.PluginTypeName, true);
                    plugins.Add((IDiscoveryPlugin)Activator.CreateInstance(type));
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("Cannot load discovery plug-in {0} from {1}.", info.PluginTypeName, info.PluginAssemblyName), ex);
                }
            }
            return plugins;
        }
    }
}
