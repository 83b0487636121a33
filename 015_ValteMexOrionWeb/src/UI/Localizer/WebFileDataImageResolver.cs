using System;
using ValteMex.Orion.Core.Common.i18n.Registrar;

namespace ValteMex.Orion.Web.UI.Localizer
{
    /// <summary>
    /// The resolver allows us to use resource strings that refer to web files of a module
    /// using the convention:
    /// 
    /// {0:RESX:Core.LiveImage, <module name>, <path>}
    /// 
    /// If no module name is given, the Orion module is used.
    /// </summary>
    class WebFileDataImageResolver : IResourceStringResolver
    {
        // "virtual resource" name that will be registered with the localization system
        private const string DataTokenVirtualResource = "Core.LiveImage";

        /// <summary>
        /// Static, so one resolver is shared by the whole application domain.
        /// </summary>
        private static WebFileDataImageResolver _instance;

        /// <summary>
        /// Only a single instance of this class is needed.
        /// 
        /// The Register code is safe to be called multiple times
        /// </summary>
        public static void Register()
        {
            // This check keeps a second call from registering again. It takes no lock, so two
            // threads calling at once could both pass it.
            if (_instance != null) return;

            // Instantiate our singleton
            _instance = new WebFileDataImageResolver();

            // Register the resolver to handle "virtual resource" defined above
            ResourceManagerRegistrar.Instance.Register(DataTokenVirtualResource, _instance);
        }

        public string GetResourceString(string ResourceKey)
        {
            if (ResourceKey == null)
                throw new ArgumentNullException("ResourceKey");

            // Only the first comma splits the key, so a path may itself contain commas.
            int separatorPos = ResourceKey.IndexOf(',');

            // If implicit module name is used, default to Orion module - otherwise, parse it
            string module = (separatorPos < 0) ? "Orion" : ResourceKey.Substring(0, separatorPos);

            // Extract the Path
            string parameters = (separatorPos < 0) ? ResourceKey : ResourceKey.Substring(separatorPos + 1).Trim();

            return PathResolver.GetVirtualPath(module, parameters);
        }
    }
}
