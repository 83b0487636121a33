using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Resources;
using System.Threading;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.i18n.Registrar
{
    /// <summary>
    /// The named string resources that tokens can refer to: resolvers registered at run time, and
    /// the string tables of the product's assemblies ("Core.Strings" is the table of
    /// ValteMex.Orion.Core.Strings), looked up in the thread's UI culture.
    /// </summary>
    public class ResourceManagerRegistrar
    {
        private static readonly Log _log = new Log();
        private static readonly ResourceManagerRegistrar _instance = new ResourceManagerRegistrar();

        private readonly ConcurrentDictionary<string, IResourceStringResolver> _resolvers =
            new ConcurrentDictionary<string, IResourceStringResolver>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, ResourceManager> _managers =
            new ConcurrentDictionary<string, ResourceManager>(StringComparer.OrdinalIgnoreCase);

        public static ResourceManagerRegistrar Instance
        {
            get { return _instance; }
        }

        public void Register(string resourceName, IResourceStringResolver resolver)
        {
            _resolvers[resourceName] = resolver;
        }

        public void Register(string resourceName, ResourceManager manager)
        {
            _managers[resourceName] = manager;
        }

        /// <summary>
        /// The key of a string in a resx table: the prefix and the key joined by '_', with every
        /// character that cannot stand in a resx name replaced by '_'.
        /// </summary>
        public string CleanResxKey(string prefix, string key)
        {
            var chars = (string.IsNullOrEmpty(prefix) ? key : prefix + "_" + key).ToCharArray();
            for (int i = 0; i < chars.Length; i++)
                if (!char.IsLetterOrDigit(chars[i]) && chars[i] != '_')
                    chars[i] = '_';
            return new string(chars);
        }

        /// <summary>
        /// The string of the key from the named resource, or null when it has none.
        /// </summary>
        public string GetString(string resourceName, string key)
        {
            IResourceStringResolver resolver;
            if (_resolvers.TryGetValue(resourceName, out resolver))
                return resolver.GetResourceString(key);
            ResourceManager manager = _managers.GetOrAdd(resourceName, LoadManager);
            return manager == null ? null : manager.GetString(key, Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// The string of the key from the first of the resources that has it, or null.
        /// </summary>
        public string SearchAll(string key, string[] resourceNames)
        {
            foreach (string name in resourceNames)
            {
                string value = GetString(name, key);
                if (value != null)
                    return value;
            }
            return null;
        }

        /// <summary>
        /// "Core.Strings" is the table "ValteMex.Orion.Core.Strings.Resources" of the assembly
        /// ValteMex.Orion.Core.Strings.
        /// </summary>
        private static ResourceManager LoadManager(string resourceName)
        {
            string assemblyName = "ValteMex.Orion." + resourceName;
            try
            {
                return new ResourceManager(assemblyName + ".Resources", Assembly.Load(assemblyName));
            }
            catch (Exception ex)
            {
                _log.WarnFormat("No string table for resource {0}: {1}", resourceName, ex.Message);
                return null;
            }
        }
    }
}
