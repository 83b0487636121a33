/*
 * Builds and reads SNMPv3 messages with user-based security. Encode puts the PDU in a scoped PDU,
 * encrypts it through Usm when privacy is on, and assembles header, security parameters and data
 * with a zeroed 12-octet digest slot. It then signs the whole message and writes the digest into
 * that slot. Decode checks the digest and copies the agent's engine ID, boots and time into the
 * shared CV3SessionHandle, where a later Encode picks them up. It then decrypts and returns only
 * the PDU. Parse does the reading for both; Encode also uses it to find the digest slot.
 */
using System;
using System.Linq;
using System.Text;
using ValteMex.Common.Snmp;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// The SNMPv3 message (RFC 3412 6) with user-based security parameters (RFC 3414 2.4).
    /// </summary>
    internal static class SnmpV3Message
    {
        /// <summary>
        /// The bits are OR-ed into the single msgFlags octet; for example auth with privacy gives
        /// 1|2|4 = 7, and no auth gives 4.
        /// </summary>
        private const byte AuthFlag = 1;
        private const byte PrivFlag = 2;
        private const byte ReportableFlag = 4;
        private const int UsmSecurityModel = 3;
        private const int MaxMessageSize = 65507;

        /// <summary>
        /// Wraps <paramref name="pdu"/> for the handle's user; a discovery message goes unauthenticated to an
        /// empty engine ID and user.
        /// </summary>
        public static byte[] Encode(CV3SessionHandle handle, int messageId, byte[] pdu, bool discovery)
        {
            // Privacy needs authentication, so a discovery message, or a user with no auth method,
            // is sent with neither.
            var auth = !discovery && handle.AuthType != SnmpAuthMethod.None;
            var priv = auth && handle.PrivacyType != SnmpPrivMethod.None;
            // A discovery message carries an empty engine ID and zero boots and time, because the
            // agent's values are not yet known.
            var engineId = discovery ? new byte[0] : handle.EngineId;
            var boots = discovery ? 0 : handle.EngineBoots;
            var time = discovery ? 0 : handle.CurrentEngineTime;

            // The same engine ID serves as the context engine ID of the scoped PDU and, below, as
            // the authoritative engine ID.
            var data = Ber.Tlv(Ber.Sequence, Ber.Tlv(Ber.OctetString, engineId),
                Ber.Tlv(Ber.OctetString, Encoding.UTF8.GetBytes(handle.ContextName ?? string.Empty)), pdu);
            var privacyParameters = new byte[0];
            if (priv)
            {
                // The privacy key is localized with the auth method's hash, from the privacy
                // password or key.
                var key = Usm.LocalizedKey(handle.AuthType, handle.PrivacyPassword, handle.PrivacyKey, engineId);
                // The ciphertext replaces the plain scoped PDU as an octet string, and the salt
                // from Encrypt becomes the privacy parameters.
                data = Ber.Tlv(Ber.OctetString, Usm.Encrypt(handle.PrivacyType, key, boots, time, data, out privacyParameters));
            }

            // With auth on, the authentication parameters are 12 zero octets, because the digest
            // is computed over the message with this slot zeroed.
            var securityParameters = Ber.Tlv(Ber.Sequence, Ber.Tlv(Ber.OctetString, engineId), Ber.EncodeInteger(boots),
                Ber.EncodeInteger(time), Ber.Tlv(Ber.OctetString, Encoding.UTF8.GetBytes(discovery ? string.Empty : handle.Username ?? string.Empty)),
                Ber.Tlv(Ber.OctetString, new byte[auth ? 12 : 0]), Ber.Tlv(Ber.OctetString, privacyParameters));
            var flags = (byte)((auth ? AuthFlag : 0) | (priv ? PrivFlag : 0) | ReportableFlag);
            var header = Ber.Tlv(Ber.Sequence, Ber.EncodeInteger(messageId), Ber.EncodeInteger(MaxMessageSize),
                Ber.Tlv(Ber.OctetString, new[] { flags }), Ber.EncodeInteger(UsmSecurityModel));
            // Version 3 first, in the order that Parse checks.
            var message = Ber.Tlv(Ber.Sequence, Ber.EncodeInteger(3), header, Ber.Tlv(Ber.OctetString, securityParameters), data);

            if (auth)
            {
                var key = Usm.LocalizedKey(handle.AuthType, handle.AuthPassword, handle.AuthKey, engineId);
                var digest = Usm.Hmac96(handle.AuthType, key, message);
                // Parse re-reads the finished message to locate the digest slot; the 12-octet copy
                // matches the placeholder, so no length changes.
                var parameters = Parse(message).AuthParameters;
                Buffer.BlockCopy(digest, 0, message, parameters.Offset, 12);
            }

            return message;
        }

        /// <summary>
        /// Checks and decrypts a message, records the agent's engine ID, boots and time in
        /// <paramref name="handle"/>, and returns the plain scoped PDU's PDU. A wrong digest throws
        /// <see cref="FormatException"/>.
        /// </summary>
        public static byte[] Decode(byte[] message, CV3SessionHandle handle, out int messageId)
        {
            var parts = Parse(message);
            messageId = parts.MessageId;
            var engineId = parts.EngineId.ToArray();
            var authentic = (parts.Flags & AuthFlag) != 0;
            if (authentic)
            {
                // The key is localized to the engine ID in the message, not the one in the handle,
                // so a first reply from a new engine can still be checked.
                var key = Usm.LocalizedKey(handle.AuthType, handle.AuthPassword, handle.AuthKey, engineId);
                var digest = parts.AuthParameters.ToArray();
                // The received buffer stays unchanged; zeroing the slot on a copy rebuilds the
                // bytes the sender hashed.
                var copy = (byte[])message.Clone();
                Array.Clear(copy, parts.AuthParameters.Offset, parts.AuthParameters.Count);
                // A digest of any length other than 12 is rejected before it is compared.
                if (digest.Length != 12 || !Usm.Hmac96(handle.AuthType, key, copy).SequenceEqual(digest))
                {
                    throw new FormatException("SNMPv3 message digest does not match.");
                }
            }

            // Only an authentic message may move a known engine's clock (RFC 3414 3.2 7b).
            if (engineId.Length > 0 && (authentic || handle.EngineId == null || handle.EngineId.Length == 0))
            {
                handle.EngineId = engineId;
                handle.EngineBoots = parts.Boots;
                handle.EngineTime = parts.Time;
                handle.EngineTimeStamp = DateTime.UtcNow;
            }

            // Without privacy this is the whole scoped-PDU TLV; with privacy it is the contents of
            // the octet string (see Parse).
            var scoped = parts.Data.ToArray();
            if ((parts.Flags & PrivFlag) != 0)
            {
                var key = Usm.LocalizedKey(handle.AuthType, handle.PrivacyPassword, handle.PrivacyKey, engineId);
                // Decryption uses the boots and time from the message and its privacy parameters
                // as the salt.
                scoped = Usm.Decrypt(handle.PrivacyType, key, parts.Boots, parts.Time, parts.PrivacyParameters.ToArray(), scoped);
            }

            var position = 0;
            var scopedPdu = Ber.Read(scoped, ref position, Ber.Sequence);
            // Moves into the sequence's contents, so the following reads walk its fields.
            position = scopedPdu.Offset;
            // Skips the context engine ID and then the context name.
            Ber.Read(scoped, ref position, Ber.OctetString);
            Ber.Read(scoped, ref position, Ber.OctetString);
            byte tag;
            var start = position;
            Ber.Read(scoped, ref position, out tag);
            // Returns the PDU's full TLV, with tag and length, so trailing DES padding after it is
            // dropped.
            return scoped.Skip(start).Take(position - start).ToArray();
        }

        private static Parts Parse(byte[] message)
        {
            var parts = new Parts();
            var position = 0;
            // Steps inside the outer sequence; Read returns the contents' segment, whose Offset is
            // where its first field starts.
            position = Ber.Read(message, ref position, Ber.Sequence).Offset;
            if (Ber.DecodeInteger(Ber.Read(message, ref position, Ber.Integer)) != 3)
            {
                throw new FormatException("Not an SNMPv3 message.");
            }

            // The header is walked with a separate cursor, so position stays just past the header
            // for the security parameters.
            var inner = Ber.Read(message, ref position, Ber.Sequence).Offset;
            parts.MessageId = (int)Ber.DecodeInteger(Ber.Read(message, ref inner, Ber.Integer));
            Ber.Read(message, ref inner, Ber.Integer);
            // The maximum size is skipped; the flags are the octet string's first octet, or 0 when
            // it is empty.
            parts.Flags = Ber.Read(message, ref inner, Ber.OctetString).FirstOrDefault();

            // The security parameters are a sequence wrapped in an octet string, so both layers
            // are entered.
            inner = Ber.Read(message, ref position, Ber.OctetString).Offset;
            inner = Ber.Read(message, ref inner, Ber.Sequence).Offset;
            parts.EngineId = Ber.Read(message, ref inner, Ber.OctetString);
            parts.Boots = (int)Ber.DecodeInteger(Ber.Read(message, ref inner, Ber.Integer));
            parts.Time = (int)Ber.DecodeInteger(Ber.Read(message, ref inner, Ber.Integer));
            Ber.Read(message, ref inner, Ber.OctetString);
            // The segment points into the message itself, so its Offset is valid for writing the
            // digest in Encode and zeroing it in Decode.
            parts.AuthParameters = Ber.Read(message, ref inner, Ber.OctetString);
            parts.PrivacyParameters = Ber.Read(message, ref inner, Ber.OctetString);

            var start = position;
            byte tag;
            var data = Ber.Read(message, ref position, out tag);
            // An encrypted part yields its contents; a plain part (any other tag) yields the whole
            // TLV from start.
            parts.Data = tag == Ber.OctetString ? data : new ArraySegment<byte>(message, start, position - start);
            return parts;
        }

        private class Parts
        {
            public int MessageId;
            public byte Flags;
            public ArraySegment<byte> EngineId;
            public int Boots;
            public int Time;
            public ArraySegment<byte> AuthParameters;
            public ArraySegment<byte> PrivacyParameters;
            public ArraySegment<byte> Data;
        }
    }
}
