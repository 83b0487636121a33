/*
 * Runs two checks on one proxy, each in its own try, so a failing connection test does not stop
 * the custom-field read. Failures are counted, and Describe flattens each exception chain into one
 * line. The exit code is 1 if either check failed.
 */
using System;
using System.Configuration;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Client;

namespace IpamClientExample
{
    /// <summary>
    /// Creates IpamClientProxy as the web UI does, tests the business-layer connection and reads the
    /// custom-field definitions through SWQL. Arguments: [host [port [account [password]]]].
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // With no argument the host comes from the IpamHost app setting, which is null when
            // that key is absent.
            string host = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["IpamHost"];
            // A non-numeric port makes int.Parse throw before the proxy is created.
            int port = args.Length > 1 ? int.Parse(args[1]) : 17777;
            string account = args.Length > 2 ? args[2] : "admin";
            string password = args.Length > 3 ? args[3] : string.Empty;

            int failures = 0;
            using (IpamClientProxy proxy = IpamClientProxy.CreateProxy(host, port, account, password))
            {
                // This address is built here from host and port, not read from the proxy.
                Console.WriteLine("Business layer at net.tcp://{0}:{1}/orion/ipam/businesslayer", host, port);
                try
                {
                    proxy.TestBusinessLayerConnection();
                    Console.WriteLine("TestBusinessLayerConnection: ok");
                }
                catch (Exception ex)
                {
                    failures++;
                    Console.WriteLine("TestBusinessLayerConnection failed: {0}", Describe(ex));
                }

                try
                {
                    // Enumeration runs inside the try, so a failure partway through prints some
                    // fields and still counts once.
                    foreach (AttrDefine attr in proxy.AppProxy.AttrDefine.GetAll())
                        Console.WriteLine("Custom field: {0}", attr.ColumnName);
                    Console.WriteLine("AttrDefine.GetAll: ok");
                }
                catch (Exception ex)
                {
                    failures++;
                    Console.WriteLine("AttrDefine.GetAll (SWQL) failed: {0}", Describe(ex));
                }
            }
            return failures == 0 ? 0 : 1;
        }

        private static string Describe(Exception ex)
        {
            string text = ex.GetType().Name + ": " + ex.Message;
            // Walks the whole inner chain; an exception with one inner one gives "A: x <- B: y".
            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
                text += " <- " + inner.GetType().Name + ": " + inner.Message;
            return text;
        }
    }
}
