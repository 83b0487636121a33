/*
 * Holds the SNMPv3 user-security crypto that SnmpV3Message calls. Keys come from a password or a
 * hex master key and are localized to an engine ID. Messages are signed with truncated HMAC, and
 * scoped PDUs are encrypted with DES in CBC mode or AES in a hand-built CFB mode. Encrypt and
 * Decrypt share Crypt; one process-wide counter supplies each salt.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using ValteMex.Common.Snmp;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// SNMPv3 user-based security model crypto: key localization and HMAC-96 (RFC 3414), CBC-DES
    /// (RFC 3414 8) and CFB-AES-128 (RFC 3826) privacy.
    /// </summary>
    internal static class Usm
    {
        /// <summary>
        /// Starts at a random non-negative value; Interlocked.Increment in Encrypt gives each call
        /// a new value, even across threads.
        /// </summary>
        private static long _salt = new Random().Next();

        /// <summary>
        /// The key localized to the agent's engine: from a password (RFC 3414 A.2.1) or from a master key
        /// given as hex.
        /// </summary>
        public static byte[] LocalizedKey(SnmpAuthMethod method, string password, string masterKeyHex, byte[] engineId)
        {
            using (var hash = CreateHash(method))
            {
                byte[] masterKey;
                // A password takes precedence over the hex master key; the master key is used only
                // when the password is null.
                if (password != null)
                {
                    var passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);
                    if (passwordBytes.Length == 0)
                    {
                        throw new ArgumentException("An SNMPv3 password must not be empty.");
                    }

                    // The password repeated over 1,048,576 octets, hashed.
                    var block = new byte[64];
                    // The index runs across blocks, so the password continues where the last block
                    // stopped; "abc" fills block one ending in 'a' (64 = 3·21+1), and block two
                    // starts with 'b'.
                    var index = 0;
                    // 1,048,576 / 64 = 16,384 full blocks are hashed.
                    for (var count = 0; count < 1048576; count += 64)
                    {
                        for (var i = 0; i < 64; i++)
                        {
                            block[i] = passwordBytes[index++ % passwordBytes.Length];
                        }

                        hash.TransformBlock(block, 0, 64, null, 0);
                    }

                    // The empty final block completes the hash, so Hash is available.
                    hash.TransformFinalBlock(block, 0, 0);
                    masterKey = hash.Hash;
                }
                else
                {
                    masterKey = FromHex(masterKeyHex);
                }

                // Localized key = H(master key, engine ID, master key), 16 octets for MD5 or 20
                // for SHA.
                return hash.ComputeHash(masterKey.Concat(engineId).Concat(masterKey).ToArray());
            }
        }

        public static byte[] Hmac96(SnmpAuthMethod method, byte[] key, byte[] message)
        {
            // Every method but SHA gets HMAC-MD5.
            using (HMAC hmac = method == SnmpAuthMethod.SHA ? (HMAC)new HMACSHA1(key) : new HMACMD5(key))
            {
                return hmac.ComputeHash(message).Take(12).ToArray();
            }
        }

        /// <summary>
        /// Encrypts a scoped PDU; <paramref name="salt"/> is the msgPrivacyParameters to send with it.
        /// </summary>
        public static byte[] Encrypt(SnmpPrivMethod method, byte[] key, int boots, int time, byte[] plain, out byte[] salt)
        {
            var counter = Interlocked.Increment(ref _salt);
            // Both forms give the 8 octets Crypt requires: DES uses boots plus the counter's low
            // 32 bits, AES the counter's high and low halves.
            salt = method == SnmpPrivMethod.DES
                ? BigEndian(boots).Concat(BigEndian((int)counter)).ToArray()
                : BigEndian((int)(counter >> 32)).Concat(BigEndian((int)counter)).ToArray();
            return Crypt(method, key, boots, time, salt, plain, true);
        }

        public static byte[] Decrypt(SnmpPrivMethod method, byte[] key, int boots, int time, byte[] salt, byte[] cipher)
        {
            return Crypt(method, key, boots, time, salt, cipher, false);
        }

        private static byte[] Crypt(SnmpPrivMethod method, byte[] key, int boots, int time, byte[] salt, byte[] data, bool encrypt)
        {
            if (salt.Length != 8)
            {
                throw new FormatException("msgPrivacyParameters must be 8 octets.");
            }

            if (method == SnmpPrivMethod.DES)
            {
                // Key: the first 8 octets; IV: the next 8 (pre-IV) XOR the salt.
                var iv = key.Skip(8).Take(8).Select((b, i) => (byte)(b ^ salt[i])).ToArray();
                // Zero-pads up to a multiple of 8, for example 13 octets to 16; ciphertext is
                // already aligned, so decryption keeps its length.
                var padded = new byte[(data.Length + 7) / 8 * 8];
                Buffer.BlockCopy(data, 0, padded, 0, data.Length);
                using (var des = new DESCryptoServiceProvider { Mode = CipherMode.CBC, Padding = PaddingMode.None })
                using (var transform = encrypt ? des.CreateEncryptor(key.Take(8).ToArray(), iv) : des.CreateDecryptor(key.Take(8).ToArray(), iv))
                {
                    return transform.TransformFinalBlock(padded, 0, padded.Length);
                }
            }

            if (method != SnmpPrivMethod.AES)
            {
                throw new NotSupportedException("SNMPv3 privacy " + method + " is not supported.");
            }

            // CFB-128 built on the AES block function; IV = boots, time, salt.
            var feedback = BigEndian(boots).Concat(BigEndian(time)).Concat(salt).ToArray();
            var result = new byte[data.Length];
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                // The encryptor serves both directions, because CFB decrypts with the block
                // cipher's forward function; ECB without padding gives the raw block function.
                using (var block = aes.CreateEncryptor(key.Take(16).ToArray(), null))
                {
                    var stream = new byte[16];
                    for (var offset = 0; offset < data.Length; offset += 16)
                    {
                        // The keystream block is the encryption of the current feedback, which
                        // starts as boots, time and salt (4+4+8 = 16 octets).
                        block.TransformBlock(feedback, 0, 16, stream, 0);
                        // The last block may be partial; only its count octets are XOR-ed, so the
                        // output length equals the input length with no padding.
                        var count = Math.Min(16, data.Length - offset);
                        for (var i = 0; i < count; i++)
                        {
                            result[offset + i] = (byte)(data[offset + i] ^ stream[i]);
                        }

                        // The next feedback is the ciphertext block: the output when encrypting,
                        // the input when decrypting.
                        Buffer.BlockCopy(encrypt ? result : data, offset, feedback, 0, count);
                    }
                }
            }

            return result;
        }

        private static HashAlgorithm CreateHash(SnmpAuthMethod method)
        {
            switch (method)
            {
                case SnmpAuthMethod.MD5:
                    return MD5.Create();
                case SnmpAuthMethod.SHA:
                    return SHA1.Create();
                default:
                    // Throws NotSupportedException for None and any other method, so key
                    // localization needs MD5 or SHA.
                    throw new NotSupportedException("SNMPv3 authentication " + method + " is not supported.");
            }
        }

        private static byte[] BigEndian(int value)
        {
            // Most significant octet first; for example 258 gives 00 00 01 02.
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static byte[] FromHex(string hex)
        {
            if (string.IsNullOrEmpty(hex))
            {
                throw new ArgumentException("An SNMPv3 password or key is required.");
            }

            hex = hex.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? hex.Substring(2) : hex;
            // An optional "0x" prefix is removed, and an odd trailing digit is ignored; for
            // example "0xABC" gives the single octet AB.
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }
    }
}
