/*
 * Adds Netscreen firewall interfaces found over SNMP to an endpoint's discovery results, and runs
 * only for nodes whose sysObjectID begins with the Netscreen enterprise prefix. Execute takes the
 * endpoint's SNMP context and runs the interface inventory against the endpoint's own IP address.
 * For one-shot jobs that run is wrapped in RunAndWatch; otherwise it is called directly. Found
 * interfaces are merged into an existing DiscoveredSnmpInterfaces feature, or a new one is created
 * for them. Exceptions inside the inventory become a logged warning result. DoNpmDiscovery is a
 * separate entry point that builds its SNMP settings from stored settings and the passed
 * configuration rather than from an endpoint.
 */
using System;
using System.Collections.Generic;
using System.Net;
using ValteMex.Logging;
using ValteMex.NPM.Common.Discovery;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NPM.DiscoveryPlugin.Features;
using ValteMex.NPM.Pollers.Interface.Discovery;
using ValteMex.NPM.Pollers.Netscreen.Discovery;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Features;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using InterfacesSnmpInventory = ValteMex.NPM.Pollers.Netscreen.Discovery.InterfacesSnmpInventory;

namespace ValteMex.NPM.DiscoveryPlugin.Activities
{
	public class NetscreenInterfacesSnmpInventoryStep : InventoryStep, INpmDiscoveryStep
	{
		/// <summary>
		/// Both ShouldExecute(endpoint) and ShouldRun compare against this string with a plain
		/// prefix match.
		/// </summary>
		private const string NETSCREEN_SYSOBJECTID = "1.3.6.1.4.1.3224";

		protected override DiscoveredElement GetTargetElement(DiscoveredEndpoint endpoint)
		{
			return endpoint;
		}

		protected override void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint)
		{
			if (activityContext == null) throw new ArgumentNullException("activityContext");
			if (endpoint == null) throw new ArgumentNullException("endpoint");

			try
			{
				// Get credentials and settings from discovered element
				var snmpContext = endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>();
				var discoveredInterfaces = endpoint.GetFirstFeatureOfType<DiscoveredSnmpInterfaces>();
				// This stays null until one of the two inventory calls below assigns it.
				List<DiscoveredInterface> foundNetscreenInterfaces = null;
				InterfacesSnmpInventory inventorer = new InterfacesSnmpInventory();

				// Discover Netscreen Interfaces
				if (activityContext.DiscoveryFlags.IsOneShotDiscoveryJob)
					RunAndWatch(inventorer, "Interfaces", () => foundNetscreenInterfaces = DoSnmpInterfacesInventory(inventorer, snmpContext, endpoint.IPAddress));
				else
					foundNetscreenInterfaces = DoSnmpInterfacesInventory(inventorer, snmpContext, endpoint.IPAddress);

				// Update result if any interface found
				if (foundNetscreenInterfaces.Count > 0)
				{
					// Merging keeps interfaces found by other steps in one feature list, so the
					// endpoint never carries two DiscoveredSnmpInterfaces features from this step.
					if (discoveredInterfaces != null)
					{
						discoveredInterfaces.Interfaces.AddRange(foundNetscreenInterfaces);
					} else
					{
						endpoint.Features.Add(new DiscoveredSnmpInterfaces
						{
							Interfaces = foundNetscreenInterfaces
						});
					}
				}
			}
			catch (Exception ex)
			{
				// A failure, including an unexpected result type from the inventory cast, is
				// downgraded to a warning so discovery of the endpoint continues.
				string message = string.Format("Unable to discover SNMP interfaces (Netscreen) on endpoint {0}: {1}", endpoint.Name, ex.Message);
				log.Info(message);
				endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Warning, message));
				// Returning here keeps the success result below from being added, so each run
				// records exactly one result.
				return;
			}
			
			endpoint.AddActivityResult(GetBasicResult());
		}

        private List<DiscoveredInterface> DoSnmpInterfacesInventory(InterfacesSnmpInventory inventorer, DiscoveredSnmpContext snmpContext, IPAddress iPAddress)
		{
            // The settings are cloned with the endpoint's IP so the inventory polls this endpoint
            // even if the shared context settings hold another address.
            var res = (InterfacesSnmpInventoryResult)inventorer.DoInventory(snmpContext.GlobalSettings, snmpContext.Settings.CloneWithDifferentIp(iPAddress), null, snmpContext.Credentials);
            return res.Interfaces;
		}

		public override bool ShouldExecute(DiscoveredEndpoint endpoint)
		{
			bool ret = false;

            DiscoveredSnmpNodeDetails nodeWithOid = endpoint.GetFirstFeatureOfType<DiscoveredSnmpNodeDetails>();

			// Without node details or a sysObjectID the step is skipped, which also keeps
			// StartsWith from being called on null.
			if (nodeWithOid != null && nodeWithOid.Node.SysObjectId != null)
			{
				ret = ShouldExecute(nodeWithOid.Node.SysObjectId);
			}

			return ret;	
		}

		private static bool ShouldExecute(string sysObjectID)
		{
			return sysObjectID.StartsWith(NETSCREEN_SYSOBJECTID);
		}

		private static readonly Log log = new Log();

		#region INpmDiscoveryStep Members

		public bool ShouldRun(NpmDiscoveryConfiguration cfg)
		{
			return ShouldExecute(cfg.SysObjectId);
		}

		public List<DiscoveredInterface> DoNpmDiscovery(NpmDiscoveryConfiguration cfg)
		{
            var globalSettings = new SnmpGlobalSettings();
            // Each stored SNMP setting is read with a fallback value: 5 max replies, a 2500
            // timeout and 2 retries.
            globalSettings.MaxReplies = SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-SNMP MaxReps", 5);
            globalSettings.RequestTimeout = SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-SNMP Timeout", 2500);
            globalSettings.RequestRetries = SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-SNMP Retries", 2);
            var settings = new SnmpSettings();
            settings.AgentPort = (int)cfg.SNMPPort;
            settings.ProtocolVersion = cfg.SNMPVersion;
            // IPAddress.Parse throws on a malformed address, and nothing here catches it, so the
            // exception reaches the caller.
            settings.TargetIP = IPAddress.Parse(cfg.IPAddress);
			SnmpInventoryBase inventorer = new InterfacesSnmpInventory();
            return ((InterfacesSnmpInventoryResult)inventorer.DoInventory(globalSettings, settings, null, cfg.SNMPCredentials)).Interfaces;
		}

		#endregion
	}
}
