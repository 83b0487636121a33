/*
 * Base for module plugins that declare user profile properties in an XML section, register them in
 * the site's web.config profile group named by ModuleID, and read and write each user's values
 * through WebUserSettingsDAL. Initialize must run first: it fills _properties and then updates
 * web.config. ProfileProperties enumerates _properties, so any earlier call fails on a null
 * collection. GetProperties and SetProperties filter the caller's collection by keys of the form
 * "ModuleID.Name" and hand the matches to the overridable DoGetProperties and DoSetProperties.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Xml;
using ValteMex.Logging;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web
{
    public abstract class BaseProfilePlugin : IProfilePlugin
    {
        private static readonly Log myLog = new Log();

        /// <summary>
        /// Null until Initialize runs. Filled by ParseProfileProps, and emptied again if parsing
        /// fails.
        /// </summary>
        private SettingsPropertyCollection _properties;

        public abstract string ModuleID { get; }

        /// <summary>
        /// Hands out a fresh copy of each declared property, so callers that change the result
        /// leave _properties untouched.
        /// </summary>
        public SettingsPropertyCollection ProfileProperties
        {
            get
            {
                SettingsPropertyCollection result = new SettingsPropertyCollection();
                foreach (SettingsProperty sp in _properties)
                {
                    result.Add(new SettingsProperty(sp));
                }
                return result;
            }
        }

        /// <summary>
        /// Parsing must come first, because UpdateWebConfig enumerates ProfileProperties, which is
        /// built from the parsed section.
        /// </summary>
        public void Initialize(XmlNode propertiesSection)
        {
            using (myLog.Block())
            {
                ParseProfileProps(propertiesSection);
                UpdateWebConfig();
            }
        }

        /// <summary>
        /// Only the declared properties are passed on, looked up by qualified key. For example,
        /// ModuleID "NPM" and property "Foo" look up props["NPM.Foo"]. Keys missing from props are
        /// skipped without error.
        /// </summary>
        public SettingsPropertyValueCollection GetProperties(string username, SettingsPropertyCollection props)
        {
            SettingsPropertyCollection properties = new SettingsPropertyCollection();
            foreach (SettingsProperty sp in ProfileProperties)
            {
                string key = ModuleID + "." + sp.Name;
                if (props[key] != null)
                    properties.Add(props[key]);
            }
            return DoGetProperties(username, properties);
        }

        /// <summary>
        /// For each property, the user's stored string is used if present, otherwise the module's
        /// global default. The value is then converted to the declared PropertyType, and a string
        /// that cannot convert makes ChangeType throw.
        /// </summary>
        public virtual SettingsPropertyValueCollection DoGetProperties(string username, SettingsPropertyCollection props)
        {
            SettingsPropertyValueCollection result = new SettingsPropertyValueCollection();
            foreach (SettingsProperty sp in props)
            {
                SettingsPropertyValue spv = new SettingsPropertyValue(sp);
                string value = WebUserSettingsDAL.Get(username, sp.Name);
                if (value == null)
                {
                    // If null, return the global default value.
                    value = OrionModuleManager.GetPropertyInfo(sp.Name).DefaultValue;
                }

                // Use ChangeType instead of a simple class cast because of Hashtable values.
                spv.PropertyValue = Convert.ChangeType(value, sp.PropertyType);
                result.Add(spv);
            }

            return result;
        }

        /// <summary>
        /// Filters by the same qualified keys as GetProperties, so values for other modules are not
        /// written here.
        /// </summary>
        public void SetProperties(string username, SettingsPropertyValueCollection values)
        {
            SettingsPropertyValueCollection properties = new SettingsPropertyValueCollection();
            foreach (SettingsProperty sp in ProfileProperties)
            {
                string key = ModuleID + "." + sp.Name;
                if (values[key] != null)
                    properties.Add(values[key]);
            }
            DoSetProperties(username, properties);
        }

        /// <summary>
        /// Each value is stored as its ToString text, so every PropertyValue must be non-null.
        /// </summary>
        protected virtual void DoSetProperties(string username, SettingsPropertyValueCollection props)
        {
            foreach (SettingsPropertyValue spv in props)
            {
                WebUserSettingsDAL.Set(username, spv.Name, spv.PropertyValue.ToString());
            }
        }

        /// <summary>
        /// Opens the web.config of the root site, or of the named application when one is set. It
        /// makes sure a profile group named ModuleID exists, adds any declared property that is
        /// missing, aligns each property's type name, and saves. Exceptions are logged and
        /// rethrown, so Initialize fails with them.
        /// </summary>
        private void UpdateWebConfig()
        {
            try
            {
                // Not sure if this will always be the right way to get the old site's web.config.
                // But so far it is.
                Configuration webConfig;
                if (String.IsNullOrEmpty(OrionModuleManager.applicationName))
                    webConfig = WebConfigurationManager.OpenWebConfiguration("~");
                else
                    webConfig = WebConfigurationManager.OpenWebConfiguration("/", OrionModuleManager.applicationName);

                ProfileSection profileSection = (ProfileSection)webConfig.GetSection("system.web/profile");
                ProfileGroupSettingsCollection groupCollection = profileSection.PropertySettings.GroupSettings;
                ProfileGroupSettings groupSettings = groupCollection[ModuleID];
                if (groupSettings == null)
                {
                    myLog.DebugFormat("Adding profile property group \"{0}\" to web.config.", ModuleID);
                    groupSettings = new ProfileGroupSettings(ModuleID);
                    groupCollection.Add(groupSettings);
                }

                ProfilePropertySettingsCollection settingsCollection = groupSettings.PropertySettings;

                foreach (SettingsProperty baseProp in ProfileProperties)
                {
                    ProfilePropertySettings configProp = settingsCollection[baseProp.Name];
                    if (configProp == null)
                    {
                        myLog.DebugFormat("Adding missing profile property {0} to group {1}.", baseProp.Name, ModuleID);
                        configProp = new ProfilePropertySettings(baseProp.Name);
                        VerifyProfileProperty(configProp, baseProp);
                        settingsCollection.Add(configProp);
                    }
                    else
                        VerifyProfileProperty(configProp, baseProp);
                }

                webConfig.Save();

            }
            catch (UnauthorizedAccessException ex)
            {
                myLog.DebugFormat("Caught exception {0} updating web.config: {1}", ex.GetType().FullName, ex);
                // Logs the account the process runs under, because an access failure here depends
                // on that account's rights to the config file.
                myLog.DebugFormat("\t\tUser: {0}", Environment.UserName);
                throw;
            }
            catch (Exception ex)
            {
                myLog.DebugFormat("Caught exception {0} updating web.config: {1}", ex.GetType().FullName, ex);
                throw;
            }
        }

        /// <summary>
        /// Compares the stored type string with the declared type's full name, for example
        /// "System.Int32", and overwrites it when they differ.
        /// </summary>
        private void VerifyProfileProperty(ProfilePropertySettings configProp, SettingsProperty baseProp)
        {
            if (!configProp.Type.Equals(baseProp.PropertyType.FullName))
                configProp.Type = baseProp.PropertyType.FullName;
        }

        /// <summary>
        /// Each "property" child needs "name" and "type" attributes. A missing attribute throws,
        /// and that exception is caught, logged and rethrown.
        /// </summary>
        private void ParseProfileProps(XmlNode propertiesSection)
        {
            _properties = new SettingsPropertyCollection();
            try
            {
                foreach (XmlNode propNode in propertiesSection.SelectNodes("property"))
                {
                    SettingsProperty prop =
                        new SettingsProperty(
                            propNode.Attributes["name"].Value
                            );
                    prop.PropertyType = Type.GetType(propNode.Attributes["type"].Value);
                    _properties.Add(prop);
                }
            }
            catch (Exception ex)
            {
                myLog.DebugFormat("Caught exception parsing profile properties from configuration file: {0}, exception details {1}", ex.Message, ex);

                // Don't leave this in an undefined state.
                _properties.Clear();
                throw;
            }
        }
    }

}
