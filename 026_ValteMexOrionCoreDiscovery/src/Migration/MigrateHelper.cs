/*
 * Prepares stored discovery data for the plugin model. It ensures that default SNMPv2 credentials
 * exist and converts stored discovery profiles into plugin configuration XML. MigrateAllProfiles
 * loads every profile and treats it in one of two ways. A profile that already has a configuration
 * is upgraded to default values. A profile without one gets XML built by asking each
 * IDiscoveryMigration plugin for its configuration and merging the results in order. That XML has
 * a PluginItems root holding a knownTypes element and a pluginItem element, each wrapping one
 * collection element. Serialize writes this shape, and MergeConfiguration appends the source
 * collections' children to the target's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Discovery.DataAccess;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Framework.Pluggability;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Discovery.Migration
{
    public static class MigrateHelper
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Each of the public and private community strings is added to the Orion credentials only
        /// when no existing SNMPv2 credential already uses it. Running this twice therefore adds
        /// nothing the second time.
        /// </summary>
        public static void CreateDefaultSnmpCredentials()
        {
            CredentialManager credentialManager = new CredentialManager();
            IEnumerable<SnmpCredentialsV2> snmpCredentialSets = credentialManager.GetCredentials<SnmpCredentialsV2>("Orion");
            if (!snmpCredentialSets.Any(item => item.Community == CoreConstants.PublicCommunityString))
            {
                SnmpCredentialsV2 snmpCredentialSet = CreateSnmpV2Credential(CoreConstants.PublicCommunityString);
                credentialManager.AddCredential("Orion", snmpCredentialSet);
            }
            if (!snmpCredentialSets.Any(item => item.Community == CoreConstants.PrivateCommunityString))
            {
                SnmpCredentialsV2 snmpCredentialSet = CreateSnmpV2Credential(CoreConstants.PrivateCommunityString);
                credentialManager.AddCredential("Orion", snmpCredentialSet);
            }
        }

        /// <summary>
        /// The credential's name is the community string itself, with an empty description and
        /// order zero.
        /// </summary>
        private static SnmpCredentialsV2 CreateSnmpV2Credential(String community)
        {
            SnmpCredentialsV2 result = new SnmpCredentialsV2();
            result.Community = community;
            result.Description = string.Empty;
            result.Name = community;
            result.Order = 0;

            return result;
        }

        public static void MigrateAllProfiles()
        {
            log.Info("Migration of old profiles has started.");
            var migrators = GetAllDiscoveryMigration();
            MigrateAllProfiles(migrators);
        }

        /// <summary>
        /// The log counts only profiles with empty PluginConfigurations, but the loop still visits
        /// every profile.
        /// </summary>
        public static void MigrateAllProfiles(IEnumerable<IDiscoveryMigration> migrators)
        {
            log.InfoFormat("Start migration of old profiles with {0} migration objects.", migrators.Count());
            var allDiscoveryProfiles = DiscoveryProfileEntry.GetAllProfiles();
            int oldProfilesCount = allDiscoveryProfiles.Count(item => String.IsNullOrEmpty(item.PluginConfigurations));
            log.InfoFormat("{0} old profiles has been found,", oldProfilesCount);

            foreach (var discoveryProfileEntry in allDiscoveryProfiles)
            {
                // if profile already have configuration, we only repair all values that is wrong.
                if (!String.IsNullOrEmpty(discoveryProfileEntry.PluginConfigurations))
                {
                    discoveryProfileEntry.UpgradePluginConfigurationsToDefaultValues(true);
                }
                else
                {
                    // profile has no configuration, it is imported from old installation and we need to migrate it to have interface equal to new interface. 
                    string configXml = MigrateProfile(migrators, null, discoveryProfileEntry.ProfileID);
                    // configXml stays null when no migrator returns a configuration, because
                    // migration starts from a null core configuration.
                    discoveryProfileEntry.PluginConfigurations = configXml;
                    discoveryProfileEntry.SIPPort = 0;
                    // A profile with no stored Ping option becomes SNMP-only.
                    discoveryProfileEntry.SNMPOnly = ReadSnmpOnlyFromOldProfile(discoveryProfileEntry.ProfileID);
                    // Persists the new configuration, port and SNMP flag for this profile.
                    discoveryProfileEntry.Update();
                }
            }
        }

        internal static bool ReadSnmpOnlyFromOldProfile(int profileId)
        {
            // When GetDiscoveryOption return null it means that  DiscoveryProfileOptionEntry not exist in database.
            var option = DiscoveryProfileOptionEntry.GetDiscoveryOption(profileId, DiscoveryProfileOption.Ping);
            // A missing Ping option gives true, and any stored Ping option gives false.
            return (option == null);
        }

        /// <summary>
        /// Folds each migrator's output into the running XML in enumeration order and skips null
        /// outputs. If every output is null, the input coreConfiguration comes back unchanged.
        /// </summary>
        internal static string MigrateProfile(IEnumerable<IDiscoveryMigration> migrators, String coreConfiguration, Int32 profileId)
        {
            if (migrators == null)
            {
                throw new ArgumentNullException("migrators");
            }

            log.InfoFormat("Migrate profile with ProfileID={0} and {1} migration objects.", profileId, migrators.Count());
            log.DebugFormat("Input configuration is:\n{0}", coreConfiguration);

            String resultingConfiguration = coreConfiguration;
            foreach (var migrator in migrators)
            {
                log.InfoFormat("Apply migration object {0}.", migrator.GetType());
                var srcConfiguration = migrator.GetDiscoveryConfiguration(profileId);
                log.DebugFormat("Returned configuration is:\n{0}", srcConfiguration);
                if (srcConfiguration != null)
                {
                    // Worked example: the target is null and the first migrator returns A, so the
                    // result is A reformatted. When a second migrator returns B, B's known types
                    // and items are appended to A's collections.
                    resultingConfiguration = MergeConfiguration(resultingConfiguration, srcConfiguration);
                }

                log.DebugFormat("Merged configuration is:\n{0}", resultingConfiguration);
            }

            log.DebugFormat("Final configuration is:\n{0}", resultingConfiguration);
            return resultingConfiguration;
        }

        internal static List<IDiscoveryMigration> GetAllDiscoveryMigration()
        {
            // Loads all discovery plugins and keeps those that implement IDiscoveryMigration.
            // ToList materializes the filtered result, so MigrateAllProfiles counts and iterates
            // one list.
            var factory = new DiscoveryPluginFactory();
            var plugins = factory.GetPlugins(DiscoveryPluginFactory.GetDiscoveryPluginInfos());
            var migrators = plugins.OfType<IDiscoveryMigration>();
            return migrators.ToList();
        }

        private static XmlWriterSettings GetXmlWriterSettings()
        {
            var settings = new XmlWriterSettings();
            settings.CheckCharacters = false; //if there are no characters that need to be encoded, the performance benefit will be dramatic when set to false.
            return settings;
        }

        private static XmlReaderSettings GetXmlReaderSettings()
        {
            var settings = new XmlReaderSettings();
            settings.CheckCharacters = false; //if there are no characters that need to be encoded, the performance benefit will be dramatic when set to false.
            return settings;
        }

        /// <summary>
        /// Builds PluginItems containing knownTypes and pluginItem for a single configuration,
        /// using the plugin's known types for serialization.
        /// </summary>
        public static string Serialize(IDiscoveryPlugin plugin, DiscoveryPluginConfigurationBase configuration)
        {
            if (plugin == null)
            {
                throw new ArgumentNullException("plugin");
            }

            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            var knownTypes = plugin.GetKnownTypes(); 
            using (StringWriter sw = new StringWriter(new StringBuilder()))
            using (XmlWriter writer = XmlWriter.Create(sw, GetXmlWriterSettings()))
            {
                writer.WriteStartElement("PluginItems");
                WriteXml(writer, knownTypes, new List<DiscoveryPluginConfigurationBase>() { configuration });
                writer.WriteEndElement();

                // Flushes the writer before reading the StringWriter so no buffered output is
                // missing from the returned string.
                writer.Flush();
                return sw.ToString();
            }
        }

        internal static void WriteXml(XmlWriter writer, List<Type> knownTypes,  List<DiscoveryPluginConfigurationBase> configurations)
        {
            var types = knownTypes.Select(inputType => inputType.FullName + "," + inputType.Assembly.GetName().Name).ToList(); //format of AssemblyQualifiedName doesn't suit us - we need to use only filename of dll and not full path dll. 
            // Serializes the list of type-name strings with no extra known types, since it holds
            // only strings.
            String xmlKnownTypes = SerializationHelper.ToXmlString(types, new List<Type>());
            WriteElement(writer, "knownTypes", xmlKnownTypes);

            // The plugin's known types are passed so derived configuration classes in the list can
            // be serialized.
            String xmlItems = SerializationHelper.ToXmlString(configurations, knownTypes);
            WriteElement(writer, "pluginItem", xmlItems);
        }

        /// <summary>
        /// Checks structure only: the root must be named PluginItems and contain both knownTypes
        /// and pluginItem. A missing root or either child returns false.
        /// </summary>
        internal static bool IsValidConfiguration(XDocument xdoc)
        {
            if (xdoc.Root == null)
            {
                return false;
            }

            if (xdoc.Root.Name != "PluginItems")
            {
                return false;
            }

            if (xdoc.Root.Element("knownTypes") == null)
            {
                return false;
            }

            if (xdoc.Root.Element("pluginItem") == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null srcXml throws. An empty or structurally invalid target is discarded and the
        /// reformatted source is returned. Malformed XML in either input makes XDocument.Parse
        /// throw.
        /// </summary>
        internal static String MergeConfiguration(string targetXml, string srcXml)
        {
            if (srcXml == null)
            {
                throw new ArgumentNullException("srcXml");
            }

            var xdocSrc = XDocument.Parse(srcXml);

            if (String.IsNullOrEmpty(targetXml))
            {
                return xdocSrc.ToString();
            }

            var xdocTarget = XDocument.Parse(targetXml);
            if (!IsValidConfiguration(xdocTarget))
            {
                return xdocSrc.ToString();
            }

            // Merge known types
            var collectionSrcKnownTypes = GetCollectionOfTypes(xdocSrc);
            // If the source has no known-types collection, the target's types stay as they are.
            if (collectionSrcKnownTypes != null)
            {
                var collectionTargetKnownTypes = GetCollectionOfTypes(xdocTarget);
                MergeChildren(collectionTargetKnownTypes, collectionSrcKnownTypes);
            }

            // Merge configurations
            var collectionSrcConfigurations = GetCollectionOfConfigurations(xdocSrc);
            // The same rule holds for configurations: the target is changed only when the source
            // has a collection.
            if (collectionSrcConfigurations != null)
            {
                var collectionTargetConfigurations = GetCollectionOfConfigurations(xdocTarget);
                MergeChildren(collectionTargetConfigurations, collectionSrcConfigurations);
            }

            String mergedXml = xdocTarget.ToString(); //use SaveOptions.DisableFormatting to disable formating. 
            return mergedXml; 
        }

        /// <summary>
        /// Appends every child of source to target with no deduplication, so a type listed in both
        /// ends up twice. Because the source children have a parent, LINQ to XML adds copies and
        /// leaves source intact.
        /// </summary>
        internal static void MergeChildren(XElement target, XElement source)
        {
            foreach (var element in source.Elements())
            {
                target.Add(element);
            }
        }

        /// <summary>
        /// Returns the first child under pluginItem, which is the wrapper for the configuration
        /// list. Returns null when the root or pluginItem is missing or when pluginItem has no
        /// children.
        /// </summary>
        internal static XElement GetCollectionOfConfigurations(XDocument xdoc)
        {
            if (xdoc.Root == null)
            {
                return null;
            }

            var itemsElement = xdoc.Root.Element("pluginItem");
            if (itemsElement == null)
            {
                return null;
            }

            var collectionElement = itemsElement.Elements().FirstOrDefault();
            return collectionElement;
        }

        /// <summary>
        /// Returns the first child under knownTypes, or null when the root, knownTypes or any child
        /// is missing.
        /// </summary>
        internal static XElement GetCollectionOfTypes(XDocument xdoc)
        {
            if (xdoc.Root == null)
            {
                return null;
            }

            var typesElements = xdoc.Root.Element("knownTypes");
            if (typesElements == null)
            {
                return null;
            }

            var collectionElements = typesElements.Elements().FirstOrDefault();
            return collectionElements;
        }

        /// <summary>
        /// Embeds already serialized XML as the content of a new element. WriteNode copies the
        /// reader's nodes, including default attributes because true is passed.
        /// </summary>
        internal static void WriteElement(XmlWriter writer, string elementName, string xmlContent)
        {
            writer.WriteStartElement(elementName);
            using (StringReader sr = new StringReader(xmlContent))
            using (XmlReader reader = XmlReader.Create(sr, GetXmlReaderSettings()))
            {
                writer.WriteNode(reader, true);
            }
            writer.WriteEndElement();
        }

    }
}
