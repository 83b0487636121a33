/*
 * Registers net object types from module configuration XML and checks the factory's lookups by
 * prefix and by type. The lookups that follow each InitializeModule call see what earlier calls
 * registered, including the second module's clash with the first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using ValteMex.Orion.NPM.Web;
using ValteMex.Orion.Web;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class NetObjectFactoryTests
    {
        /// <summary>
        /// Differs from NoList only in its static GetAllObjects; the test expects this type, and
        /// not NoList, to get a prefix.
        /// </summary>
        public class Probe : NetObject
        {
            public Probe(string netObjectId) { }
            public override string Name { get { return "probe"; } }
            public static IEnumerable<NetObject> GetAllObjects() { return new NetObject[0]; }
        }

        public class NoList : NetObject
        {
            public NoList(string netObjectId) { }
            public override string Name { get { return "no list"; } }
        }

        /// <summary>
        /// Builds one netObject element with single-quoted attributes, so no argument may contain
        /// an apostrophe. The friendly name is the type's short name, for example Probe for
        /// typeof(Probe).
        /// </summary>
        private static string Entry(string prefix, System.Type type, string viewType)
        {
            return "<netObject prefix='" + prefix + "' type='" + type.AssemblyQualifiedName + "' viewType='" + viewType
                + "' friendlyName='" + type.Name + "' swisType='Orion.Test' />";
        }

        [Fact]
        public void ModuleConfigMapsPrefixesToTypes()
        {
            var doc = new XmlDocument();
            // The TBAD element has no type or view, and InitializeModule must pass over it without
            // throwing, since the asserts below run after it.
            doc.LoadXml("<configuration><netObjectTypes>" + Entry("TPX", typeof(Probe), "ProbeDetails")
                + Entry("TNL", typeof(NoList), "NoListDetails") + "<netObject prefix='TBAD' /></netObjectTypes></configuration>");
            NetObjectFactory.InitializeModule("Core", doc);
            var other = new XmlDocument();
            // A second module maps TPX again, to NoList with view Other; the ProbeDetails result
            // below shows that the first registration of a prefix is kept.
            other.LoadXml("<configuration><netObjectTypes>" + Entry("TPX", typeof(NoList), "Other") + "</netObjectTypes></configuration>");
            NetObjectFactory.InitializeModule("Other", other);

            // Lowercase tpx with an id after the colon still finds the view, so the prefix is
            // matched without regard to case.
            Assert.Equal("ProbeDetails", NetObjectFactory.GetViewTypeForNetObject("tpx:12"));
            Assert.Equal("TPX", NetObjectFactory.GetPrefixForNetObjectType(typeof(Probe)));
            Assert.Equal("Probe", NetObjectFactory.GetFriendlyNameForNetObjectType(typeof(Probe)));
            Assert.Null(NetObjectFactory.GetPrefixForNetObjectType(typeof(NoList)));
            // NoList was listed under TNL, yet the factory gives it no prefix, so asking for its
            // view fails.
            Assert.Throws<NetObjectFactoryException>(() => NetObjectFactory.GetViewTypeForNetObject("TNL:1"));
        }

        [Fact]
        public void NpmModuleConfigLetsTheFactoryCreateNodesAndInterfaces()
        {
            var doc = new XmlDocument();
            // The path climbs five levels from the test output directory to the module
            // configuration in the web tree, so moving either one breaks the test.
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../web/Orion/NPM/NPM.config"));
            NetObjectFactory.InitializeModule("NPM", doc);

            Assert.Equal("N", NetObjectFactory.GetPrefixForNetObjectType(typeof(Node)));
            Assert.Equal("I", NetObjectFactory.GetPrefixForNetObjectType(typeof(Interface)));
            // The NPM net object's constructor runs and reads its row: here it ends at the database.
            foreach (string id in new[] { "N:5", "I:7" })
                Assert.Throws<TargetInvocationException>(() => NetObjectFactory.Create(id));
        }
    }
}
