using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.NetFlow 
{
    #region v9

/*  TEMPLATE FORMAT IN PACKETS: (Ignore flowset-id. Pass buffer beginning at offset 4.)
  +--------+--------+--------+--------+--------+--------+--------+--------+
  |FLOWSET_TEMPLATE_ID (0)  |        LENGTH (variable)                   |
  +--------+--------+--------+--------+--------+--------+--------+--------+
  |FIRST_TEMPLATE_ID                  |       TEMPLATE_FIELD_COUNT (N)   |
  +--------+--------+--------+--------+--------+--------+--------+--------+
  |FIELD_1_TYPE                       |  FIELD_1_LENGTH                  |
  +--------+--------+--------+--------+--------+--------+--------+--------+
  /                         ... FIELD_2_TYPE_AND_LENGTH                   /
  /                               FIELD_3_TYPE_AND_LENGTH                 /
  /                              . . . . . . . . . .                      /
  |FIELD_N_TYPE                       |  FIELD_N_LENGTH                  |
  +--------+--------+--------+--------+--------+--------+--------+--------+
  |SECOND_TEMPLATE_ID                 |        FIELD_COUNT               |
  +--------+--------+--------+--------+--------+--------+--------+--------+
  |               . . . (repeated as needed until length is reached) . . . |
  +--------+--------+--------+--------+--------+--------+--------+--------+

                            TEMPLATE FLOWSET FIELD DEFINITIONS

  FLOWSET_TEMPLATE_ID        Should contain 0 -- used to identify this flowset.

  LENGTH                     The total length of the template, including the length
                             field itself, all types and lengths, and the template ID,
                             in bytes.

  FIRST_TEMPLATE_ID          A valid template ID, similar to a port number; used to
                             uniquely identify the template within the system. On the
                             collector, the combination of this number and source
                             address are used to associate flow records with a template.
                             (this value of this field should be greater than 255.)

  TEMPLATE_FIELD_COUNT       The number of fields in this template.

  FIELD_1_TYPE_AND_LENGTH    The start of a sequence of data fields; each type and
                             length value means the field immediately following (in
                             the packet stream) is a value of the given length,
                             representing the given field type. This is how the
                             template actually describes what a flow looks like.
 */
    
    /// <summary>
    /// Represents a V9/IPFIX template. 
    /// </summary>
    internal class V9Template : IFlowTemplate
    {
        // Template structure offsets
        private const int FLOWSET_LENGTH_OFFSET = 2;
        /// <summary>
        /// These offsets are within one template record, counted from its template ID: the ID is at
        /// 0, the field count at 2, and the first type and length pair at 4.
        /// </summary>
        private const int TEMPLATE_ID_OFFSET = 0;
        private const int FIELD_COUNT_OFFSET = 2;
        /// <summary>
        /// This is set by TryGetTemplateSchema in the constructor. GetField reads it for fields
        /// that the template does not carry.
        /// </summary>
        private IFlowTemplateSchema _schema;

        // Generic structure to track each field of a template; for now only keeping
        // track of type, packet-offset, and value length. The packet offset is the offset
        // from the beginning of the flow record that this field occurs at.
        private struct TemplateFieldInfo
        {
            public V9TemplateField FieldType;
            /// <summary>
            /// This is the position within a flow record, equal to the sum of the lengths of all
            /// earlier fields. For example, fields of length 4, 4 and 2 start at 0, 4 and 8.
            /// </summary>
            public ushort Offset;
            public ushort Length;
        }

        // ctor parameters
        private readonly ushort _templateID;
        /// <summary>
        /// This is the sum of every field length, including fields that are not kept in _fieldMap.
        /// </summary>
        private readonly ushort _recordLength;
        private bool _isValid;

        // Maps a field type to field information that allows retrieval of the value from a given flow record
        private Dictionary<int, TemplateFieldInfo> _fieldMap = new Dictionary<int, TemplateFieldInfo>();

        public bool IsValid
        {
            get { return _isValid; }
        }

        public ushort FlowRecordLength
        {
            get { return _recordLength; }
        }

        /// <summary>
        /// Parses a whole template flowset starting at its flowset ID and returns one template per
        /// record until the flowset length is used up.
        /// </summary>
        public static IEnumerable<V9Template> ParseTemplateFlowSet(ArrayFragment<byte> buffer, int offset)
        {
            // The ID is zero only when both bytes are zero, so OR-ing them is enough for this
            // check without forming the 16-bit value.
            int templateSetID = buffer[offset] | buffer[offset + 1];
            if (templateSetID != 0)
                throw new ArgumentOutOfRangeException("buffer", "FlowSet ID is nonzero.");

            int currentPosition = offset + 2;
            // The length is big-endian, so bytes 0x00 0x2C give 44. It counts from the flowset ID,
            // which is why the loop ends at offset + flowsetLength.
            int flowsetLength = (Convert.ToInt32(buffer[currentPosition]) << 8) + buffer[currentPosition + 1];

            // Now save position to make a buffer we can move around inside of.
            currentPosition += 2;

            List<V9Template> templates = new List<V9Template>();
            // Let's start at the end of the flowset ID field.
            while (currentPosition < offset + flowsetLength)
            {
                int length = 0;
                // The constructor reports the bytes this record used: 4 plus 4 per field, so two
                // fields take 12 bytes. Every record uses at least 4 bytes, so the loop always
                // advances.
                templates.Add(new V9Template(new FlowBuffer(buffer, currentPosition, flowsetLength), ref length));
                currentPosition += length;
            }

            return templates;
        }
        
        /// <summary>
        /// Constructs a Template object by parsing a template record from the buffer.
        /// </summary>
        public  V9Template(FlowBuffer buffer, ref int calculatedTemplateLength)
        {
            // A template buffer returned by the exporter doesn't include the flowset ID.
            int offset = 0;

            // Read Template ID
            this._templateID = ReadUshort(buffer, offset);
            // The exception leaves ParseTemplateFlowSet, so one record with an ID of 255 or less
            // drops the whole flowset.
            if (this._templateID < 256)
                throw new ArgumentOutOfRangeException("Invalid template ID; template IDs must be greater than 255.");

            // Read Template Field Count
            offset = FIELD_COUNT_OFFSET;
            int fieldCount = ReadUshort(buffer, offset);
            skipShortBytes(ref offset);
            
            // The template starts valid. CheckFieldLength and the schema lookup below can only
            // clear this flag.
            _isValid = true;

            
            // Start out at the (current) end of the template.
            ushort currentOffset = 0;

            // Now start reading the field pairs, building a table of fields
            // that we expect to see in a matching flow buffer.
            int fieldType = 0;
            // One struct is reused for every field. Add stores a copy because it is a value type,
            // so later changes do not touch entries already mapped.
            TemplateFieldInfo field = new TemplateFieldInfo();
            for (int i = 0; i < fieldCount; i++)
            {
                // We need to remember field type and length, so we can correctly
                // extract a field buffer from any given flow record that was generated
                // by this template.
                fieldType = ReadUshort(buffer, offset);
                skipShortBytes(ref offset);
                
                field.Offset = currentOffset;
                field.Length = ReadUshort(buffer, offset);
                skipShortBytes(ref offset);
                
                // Compound assignment on a ushort truncates. Unless the build is checked, field
                // lengths summing past 65535 wrap around.
                currentOffset += field.Length;

                // check id pen field
                isPENField(fieldType);

                int templateElementId = 0;
                // Only elements the schema manager recognizes are mapped. Unknown ones still
                // advance currentOffset, so the offsets of later fields stay correct.
                if (TemplateSchemaManager.Instance.IsKnownElement(Version, fieldType, ref templateElementId))
                {
                    field.FieldType = (V9TemplateField)Enum.ToObject(typeof(V9TemplateField), templateElementId);
                    CheckFieldLength(field);
                    // When a field type repeats, the first occurrence is kept and later ones only
                    // add to the record length.
                    if (!_fieldMap.ContainsKey(templateElementId))
                    {
                        _fieldMap.Add(templateElementId, field);
                    }
                }
            }
            this._recordLength = currentOffset; // the length of a flow record will include all fields defined by the template.
            // These are the bytes used by this record: 4 header bytes plus 4 per field.
            calculatedTemplateLength = offset;

            // The lookup comes first in the expression, so _schema is set even when a field length
            // has already made the template invalid.
            _isValid = TemplateSchemaManager.Instance.TryGetTemplateSchema(this, out _schema) && _isValid;
            if (IsValid)
            {
                // An invalid template keeps unknown elements in its map. GetField, GetOffset and
                // GetLength refuse to use it, but ContainsField and Elements still read it.
                removeUnknownElementsFromSchema();
            }
        }

        /// <summary>
        /// Ids are collected before removal because a Dictionary cannot be changed while its Keys
        /// are enumerated.
        /// </summary>
        private void removeUnknownElementsFromSchema()
        {
            List<int> unknownElementsIds = new List<int>();
            foreach (int elementId in _fieldMap.Keys)
            {
                if (!_schema.Elements.ContainsKey(elementId))
                    unknownElementsIds.Add(elementId);
            }

            unknownElementsIds.ForEach(n => _fieldMap.Remove(n));
        }

        /// <summary>
        /// The default range is 1 to 8 bytes, matching the 8-byte value that GetField builds. For
        /// example, a 2-byte SourceAS passes and a 1-byte DestPort fails.
        /// </summary>
        private void CheckFieldLength(TemplateFieldInfo fieldInfo)
        {
            int minFieldLength = 1;
            int maxFieldLength = 8;

            switch (fieldInfo.FieldType)
            {
                case V9TemplateField.InitiatorOctets:
                case V9TemplateField.ResponderOctets:
                case V9TemplateField.SourceAddress:
                case V9TemplateField.DestAddress:
                case V9TemplateField.SamplingInterval:
                    minFieldLength = 4;
                    maxFieldLength = 4;
                    break;
                
                case V9TemplateField.InterfaceRx:
                case V9TemplateField.InterfaceTx:
                case V9TemplateField.SourcePort:
                case V9TemplateField.DestPort:
                    minFieldLength = 2;
                    break;
                
                case V9TemplateField.SamplerId:
                case V9TemplateField.SamplingAlgorithm:
                    maxFieldLength = 1;
                    break;
                
                case V9TemplateField.SourceAS:
                case V9TemplateField.DestAS:
                    minFieldLength = 2;
                    maxFieldLength = 4;
                    break;
                
                default:
                    break;
            }
            
            // we are at the end of switch
            if ((fieldInfo.Length < minFieldLength) || (fieldInfo.Length > maxFieldLength))
                this._isValid = false;
        }

        
        public bool ContainsField(V9TemplateField field)
        {
            return _fieldMap.ContainsKey((int)field);
        }
        
        
        /// <summary>
        /// Returns the field as an unsigned number. A field the template lacks gives the schema
        /// default, or 0 when the schema has no such element.
        /// </summary>
        public ulong GetField(FlowBuffer buffer, V9TemplateField field)
        {
            if (!_isValid) ThrowInvalid();

            TemplateFieldInfo fieldInfo;
            if (!_fieldMap.TryGetValue((int)field, out fieldInfo))
            {
                IFlowSchemaElement element;
                if (!_schema.Elements.TryGetValue((int)field, out element))
                    return 0;

                return _schema.Elements[(int)field].DefaultValue;
            }

            // We need a destination buffer that's byte[8].
            // The fieldInfo.Length tells us how many total bytes to copy into our destination buffer.
            // Now pad-right with zeros up to 8 bytes, or just do a normal memory copy if it's already 8 bytes.
            // Finally, swap bytes.
            byte[] destBuffer = new byte[8];
            buffer.CopyTo(destBuffer, fieldInfo.Offset, fieldInfo.Length, 8 - fieldInfo.Length);
            // Reversing turns the big-endian bytes into the order BitConverter reads on
            // little-endian hardware. For example, a 2-byte field 0x01 0xBB yields 443.
            Array.Reverse(destBuffer);

            return BitConverter.ToUInt64(destBuffer, 0);
        }
        
        
        public ushort GetOffset(V9TemplateField field)
        {
            if (!_isValid) ThrowInvalid();
            // A field the template lacks throws KeyNotFoundException, so check ContainsField
            // first. GetLength behaves the same way.
            return _fieldMap[(int)field].Offset;
        }

        
        public ushort GetLength(V9TemplateField field)
        {
            if (!_isValid) ThrowInvalid();
            return _fieldMap[(int)field].Length;
        }

        /// <summary>
        /// The first byte is the high byte, so 0x01 0x00 gives 256. The overloads differ only in
        /// the buffer type they read.
        /// </summary>
        private static ushort ReadUshort(FlowBuffer buffer, int offset)
        {
            return Convert.ToUInt16((Convert.ToUInt16(buffer[offset]) << 8) + buffer[offset + 1]);
        }

        private static ushort ReadUshort(byte[] buffer, int offset)
        {
            return Convert.ToUInt16((Convert.ToUInt16(Buffer.GetByte(buffer, offset)) << 8) + Buffer.GetByte(buffer, offset + 1));
        }

        private static ushort ReadUshort(ArrayFragment<byte> buffer, int offset)
        {
            return Convert.ToUInt16((Convert.ToUInt16(buffer.GetByte(offset)) << 8) + buffer.GetByte(offset + 1));
        }

        private void ThrowInvalid()
        {
            throw new InvalidOperationException("Cannot get fields from an invalid template.");
        }

        private bool isPENField(int fieldType)
        {
            // The high bit of the 16-bit field type is the IPFIX enterprise bit: 0x8001 has it
            // set, while 0x0001 does not.
            return ((fieldType & 0x8000) != 0);
        }

        private void skipIntBytes(ref int offset)
        {
            offset += 4;
        }

        private void skipShortBytes(ref int offset)
        {
            offset += 2;
        }

        #region IFlowTemplate Members

        public ushort TemplateID
        {
            get { return _templateID; }
        }

        public int Version
        {
            // This is always 9, even for IPFIX templates. It is the version passed to the schema
            // manager when elements are looked up.
            get { return 9; }
        }

        public IList<int> Elements
        {
            // Each call builds a new list, so changing the result does not affect the template.
            get { return _fieldMap.Keys.ToList(); }
        }

        #endregion
    }

    #endregion v9
}
