

/*
 * Holds two unrelated types. One is an obsolete static class with three methods for the install
 * location, the secure-data-on-web flag and the version display string. The other is PropertyInfo,
 * an immutable record of six strings that are set once in its constructor and exposed through
 * read-only properties.
 */
namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Each member forwards unchanged to ValteMex.Orion.Core.Common.RegistrySettings.
    /// </summary>
    [System.Obsolete("This class will be removed after Orion 9.6. Please use ValteMex.Orion.Core.Common.RegistrySettings.")]
    public static class RegistrySettings
    {
        public static string GetInstallLocation()
        {
            return ValteMex.Orion.Core.Common.RegistrySettings.GetInstallLocation();
        }

        public static bool AllowSecureDataOnWeb()
        {
            return ValteMex.Orion.Core.Common.RegistrySettings.AllowSecureDataOnWeb();
        }

        public static string GetVersionDisplayString()
        {
            return ValteMex.Orion.Core.Common.RegistrySettings.GetVersionDisplayString();
        }
    }

    /// <summary>
    /// Describes one property: its name, owning module, friendly name, a control path, a
    /// description and a default value as text.
    /// </summary>
    public class PropertyInfo
    {
        string _friendlyName;
        string _controlPath;
        string _name;
        string _moduleID;
        string _description;
        string _defaultValue;

        /// <summary>
        /// The moduleName argument is stored and returned as ModuleID. No argument is checked, so a
        /// null passed in comes back unchanged from its property.
        /// </summary>
        public PropertyInfo(string name, string moduleName, string friendlyName, string controlPath, string description, string defaultValue)
        {
            this._name = name;
            this._friendlyName = friendlyName;
            this._controlPath = controlPath;
            this._moduleID = moduleName;
            this._description = description;
            this._defaultValue = defaultValue;
        }

        public string Name
        {
            get { return _name; }

        }

        public string FriendlyName
        {
            get { return _friendlyName; }
        }

        public string ControlPath
        {
            get { return _controlPath; }
        }

        public string ModuleID
        {
            get { return _moduleID; }
        }

        public string Description
        {
            get { return _description; }
        }

        public string DefaultValue
        {
            get { return _defaultValue; }
        }
    }

}
