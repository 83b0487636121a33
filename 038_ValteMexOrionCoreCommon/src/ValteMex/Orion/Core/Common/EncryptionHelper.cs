using System;
using System.Security.Cryptography;
using System.Text;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Encrypts account passwords for storage, with the machine's data protection key (base64 text).
    /// </summary>
    public static class EncryptionHelper
    {
        private static readonly Log _log = new Log();

        /// <summary>The password encrypted as base64 text; empty for an empty password.</summary>
        public static string EncryptPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
                return string.Empty;
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.LocalMachine);
            return Convert.ToBase64String(data);
        }

        /// <summary>The plain password; empty when there is none or it cannot be decrypted on this machine.</summary>
        public static string DecryptPassword(string encryptedPassword)
        {
            if (string.IsNullOrEmpty(encryptedPassword))
                return string.Empty;
            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(encryptedPassword), null, DataProtectionScope.LocalMachine);
                return Encoding.UTF8.GetString(data);
            }
            catch (Exception ex)
            {
                _log.Warn("A stored password cannot be decrypted.", ex);
                return string.Empty;
            }
        }
    }
}
