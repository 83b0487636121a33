using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using ValteMex.Orion.NetFlow.Packet_Parsers.V9Options;

namespace ValteMex.Orion.NetFlow.Packet_Parsers
{
    /// <summary>
    /// Caches the latest options per exporter, keyed by sender address and source ID. Readers take
    /// a read lock, and only the swap of a whole entry takes the write lock.
    /// </summary>
    class V9OptionsCache
    {
        private readonly Dictionary<TemplateKey, Dictionary<string, IV9FlowOption>> options = new Dictionary<TemplateKey, Dictionary<string, IV9FlowOption>>();

        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        /// <summary>
        /// Tries getting latest known IPFIX option configuration coresponding to given type and id
        /// </summary>
        /// <typeparam name="T">IPFIX option type</typeparam>
        /// <param name="sender">Sender address</param>
        /// <param name="sourceId">Observation Domain ID/Source ID</param>
        /// <param name="id">Uniqur option id, for example Tcp port</param>
        /// <param name="option">Out- Specific option</param>
        /// <returns>True if option found, otherswise false</returns>
        public bool TryGetOption<T>(IPAddress sender, uint sourceId, string id, out T option) where T : IV9FlowOption
        {
            option = default(T);
            _lock.EnterReadLock();

            try
            {
                // Create TemplateKey Structure
                TemplateKey key;
                key.SourceAddress = sender;
                key.SourceID = sourceId;

                Dictionary<string, IV9FlowOption> cachedOptions;
                if (!options.TryGetValue(key, out cachedOptions))
                {
                    return false;
                }

                // The key is the type name followed by the id, matching the key built in
                // UpdateOption. Because the type is part of the key, options of different types
                // with the same id never collide.
                string optionKey = typeof(T).ToString() + id;
                IV9FlowOption result;
                bool success = cachedOptions.TryGetValue(optionKey, out result);

                if (success)
                {
                    // The cast cannot fail, since the key embeds the runtime type name of the
                    // stored option.
                    option = (T)result;
                }

                return success;
            }
            finally
            {
                _lock.ExitReadLock();
            }

        }

        /// <summary>
        /// Try to update cache options with given option pdu.    
        /// </summary>
        /// <param name="sender">Sender address</param>
        /// <param name="sourceId">Observation Domain ID/Source ID</param>
        /// <param name="optionPdus">IPFIX option Pdu</param>
        public void UpdateOption(IPAddress sender, uint sourceId, List<V9FlowOptionsPDU> optionPdus)
        {
            // Create TemplateKey Structure
            TemplateKey key;
            key.SourceAddress = sender;
            key.SourceID = sourceId;

            // The new map is built outside the lock, so readers are blocked only for the single
            // assignment below.
            Dictionary<string, IV9FlowOption> newValues = new Dictionary<string, IV9FlowOption>();

            foreach (var optionData in optionPdus)
            {
                IV9FlowOption option = V9FlowOptionsFactory.CreateOption(optionData);

                // PDUs the factory returns null for are dropped. A later PDU with the same key
                // overwrites an earlier one.
                if (option != null)
                {
                    // Gets option unique key, prefixed with the option type.
                    string optionKey = option.GetType().ToString() + option.GetUniqueId();
                    newValues[optionKey] = option;
                }
            }

            _lock.EnterWriteLock();
            try
            {
                // Replaces the sender's whole option set rather than merging, so options absent
                // from this update are no longer found.
                options[key] = newValues;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        private struct TemplateKey
        {
            public IPAddress SourceAddress;
            public uint SourceID;
            public override bool Equals(object obj)
            {
                if (!(obj is TemplateKey))
                {
                    return false;
                }

                TemplateKey tKey = (TemplateKey) obj;
                return this.SourceAddress.Equals(tKey.SourceAddress) && this.SourceID.Equals(tKey.SourceID);
            }

            public override int GetHashCode()
            {
                // Only the first four address bytes feed the hash, so IPv6 senders sharing a
                // prefix hash alike; Equals still tells them apart.
                long hash = BitConverter.ToUInt32(SourceAddress.GetAddressBytes(), 0);
                // The source ID fills the high 32 bits, e.g. ID 1 with address bytes giving 5
                // yields 0x1_00000005.
                hash = hash + (Convert.ToInt64(SourceID) << 32);
                return hash.GetHashCode();
            }
        }

    }
}
