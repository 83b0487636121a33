/*
 * Answers SNMP requests from the tests over real UDP. The constructor sorts the table by OID and
 * starts a receive loop. Serve decodes each datagram and sends back what Answer builds, and
 * Dispose closes the socket to end the loop. The table is only read after construction; PduTypes
 * is the one list shared between the loop and the test, and it is locked while written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ValteMex.Net.SNMP;

namespace ValteMex.Tests.OrionCoreJobs2
{
    /// <summary>
    /// A v1/v2c agent on a loopback UDP port that answers Get, GetNext and GetBulk from a fixed table of
    /// string values, and can refuse GetBulk with genErr. Records the PDU type of each request.
    /// </summary>
    internal sealed class FakeSnmpAgent : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free loopback port, which Port reads back once the socket
        /// is bound.
        /// </summary>
        private readonly UdpClient _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private readonly List<KeyValuePair<string, string>> _mib;
        private readonly bool _rejectBulk;

        public FakeSnmpAgent(IDictionary<string, string> mib, bool rejectBulk = false)
        {
            // The table is sorted by numeric OID parts, so walks follow SNMP order: ifDescr .2
            // comes before .10, where string order would put .10 first.
            _mib = mib.OrderBy(v => v.Key, Comparer<string>.Create(CompareOids)).ToList();
            _rejectBulk = rejectBulk;
            PduTypes = new List<byte>();
            // A background thread, so a receive loop that is still running does not keep the test
            // process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)_udp.Client.LocalEndPoint).Port; } }

        public List<byte> PduTypes { get; private set; }

        public void Dispose()
        {
            _udp.Close();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    // Closing the socket in Dispose makes this receive throw, and the catches
                    // below end the loop quietly.
                    var data = _udp.Receive(ref from);
                    var answer = Answer(data);
                    _udp.Send(answer, answer.Length, from);
                }
            }
            catch (ObjectDisposedException) { }
            catch (SocketException) { }
        }

        private byte[] Answer(byte[] data)
        {
            var position = 0;
            // Moving to the returned offset steps into the message sequence, so the next reads
            // take its version and community.
            position = Ber.Read(data, ref position, Ber.Sequence).Offset;
            var version = Ber.DecodeInteger(Ber.Read(data, ref position, Ber.Integer));
            var community = Ber.Read(data, ref position, Ber.OctetString).ToArray();
            byte type;
            // The PDU tag: 0xA0 is Get, 0xA1 is GetNext and 0xA5 is GetBulk.
            position = Ber.Read(data, ref position, out type).Offset;
            lock (PduTypes) PduTypes.Add(type);
            var id = Ber.DecodeInteger(Ber.Read(data, ref position, Ber.Integer));
            // In a GetBulk, the two integers after the request ID are non-repeaters and
            // max-repetitions. Only the latter is kept, and for other PDU types the value read is
            // not used.
            Ber.Read(data, ref position, Ber.Integer);
            var maxReps = (int)Ber.DecodeInteger(Ber.Read(data, ref position, Ber.Integer));
            position = Ber.Read(data, ref position, Ber.Sequence).Offset;
            var inner = Ber.Read(data, ref position, Ber.Sequence).Offset;
            // Only the first variable binding's OID is read; any further bindings in the request
            // are ignored.
            var oid = Ber.DecodeOid(Ber.Read(data, ref inner, Ber.ObjectIdentifier));

            var error = 0;
            var bindings = new List<byte[]>();
            if (type == 0xA0)
            {
                var found = _mib.FirstOrDefault(v => v.Key == oid);
                // A missing OID leaves found.Value null, which becomes a noSuchObject (0x80)
                // binding.
                bindings.Add(Binding(oid, found.Value, 0x80));
            }
            else if (type == 0xA5 && _rejectBulk)
            {
                // Error status 5 is genErr, and the binding carries NULL.
                error = 5;
                bindings.Add(Binding(oid, null, Ber.Null));
            }
            else
            {
                // Takes the entries strictly after the requested OID: one for GetNext, or up to
                // max-repetitions for GetBulk.
                var next = _mib.Where(v => CompareOids(v.Key, oid) > 0).Take(type == 0xA5 ? maxReps : 1).ToList();
                bindings.AddRange(next.Select(v => Binding(v.Key, v.Value, 0)));
                if (next.Count < (type == 0xA5 ? maxReps : 1))
                {
                    // When the table runs out first, an endOfMibView (0x82) binding follows. It is
                    // named after the last entry returned, or after the requested OID if none was.
                    // For example, a GetBulk of 10 from IfType returns IfType.1 and then
                    // endOfMibView.
                    bindings.Add(Binding(next.Count > 0 ? next.Last().Key : oid, null, 0x82));
                }
            }

            // The response (0xA2) echoes the version, community and request ID; the error index is
            // 1 when there is an error, else 0.
            return Ber.Tlv(Ber.Sequence, Ber.EncodeInteger(version), Ber.Tlv(Ber.OctetString, community),
                Ber.Tlv(0xA2, Ber.EncodeInteger(id), Ber.EncodeInteger(error), Ber.EncodeInteger(error == 0 ? 0 : 1), Ber.Tlv(Ber.Sequence, bindings.ToArray())));
        }

        /// <summary>
        /// The value as an octet string, or an empty element with <paramref name="absentTag"/> when there is none.
        /// </summary>
        private static byte[] Binding(string oid, string value, byte absentTag)
        {
            var encoded = value == null ? Ber.Tlv(absentTag) : Ber.Tlv(Ber.OctetString, Encoding.ASCII.GetBytes(value));
            return Ber.Tlv(Ber.Sequence, Ber.EncodeOid(oid), encoded);
        }

        internal static int CompareOids(string a, string b)
        {
            // Every part must parse as an unsigned number; an OID that is a prefix of the other
            // sorts first, so 1.3.6 comes before 1.3.6.1.
            var x = a.Split('.').Select(uint.Parse).ToArray();
            var y = b.Split('.').Select(uint.Parse).ToArray();
            for (var i = 0; i < Math.Min(x.Length, y.Length); i++)
            {
                if (x[i] != y[i]) return x[i].CompareTo(y[i]);
            }

            return x.Length.CompareTo(y.Length);
        }
    }
}
