/*
 * Steps run in a fixed order. It loads the plug-ins (exit 1 if there are none), reads three system
 * values straight from the agent and builds the node from them, then wraps node and SNMP context
 * in one endpoint inside a run. It runs all inventory steps against that endpoint, and only then
 * asks each plug-in to turn the run into a result. The same settings and credentials objects serve
 * the direct read and the steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ValteMex.Net.SNMP;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.Orion.Core.Discovery;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace DiscoveryEngineExample
{
    /// <summary>
    /// Plays the discovery engine for the SNMP agent on 127.0.0.1: loads the discovery plug-ins from their
    /// registrations through DiscoveryHelper, reads the agent's system group (the engine's own detection),
    /// runs each plug-in's inventory steps on the endpoint and prints the interfaces and pollers the NPM
    /// plug-in turns the run into. Arguments: the agent's UDP port (default 161) and community (default public).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // A non-numeric port makes int.Parse throw before anything else runs.
            int port = args.Length > 0 ? int.Parse(args[0]) : 161;
            string community = args.Length > 1 ? args[1] : "public";

            IList<IDiscoveryPlugin> plugins = DiscoveryHelper.GetOrderedDiscoveryPlugins();
            Console.WriteLine("Plug-ins: {0}", string.Join(", ", plugins.Select(p => p.GetType().FullName)));
            // Exits before any SNMP traffic when no plug-in is registered.
            if (plugins.Count == 0)
                return 1;

            var globalSettings = new SnmpGlobalSettings();
            var settings = new SnmpSettings { TargetIP = IPAddress.Loopback, AgentPort = port, ProtocolVersion = SNMPVersion.SNMP2c };
            var credentials = new SnmpCredentialsV2 { Community = community };

            // The three OIDs are MIB-2 sysObjectID, sysName and sysDescr. The indexes below rely
            // on the list coming back in request order, and a list shorter than three makes them
            // throw.
            List<COID> system = new SnmpSession(globalSettings, settings, credentials).Get("1.3.6.1.2.1.1.2.0", "1.3.6.1.2.1.1.5.0", "1.3.6.1.2.1.1.1.0");
            var node = new DiscoveredNode { NodeID = 1, IP = IPAddress.Loopback, SysObjectId = system[0].Value, SysName = system[1].Value, SysDescription = system[2].Value };
            Console.WriteLine("Node: {0} ({1}) {2}", node.SysName, node.SysObjectId, node.SysDescription);

            var endpoint = new DiscoveredEndpoint(IPAddress.Loopback);
            // The inventory steps find the agent through this context, so they poll the same agent
            // with the same community as the read above.
            endpoint.Protocols.Add(new DiscoveredSnmpContext { GlobalSettings = globalSettings, Settings = settings, Credentials = credentials });
            endpoint.Features.Add(new DiscoveredSnmpNodeDetails { Node = node });
            var run = new DiscoveryRun();
            // The run only holds the endpoint; the steps below fill that endpoint, so they must
            // finish before any plug-in converts the run.
            run.Endpoints.Add(endpoint);

            var activityContext = new ActivityContext();
            // Every step of every plug-in runs in plug-in order and shares one ActivityContext.
            foreach (IDiscoveryPlugin plugin in plugins)
                foreach (InventoryStep step in plugin.GetInventoryDefinitions())
                    step.Run(activityContext, endpoint);
            foreach (ActivityResult activity in endpoint.ActivityResults)
                Console.WriteLine("Step {0}: {1} {2}", activity.ActivityName, activity.Outcome, activity.Message);

            // One job context is built and handed to each plug-in's conversion.
            var jobContext = new DiscoveryJobContext(0, 1, 0, TimeSpan.FromSeconds(2), new DiscoveryCommonSnmpConfiguration(), false, new TechnologyPreferenceHelper(new List<Type>()));
            foreach (IDiscoveryPlugin plugin in plugins)
            {
                var result = plugin.GetProfileResultFromDiscoveryRun(run, jobContext) as NPMDiscoveryPluginResult;
                // A plug-in whose result is null or of another type is skipped without output.
                if (result == null)
                    continue;
                foreach (DiscoveredInterface i in result.DiscoveredInterfaces)
                    Console.WriteLine("Interface {0} \"{1}\" type {2} oper {3} admin {4} mac {5} pollers {6}", i.InterfaceIndex, i.DisplayName,
                        i.InterfaceType, i.OperStatus, i.AdminStatus, i.PhysicalAddress, string.Join(" ", i.Pollers));
                foreach (DiscoveredPoller p in result.DiscoveredPollers)
                    Console.WriteLine("Node poller {0}", p.PollerType);
                Console.WriteLine("{0} interfaces, {1} node pollers", result.DiscoveredInterfaces.Count, result.DiscoveredPollers.Count);
            }
            // Returns 0 even when steps report failure outcomes; those are only printed.
            return 0;
        }
    }
}
