/*
 * Checks that a module profile setting saved for a user whose account comes through a group reads
 * back unchanged. The provider runs in a separate AppDomain given by the fake SQL server;
 * SaveAndRead swaps in an in-memory plug-in, saves, reads, and hands the value back through
 * AppDomain data.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Xml;
using ValteMex.Orion.Web;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class OrionProfileProviderTests
    {
        [Fact]
        public void ModuleSettingSavedByAGroupMemberReadsBack()
        {
            string[] columns = { "AccountID", "AccountEnabled", "Expires", "LastLogin", "AccountType", "GroupInfo", "AccountSID" };
            // The fake server answers the single-account query with one row for the user, whose
            // GroupInfo names a group, and the full account listing with column names only; other
            // queries get null.
            using (var server = new FakeSqlServer(query =>
                query.Contains("SELECT AccountID") ? new[] { columns, new[] { @"LAB\jo", "Y", null, null, "4", @"LAB\Operators", null } }
                : query.Contains("SELECT * FROM Accounts") ? new[] { columns }
                : null))
            {
                var domain = server.Domain("Profile");
                try
                {
                    // DoCallBack runs SaveAndRead inside the other domain, so its result comes
                    // back only through that domain's data slot.
                    domain.DoCallBack(SaveAndRead);
                    Assert.Equal("blue", (string)domain.GetData("color"));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            }
        }

        private static void SaveAndRead()
        {
            // Replaces the static plug-in list by reflection so the provider finds only
            // MemoryPlugin; this runs inside the test domain, which leaves the runner's own static
            // state alone.
            typeof(OrionModuleManager).GetField("_profilePlugins", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new ProfilePluginCollection(new List<IProfilePlugin> { new MemoryPlugin() }));
            // The property name begins with "Test", the ModuleID that MemoryPlugin reports.
            var property = new SettingsProperty("Test.Color") { PropertyType = typeof(string) };
            var context = new SettingsContext();
            context["UserName"] = @"LAB\jo";
            var provider = new OrionProfileProvider();

            provider.SetPropertyValues(context, new SettingsPropertyValueCollection { new SettingsPropertyValue(property) { PropertyValue = "blue" } });
            SettingsPropertyValueCollection values = provider.GetPropertyValues(context, new SettingsPropertyCollection { property });
            AppDomain.CurrentDomain.SetData("color", values["Test.Color"].PropertyValue);
        }

        /// <summary>A module's profile plug-in that keeps its values in memory, per user name.</summary>
        private sealed class MemoryPlugin : IProfilePlugin
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

            public string ModuleID
            {
                get { return "Test"; }
            }

            public SettingsPropertyCollection ProfileProperties
            {
                get { return new SettingsPropertyCollection(); }
            }

            public void Initialize(XmlNode propertiesSection)
            {
            }

            public SettingsPropertyValueCollection GetProperties(string username, SettingsPropertyCollection props)
            {
                var result = new SettingsPropertyValueCollection();
                foreach (SettingsProperty property in props)
                {
                    object value;
                    // A missing key leaves value null, so a property never set reads back as null.
                    _values.TryGetValue(username + "|" + property.Name, out value);
                    result.Add(new SettingsPropertyValue(property) { PropertyValue = value });
                }
                return result;
            }

            public void SetProperties(string username, SettingsPropertyValueCollection values)
            {
                foreach (SettingsPropertyValue value in values)
                    _values[username + "|" + value.Name] = value.PropertyValue;
            }
        }
    }
}
