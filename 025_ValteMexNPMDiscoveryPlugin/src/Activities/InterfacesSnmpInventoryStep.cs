/*
 * Discovers a device's SNMP interfaces, either as an activity run on a discovered endpoint or
 * directly from an NPM discovery configuration. Both paths pick an inventory implementation from
 * the device's sysObjectID and description, call its DoInventory and take the Interfaces list from
 * the result. The activity path reads the SNMP context and node details carried by the endpoint.
 * It stores any interfaces found back on the endpoint as a feature and records a success or
 * warning result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ValteMex.Orion.Core.Common;
using ValteMex.Common.Net;
using ValteMex.NPM.Common;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.Logging;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.NPM.Common.Discovery;
using ValteMex.NPM.DiscoveryPlugin.Features;
using ValteMex.NPM.Pollers;
using ValteMex.NPM.Pollers.Interface.CiscoCatalyst;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.NPM.Pollers.Interface.Discovery;
using ValteMex.NPM.Pollers.Snmp;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.NPM.DiscoveryPlugin.Activities
{
	public class InterfacesSnmpInventoryStep : InventoryStep, INpmDiscoveryStep
	{
		/// <summary>
		/// One logger shared by all instances, used only to report failed interface discovery.
		/// </summary>
		private static readonly Log log = new Log();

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
				// Both lookups are non-null whenever ShouldExecute returned true for this
				// endpoint.
				DiscoveredSnmpContext snmpContext = endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>();
				DiscoveredSnmpNodeDetails discoveredNode = endpoint.GetFirstFeatureOfType<DiscoveredSnmpNodeDetails>();

				List<DiscoveredInterface> foundInterfaces = null;
				SnmpInventoryBase inventorer = GetInventorer(discoveredNode.Node.SysObjectId, discoveredNode.Node.SysDescription);
				// For one-shot jobs the inventory runs inside RunAndWatch under the label
				// "Interfaces", and the lambda sets foundInterfaces through the closure. The
				// direct cast throws if the chosen inventorer does not implement
				// IInventoryProgress, and the catch below turns that into a warning.
				if (activityContext.DiscoveryFlags.IsOneShotDiscoveryJob)
				{
					RunAndWatch((IInventoryProgress)inventorer, "Interfaces", () =>
					                                      	{
					                                      		foundInterfaces = DoSnmpInterfacesInventory(inventorer, snmpContext, endpoint.IPAddress, discoveredNode.Node.SysObjectId);
					                                      	});
				}
				else
				{
					foundInterfaces = DoSnmpInterfacesInventory(inventorer, snmpContext, endpoint.IPAddress, discoveredNode.Node.SysObjectId);
				}

				// The feature is added only when at least one interface was found, but an empty
				// list still ends in the success result below.
				if (foundInterfaces.Count > 0)
				{
					endpoint.Features.Add(new DiscoveredSnmpInterfaces { Interfaces = foundInterfaces });
				}
			}
			catch (Exception ex)
			{
				// Every exception, including a failed cast or a missing feature, becomes a Warning
				// outcome logged at Info level, and the return skips the success result.
				string message = string.Format("Unable to discover SNMP interfaces on endpoint {0}: {1}", endpoint.Name, ex.Message);
				log.Info(message);
				endpoint.AddActivityResult(GetBasicResult(Orion.Discovery.Contract.Enums.DiscoveryOutcome.Warning, message));
				return;
			}
			endpoint.AddActivityResult(GetBasicResult());
		}

		/// <summary>
		/// Checks run in order: the Apresia sysObjectID test first, then the Catalyst description
		/// text, else the generic inventory. For example, an empty description with a non-Apresia
		/// OID gives the generic inventory.
		/// </summary>
		private SnmpInventoryBase GetInventorer(string sysObjectId, string sysDescription)
		{
			SnmpInventoryBase interfacesInventorer;
			if (IsBuggyAppresia(sysObjectId))
			{
				interfacesInventorer = new Apresia3400InterfacesSnmpInventory();
			}
			else if (IsCiscoCatalyst(sysDescription))
			{
				interfacesInventorer = new ValteMex.NPM.Pollers.Interface.CiscoCatalyst.InterfacesSnmpInventory();
			}
			else
			{
				interfacesInventorer = new ValteMex.NPM.Pollers.Interface.Discovery.InterfacesSnmpInventory();
			}
			return interfacesInventorer;
		}

		protected virtual List<DiscoveredInterface> DoSnmpInterfacesInventory(SnmpInventoryBase inventorer, DiscoveredSnmpContext snmpContext, IPAddress iPAddress, string sysObjectId)
		{
			// The endpoint's IP is passed to CloneWithDifferentIp so the inventory targets this
			// endpoint's address. The "as" cast yields null for any other result type.
			InterfacesSnmpInventoryResult result =
				inventorer.DoInventory(snmpContext.GlobalSettings, snmpContext.Settings.CloneWithDifferentIp(iPAddress),
				                       new InterfacesInventorySettings(sysObjectId), snmpContext.Credentials) as InterfacesSnmpInventoryResult;
			return result.Interfaces;
		}

		private static bool IsBuggyAppresia(string sysObjectId)
		{
			// An empty or null OID short-circuits before HostHelper is called.
			return !string.IsNullOrEmpty(sysObjectId) && HostHelper.IsBuggyAppresia(sysObjectId);
		}

		private static bool IsCiscoCatalyst(string sysDescription)
		{
			return !string.IsNullOrEmpty(sysDescription) && sysDescription.Contains("Cisco Catalyst Operating System");
		}

		public override bool ShouldExecute(DiscoveredEndpoint endpoint)
		{
			return endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>() != null
				   && endpoint.GetFirstFeatureOfType<DiscoveredSnmpNodeDetails>() != null;
		}


		#region INpmDiscoveryStep Members

		/// <summary>
		/// Runs for every configuration.
		/// </summary>
		public bool ShouldRun(NpmDiscoveryConfiguration cfg)
		{
			return true;
		}

		public List<DiscoveredInterface> DoNpmDiscovery(NpmDiscoveryConfiguration cfg)
		{
			var globalSettings = new SnmpGlobalSettings();
			// Stored settings override the defaults: 5 max replies, a 2500 timeout and 2 retries.
			globalSettings.MaxReplies = SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-SNMP MaxReps", 5);
			globalSettings.RequestTimeout = SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-SNMP Timeout", 2500);
			globalSettings.RequestRetries = SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-SNMP Retries", 2);

			var settings = new SnmpSettings();
			settings.AgentPort = (int)cfg.SNMPPort;
			settings.ProtocolVersion = cfg.SNMPVersion;
			// IPAddress.Parse throws on a malformed address, and this method does not catch it.
			settings.TargetIP = IPAddress.Parse(cfg.IPAddress);

			// The description is null, so this path never selects the Catalyst inventory.
			SnmpInventoryBase inventorer = GetInventorer(cfg.SysObjectId, null);
			var result = inventorer.DoInventory(globalSettings, settings, new InterfacesInventorySettings(cfg.SysObjectId, !cfg.DoFullDiscovery),
												cfg.SNMPCredentials) as InterfacesSnmpInventoryResult;

			return result.Interfaces;
		}

		#endregion INpmDiscoveryStep Members
	}
}
