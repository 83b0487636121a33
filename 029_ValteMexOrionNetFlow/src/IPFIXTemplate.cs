using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Defines a IPFIX template for interoring flow data.
    /// </summary>
    internal class IPFIXTemplate : IFlowTemplate
    {
        /// <summary>
        /// Layout of one field specifier as read from a template record; Offset is its byte
        /// position inside a data record.
        /// </summary>
        internal struct TemplateFieldInfo
        {
            /// <summary>
            /// Indicates whether the element is Information Element type or not
            /// </summary>
            /// <remarks>The Information Element should have 8 bytes (with Enterprise Field) length.</remarks>
            public Boolean E;

            /// <summary>
            /// Contains the value unique for IE
            /// </summary>
            public Int32 ElementID;

            public UInt16 Length;

            public Int32 Offset;
        }

        private UInt16 _templateid;

        private bool _valid;

        private int _length;

        private int _flowDataLength;

        private IFlowTemplateSchema _schema;

        public bool Valid
        {
            get
            {
                return _valid;
            }
        }

        public int Length
        {
            get
            {
                return _length;
            }
        }

        public int FlowDataLength
        {
            get
            {
                return _flowDataLength;
            }
        }

        public int Count
        {
            get
            {
                return _elements.Count;
            }
        }

        private Dictionary<Int32, TemplateFieldInfo> _elements = new Dictionary<int, TemplateFieldInfo>();

        /// <remarks>
        /// Format of Fields
        /// 
        /// 0              8              16             24
        /// +-+-------------+---------------+------------+-------
        /// |0| Element ID  | Field Length  | Enterprise |
        /// +-+-------------+---------------+-Field Length-+-+-----
        /// |            Enterprise Number              
        /// +-------+-----------------------+-------------+------
        /// 
        /// Format: https://tools.ietf.org/html/rfc5101#section-3.1
        /// </remarks>
        public IPFIXTemplate(FlowBuffer buffer)
        {
            // templateId must be more than 255
            _templateid = buffer.GetUInt16(0);

            // FieldCount of IPTemplate
            Int32 fieldCount = buffer.GetUInt16(2);

            // Index
            Int32 Index = 4;

            TemplateFieldInfo fieldInfo;

            // Number of all octets of all records
            _flowDataLength = 0;

            Int32 elementID;
            for (Int32 field = 0; field < fieldCount; field++)
            {
                // Check top bit to determine Information Element
                fieldInfo.E = !((buffer[Index] >> 7) == 0); // check one

                // Bit-wised
                elementID = buffer.GetUInt16(Index);

                // Get as IPAddress.NetworkToHostOrder(BitConverter.ToInt16(buffer, i))
                elementID &= 0x7FFF;
                fieldInfo.ElementID = elementID;


                // Length + Skip Length value
                fieldInfo.Length = buffer.GetUInt16(Index + 2);

                // from start record
                fieldInfo.Offset = _flowDataLength;

                // Calculate total offset
                _flowDataLength += fieldInfo.Length;

                // Index++
                if (!fieldInfo.E) Index += 4;
                else Index += 8;

                // Only elements known for this version are kept; a repeated known element ID makes
                // Add throw.
                if (TemplateSchemaManager.Instance.IsKnownElement(this.Version, elementID))
                    _elements.Add(elementID, fieldInfo);
            }

            // Length of IPTemplate are bytes.
            _length = Index;

            _valid = TemplateSchemaManager.Instance.TryGetTemplateSchema(this, out _schema);
            if (Valid)
            {
                // Applicably function for partial-validated
                // http://stackoverflow.com/questions/6505660/delete-multiple-members-of-dictionary-while-iterating-loop-in-c-sharp
                List<Int32> keysForDelete = new List<int>();
                foreach (Int32 key in _elements.Keys)
                {
                    if (!_schema.Elements.ContainsKey(key))
                        keysForDelete.Add(key);
                }

                // Keys are collected first because a Dictionary cannot be changed while it is
                // being enumerated.
                keysForDelete.ForEach(n => _elements.Remove(n));
            }
        }

        /// <summary>
        /// Reads a field of up to 8 bytes as a big-endian unsigned number; a missing element yields
        /// the schema default, or 0.
        /// </summary>
        public UInt64 GetField(FlowBuffer buffer, IPFIXElementID elementID)
        {
            TemplateFieldInfo field;
            if (_elements.TryGetValue((int)(ushort)elementID, out field) == false)
            {
                IFlowSchemaElement schemaElement;
                if (_schema.Elements.TryGetValue((int)(ushort)elementID, out schemaElement))
                    return _schema.Elements[(int)(ushort)elementID].DefaultValue;

                return 0;

            }

            // review of performance impacted
            if (field.Length > 8)
                throw new NotSupportedException(String.Format("Element Size: {0}", field.Length));

            byte[] value = new byte[8];
            // The bytes are right-aligned in 8, then reversed for little-endian BitConverter: a
            // 2-byte field 0x01 0x02 reads as 258.
            buffer.CopyTo(value, field.Offset, field.Length, 8 - field.Length);
            Array.Reverse(value);
            return BitConverter.ToUInt64(value, 0);
        }

        /// <remarks>
        /// Format of Template Set in IPFIX Header
        /// 
        ///  0               8                16              24
        ///  +-+-------------+-----------------+---------------+-------
        ///  | Template ID | FieldSpecifications Count       |
        ///  +-+-------------+-----------------+---------------+-------
        /// 
        /// Format: https://tools.ietf.org/html/rfc5101#section-3.4.1
        /// </remarks>
        public static IList<IPFIXTemplate> ResolveTemplateDataSet(ArrayFragment<byte> rawBuffer, int offset)
        {
            List<IPFIXTemplate> result = new List<IPFIXTemplate>();

            // FlowSet Length, limited to the bytes actually received
            int setLength = Math.Min(CommonPacketHelper.DecodeUInt16(rawBuffer, offset + 2), rawBuffer.Count - offset);
            int i = 4;

            // Set Header is 4 bytes. So, i is started with 4
            while (i + 8 <= setLength)
            {
                // Checks every field specifier lies inside the set before parsing, so a truncated
                // template ends the scan instead of reading past the set.
                if (!TemplateFitsInSet(rawBuffer, offset + i, offset + setLength))
                    break;

                IPFIXTemplate template = new IPFIXTemplate(
                    new FlowBuffer(rawBuffer, offset + i, rawBuffer.Count - (offset + i)));

                result.Add(template);
                i += template.Length;
            }
            return result;
        }

        /// <summary>
        /// Walks the field specifiers without parsing them, giving 4 bytes to plain fields and 8 to
        /// enterprise fields.
        /// </summary>
        private static bool TemplateFitsInSet(ArrayFragment<byte> rawBuffer, int start, int end)
        {
            if (start + 4 > end)
                return false;

            int fieldCount = CommonPacketHelper.DecodeUInt16(rawBuffer, start + 2);
            int pos = start + 4;
            for (int field = 0; field < fieldCount; field++)
            {
                if (pos + 4 > end)
                    return false;

                bool enterprise = (CommonPacketHelper.DecodeUInt16(rawBuffer, pos) & 0x8000) != 0;
                pos += enterprise ? 8 : 4;
                if (pos > end)
                    return false;
            }
            return true;
        }

        public ushort TemplateID
        {
            get
            {
                return _templateid;
            }
        }

        public int Version
        {
            get
            {
                return (int)RecordVersion.IPFIX;
            }
        }

        public System.Collections.Generic.IList<int> Elements
        {
            get
            {
                return _elements.Keys.ToList();
            }
        }
    }
}
