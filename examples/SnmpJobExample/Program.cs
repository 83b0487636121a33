using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using ValteMex.JobEngine;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Jobs2;

namespace SnmpJobExample
{
    /// <summary>
    /// Runs SnmpJob against the SNMP agent on 127.0.0.1 (community "public", v2c) for a Get, a GetNext and a
    /// subtree walk, and prints the result XML of the stream NPM.Job.resultInfo. Argument: the agent's UDP port
    /// (default 161).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var settings = new SnmpJobDescription
            {
                IPAddress = "127.0.0.1",
                SNMPPort = args.Length > 0 ? uint.Parse(args[0]) : 161u,
                SNMPTimeout = 5,
                SNMPVersion = SNMPVersion.SNMP2,
                Requests = new List<SnmpRequest>
                {
                    new SnmpRequest { RequestID = Guid.NewGuid(), PropertyName = "sysDescr", RequestType = SnmpRequestType.Get, OID = "1.3.6.1.2.1.1.1.0" },
                    new SnmpRequest { RequestID = Guid.NewGuid(), PropertyName = "sysName", RequestType = SnmpRequestType.GetNext, OID = "1.3.6.1.2.1.1.5" },
                    new SnmpRequest { RequestID = Guid.NewGuid(), PropertyName = "sysORDescr", RequestType = SnmpRequestType.GetSubtree, OID = "1.3.6.1.2.1.1.9.1.3" }
                }
            };

            // What the poller sends: the description with the credential sealed for the engine's key.
            var engineKey = new RSACryptoServiceProvider(2048);
            JobDescription description = SnmpJob.CreateJobDescription(settings);
            description.Credential = new Credential(new SnmpCredentialsV2 { CommunityString = "public" }, engineKey);

            var host = new ExampleHost(description, engineKey);
            new SnmpJob().Execute((IJobExecutionHost)host);

            byte[] result = host.GetResult("NPM.Job.resultInfo");
            if (result == null)
            {
                Console.Error.WriteLine("The job wrote no stream NPM.Job.resultInfo.");
                return 1;
            }

            Console.WriteLine(Encoding.UTF8.GetString(result));
            return 0;
        }
    }
}
