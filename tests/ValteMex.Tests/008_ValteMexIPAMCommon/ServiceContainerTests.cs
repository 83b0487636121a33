/*
 * Checks ServiceContainer.Initialize, which initializes each registered service after the services
 * named in its ServiceDependency attributes, once each, and rejects cycles and missing
 * dependencies. Also checks the type checks when adding and getting services.
 */
using System;
using System.Collections.Generic;
using ValteMex.IPAM.Common;
using Xunit;

namespace ValteMex.Tests.IPAM.Common
{
    public class ServiceContainerTests
    {
        public interface IFirst { }
        public interface ISecond { }
        public interface IThird { }

        /// <summary>
        /// Every Recorder shares this list, so all access to it takes its lock.
        /// </summary>
        private static readonly List<string> _order = new List<string>();

        public class Recorder : IServiceInitialization
        {
            public ValteMex.IPAM.Common.IServiceProvider Provider;

            public void Initialize(ValteMex.IPAM.Common.IServiceProvider serviceProvider)
            {
                Provider = serviceProvider;
                lock (_order)
                    _order.Add(GetType().Name);
            }
        }

        /// <summary>
        /// First needs Second and Third, and Second needs Third, so the only valid order is Third,
        /// Second, First.
        /// </summary>
        [ServiceDependency(typeof(ISecond))]
        [ServiceDependency(typeof(IThird))]
        public class First : Recorder, IFirst { }

        [ServiceDependency(typeof(IThird))]
        public class Second : Recorder, ISecond { }

        public class Third : Recorder, IThird { }

        /// <summary>
        /// Depending on IFirst closes a cycle, since First depends on IThird.
        /// </summary>
        [ServiceDependency(typeof(IFirst))]
        public class LoopingThird : Recorder, IThird { }

        [Fact]
        public void Initialize_RunsDependenciesFirstAndEachServiceOnce()
        {
            var container = new ServiceContainer();
            var first = new First();
            container.AddService<IFirst>(first);
            container.AddService<ISecond>(typeof(Second));
            container.AddService<IThird>(typeof(Third));

            // The test holds the lock from Clear to the assertion, so no other run can add entries
            // in between; Recorder takes the same lock on this thread, which a C# lock allows.
            lock (_order)
            {
                _order.Clear();
                container.Initialize();
                // Third appears once, though two services depend on it.
                Assert.Equal(new[] { "Third", "Second", "First" }, _order);
            }
            Assert.Same(container, first.Provider);
            Assert.Same(first, container.GetService<IFirst>());
        }

        [Fact]
        public void Initialize_RejectsCyclesAndMissingDependencies()
        {
            var container = new ServiceContainer();
            container.AddService<IFirst>(new First());
            container.AddService<ISecond>(new Second());
            container.AddService<IThird>(new LoopingThird());
            var cycle = Assert.Throws<InvalidOperationException>(() => container.Initialize());
            Assert.Contains("Circular", cycle.Message);

            // Without IThird, First and Second lack a dependency, and the message names it.
            container.RemoveService<IThird>();
            var missing = Assert.Throws<InvalidOperationException>(() => container.Initialize());
            Assert.Contains("IThird", missing.Message);
        }

        [Fact]
        public void AddAndGet_CheckTypes()
        {
            var container = new ServiceContainer();
            // Third does not implement IFirst, and nothing is registered under IFirst to get.
            Assert.Throws<ArgumentException>(() => container.AddService<IFirst>(new Third()));
            Assert.Throws<ArgumentException>(() => container.GetService<IFirst>());
        }
    }
}
