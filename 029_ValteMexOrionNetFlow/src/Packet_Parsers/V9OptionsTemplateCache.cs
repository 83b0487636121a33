/*
 * Caches NetFlow v9 options templates keyed by exporter address, source ID and template ID. A
 * reader-writer lock lets lookups run concurrently while an update holds exclusive access.
 * UpdateTemplate stores or replaces a template, and TryGetTemplate finds it only under the same
 * three-part key.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.NetFlow.Packet_Parsers;
using System.Net;
using System.Threading;


namespace ValteMex.Orion.NetFlow.Packet_Parsers
{
	class V9OptionsTemplateCache
	{
        
        public bool TryGetTemplate(IPAddress sender, uint sourceId, ushort templateId, out V9OptionsTemplate template)
		{
			template = null;
			_lock.EnterReadLock();
			try

			{
				TemplateKey key;
				key.TemplateID = templateId;
				key.SourceAddress = sender;
				key.SourceID = sourceId;

				// On a miss, false is returned with template left at its default, and the finally
				// block still releases the read lock.
				if (!_templates.TryGetValue(key, out template))
				{
					return false;
				}
				
			}
			finally
			{
				_lock.ExitReadLock();
			}
			return true;
		}

        public void UpdateTemplate(V9OptionsTemplate template, IPAddress sender, uint sourceID)
        {
            TemplateKey key;
            key.SourceAddress = sender;
            key.SourceID = sourceID;
            key.TemplateID = template.TemplateID;
            

            _lock.EnterWriteLock();
            try
            {
                // The indexer replaces any earlier template with the same key, so a resent
                // template overwrites the old definition.
                _templates[key] = template;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }
        private readonly Dictionary<TemplateKey, V9OptionsTemplate> _templates = new Dictionary<TemplateKey, V9OptionsTemplate>();
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        private struct TemplateKey
        {

            public IPAddress SourceAddress;
            public uint SourceID;
            public ushort TemplateID;

            public override bool Equals(object obj)
            {
                if (!(obj is TemplateKey))
                    return false;

                TemplateKey key = (TemplateKey)obj;
                // All three parts must match for keys to be equal; IPAddress.Equals compares
                // address values.
                return this.SourceAddress.Equals(key.SourceAddress) && this.SourceID.Equals(key.SourceID) && this.TemplateID == key.TemplateID;

            }

            public override int GetHashCode()
            {
                // The first four address bytes fill the low 32 bits, SourceID is shifted to bit 32
                // and TemplateID ORed in at bit 48. Only those four bytes of an IPv6 address
                // affect the hash. long.GetHashCode then folds the result to 32 bits.
                long hash = BitConverter.ToUInt32(this.SourceAddress.GetAddressBytes(),0);
                hash = hash | Convert.ToInt64(this.SourceID) << 32;
                hash = hash | Convert.ToInt64(this.TemplateID) << 48;
                
                return hash.GetHashCode();
                

            }
        }
    }

    
}
