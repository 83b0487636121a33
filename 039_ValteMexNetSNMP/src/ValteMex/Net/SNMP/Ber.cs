/*
 * Encodes and decodes the BER elements of SNMP messages as byte arrays. Encoding builds elements
 * bottom-up: EncodeInteger and EncodeOid return whole elements, and Tlv wraps children that are
 * already encoded in a tag and a length. Decoding walks a message in place: Read returns one
 * element's content as a segment of the original array and advances a shared position. Callers
 * read siblings in order and descend into an element by restarting at its segment's Offset, then
 * the Decode methods turn a segment into a number or text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// The BER (X.690) subset that SNMP uses: definite lengths, INTEGER, OCTET STRING, NULL, OBJECT
    /// IDENTIFIER, SEQUENCE, the SMIv2 application types and the context-tagged PDUs.
    /// </summary>
    internal static class Ber
    {
        public const byte Integer = 0x02;
        public const byte OctetString = 0x04;
        public const byte Null = 0x05;
        public const byte ObjectIdentifier = 0x06;
        public const byte Sequence = 0x30;
        public const byte IpAddress = 0x40;
        public const byte Counter32 = 0x41;
        public const byte Gauge32 = 0x42;
        public const byte TimeTicks = 0x43;
        public const byte Opaque = 0x44;
        public const byte Counter64 = 0x46;

        /// <summary>
        /// Joins the encoded children into one content and puts the tag and a definite length in
        /// front. A length under 128 takes one octet. A longer one uses the long form: 0x80 plus
        /// the count of length octets, then those octets without leading zeros, so a 200-octet
        /// content gets the header tag, 0x81, 0xC8.
        /// </summary>
        public static byte[] Tlv(byte tag, params byte[][] contents)
        {
            var content = contents.SelectMany(c => c).ToArray();
            var result = new List<byte> { tag };
            if (content.Length < 0x80)
            {
                result.Add((byte)content.Length);
            }
            else
            {
                var length = BitConverter.GetBytes(content.Length).Reverse().SkipWhile(b => b == 0).ToArray();
                result.Add((byte)(0x80 | length.Length));
                result.AddRange(length);
            }

            result.AddRange(content);
            return result.ToArray();
        }

        /// <summary>
        /// Two's complement in the fewest octets.
        /// </summary>
        public static byte[] EncodeInteger(long value)
        {
            // Starts from all eight octets, most significant first, and drops a leading 0x00 or
            // 0xFF only while the next octet has the same sign bit, so the sign survives: 128
            // stays 00 80, -1 shrinks to FF, and -129 to FF 7F.
            var bytes = BitConverter.GetBytes(value).Reverse().ToList();
            while (bytes.Count > 1 && ((bytes[0] == 0x00 && bytes[1] < 0x80) || (bytes[0] == 0xFF && bytes[1] >= 0x80)))
            {
                bytes.RemoveAt(0);
            }

            return Tlv(Integer, bytes.ToArray());
        }

        public static byte[] EncodeOid(string oid)
        {
            // Leading and trailing dots are ignored, and every arc must parse as an unsigned
            // number or ulong.Parse throws.
            var arcs = oid.Trim('.').Split('.').Select(a => ulong.Parse(a, CultureInfo.InvariantCulture)).ToArray();
            if (arcs.Length < 2)
            {
                throw new ArgumentException("An OID needs at least two arcs: " + oid, "oid");
            }

            var content = new List<byte>();
            AddSubidentifier(content, arcs[0] * 40 + arcs[1]);
            foreach (var arc in arcs.Skip(2))
            {
                AddSubidentifier(content, arc);
            }

            return Tlv(ObjectIdentifier, content.ToArray());
        }

        /// <summary>
        /// Base-128 encoding of one arc: groups are pushed least significant first and only the
        /// last one lacks the 0x80 continuation bit. Enumerating the stack yields them most
        /// significant first, so 300 becomes 0x82 0x2C.
        /// </summary>
        private static void AddSubidentifier(List<byte> content, ulong value)
        {
            var groups = new Stack<byte>();
            groups.Push((byte)(value & 0x7F));
            for (value >>= 7; value != 0; value >>= 7)
            {
                groups.Push((byte)(0x80 | (value & 0x7F)));
            }

            content.AddRange(groups);
        }

        /// <summary>
        /// Reads the header at <paramref name="position"/> and moves it past the whole element; returns the
        /// element's content.
        /// </summary>
        public static ArraySegment<byte> Read(byte[] data, ref int position, out byte tag)
        {
            // Only definite lengths are handled: a short length below 0x80, or 0x81 to 0x84
            // followed by one to four length octets; 0x82 0x01 0x00 reads as 256.
            tag = data[position++];
            int length = data[position++];
            if (length >= 0x80)
            {
                var octets = length & 0x7F;
                if (octets == 0 || octets > 4)
                {
                    throw new FormatException("Unsupported BER length form.");
                }

                length = 0;
                for (var i = 0; i < octets; i++)
                {
                    length = (length << 8) | data[position++];
                }
            }

            // Four length octets can overflow int into a negative number, so a negative length is
            // rejected along with one that runs past the array, and the returned segment lies
            // inside data.
            if (length < 0 || position + length > data.Length)
            {
                throw new FormatException("BER element runs past the end of the message.");
            }

            var content = new ArraySegment<byte>(data, position, length);
            position += length;
            return content;
        }

        /// <summary>
        /// Reads an element that must have tag <paramref name="expectedTag"/>.
        /// </summary>
        public static ArraySegment<byte> Read(byte[] data, ref int position, byte expectedTag)
        {
            byte tag;
            var content = Read(data, ref position, out tag);
            if (tag != expectedTag)
            {
                throw new FormatException(string.Format("Expected BER tag 0x{0:X2}, found 0x{1:X2}.", expectedTag, tag));
            }

            return content;
        }

        public static long DecodeInteger(ArraySegment<byte> content)
        {
            if (content.Count == 0 || content.Count > 8)
            {
                throw new FormatException("Bad INTEGER length.");
            }

            // The sbyte cast sign-extends the first octet, so FF 7F decodes as (-1 << 8) | 0x7F =
            // -129, while 00 80 gives 128.
            long value = (sbyte)content.Array[content.Offset];
            for (var i = 1; i < content.Count; i++)
            {
                value = (value << 8) | content.Array[content.Offset + i];
            }

            return value;
        }

        /// <summary>
        /// Counter32, Gauge32, TimeTicks and Counter64, which may carry a leading zero octet.
        /// </summary>
        public static ulong DecodeUnsigned(ArraySegment<byte> content)
        {
            // Leading zero octets are dropped before the size check, so nine octets 00 followed by
            // eight FF still fit and give ulong.MaxValue; an empty content gives 0.
            var bytes = content.SkipWhile(b => b == 0).ToArray();
            if (bytes.Length > 8)
            {
                throw new FormatException("Unsigned value over 64 bits.");
            }

            return bytes.Aggregate(0UL, (value, b) => (value << 8) | b);
        }

        public static string DecodeOid(ArraySegment<byte> content)
        {
            var arcs = new List<ulong>();
            ulong value = 0;
            // Each arc gathers seven bits per octet until an octet without the 0x80 bit ends it;
            // octets after the last such octet add no arc.
            foreach (var b in content)
            {
                value = (value << 7) | (ulong)(b & 0x7F);
                if ((b & 0x80) == 0)
                {
                    if (arcs.Count == 0)
                    {
                        // The first subidentifier holds two arcs. Below 80 it splits by 40; from
                        // 80 on, the first arc is 2 and the rest goes to the second, so 43 gives
                        // 1.3 and 120 gives 2.40.
                        var first = Math.Min(value / 40, 2);
                        arcs.Add(first);
                        value -= first * 40;
                    }

                    arcs.Add(value);
                    value = 0;
                }
            }

            return string.Join(".", arcs);
        }

        /// <summary>
        /// A variable binding's value as <see cref="COID"/> text.
        /// </summary>
        public static void DecodeValue(byte tag, ArraySegment<byte> content, COID oid)
        {
            switch (tag)
            {
                case Integer:
                    oid.Value = DecodeInteger(content).ToString(CultureInfo.InvariantCulture);
                    break;
                case Counter32:
                case Gauge32:
                case TimeTicks:
                case Counter64:
                    oid.Value = DecodeUnsigned(content).ToString(CultureInfo.InvariantCulture);
                    break;
                case IpAddress:
                    // Each address octet is written in decimal, giving dotted-quad text.
                    oid.Value = string.Join(".", content);
                    break;
                case ObjectIdentifier:
                    oid.Value = DecodeOid(content);
                    break;
                case OctetString:
                case Opaque:
                    // Binary octets do not survive UTF-8 decoding, so the exact octets are also
                    // kept in HexValue as two upper-case hex digits each.
                    oid.Value = Encoding.UTF8.GetString(content.Array, content.Offset, content.Count);
                    oid.HexValue = string.Concat(content.Select(b => b.ToString("X2")));
                    break;
                default:
                    // NULL, noSuchObject (0x80), noSuchInstance (0x81), endOfMibView (0x82).
                    oid.Value = string.Empty;
                    oid.HexValue = string.Empty;
                    break;
            }
        }
    }
}
