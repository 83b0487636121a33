/*
 * Runs SnmpJob end to end against FakeSnmpAgent over loopback UDP. Run builds the job description
 * and credential, and FakeHost plays the job host and captures the result stream. The tests then
 * check the results the job writes and the PDU types the agent saw. A final test round-trips a
 * result set through the XML serializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Streaming;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Jobs2;
using Xunit;

namespace ValteMex.Tests.OrionCoreJobs2
{
    public class SnmpJobTests
    {
        private const string IfDescr = "1.3.6.1.2.1.2.2.1.2";
        private const string IfType = "1.3.6.1.2.1.2.2.1.3";

        /// <summary>
        /// The table is built around edge cases. 1.6.0 ends in a NUL character, and 1.70.0 is not
        /// below 1.7 even though its text starts with it. IfType.1 follows the last ifDescr row, so
        /// a walk must stop where its subtree ends.
        /// </summary>
        private static readonly Dictionary<string, string> _mib = new Dictionary<string, string>
        {
            { "1.3.6.1.2.1.1.1.0", "desc" }, { "1.3.6.1.2.1.1.5.0", "name" }, { "1.3.6.1.2.1.1.6.0", "room\0" }, { "1.3.6.1.2.1.1.70.0", "seventy" }, { IfType + ".1", "6" }
        };

        static SnmpJobTests()
        {
            // Twelve ifDescr rows, .1 to .12, so numeric and text order differ from .10 on.
            for (var i = 1; i <= 12; i++) _mib.Add(IfDescr + "." + i, "if" + i);
        }

        /// <summary>
        /// Plays the JobEngine host: serves the description with a plain credential and keeps the result stream.
        /// </summary>
        private sealed class FakeHost : IJobExecutionHost, IJobDescriptionService, IJobResultStorage
        {
            private readonly MemoryStream _result = new MemoryStream();

            public JobDescription JobDescription { get; set; }

            public string StreamName { get; private set; }

            /// <summary>
            /// Every service the job asks for is this one object, so any interface the job requests
            /// must be one FakeHost implements, or the cast throws.
            /// </summary>
            public T GetHostService<T>() { return (T)(object)this; }

            public Stream CreateStream(string streamName)
            {
                StreamName = streamName;
                // The same stream is handed out on every call, and Results reads whatever bytes it
                // holds; ToArray ignores the stream's position.
                return _result;
            }

            public SnmpJobResults Results
            {
                get { return (SnmpJobResults)new XmlSerializer(typeof(SnmpJobResults)).Deserialize(new MemoryStream(_result.ToArray())); }
            }
        }

        private static SnmpJobResults Run(FakeSnmpAgent agent, SNMPVersion version, params SnmpRequest[] requests)
        {
            // The job description points at the agent's loopback port, and the requests go in as
            // given.
            var description = SnmpJob.CreateJobDescription(new SnmpJobDescription
            {
                IPAddress = "127.0.0.1", SNMPPort = (uint)agent.Port, SNMPTimeout = 30, SNMPVersion = version, Requests = requests.ToList()
            });
            // The credential is built the way the host would deliver it: DataContract XML in the
            // job-engine namespace, whose Data holds an SNMP v2 credential with community public.
            // The agent answers any community.
            var credential = "<Credential xmlns=\"http://schemas.valtemex.com/2008/03/jobengine\"><CredentialType>snmp</CredentialType><Data>"
                + new SnmpCredentialsV2 { CommunityString = "public" }.ToXmlString() + "</Data></Credential>";
            description.Credential = (Credential)new DataContractSerializer(typeof(Credential)).ReadObject(XmlReader.Create(new StringReader(credential)));
            var host = new FakeHost { JobDescription = description };
            // The job must write its results to a stream named NPM.Job.resultInfo, which Run
            // checks before reading them.
            new SnmpJob().Execute((IJobExecutionHost)host);
            Assert.Equal("NPM.Job.resultInfo", host.StreamName);
            return host.Results;
        }

        [Theory]
        [InlineData(SNMPVersion.SNMP1, false, IfDescr)]
        [InlineData(SNMPVersion.SNMP2, false, IfDescr)]
        [InlineData(SNMPVersion.SNMP2, true, IfDescr)]
        [InlineData(SNMPVersion.SNMP2, false, IfType)]
        public void Subtree_WalksInBatchesUntilTheSubtreeEnds_FallingBackToGetNextWhenBulkIsRefused(SNMPVersion version, bool rejectBulk, string root)
        {
            // With rejectBulk set, the agent answers every GetBulk with genErr.
            using (var agent = new FakeSnmpAgent(_mib, rejectBulk))
            {
                var request = new SnmpRequest { RequestID = Guid.NewGuid(), RequestType = SnmpRequestType.GetSubtree, OID = root };
                var result = Run(agent, version, request).Results.Single();

                Assert.True(result.ResultType == SnmpResultType.Success, result.ErrorMessage);
                Assert.Equal(request.RequestID, result.RequestID);
                // The expected list is every table entry strictly below the root, in numeric OID
                // order. The walk must neither stop early nor run on into IfType or past the end
                // of the table.
                var expected = _mib.Where(v => v.Key.StartsWith(root + ".")).OrderBy(v => v.Key, Comparer<string>.Create(FakeSnmpAgent.CompareOids)).ToList();
                Assert.Equal(expected.Select(v => v.Key), result.OIDs.Select(o => o.OID));
                Assert.Equal(expected.Select(v => v.Value), result.OIDs.Select(o => (string)o.Value));
                // GetBulk must be tried for v2 but never for v1, and GetNext must be used only for
                // v1 or after GetBulk was refused.
                Assert.Equal(version != SNMPVersion.SNMP1, agent.PduTypes.Contains(0xA5));
                Assert.Equal(version == SNMPVersion.SNMP1 || rejectBulk, agent.PduTypes.Contains(0xA1));
            }
        }

        /// <summary>
        /// The cases are: a plain Get; a Get whose value loses its trailing NUL; a Get of an OID
        /// the agent lacks, which is answered noSuchObject; a GetNext from 1.5 that lands on 1.5.0;
        /// and a GetNext from 1.7, which is refused because the next entry, 1.70.0, is outside 1.7.
        /// </summary>
        [Theory]
        [InlineData(SnmpRequestType.Get, "1.3.6.1.2.1.1.1.0", "desc", null)]
        [InlineData(SnmpRequestType.Get, "1.3.6.1.2.1.1.6.0", "room", null)]
        [InlineData(SnmpRequestType.Get, "1.3.6.1.2.1.1.2.0", null, "A value was not returned.")]
        [InlineData(SnmpRequestType.GetNext, "1.3.6.1.2.1.1.5", "name", null)]
        [InlineData(SnmpRequestType.GetNext, "1.3.6.1.2.1.1.7", null, "The OID is not supported.")]
        public void GetAndGetNext_KeepOnlyValuesOfTheRequestedOidOrBelowIt(SnmpRequestType type, string oid, string value, string error)
        {
            using (var agent = new FakeSnmpAgent(_mib))
            {
                var result = Run(agent, SNMPVersion.SNMP2, new SnmpRequest { RequestType = type, OID = oid }).Results.Single();

                // A result is Success exactly when no error message is expected.
                Assert.Equal(error == null ? SnmpResultType.Success : SnmpResultType.Error, result.ResultType);
                Assert.Equal(error, result.ErrorMessage);
                Assert.Equal(value, (string)result.OIDs.SingleOrDefault()?.Value);
                Assert.True(value == null || result.OIDs[0].OID == oid);
            }
        }

        [Fact]
        public void ResultXml_RoundTripsThroughTheSerializerThePollersUse()
        {
            // The result carries a value with its hex form and a label without one, so both a
            // filled and a null HexValue are covered.
            var results = new SnmpJobResults { RetrieveTime = new DateTime(2026, 1, 2, 3, 4, 5), Results = new List<SnmpResult> { new SnmpResult
            {
                RequestID = Guid.NewGuid(), ResultType = SnmpResultType.Success, RequestOID = IfDescr, PropertyName = "ifDescr", ErrorMessage = "none"
            } } };
            results.Results[0].OIDs.Add(new SnmpOID(IfDescr + ".1", "eth0", "65746830"));
            results.Results[0].Labels.Add(new SnmpOID(IfType + ".1", "6", null));

            // Serializer must bring every field back, and ResultType is written as the enum name.
            var xml = Serializer.ToXmlString(results);
            var back = Serializer.FromXmlString<SnmpJobResults>(xml).Results.Single();

            Assert.Contains("<ResultType>Success</ResultType>", xml);
            Assert.Equal(results.Results[0].RequestID, back.RequestID);
            Assert.Equal(SnmpResultType.Success, back.ResultType);
            Assert.Equal(new[] { "ifDescr", IfDescr, "none" }, new[] { back.PropertyName, back.RequestOID, back.ErrorMessage });
            Assert.Equal(new object[] { IfDescr + ".1", "eth0", "65746830" }, new[] { back.OIDs[0].OID, back.OIDs[0].Value, back.OIDs[0].HexValue });
            Assert.Equal(new object[] { IfType + ".1", "6", null }, new[] { back.Labels[0].OID, back.Labels[0].Value, back.Labels[0].HexValue });
        }
    }
}
