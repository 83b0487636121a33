/*
 * Checks how discovery plugins are found from registration XML files. The default directory yields
 * exactly one plugin of the expected type. A temporary directory shows that a malformed file is
 * skipped, and that a registration whose assembly cannot be loaded produces no plugin. The
 * factory's plugin directory is static, so the second test resets it in finally.
 */
using System;
using System.IO;
using System.Linq;
using ValteMex.NPM.DiscoveryPlugin;
using ValteMex.Orion.Core.Discovery;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Discovery.Framework.Pluggability;
using Xunit;

namespace ValteMex.Tests.NpmDiscoveryPluginPart
{
    public class PluginRegistrationTests
    {
        [Fact]
        public void GetOrderedDiscoveryPlugins_LoadsTheShippedNpmRegistration()
        {
            // Assert.Single requires exactly one registration in the default location; shipping
            // another registration would make this test fail.
            var plugin = Assert.Single(DiscoveryHelper.GetOrderedDiscoveryPlugins());
            Assert.IsType<NPMDiscoveryPlugin>(plugin);
            Assert.Equal("NPM", DiscoveryHelper.GetDiscoveryPluginInfos().Single().ModuleName);
        }

        [Fact]
        public void Factory_SkipsUnreadableRegistrationsAndUnloadablePlugins()
        {
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                // The XML here is truncated, and the file is expected to be skipped rather than to
                // make the whole lookup throw.
                File.WriteAllText(Path.Combine(directory, "Broken.DiscoveryPlugin.xml"), "<DiscoveryPluginInfo");
                // This XML is well formed and parses into an info, but it names an assembly that
                // cannot be found.
                File.WriteAllText(Path.Combine(directory, "Missing.DiscoveryPlugin.xml"),
                    "<DiscoveryPluginInfo xmlns=\"http://schemas.valtemex.com/2008/Orion\"><ModuleName>X</ModuleName>"
                    + "<PluginAssemblyName>Missing.dll</PluginAssemblyName><PluginTypeName>Missing.Plugin</PluginTypeName>"
                    + "<ProcessingOrder>1</ProcessingOrder></DiscoveryPluginInfo>");
                // The static directory is reset in finally even when an assertion fails, and the
                // temporary directory is then deleted recursively.
                DiscoveryPluginFactory.PluginDirectory = directory;

                var info = Assert.Single(DiscoveryPluginFactory.GetDiscoveryPluginInfos());
                Assert.Equal("Missing.Plugin", info.PluginTypeName);
                // Loading the plugin fails, and GetPlugins returns an empty sequence instead of
                // throwing.
                Assert.Empty(new DiscoveryPluginFactory().GetPlugins(new[] { info }));
            }
            finally
            {
                DiscoveryPluginFactory.PluginDirectory = null;
                Directory.Delete(directory, true);
            }
        }
    }
}
