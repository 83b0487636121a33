using System;
using ValteMex.Data.Providers.NPM.v3.Verbs;

namespace NpmVerbsExample
{
    /// <summary>
    /// Plays the information service's part for the NPM verbs plug-in (018): invokes the verb
    /// DiscoverInterfacesOnNode for one node, as the service does when a client invokes the verb, and
    /// prints what it returns or where it stops.
    /// Argument: the node ID (default 1).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int nodeId = args.Length > 0 ? int.Parse(args[0]) : 1;
            try
            {
                LiteDiscoveryResult result = new AddingInterfaces().DiscoverInterfacesOnNode(nodeId);
                Console.WriteLine("Result: {0}, {1} interfaces", result.Result,
                    result.DiscoveredInterfaces == null ? 0 : result.DiscoveredInterfaces.Length);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("DiscoverInterfacesOnNode({0}) failed: {1}: {2}", nodeId, ex.GetType().Name, ex.Message);
                return 1;
            }
        }
    }
}
