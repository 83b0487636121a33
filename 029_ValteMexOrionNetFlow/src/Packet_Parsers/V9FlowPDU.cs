/*
 * Exposes one NetFlow v9 flow record as an IFlowPDU, decoding each field from the raw buffer
 * through the record's template whenever a property is read, with nothing cached. Packet and byte
 * counts are multiplied by a sampling interval. That interval and the sampling algorithm come from
 * the record itself or, failing that, from sampler options held in a shared V9OptionsCache keyed
 * by sender address, source ID and sampler ID.
 */
using System;
using System.Net;
using System.Globalization;
using ValteMex.Orion.NetFlow.Packet_Parsers.V9Options;

namespace ValteMex.Orion.NetFlow.Packet_Parsers
{
    class V9FlowPDU : IFlowPDU
    {
        private readonly V9Template _template;
        private readonly FlowBuffer _buffer;
        private readonly V9FlowPacket _packet;

        private readonly V9OptionsCache _optionsCache;
        private readonly IPAddress _sender;
        private readonly uint _sourceId;

        /// <summary>
        /// The buffer must hold exactly one record as the template lays it out, because every field
        /// read relies on the template's offsets into this buffer.
        /// </summary>
        public V9FlowPDU(FlowBuffer buffer, V9FlowPacket packet, V9Template template, IPAddress sender, uint sourceId, V9OptionsCache optionsCache)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            // check buffer length with template length
            if (buffer.Length != template.FlowRecordLength)
            {
                throw new ArgumentException("Buffer length should match template's declared flow record length");
            }

            _template = template;
            _buffer = buffer;
            _packet = packet;
            _optionsCache = optionsCache;
            _sender = sender;
            _sourceId = sourceId;
        }

        public string DestinationIPAddress
        {
            get { return ConvertIPAddrToString((uint)_template.GetField(_buffer, V9TemplateField.DestAddress)); }
        }

        public double DestinationIPAddressToDouble
        {
            get { return ConvertIPAddrToDouble((uint)_template.GetField(_buffer, V9TemplateField.DestAddress)); }
        }

        public uint DestinationIPAddressToUInt
        {
            get { return (uint) _template.GetField(_buffer, V9TemplateField.DestAddress); }
        }

        public int DestinationPort
        {
            get { return (int)_template.GetField(_buffer, V9TemplateField.DestPort); }
        }

        public int InputIfIndex
        {
            get { return (int)_template.GetField(_buffer, V9TemplateField.InterfaceRx); }
        }

        public byte IPProtocolType
        {
            get { return (byte)_template.GetField(_buffer, V9TemplateField.Protocol); }
        }

        /// <summary>
        /// Uses the Bytes field when the template has it, and otherwise adds up the initiator and
        /// responder octet fields, counting a missing one as zero. A positive sampling interval
        /// scales the result, so 1500 bytes sampled 1 in 100 reports 150000.
        /// </summary>
        public long NumberOfLayer3Octets
        {
            get 
            {
                int samplingInterval = SamplingInterval;

                // SW extension fields contains only payload octets, not packet octets
                if (_template.ContainsField(V9TemplateField.Bytes))
                {
                    long payloadOctets = (long)_template.GetField(_buffer, V9TemplateField.Bytes);

                    if (samplingInterval > 0)
                    {
                        payloadOctets *= samplingInterval;
                    }

                    return payloadOctets;
                }
                else
                {
                    long newPayloadOctets = 0;

                    if (_template.ContainsField(V9TemplateField.InitiatorOctets))
                    {
                        newPayloadOctets += (long) _template.GetField(_buffer, V9TemplateField.InitiatorOctets);
                    }

                    if (_template.ContainsField(V9TemplateField.ResponderOctets))
                    {
                        newPayloadOctets += (long)_template.GetField(_buffer, V9TemplateField.ResponderOctets);
                    }

                    if (samplingInterval > 0)
                    {
                        newPayloadOctets *= samplingInterval;
                    }

                    return newPayloadOctets;
                }
            }
        }

        public long NumberOfPackets
        {
            // mofified by *sampling interval
            get 
            {
                // This count is read without checking that the template contains the field, unlike
                // the octet count above.
                long packets = (long)_template.GetField(_buffer, V9TemplateField.Packets);

                int samplingInterval = SamplingInterval;
                if (samplingInterval > 0)
                {
                    packets *= samplingInterval;
                }

                return packets; 
            }
        }

