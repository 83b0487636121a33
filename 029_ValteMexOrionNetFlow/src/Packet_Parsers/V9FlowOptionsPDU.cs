/*
 * Reads sampler settings from one NetFlow v9 options data record, using its options template to
 * locate each field in the record buffer. Each property returns null when the template doesn't
 * declare the field; otherwise it converts the template's value to byte or int.
 */
using System;

namespace ValteMex.Orion.NetFlow.Packet_Parsers
{
    internal class V9FlowOptionsPDU
    {
        private readonly V9OptionsTemplate template;
        private readonly FlowBuffer buffer;

        public V9FlowOptionsPDU(FlowBuffer buffer, V9OptionsTemplate template)
        {
            if (template == null) { throw new ArgumentNullException("template"); }
            // Buffer and template must agree exactly in length, so one buffer holds one record as
            // the template lays it out.
            if (buffer.Length != template.FlowRecordLength) { throw new ArgumentException("Buffer length should match template's declared flow record length"); }
            
            this.template = template;
            this.buffer = buffer;
        }


        public byte? SamplerId
        {
            get
            {
                // The field is read from the buffer on every access rather than cached.
                return template.ContainsField(V9OptionsTemplateField.SamplerId)
                      ? (byte?)(byte)template.GetField(buffer, V9OptionsTemplateField.SamplerId)
                      : null;
            }
        }

        public byte? SamplerMode
        {
            get
            {
                return template.ContainsField(V9OptionsTemplateField.SamplerMode)
                    ? (byte?)(byte)template.GetField(buffer, V9OptionsTemplateField.SamplerMode)
                    : null;
            }
        }

        public int? SamplingInterval
        {
            get
            {
                return template.ContainsField(V9OptionsTemplateField.SamplerInterval)
                    ? (int?)(int)template.GetField(buffer, V9OptionsTemplateField.SamplerInterval)
                     : null;
            }
        }
    }
}
