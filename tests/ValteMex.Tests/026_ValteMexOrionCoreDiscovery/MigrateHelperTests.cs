/*
 * Tests MergeConfiguration, which combines two serialized plugin-item XML documents: the target
 * first, the source second. Items builds that document shape with one known type and one item
 * element.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Orion.Core.Discovery.Migration;
using Xunit;

namespace ValteMex.Tests.OrionCoreDiscovery
{
    public class MigrateHelperTests
    {
        private static string Items(string type, string item)
        {
            return "<PluginItems><knownTypes><ArrayOfstring><string>" + type + "</string></ArrayOfstring></knownTypes>"
                   + "<pluginItem><ArrayOfItem><" + item + " /></ArrayOfItem></pluginItem></PluginItems>";
        }

        [Fact]
        public void MergeConfiguration_AppendsTypesAndItemsOfTheSource()
        {
            // The merged document lists the target's known type and item first, followed by the
            // source's.
            var merged = XDocument.Parse(MigrateHelper.MergeConfiguration(Items("A,Core", "CoreItem"), Items("B,Npm", "NpmItem")));

            Assert.Equal(new[] { "A,Core", "B,Npm" }, merged.Root.Element("knownTypes").Descendants("string").Select(e => e.Value));
            Assert.Equal(new[] { "CoreItem", "NpmItem" }, merged.Root.Element("pluginItem").Elements().First().Elements().Select(e => e.Name.LocalName));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("<Other />")]
        public void MergeConfiguration_WithoutAValidTarget_ReturnsTheSource(string target)
        {
            var merged = XDocument.Parse(MigrateHelper.MergeConfiguration(target, Items("B,Npm", "NpmItem")));

            Assert.Equal("B,Npm", merged.Root.Element("knownTypes").Descendants("string").Single().Value);
        }

        [Fact]
        public void MergeConfiguration_WithoutSource_Throws()
        {
            // A null source throws ArgumentNullException, even when the target is valid.
            Assert.Throws<ArgumentNullException>(() => MigrateHelper.MergeConfiguration(Items("A,Core", "CoreItem"), null));
        }
    }
}
