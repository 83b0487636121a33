using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;

namespace ValteMex.Tests
{
    /// <summary>
    /// Plays absent hosts inside a test: on net.tcp at 127.0.0.1, security off, at a free port. Code that finds its
    /// hosts through its configuration runs in a second AppDomain with a configuration of its own, since the test
    /// domain's configuration is shared with every other test.
    /// </summary>
    internal static class Played
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// Opens the hosts of all tests one at a time: the first host reads the system.serviceModel group of the test
        /// domain's configuration, and Mono adds a group on its first read without a lock, so two first reads at once fail.
        /// </summary>
        public static ServiceHost Host(object service, Type contract, string address)
        {
            lock (_lock)
            {
                var host = new ServiceHost(service);
                host.AddServiceEndpoint(contract, new NetTcpBinding(SecurityMode.None), address);
                host.Open();
                return host;
            }
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Creates T in a new AppDomain whose configuration file holds the given system.serviceModel and appSettings.</summary>
        public static T InDomain<T>(string serviceModel, string appSettings = "")
        {
            var domain = Domain(typeof(T).Name, "<configuration><appSettings>" + appSettings + "</appSettings><system.serviceModel><bindings><netTcpBinding>"
                + "<binding name='securityOff'><security mode='None'/></binding></netTcpBinding></bindings>" + serviceModel + "</system.serviceModel></configuration>");
            return (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }

        /// <summary>A new AppDomain whose configuration file holds the given configuration.</summary>
        public static AppDomain Domain(string name, string configuration)
        {
            string file = Path.Combine(Path.GetTempPath(), "ValteMex.Tests." + Process.GetCurrentProcess().Id + "." + name + ".config");
            File.WriteAllText(file, configuration);
            return CreateDomain(name, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file });
        }

        /// <summary>
        /// Creates the domains of all tests one at a time: in the runner's own domain Mono looks the default domain up
        /// on the first creation, and two creations at once race on that look-up.
        /// </summary>
        public static AppDomain CreateDomain(string name, AppDomainSetup setup)
        {
            lock (_lock)
            {
                return AppDomain.CreateDomain(name, null, setup);
            }
        }

        /// <summary>
        /// Unloads a domain whose code tried SQL Server over <paramref name="connectionString"/>, once SqlClient's connect
        /// timers there have run. Mono's SqlClient leaves, per connect attempt, a cancellation timer due at the login
        /// deadline, which falls within the connect timeout after the connect failed; a cancellation that runs while its domain unloads is aborted, and the abort
        /// escapes as an unhandled exception: the runner then exits, and its exit waits on the unload for good.
        /// </summary>
        public static void UnloadAfterSql(AppDomain domain, string connectionString)
        {
            Thread.Sleep(TimeSpan.FromSeconds(new SqlConnectionStringBuilder(connectionString).ConnectTimeout));
            AppDomain.Unload(domain);
        }
    }
}
