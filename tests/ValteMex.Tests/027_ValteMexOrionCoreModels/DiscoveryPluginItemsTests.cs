/*
 * Tests the XML round trip of a list holding different plugin configuration types, and how a
 * configuration base stores configurations by their exact type. Two small data-contract
 * configuration types serve as the list entries.
 */
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Discovery;
using Xunit;

namespace ValteMex.Tests.OrionCoreModels
{
    [DataContract(Namespace = "urn:tests")]
    public class TestPluginConfiguration : DiscoveryPluginConfigurationBase
    {
        /// <summary>
        /// Under DataContract serialization only DataMember members are written, so this attribute
        /// is what carries Setting through the round trip.
        /// </summary>
        [DataMember]
        public string Setting { get; set; }
    }

    [DataContract(Namespace = "urn:tests")]
    public class OtherPluginConfiguration : DiscoveryPluginConfigurationBase
    {
        [DataMember]
        public int Value { get; set; }
    }

    public class DiscoveryPluginItemsTests
    {
        [Fact]
        public void ToXml_AndBack_KeepsItemsOfEveryKnownType()
        {
            var items = new DiscoveryPluginItems<DiscoveryPluginConfigurationBase>
            {
                new TestPluginConfiguration { Setting = "alpha" },
                new OtherPluginConfiguration { Value = 42 },
                new TestPluginConfiguration { Setting = "second" }
            };
            // KnownTypes lists each distinct runtime type once, in first-seen order, although the
            // test type appears twice in the list.
            Assert.Equal(new[] { typeof(TestPluginConfiguration), typeof(OtherPluginConfiguration) }, items.KnownTypes);

            // Rebuilding from the XML string keeps the count, the order and each entry's concrete
            // type, as the casts show.
            var read = new DiscoveryPluginItems<DiscoveryPluginConfigurationBase>(items.ToXml());

            Assert.Equal(3, read.Count);
            Assert.Equal("alpha", ((TestPluginConfiguration)read[0]).Setting);
            Assert.Equal(42, ((OtherPluginConfiguration)read[1]).Value);
            Assert.Equal("second", ((TestPluginConfiguration)read[2]).Setting);
        }

        [Fact]
        public void ToXml_AndBack_KeepsNonLatinText()
        {
            // A setting made of non-ASCII escape characters must come back unchanged, so the XML
            // text must not lose characters.
            var items = new DiscoveryPluginItems<DiscoveryPluginConfigurationBase> { new TestPluginConfiguration { Setting = "\u041c\u043e\u0441\u043a\u0432\u0430 \u6771\u4eac" } };

            var read = new DiscoveryPluginItems<DiscoveryPluginConfigurationBase>(items.ToXml());

            Assert.Equal("\u041c\u043e\u0441\u043a\u0432\u0430 \u6771\u4eac", ((TestPluginConfiguration)read[0]).Setting);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        public void EmptyXml_GivesAnEmptyList(string xml)
        {
            // Null or empty XML gives an empty list instead of an error.
            Assert.Empty(new DiscoveryPluginItems<DiscoveryPluginConfigurationBase>(xml));
        }

        [Fact]
        public void ConfigurationBase_GetsAndRejectsByExactType()
        {
            var configuration = new DiscoveryConfigurationBase();
            configuration.AddDiscoveryPluginConfiguration(new TestPluginConfiguration { Setting = "x" });

            Assert.Equal("x", configuration.GetDiscoveryPluginConfiguration<TestPluginConfiguration>().Setting);
            // Lookup is by exact type: the stored test configuration is returned, and null is
            // returned for a type that was never added.
            Assert.Null(configuration.GetDiscoveryPluginConfiguration<OtherPluginConfiguration>());
            // Adding a second configuration of a type already present throws.
            Assert.ThrowsAny<System.Exception>(() => configuration.AddDiscoveryPluginConfiguration(new TestPluginConfiguration()));
        }
    }
}
