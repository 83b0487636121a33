using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using ValteMex.JobEngine;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.SNMP {
    using Node = ValteMex.Orion.Core.Common.Models.Node;

	internal static class SnmpJobHelper {

		private static Log log = new Log();

		/// <summary>
		/// Creates SNMP job based on supplied requests and props 
		/// </summary>
		/// <param name="snmpRequests">List of requests to include in the job.</param>
		/// <param name="npmNode">Node to get SNMP</param>
		/// <param name="rsa">RSA is required paramater to create a job's credentials</param>
		/// <returns>Job Description</returns>
		public static JobDescription CreateSnmpJob(List<SnmpRequest> snmpRequests, Node npmNode, string legacyEngine,  RSA rsa) {
			if (snmpRequests == null) {
				throw new ArgumentNullException("snmpRequests");
			}
			if (npmNode == null) {
				throw new ArgumentNullException("npmNode");
			}
		    log.DebugFormat("Creating SNMP Job. SNMP Requests count: {0}, Node ID: {1}, Engine: {2}.", snmpRequests.Count, npmNode.ID, legacyEngine);
		    // The timeout is fixed at 10 for every job; only the address, port and SNMP version
		    // come from the node.
		    var snmpJob = new SnmpJobDescription {
                IPAddress = npmNode.IpAddress,
                Requests = snmpRequests,
				SNMPVersion = npmNode.SNMPVersion,
				SNMPPort = npmNode.SNMPPort,
                SNMPTimeout = 10
			};
		    // The description is built first so that the fields set below apply to the returned
		    // object.
		    var jobDescription = SnmpJob.CreateJobDescription(snmpJob);
            jobDescription.JobNamespace = "orion.nta";
		    jobDescription.TargetNode.Address = npmNode.IpAddress;
		    jobDescription.TargetNode.AddressType = ValteMex.JobEngine.AddressType.IPV4;
		    // Only snmpRequests and npmNode are null-checked; legacyEngine and rsa are passed on
		    // as given.
		    jobDescription.Credential = new Credential(new SnmpCredentialsV2(npmNode.ReadOnlyCredentials), rsa);
		    jobDescription.LegacyEngine = legacyEngine;
		    // Settings.CbqosJobResultsTTL is read as minutes.
		    jobDescription.ResultTTL = TimeSpan.FromMinutes(Settings.CbqosJobResultsTTL);
			log.Debug("SNMP Job created.");
			return jobDescription;

		}

	}

}
