using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;

namespace ValteMex.Tests
{
    /// <summary>
    /// Plays absent hosts inside a test: on net.tcp at 127.0.0.1, security off, at a free port. Code that finds its
    /// hosts through its configuration runs in a second AppDomain with a configuration of its own, since the test
    /// domain's configuration is shared with every other test.
    /// </summary>
    internal static class Played
    {
        public static ServiceHost Host(object service, Type contract, string address)
        {
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(contract, new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            return host;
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
            return AppDomain.CreateDomain(name, null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file });
        }
    }
}
