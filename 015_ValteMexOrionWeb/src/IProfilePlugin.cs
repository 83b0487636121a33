using System.Configuration;
using System.Xml;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Adds per account settings to My Settings. ModuleID must match the showprofilesection ID, or
    /// the plugin is never called.
    /// </summary>
    public interface IProfilePlugin
    {
        /// <summary>
        /// The module ID string.  This should match the ID assigned to the showprofilesection element
        /// in the \Orion\Profiles\Profiles.xml file for the plugin to be called on the My Settings page.
        /// </summary>
        string ModuleID { get; }

        /// <summary>
        /// Initializes the plugin using its configuration properties
        /// </summary>
        /// <param name="propertiesSection">
        /// The xml section containing the desired settings.  Each plugin should be able to unmarshal
        /// this xml into its configuration without knowning the &lt;plugin&gt;&lt;instance&gt;&lt;properties&gt;
        /// part of the file since that structure is dictated by What's New Notifications.  This approach
        /// makes it so that we can later share this interface between What's New Work flow module and 
        /// this module.
        /// </param>
        void Initialize(XmlNode propertiesSection);

        /// <summary>
        /// Returns a SettingsPropertyCollection containing one or more SettingsProperty objects.  All 
        /// SettingsProperty objects should should be marked as backing a plugin via ValteMex.Orion.Web.Profiles.ProfileHelper.IsValteMexNPMAccountSettingBackingField(name).
        /// </summary>        
        SettingsPropertyCollection ProfileProperties { get; }

        /// <summary>
        /// This is called when the My Settings.aspx.cs is loading the account specific properties
        /// so that they can be loaded into the My Settings UI elements.
        /// </summary>
        /// <param name="username">The desired username to get the properties for.</param>
        /// <param name="props">A collection of SettingsProperites that the caller expects to have data set on it.</param>
        /// <returns>A completed SettingsPropertyValueCollection</returns>
        SettingsPropertyValueCollection GetProperties(string username, SettingsPropertyCollection props);

        /// <summary>
        /// This is used to save the settings off on My Settings.aspx.  The username might not need to
        /// be used, but it is the current login user and the SettingsPropertyValueCollection will only
        /// contain SettingsPropertyValue objects with a property name that is included in the ProfileProperties
        /// which will only contain SettingsProperty objects with a provider name of ValteMexNPM and logic
        /// that ValteMex.Orion.Web.Profiles.ProfileHelper.IsValteMexNPMAccountSettingBackingField has determined
        /// to be true.
        /// </summary>
        /// <param name="username">The username that the current login user is and that the SettingsPropertyValueCollection should be saved off for.</param>
        /// <param name="values">A collection of SettingsPropertyValues to save off.</param>
        void SetProperties(string username, SettingsPropertyValueCollection values);
    }
}
