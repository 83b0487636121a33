/*
 * Builds flow-export datagrams byte by byte with a Datagram builder for NetFlow v5, v9, IPFIX and
 * sFlow v5, then parses them with each format's packet factory. The resulting flow goes into a
 * NetFlowPacketProcessor built on fakes, and the tests collect what it flushes through
 * FlushHandler. Other tests drive NetFlowPacketWorkflowManager on a SmartThreadPool to check the
 * flush on shutdown and on suspend/resume. The rest check that malformed datagrams are rejected,
 * that v9 templates are scoped per source and scale sampled counts, and that IPFIX templates
 * expire in a cache with an injected clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Amib.Threading;
using ValteMex.Orion.NetFlow;
using ValteMex.Orion.NetFlow.Workflow;
using Xunit;

namespace ValteMex.Tests.OrionNetFlow
{
    public class PacketProcessingTests
    {
        private static readonly IPAddress Sender = IPAddress.Parse("127.0.0.1");
        private static readonly DateTime Now = new DateTime(2026, 1, 1, 12, 0, 0);
        // Field type/length pairs of the v9/IPFIX templates: src/dst address, src/dst port, protocol, bytes, packets, in/out ifIndex.
        private static readonly int[][] Fields = { new[] { 8, 4 }, new[] { 12, 4 }, new[] { 7, 2 }, new[] { 11, 2 }, new[] { 4, 1 }, new[] { 1, 4 }, new[] { 2, 4 }, new[] { 10, 2 }, new[] { 14, 2 } };

        static PacketProcessingTests()
        {
            // An InvalidOperationException from initialising the shared template schema manager is
            // caught and ignored, so the class's tests still run.
            try { TemplateSchemaManager.InitializeInstance(new ValteMex.Orion.NetFlow.DAL.TemplateSchemaDAL()); }
            catch (InvalidOperationException) { }
        }

        /// <summary>
        /// Writes the fields in the same order and widths that Fields declares, 25 bytes in all
        /// (4+4+2+2+1+4+4+2+2), so a record matches a template built from Fields.
        /// </summary>
        private static Datagram Record(string src, string dst, int srcPort, int dstPort, int protocol, int bytes, int packets, int rx, int tx)
        {
            return new Datagram().IP(src).IP(dst).U16(srcPort).U16(dstPort).U8(protocol).U32(bytes).U32(packets).U16(rx).U16(tx);
        }

        private static Datagram Template(int id, params int[] extraField)
        {
            // extraField is a flat list of type/length pairs, so the count is 9 plus half its
            // length; Template(258, 35, 1, 34, 4) declares 11 fields, and matching records must
            // append the extra bytes in the same order.
            var t = new Datagram().U16(id).U16(Fields.Length + extraField.Length / 2);
            foreach (var f in Fields) t.U16(f[0]).U16(f[1]);
            for (int i = 0; i < extraField.Length; i += 2) t.U16(extraField[i]).U16(extraField[i + 1]);
            return t;
        }

        private static Datagram V9(uint sourceId, uint sequence, params Datagram[] flowSets)
        {
            // The header holds the version, the number of flowsets, an uptime, a fixed export
            // time, the sequence and the source id. The source id decides which cached templates
            // apply to later datagrams.
            var d = new Datagram().U16(9).U16(flowSets.Length).U32(1000).U32(1767268800).U32(sequence).U32(sourceId);
            foreach (var s in flowSets) d.Add(s);
            return d;
        }

        /// <summary>
        /// The length counts the 4-byte set header, so a 25-byte Flow1 body gives a set length of
        /// 29.
        /// </summary>
        private static Datagram Set(int id, Datagram body) { return new Datagram().U16(id).U16(4 + body.Count).Add(body); }

        /// <summary>
        /// A property, so each read builds a fresh Datagram; appending to it, as the sampling test
        /// does, cannot alter another test's record.
        /// </summary>
        private static Datagram Flow1 { get { return Record("10.0.0.1", "10.0.0.2", 1234, 80, 6, 1500, 3, 1, 2); } }

        private static Datagram Build(string format, out IFlowPacketFactory factory)
        {
            switch (format)
            {
                case "v5":
                    factory = new NetFlowV5PacketFactory();
                    var v5 = new Datagram().U16(5).U16(1).U32(1000).U32(1767268800).U32(0).U32(42).U8(0).U8(0).U16(0);
                    // A 24-byte v5 header with a count of 1, then one 48-byte record. The record
                    // holds addresses and next hop, ifIndex 1 and 2, 3 packets and 1500 bytes,
                    // first and last uptimes, the ports, padding, flags, protocol 6, TOS, AS
                    // numbers and masks.
                    return v5.IP("10.0.0.1").IP("10.0.0.2").IP("0.0.0.0").U16(1).U16(2).U32(3).U32(1500).U32(0).U32(900)
                        .U16(1234).U16(80).U8(0).U8(0).U8(6).U8(0).U16(0).U16(0).U8(24).U8(24).U16(0);
                case "v9":
                    factory = new V9PacketFactory();
                    // The template flowset (id 0) comes before data set 256 in the same datagram,
                    // so the data can be decoded on first sight.
                    return V9(7, 42, Set(0, Template(256)), Set(256, Flow1));
                case "ipfix":
                    factory = new IPFIXFactory();
                    var body = Set(2, Template(300)).Add(Set(300, Flow1));
                    // The length field is the 16-byte message header plus the sets; sequence 42,
                    // then observation domain 1, the domain the IPFIX cache test stores the
                    // template under.
                    return new Datagram().U16(10).U16(16 + body.Count).U32(1767268800).U32(42).U32(1).Add(body);
                default:
                    factory = new SFlowPacketFactory(SFlowPacketFactory.DatagramVersion.Version5);
                    // Flow sample (sampling rate 1, input ifIndex 1, output 2) holding a sampled IPv4/TCP header (header protocol 11).
                    var header = new Datagram().U8(0x45).U8(0).U16(1500).U32(0).U8(64).U8(6).U16(0).IP("10.0.0.1").IP("10.0.0.2").U16(1234).U16(80).U32(0).U32(0).U32(0).U32(0);
                    var raw = new Datagram().U32(11).U32(1500).U32(0).U32(header.Count).Add(header);
                    // Record type 1 wraps the raw header record built above with its byte length.
                    var rawRecord = new Datagram().U32(1).U32(raw.Count).Add(raw);
                    var sample = new Datagram().U32(42).U32(1).U32(1).U32(1).U32(0).U32(1).U32(2).U32(1).Add(rawRecord);
                    // Datagram header: version 5, address type 1 with the agent address, sub-agent
                    // 0, sequence 42, uptime 1000 and one sample, followed by the sample's type 1
                    // and length.
                    return new Datagram().U32(5).U32(1).IP("127.0.0.1").U32(0).U32(42).U32(1000).U32(1).U32(1).U32(sample.Count).Add(sample);
            }
        }

        private static IFlowPacket Parse(IFlowPacketFactory factory, Datagram d, DateTime? received = null)
        {
            IFlowPacket packet;
            // Every call adds another no-op Error handler to the factory, so factory errors are
            // not reported. A failed parse simply comes back as null.
            factory.Error += delegate { };
            return factory.TryConstructPacket(d.Fragment(), d.Count, Sender, null, received ?? Now, out packet) ? packet : null;
        }

        private static NetFlowPacketProcessor Processor()
        {
            // Interface 101 is marked monitored for node 7. One fake object fills several lookup
            // roles in the processor.
            var caches = new FakeMonitoredNodeCache();
            caches.Monitored.Add(101);
            var lookups = new FakeLookups();
            return new NetFlowPacketProcessor(7, null, new FakeNodeCache(), caches, caches, lookups, null, lookups, lookups, lookups, lookups,
                new IPAddressCache(0, lookups), lookups, lookups);
        }

        /// <summary>
        /// Returns the same processor for every sender, so a test can set its FlushHandler and feed
        /// it packets while the workflow manager holds it as that sender's processor.
        /// </summary>
        private class ProcessorFactory : IPacketProcessorFactory
        {
            public NetFlowPacketProcessor Processor = PacketProcessingTests.Processor();
            public NetFlowPacketProcessor CreatePacketProcessor(IPAddress address, out Node node)
            {
                node = new Node(7, false, address.ToString(), null, false, true);
                return Processor;
            }
        }

        [Theory]
        [InlineData("v5")]
        [InlineData("v9")]
        [InlineData("ipfix")]
        [InlineData("sflow5")]
        public void DatagramReachesCachedDetailsData(string format)
        {
            IFlowPacketFactory factory;
            var datagram = Build(format, out factory);
            var packet = Parse(factory, datagram);
            Assert.NotNull(packet);
            var flow = packet.Single();
            Assert.Equal("10.0.0.1:1234>10.0.0.2:80/6 1-2", string.Format("{0}:{1}>{2}:{3}/{4} {5}-{6}", flow.SourceIPAddress, flow.SourcePort,
                flow.DestinationIPAddress, flow.DestinationPort, flow.IPProtocolType, flow.InputIfIndex, flow.OutputIfIndex));

            var processor = Processor();
            var flushed = new List<CachedDetailsData>();
            processor.FlushHandler = data => flushed.Add(data);
            processor.ProcessPacket(packet);
            processor.Flush(true);

            // Only one flush carries rows; the others may be empty, hence the filters on key count
            // and on DetailsData.Count.
            var row = flushed.SelectMany(d => d.DetailsData.Keys).Single();
            Assert.Equal(7, flushed.Single(d => d.DetailsData.Count > 0).NodeID);
            Assert.Equal(new object[] { 1234, 80, 6, 101, 102, 5 }, new object[] { (int)row.SourcePort, (int)row.DestPort, (int)row.Protocol, row.InterfaceIDRx, row.InterfaceIDTx, row.ApplicationId });
            Assert.True(row.TotalBytes > 0 && row.TotalPackets > 0);
        }
    
        [Fact]
        public void ShutdownFlushesTheFlowJustReceived()
        {
            var factory = new ProcessorFactory();
            // Idle timeout of 2000 ms, at most 4 worker threads, at least 1.
            using (var pool = new SmartThreadPool(2000, 4, 1))
            {
                var manager = new NetFlowPacketWorkflowManager(null, factory, null, null, pool, new FakeNodeCache());
                // The sender's first datagram opens its workflow (the datagram itself goes unparsed: no packet factory here).
                Assert.True(manager.ProcessPacket(new RawFlowPacket(new Datagram().Fragment(), 0, Sender)));
                var flushed = new List<CachedDetailsData>();
                factory.Processor.FlushHandler = flushed.Add;
                IFlowPacketFactory packetFactory;
                var datagram = Build("v5", out packetFactory);
                factory.Processor.ProcessPacket(Parse(packetFactory, datagram, DateTime.Now));
                // The row is only in the processor's cache, so the single flushed row proves that
                // Shutdown flushed it.
                manager.Shutdown();
                Assert.Single(flushed.SelectMany(d => d.DetailsData.Keys));
            }
        }

        [Fact]
        public void ResumeWhileAFlushSuspendsLeavesNoSenderStalled()
        {
            var factory = new ProcessorFactory();
            using (var pool = new SmartThreadPool(2000, 4, 1))
            {
                var manager = new NetFlowPacketWorkflowManager(null, factory, null, null, pool, new FakeNodeCache());
                Assert.True(manager.ProcessPacket(new RawFlowPacket(new Datagram().Fragment(), 0, Sender)));
                IFlowPacketFactory packetFactory;
                var datagram = Build("v5", out packetFactory);
                factory.Processor.ProcessPacket(Parse(packetFactory, datagram, DateTime.Now));
                manager.SuspendPacketProcessing("test");

                // The flush queued while suspended is held at the groups' lock until the resume has run.
                var buckets = (Dictionary<IPAddress, IWorkItemsGroup>)typeof(NetFlowPacketWorkflowManager)
                    .GetField("_buckets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
                var flusher = new Thread(() => factory.Processor.Flush(true));
                lock (buckets)
                {
                    flusher.Start();
                    // The flusher is waiting once it reaches WaitSleepJoin; resuming while the
                    // lock is still held makes the resume run entirely before the flush continues.
                    Assert.True(SpinWait.SpinUntil(() => (flusher.ThreadState & ThreadState.WaitSleepJoin) != 0, 10000));
                    manager.ResumePacketProcessing("test");
                }
                flusher.Join();

                Assert.True(manager.ProcessPacket(new RawFlowPacket(new Datagram().Fragment(), 0, Sender)));
                // A second datagram from the same sender must be taken and its work-item group
                // must go idle within 10 s; a stalled group fails here.
                Assert.True(buckets[Sender].WaitForIdle(TimeSpan.FromSeconds(10)));
            }
        }

        [Theory]
        [InlineData("v5", "short")]
        [InlineData("v5", "truncated")]
        [InlineData("v9", "truncated")]
        [InlineData("v9", "short")]
        [InlineData("ipfix", "truncated")]
        [InlineData("ipfix", "short")]
        [InlineData("sflow5", "truncated")]
        [InlineData("v5", "version7")]
        [InlineData("v9", "version7")]
        [InlineData("ipfix", "version7")]
        [InlineData("sflow5", "version7")]
        public void MalformedOrUnknownDatagramIsRejected(string format, string fault)
        {
            IFlowPacketFactory factory;
            var good = Build(format, out factory).Bytes;
            var bad = new Datagram();
            // "short" keeps only the first 4 bytes; "truncated" drops the last 8 bytes; otherwise
            // an unknown version 7 header is followed by a flow record. Both null and an empty
            // packet count as rejected.
            if (fault == "short")
                bad.Bytes.AddRange(good.Take(4));
            else if (fault == "truncated")
                bad.Bytes.AddRange(good.Take(good.Count - 8));
            else
                bad.U16(7).U16(1).U32(1).U32(1).U32(1).U32(1).U32(1).Add(Flow1);
            var packet = Parse(factory, bad);
            Assert.True(packet == null || !packet.Any());
        }

        [Fact]
        public void V9DataIsDecodedOnlyWithTemplateOfSameSource()
        {
            var factory = new V9PacketFactory();
            // The same factory keeps templates across calls. Data before any template gives null,
            // and a template alone gives an empty packet. Data after the template from source 7
            // gives one flow, while source 8 has no template and gives null.
            Assert.Null(Parse(factory, V9(7, 1, Set(256, Flow1))));
            Assert.Empty(Parse(factory, V9(7, 2, Set(0, Template(256)))));
            Assert.Single(Parse(factory, V9(7, 3, Set(256, Flow1))));
            Assert.Null(Parse(factory, V9(8, 4, Set(256, Flow1))));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void V9SamplingScalesCounts(bool viaOptionsTemplate)
        {
            Datagram datagram;
            if (viaOptionsTemplate)
            {
                // Options template 257: scope System (4 bytes); sampler id, sampler mode, sampling interval.
                var options = new Datagram().U16(257).U16(4).U16(12).U16(1).U16(4).U16(48).U16(1).U16(49).U16(1).U16(50).U16(4);
                // Options data gives scope 0, sampler id 1, mode 2 and interval 100. Template 258
                // adds a 1-byte sampler id field, and the record appends id 1, tying the flow to
                // interval 100.
                datagram = V9(9, 1, Set(1, options), Set(257, new Datagram().U32(0).U8(1).U8(2).U32(100)),
                    Set(0, Template(258, 48, 1)), Set(258, Flow1.U8(1)));
            }
            else
            {
                // The record itself carries sampling algorithm 1 (field 35) and interval 100
                // (field 34).
                datagram = V9(9, 1, Set(0, Template(258, 35, 1, 34, 4)), Set(258, Flow1.U8(1).U32(100)));
            }
            var flow = Parse(new V9PacketFactory(), datagram).Single();
            // Both paths scale by 100: 3 packets give 300 and 1500 bytes give 150000.
            Assert.Equal(new long[] { 300, 150000 }, new[] { flow.NumberOfPackets, flow.NumberOfLayer3Octets });
        }

        [Fact]
        public void IPFIXTemplatesAreKeptPerDomainUntilExpiry()
        {
            var clock = Now;
            var cache = new IPFIXTemplateCache(TimeSpan.FromMinutes(30), () => clock);
            IFlowPacketFactory factory;
            var datagram = Build("ipfix", out factory);
            // Offset 16 skips the IPFIX message header to the template set; entry 0 is template
            // 300, stored for this sender under domain 1.
            cache.UpdateTemplate(IPFIXTemplate.ResolveTemplateDataSet(datagram.Fragment(), 16)[0], Sender, 1);
            IPFIXTemplate template;
            Assert.True(cache.TryGetTemplate(Sender, 1, 300, out template));
            Assert.False(cache.TryGetTemplate(Sender, 2, 300, out template));
            // Past the 30-minute lifetime set on the cache, the same lookup misses.
            clock = clock.AddMinutes(31);
            Assert.False(cache.TryGetTemplate(Sender, 1, 300, out template));
        }
    }
}
