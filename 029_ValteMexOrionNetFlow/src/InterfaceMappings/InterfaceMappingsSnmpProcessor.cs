/*
 * Polls nodes over SNMP for interface index mappings and keeps the mapper's per-node map in step
 * with the answers. Each registered vendor mapping type adds one request to a node's job, tagged
 * with its request GUID. When results arrive, that GUID selects the type that parses them into an
 * index-to-index map. The map is stored, or the node's mapping is removed when the map is empty or
 * the job reports an error. Removing a node also drops its mapping, and a changed or added node
 * makes the owning poller refresh that node's job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Strings;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Jobs2;
using ValteMex.Orion.NetFlow.SNMP;

namespace ValteMex.Orion.NetFlow.InterfaceMappings
{
	/// <summary>
	/// Serves as a glue - gather interface mapping job from various vendor types, collects and parses results.
	/// </summary>
	class InterfaceMappingsSnmpProcessor : SnmpProcessorBase
	{
		private static Log log = new Log();

		private readonly IInterfaceIndexMapper interfaceMapper;
		private readonly bool enabled;
		/// <summary>
		/// Registry keyed by request GUID. The static constructor fills it once, and it is used
		/// both to build requests and to route results back to their parser.
		/// </summary>
		internal static readonly Dictionary<Guid, IInterfaceMappingType> InterfaceMappingTypes = new Dictionary<Guid, IInterfaceMappingType>();

		static InterfaceMappingsSnmpProcessor()
		{
			IInterfaceMappingType[] imt = new[] { new InterfaceMappingNetStream() as IInterfaceMappingType, new InterfaceMappingAlcatel() };
			foreach (IInterfaceMappingType mapping in imt)
			{
				// Dictionary.Add throws if two types share a RequestId, and that would make the
				// static initialization of this class fail.
				InterfaceMappingTypes.Add(mapping.RequestId, mapping);
			}
		}

		private string GetNodeDescription(int nodeId)
		{
			var node = NodeDAL.GetNode(nodeId);
			var name = node != null
				? System.Net.WebUtility.HtmlEncode(node.Name)
				: string.Format("{0} #", Resources.NTALIBCODE_MM0_36) + nodeId;

			// Builds an HTML link to the node details page for use in event text and logs. The
			// node name is HTML-encoded, and an unknown node falls back to a resource label
			// followed by its ID.
			return string.Format("<a href=\"/Orion/TrafficAnalysis/NetflowNodeDetails.aspx?NetObject=NN:{0}\" title=\"{2}\"><u>{1}</u></a>",
				nodeId, name, Resources.NTALIBCODE_MM0_37);
		}

		public InterfaceMappingsSnmpProcessor(IInterfaceIndexMapper interfaceMapper)
		{
			this.interfaceMapper = interfaceMapper;

			// The setting is read once here, so a later change to the global setting does not
			// affect this instance.
			enabled = GlobalSettingsDALCached.InterfaceMappingEnabled;
		}

		public override int ProcessorID
		{
			get { return 1; }
		}

		public override bool Enabled
		{
			get { return enabled; }
		}

		public override bool ProcessorHandlesJobsRecreation
		{
			get { return true; }
		}

		public override void JobFailed(int nodeId, DateTime lastExecution, string errorMessage)
		{
			log.WarnFormat("Job Failed. NodeId: {0} ", nodeId);

			
		}

		public override void JobCanceled(int nodeId, DateTime lastExecution)
		{
			log.WarnFormat("Job Canceled. NodeId: {0} ", nodeId);
			
		}

		public override void JobResultsReceived(int nodeId, DateTime lastExecution, SnmpJobResults snmpResults)
		{
			String nodeDescription = GetNodeDescription(nodeId);
			log.DebugFormat("Job Result Received. NodeId: {0} ", nodeId);
			
			if (snmpResults == null)	throw new ArgumentNullException("snmpResults");
			if (snmpResults.Results == null  || snmpResults.Results.Count < 1)
				throw new InvalidOperationException(String.Format("Invalid interface mapping result for node {0}", nodeDescription));
			if (snmpResults.Results.Count(it => it.OIDs.Count > 0) > 1)
				log.WarnFormat("More than one interface mapping results received for node {0}. Using first.", nodeDescription);


			// Prefers the first result that returned any OIDs. If none did, the first result is
			// used, so its result type still decides the outcome.
			SnmpResult result = snmpResults.Results.Where(it => it.OIDs.Count > 0).FirstOrDefault() 
				?? snmpResults.Results[0];

			if (result.ResultType == SnmpResultType.Success)
			{
				if (InterfaceMappingTypes.ContainsKey(result.RequestID) == false)
					throw new InvalidOperationException(String.Format("Unknown interface mapping result received. GUID={0}", result.RequestID));
				IInterfaceMappingType mappingType = InterfaceMappingTypes[result.RequestID];
				log.DebugFormat("Parsing interface mapping result using '{0}' type.", mappingType.GetType().Name);
				Dictionary<Int32, Int32> interfaceIndexMap = mappingType.BuildInterfaceMappingFromSnmpResult(result);
				if (interfaceIndexMap != null && interfaceIndexMap.Count > 0) //else - simply invalidate existing mapping (346 FB - some people are missing VPN interface after pressing button[INTERFACES MAPPING] - it's expected)
				{
					// The success event is written only when the node had no mapping yet, so
					// repeated polls update the map without adding new events.
					if (interfaceMapper.ContainsInterfaceMappingForNode(nodeId) == false)
					{						
						EventsDAL.InsertEvent(nodeId, nodeId, "N", NetFlowEventType.InterfaceMapSuccess, String.Format(Resources.NTALIBCODE_MM0_0, nodeDescription));
					}

					 interfaceMapper.AddOrUpdateInterfaceMappingForNode(nodeId, interfaceIndexMap);
				} else
				{
					RemoveInterfacesMappingForNode(nodeId);
				}
			}
			else if (result.ResultType == SnmpResultType.Timeout)
			{
				// A timeout keeps the existing mapping, whereas an error removes it.
				log.WarnFormat("Interfaces mapping job timeout for node {0}", nodeId);
			}
			else if (result.ResultType == SnmpResultType.Error)
			{
				log.WarnFormat("Interfaces mapping job error for node {0}", nodeId);
				RemoveInterfacesMappingForNode(nodeId);
			}
			else
			{
				throw new InvalidOperationException(string.Format("Unknown result type - {0}", result.ResultType));
			}
		}

		public override void NodeChangedOrAdded(int nodeId)
		{
			// Relies on SetOwner having been called first. The poll job is identified by the node
			// and this processor's ID.
			poller.PollJobManager.AddOrUpdatePollJob(nodeId, ProcessorID, true); 
		}

		public override void NodeRemoved(int nodeId)
		{
			RemoveInterfacesMappingForNode(nodeId);
		}

		public override SnmpJobRequestDescription GetSnmpRequestDescriptionForNode(int nodeId)
		{
			SnmpJobRequestDescription job = new SnmpJobRequestDescription();

			List<SnmpRequest> requests = new List<SnmpRequest>();
			foreach (IInterfaceMappingType mappingType in InterfaceMappingTypes.Values)
			{
				SnmpRequest request = mappingType.GetSnmpRequest();
				// The request is tagged with the type's GUID so that JobResultsReceived can look
				// the type up again.
				request.RequestID = mappingType.RequestId;
				requests.Add(request);
			}

			// All requests share one interval, taken from the cached global setting.
			job.Interval = TimeSpan.FromSeconds(GlobalSettingsDALCached.InterfaceMappingPollIntervalInSeconds);
			job.SnmpRequests = requests;

			return job;
		}

		private void RemoveInterfacesMappingForNode(Int32 nodeId)
		{
			// When the node has no mapping, nothing is logged or recorded, so calls for unmapped
			// nodes do nothing.
			if (interfaceMapper.ContainsInterfaceMappingForNode(nodeId))
			{
				String nodeDescription = GetNodeDescription(nodeId);
				log.InfoFormat("Removing interfaces mapping for node: {0} ({1})", nodeId, nodeDescription);
				EventsDAL.InsertEvent(nodeId, nodeId, "N", NetFlowEventType.InterfaceMapSuccess, String.Format(Resources.NTALIBCODE_MM0_1, nodeDescription));

				interfaceMapper.RemoveInterfaceMappingForNode(nodeId);
				log.Debug("Interfaces mapping has been removed.");
			}
		}
	}
}
