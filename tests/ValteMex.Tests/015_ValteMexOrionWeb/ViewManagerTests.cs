/*
 * Registers the same view types from two modules and checks ViewManager's lookups, which keep the
 * first module's definition.
 */
using System.Collections;
using System.Xml;
using ValteMex.Orion.Web;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class ViewManagerTests
    {
        /// <summary>
        /// TestSummary takes the given description and provides markup; TestBroken has an empty
        /// requires element and is expected not to register.
        /// </summary>
        private static XmlDocument Config(string description, string provides)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<configuration><viewTypes>"
                + "<type name='TestSummary' description='" + description + "' friendlyName='Test summary'>" + provides + "</type>"
                + "<type name='TestBroken'><requires /></type>"
                + "</viewTypes></configuration>");
            return doc;
        }

        [Fact]
        public void ModuleConfigRegistersViewTypesFirstModuleWins()
        {
            ViewManager.InitializeModule("Core", Config("first", "<provides interface='System.Collections.IList' />"));
            ViewManager.InitializeModule("Other", Config("second", ""));

            // The lowercase lookup succeeds, so view type names are matched without regard to
            // case.
            Assert.True(ViewManager.ViewTypeExists("testsummary"));
            // The second module's description is ignored.
            Assert.Equal("first", ViewManager.GetViewTypeDescription("TestSummary"));
            Assert.Equal("Test summary", ViewManager.GetFriendlyViewTypeName("TestSummary"));
            var interfaces = ViewManager.GetSupportedInterfacesForViewType("TestSummary");
            // Providing IList yields three interfaces, with IList first and ICollection among the
            // other two.
            Assert.Equal(3, interfaces.Count);
            Assert.Equal(typeof(IList), interfaces[0]);
            Assert.Contains(typeof(ICollection), interfaces);
            Assert.False(ViewManager.ViewTypeExists("TestBroken"));
        }
    }
}
