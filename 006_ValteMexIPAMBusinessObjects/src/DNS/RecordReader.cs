using System;
using System.Collections.Generic;
using System.Text;
using ValteMex.IPAM.BusinessObjects.DNS.Records;

namespace ValteMex.IPAM.BusinessObjects.DNS
{
    /// <summary>
    /// Reads DNS wire format (RFC 1035) from a message buffer: big-endian integers, character strings
    /// and domain names with compression pointers, which count from the start of the buffer.
    /// </summary>
    public class RecordReader
    {
        private readonly byte[] _data;

        public RecordReader(byte[] data)
            : this(data, 0)
        {
        }

        public RecordReader(byte[] data, int position)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            _data = data;
            Position = position;
        }

        /// <summary>
        /// Offset of the next byte to read.
        /// </summary>
        public int Position { get; set; }

        public byte[] RawData
        {
            get { return _data; }
        }

        public byte ReadByte()
        {
            if (Position >= _data.Length)
                throw new IndexOutOfRangeException("Read past the end of the DNS data");
            return _data[Position++];
        }

        /// <summary>
        /// Moves by offset bytes (back when negative), then reads.
        /// </summary>
        public ushort ReadUInt16(int offset = 0)
        {
            Position += offset;
            return (ushort)(ReadByte() << 8 | ReadByte());
        }

        public uint ReadUInt32()
        {
            return (uint)ReadUInt16() << 16 | ReadUInt16();
        }

        public byte[] ReadBytes(int length)
        {
            var bytes = new byte[length];
            for (int i = 0; i < length; i++)
                bytes[i] = ReadByte();
            return bytes;
        }

        /// <summary>
        /// The data of a record, wherever the reader stands.
        /// </summary>
        public byte[] ReadBytesFromPosition(RecordPosition position)
        {
            var bytes = new byte[position.Length];
            Array.Copy(_data, position.StartingPosition, bytes, 0, position.Length);
            return bytes;
        }

        /// <summary>
        /// A character-string: a length octet and that many characters.
        /// </summary>
        public string ReadString()
        {
            int length = ReadByte();
            return Encoding.ASCII.GetString(ReadBytes(length));
        }

        /// <summary>
        /// A domain name as labels, each followed by a dot ("mail.example.com."; the root is ".").
        /// A compression pointer (two top bits set) continues the name at the offset it gives.
        /// </summary>
        public string ReadDomainName()
        {
            var name = new StringBuilder();
            int position = Position;
            int resume = -1;
            var visited = new HashSet<int>();

            while (true)
            {
                Position = position;
                int length = ReadByte();
                if (length == 0)
                    break;

                if ((length & 0xC0) == 0xC0)
                {
                    int target = (length & 0x3F) << 8 | ReadByte();
                    if (resume < 0)
                        resume = Position;
                    if (!visited.Add(target))
                        throw new FormatException("Compression pointer loop in a DNS name");
                    position = target;
                    continue;
                }

                name.Append(Encoding.ASCII.GetString(ReadBytes(length))).Append('.');
                position = Position;
            }

            if (resume >= 0)
                Position = resume;
            return name.Length == 0 ? "." : name.ToString();
        }

        /// <summary>
        /// Decodes length bytes of record data as the given type and leaves the reader after them.
        /// </summary>
        public Record ReadRecord(Type type, int length)
        {
            int end = Position + length;
            Record record;
            switch (type)
            {
                case Type.A: record = new RecordA(this); break;
                case Type.AAAA: record = new RecordAAAA(this); break;
                case Type.CNAME: record = new RecordCNAME(this); break;
                case Type.MX: record = new RecordMX(this); break;
                case Type.NS: record = new RecordNS(this); break;
                case Type.PTR: record = new RecordPTR(this); break;
                case Type.SOA: record = new RecordSOA(this); break;
                case Type.SRV: record = new RecordSRV(this); break;
                case Type.TXT: record = new RecordTXT(this); break;
                default: record = new RecordUnknown(this); break;
            }
            Position = end;
            return record;
        }
    }
}