        /// <summary>
        /// Returns 0, meaning counts are left unscaled, unless the sampling algorithm is 1 or 2.
        /// The interval is then taken from the record's own field or, if that is absent, from the
        /// cached sampler options for the record's sampler ID, and is 0 when neither is found.
        /// </summary>
        public int SamplingInterval
        {
            get
            {
                int samplingAlgorithm = SamplingAlgorithm;

                // Sample rate is applicable only for deterministic and random sample algoritms
                if (samplingAlgorithm <= 0 || samplingAlgorithm > 2)
                {
                    return 0;
                }

                if (_template.ContainsField(V9TemplateField.SamplingInterval))
                {
                    return (int)_template.GetField(_buffer, V9TemplateField.SamplingInterval);
                }

                if (_template.ContainsField(V9TemplateField.SamplerId))
                {
                    // find pdu from cache
                    int samplerId = (int)_template.GetField(_buffer, V9TemplateField.SamplerId);
                    V9SamplerFlowOption samplerPdu = this.GetSamplerOptionsPdu(samplerId);

                    if (samplerPdu != null)
                    {
                        return samplerPdu.SamplingInterval;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// A value carried in the record takes precedence. Otherwise it uses the mode of the cached
        /// sampler options, and 0 when neither is available, which SamplingInterval treats as no
        /// sampling.
        /// </summary>
        public byte SamplingAlgorithm
        {
            get 
            {
                if (_template.ContainsField(V9TemplateField.SamplingAlgorithm))
                {
                    return (byte)_template.GetField(_buffer, V9TemplateField.SamplingAlgorithm);
                }

                if (_template.ContainsField(V9TemplateField.SamplerId))
                {
                    // find pdu from cache
                    int samplerId = (int)_template.GetField(_buffer, V9TemplateField.SamplerId);
                    V9SamplerFlowOption samplerPdu = this.GetSamplerOptionsPdu(samplerId);

                    if (samplerPdu != null)
                    {
                        return samplerPdu.SamplerMode;
                    }
                }

                return 0;
            }
        }

        public int OutputIfIndex
        {
            get { return (int) _template.GetField(_buffer, V9TemplateField.InterfaceTx); }
        }

        public long ReportingIP
        {
            get { return _packet.ReportingIP; }
        }

        public string SourceIPAddress
        {
            get { return ConvertIPAddrToString((uint) _template.GetField(_buffer, V9TemplateField.SourceAddress)); }
        }

        public double SourceIPAddressToDouble
        {
            get { return ConvertIPAddrToDouble((uint) _template.GetField(_buffer, V9TemplateField.SourceAddress)); }
        }
        
        public uint SourceIPAddressToUInt
        {
            get { return (uint) _template.GetField(_buffer, V9TemplateField.SourceAddress); }
        }

        public int SourcePort
        {
            get { return (int)_template.GetField(_buffer, V9TemplateField.SourcePort); }
        }

        public short TOS
        {
            get { return (short)_template.GetField(_buffer, V9TemplateField.ToS); }
        }

        public int SourceAS
        { 
            get { return (int)_template.GetField(_buffer, V9TemplateField.SourceAS); } 
        }

        public int DestinationAS
        {
            get { return (int)_template.GetField(_buffer, V9TemplateField.DestAS); }
        }

        private static string ConvertIPAddrToString(uint addr)
        {
            return new IPAddress(GetReversedBytes(addr)).ToString();
        }

        private static double ConvertIPAddrToDouble(uint addr)
        {
            byte[] bytes = GetReversedBytes(addr);
            return Convert.ToDouble(bytes[0]) * 1000000000 + Convert.ToDouble(bytes[1]) * 1000000 + Convert.ToDouble(bytes[2]) * 1000 + Convert.ToDouble(bytes[3]);
        }

        /// <summary>
        /// BitConverter yields the host's byte order, so on a little-endian host the reversal puts
        /// the most significant byte first, which is the order IPAddress and the octet arithmetic
        /// expect.
        /// </summary>
        private static byte[] GetReversedBytes(uint bytes)
        {
            byte[] result = BitConverter.GetBytes(bytes);
            Array.Reverse(result);
            return result;
        }

        /// <summary>
        /// Returns null when the cache has no sampler option for this sender, source ID and sampler
        /// ID. The sampler ID is formatted with the invariant culture so the cache key does not
        /// depend on locale.
        /// </summary>
        private V9SamplerFlowOption GetSamplerOptionsPdu(int samplerId)
        {
            V9SamplerFlowOption pdu;
            if (this._optionsCache.TryGetOption<V9SamplerFlowOption>(
                this._sender, 
                this._sourceId, 
                samplerId.ToString(CultureInfo.InvariantCulture), 
                out pdu))
            {
                return pdu;
            }

            return null;
        }
    }
}
