/*
 * Parses a NetFlow v9 options template from its big-endian wire bytes, then reads single option
 * values out of the data records that follow it. ParseTemplateFlowSet walks a flow set and builds
 * one template per step. It advances by the length each constructor reports back through its ref
 * parameter. The constructor records each recognised field's byte offset and length in fieldMap,
 * checks field sizes, looks up a schema and drops fields the schema lacks. GetField later applies
 * those offsets to a record buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.NetFlow.Packet_Parsers
{
    /// <summary>
    /// Base class for v9 options templates (RFC 3954 section 6.1).
    /// </summary>
    internal class V9OptionsTemplate : IFlowTemplate
    {
        /// <summary>
        /// Where one option field sits inside a data record: its byte offset from the record start
        /// and its byte length.
        /// </summary>
        private struct OptionsTemplateFieldInfo
        {
            public V9OptionsTemplateField FieldType;
            public ushort Offset;
            public ushort Length;
        }

        private const int TEMPLATE_ID_OFFSET = 0;
        private const int FIELD_COUNT_OFFSET = 2;

        /// <summary>
        /// Set true in the constructor and cleared by any field with a bad length or by a missing
        /// schema; GetField refuses to run while it is false.
        /// </summary>
        private bool isValid;

        /// <summary>
        /// Keyed by resolved element ID, not the raw wire type; only the first field with a given
        /// ID is kept.
        /// </summary>
        private readonly Dictionary<int, OptionsTemplateFieldInfo> fieldMap = new Dictionary<int, OptionsTemplateFieldInfo>();
        private readonly ushort templateId;
        private readonly IFlowTemplateSchema schema;
        private readonly ushort recordLength;

        public bool IsValid
        {
            get { return isValid; }
        }

        public int Version
        {
            get { return 9; }
        }

        public ushort TemplateID
        {
            get { return templateId; }
        }

        public IList<int> Elements
        {
            get { return fieldMap.Keys.ToList(); }
        }

        public ushort FlowRecordLength
        {
            get { return recordLength; }
        }

        /// <summary>
        /// Reads the template at the start of buffer and returns through calculatedTemplateLength
        /// how many bytes it used, so the caller can step to the next template.
        /// </summary>
        public V9OptionsTemplate(FlowBuffer buffer, ref int calculatedTemplateLength)
        {
            int currentOffset = TEMPLATE_ID_OFFSET;
            templateId = ReadUshort(buffer, currentOffset);
            if (this.templateId < 256)
            {
                throw new ArgumentOutOfRangeException("Invalid template ID; template IDs must be greater than 255.");
            }

            currentOffset = FIELD_COUNT_OFFSET;

            // this is actually the option scope length divided by 4, but we will treat it as the number of fields and skip over dissecting the scope part later
            // RFC 3954 section 6.1.0
            int fieldCount = ReadUshort(buffer, currentOffset);

            // These two skips move past the count and the following 2 bytes, so field entries
            // start at byte 6. Each entry is 4 bytes: type, then length.
            SkipShortBytes(ref currentOffset); // skip option length

            SkipShortBytes(ref currentOffset);  // start data fields

            // Set before the loop because CheckFieldLength can only clear it, never set it.
            this.isValid = true;

            ushort offset = 0;
            int i;
            for (i = 0; i < fieldCount; i++)
            {
                int type = ReadUshort(buffer, currentOffset);
                this.SkipShortBytes(ref currentOffset); // skip field identifier
                OptionsTemplateFieldInfo field = new OptionsTemplateFieldInfo
                {
                    Offset = offset,
                    Length = ReadUshort(buffer, currentOffset),
                };
                this.SkipShortBytes(ref currentOffset); // skip field size
                // Offset grows for every field, known or not, so later fields keep their true
                // position; e.g. lengths 2 and 4 give offsets 0 and 2 and a record length of 6.
                offset += field.Length;

                int elementId = 0;
                // Types the schema manager does not know are not stored, but their bytes still
                // count toward the record length.
                if (TemplateSchemaManager.Instance.IsKnownOptionsElement(this.Version, type, ref elementId))
                {
                    field.FieldType = (V9OptionsTemplateField)Enum.ToObject(typeof(V9OptionsTemplateField), elementId);
                    this.CheckFieldLength(field);
                    
                    if (!fieldMap.ContainsKey(elementId))
                    {
                        fieldMap.Add(elementId, field);
                    }
                }
            }

            this.recordLength = offset; // offset equals the amount of bytes counted

            // there are no padding bytes required
            // RFC 3954 section 6.1.12

            this.SkipShortBytes(ref currentOffset); // skip option scope fields

            // For n fields this is 6 + 4n + 2; e.g. 3 fields give 20 bytes.
            calculatedTemplateLength = currentOffset;

            bool schemaFound = TemplateSchemaManager.Instance.TryGetTemplateSchema(this, out this.schema);
            // Valid only if every checked field length passed and a schema was found.
            this.isValid = this.isValid && schemaFound;
            if (this.IsValid)
            {
                this.RemoveUnknownElementsFromSchema();
            }
        }

        public static IEnumerable<V9OptionsTemplate> ParseTemplateFlowSet(ArrayFragment<byte> buffer, int offset)
        {
            int flowSetId = buffer[offset] | buffer[offset + 1];
            if (flowSetId != 1)
            {
                throw new ArgumentOutOfRangeException("buffer", "FlowSet ID is not 1.");
            }

            // The flow set length is big-endian and counts the 4-byte header, so parsing starts at
            // offset + 4 while the loop ends at offset plus that length.
            int flowSetLength = (Convert.ToInt32(buffer[offset + 2]) << 8) + buffer[offset + 3];
            int innerOffset = offset + 4;
            List<V9OptionsTemplate> templates = new List<V9OptionsTemplate>();
            while (innerOffset < offset + flowSetLength)
            {
                int calculatedLength = 0;
                V9OptionsTemplate template = new V9OptionsTemplate(new FlowBuffer(buffer, innerOffset, flowSetLength), ref calculatedLength);
                templates.Add(template);
                // calculatedLength is at least 8, so each pass advances. Invalid templates are
                // still added to the list.
                innerOffset += calculatedLength;
            }

            return templates;
        }

        /// <summary>
        /// Clears isValid when a field's length is outside its allowed range: 1 to 8 bytes by
        /// default, exactly 1 for sampler ID and mode, exactly 4 for sampler interval. Parsing
        /// continues either way.
        /// </summary>
        private void CheckFieldLength(OptionsTemplateFieldInfo fieldInfo)
        {
            int minFieldSize = 1;
            int maxFieldSize = 8;

            switch (fieldInfo.FieldType)
            {
                case V9OptionsTemplateField.SamplerId:
                case V9OptionsTemplateField.SamplerMode:
                    minFieldSize = 1;
                    maxFieldSize = 1;
                    break;

                case V9OptionsTemplateField.SamplerInterval:
                    minFieldSize = 4;
                    maxFieldSize = 4;
                    break;
            }

            if (fieldInfo.Length < minFieldSize || fieldInfo.Length > maxFieldSize)
            {
                isValid = false;
            }
        }

        private static ushort ReadUshort(FlowBuffer buffer, int offset)
        {
            // Big-endian: bytes 0x01, 0x02 give 258.
            return Convert.ToUInt16((Convert.ToUInt16(buffer[offset]) << 8) + buffer[offset + 1]);
        }

        private void SkipShortBytes(ref int offset)
        {
            offset += 2;
        }

        private void RemoveUnknownElementsFromSchema()
        {
            // remove fields which are not contained in the schema (could not be resolved)
            var elementsToRemove = this.fieldMap.Keys.Where(id => !this.schema.Elements.ContainsKey(id)).ToList();
            // The keys are first copied with ToList because removing entries from fieldMap while
            // enumerating its keys would throw.
            elementsToRemove.ForEach(n => this.fieldMap.Remove(n));
        }

        public bool ContainsField(V9OptionsTemplateField field)
        {
            return this.fieldMap.ContainsKey((ushort)field);
        }

        /// <summary>
        /// Returns one field of a data record as an unsigned 64-bit value, using offsets relative
        /// to the start of buffer.
        /// </summary>
        public ulong GetField(FlowBuffer buffer, V9OptionsTemplateField field)
        {
            if (!this.isValid)
            {
                throw new InvalidOperationException("Cannot get fields from an invalid template.");
            }

            OptionsTemplateFieldInfo fieldInfo;
            IFlowSchemaElement element;
            // A field absent from the template falls back to the schema's default value, or to 0
            // if the schema has no such element.
            if (!this.fieldMap.TryGetValue((ushort)field, out fieldInfo))
            {
                if (this.schema.Elements.TryGetValue((ushort)field, out element))
                {
                    return schema.Elements[(ushort)field].DefaultValue;
                }
                else
                {
                    return 0;
                }

                
            }

            byte[] fieldBytes = new byte[8];
            // The last argument, 8 minus the length, right-aligns the field's big-endian bytes in
            // the 8-byte array and leaves zeros in front.
            buffer.CopyTo(fieldBytes, fieldInfo.Offset, fieldInfo.Length, 8 - fieldInfo.Length);

            // On little-endian hosts, reversing gives BitConverter the byte order it expects; e.g.
            // a 2-byte field 0x01 0x02 reads as 258.
            Array.Reverse(fieldBytes);
            return BitConverter.ToUInt64(fieldBytes, 0);
        }
    }
}
