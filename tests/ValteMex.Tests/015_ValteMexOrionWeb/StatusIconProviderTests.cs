/*
 * Registers two icon providers and one invalid type through module configuration, then checks
 * which provider StatusIconProvider picks for each entity. Reset runs before and after, so the
 * static instance holds only this test's providers.
 */
using System.Collections.Generic;
using System.Xml;
using ValteMex.Orion.Web.UI.StatusIcons;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class StatusIconProviderTests
    {
        public class Low : StatusIconProviderBase
        {
            public override IEnumerable<string> EntityNames { get { return new[] { "Node", "Volume" }; } }
            public override string GetImagePath(string entityName, int entityStatus, StatusIconSize imageSize) { return "low/" + entityName + entityStatus; }
            public override string GetImagePath(string entityName, int entityStatus, StatusIconSize imageSize, string hint) { return "low/" + hint; }
        }

        /// <summary>
        /// Claims only Node and overrides only the overload without a hint, so its hint overload is
        /// Low's.
        /// </summary>
        public class High : Low
        {
            public override IEnumerable<string> EntityNames { get { return new[] { "Node" }; } }
            public override string GetImagePath(string entityName, int entityStatus, StatusIconSize imageSize) { return "high/" + entityName + entityStatus; }
        }

        [Fact]
        public void ConfiguredProvidersServeTheirEntitiesByPriority()
        {
            var doc = new XmlDocument();
            // System.Object at priority 30 is not a provider and is expected to be skipped.
            doc.LoadXml("<configuration><statusIconProviders>"
                + "<statusIconProvider type='" + typeof(Low).AssemblyQualifiedName + "' priority='10' />"
                + "<statusIconProvider type='" + typeof(High).AssemblyQualifiedName + "' priority='20' />"
                + "<statusIconProvider type='System.Object' priority='30' />"
                + "</statusIconProviders></configuration>");
            StatusIconProvider.Reset();
            StatusIconProvider.InitializeModule("Core", doc);

            StatusIconProvider icons = StatusIconProvider.Instance;
            // Both providers claim Node, and High at priority 20 wins over Low at 10.
            Assert.Equal("high/Node1", icons.GetImagePath("Node", 1, StatusIconSize.Small));
            Assert.Equal("low/Volume2", icons.GetImagePath("Volume", 2, StatusIconSize.Small));
            // High inherits the hint overload from Low, so low/hint does not show which of the two
            // answered.
            Assert.Equal("low/hint", icons.GetImagePath("Node", 1, StatusIconSize.Small, "hint"));
            // No provider lists Interface, so the path is null.
            Assert.Null(icons.GetImagePath("Interface", 1, StatusIconSize.Small));
            StatusIconProvider.Reset();
        }
    }
}
