/*
 * Caches the installed-module list once per process. The first access to InstanceWithCache runs
 * ModulesCollector.GetModules through the Lazy, and IsThereModule answers from that dictionary
 * from then on.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.ModuleManager
{
    /// <summary>
    /// Which product modules are installed; <see cref="InstanceWithCache"/> reads them once per process.
    /// </summary>
    public class ModuleManager
    {
        private static readonly Lazy<ModuleManager> _instanceWithCache = new Lazy<ModuleManager>(() => new ModuleManager(Common.ModulesCollector.GetModules()));

        private readonly Dictionary<string, Version> _modules;

        private ModuleManager(Dictionary<string, Version> modules)
        {
            _modules = modules;
        }

        public static ModuleManager InstanceWithCache
        {
            get { return _instanceWithCache.Value; }
        }

        public bool IsThereModule(string moduleName)
        {
            // The lookup ignores case, because GetModules builds an OrdinalIgnoreCase dictionary.
            // A failed read leaves the dictionary empty, so this returns false for the rest of the
            // process.
            return _modules.ContainsKey(moduleName);
        }
    }
}
