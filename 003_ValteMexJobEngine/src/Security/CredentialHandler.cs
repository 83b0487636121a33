using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace ValteMex.JobEngine.Security
{
    [DataContract(Name = "CredentialBase", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public abstract class CredentialBase
    {
        /// <summary>
        /// When overridden in a deriving type, returns the type of the credential as a string.
        /// </summary>
        public abstract string CredentialType { get; }

        /// <summary>
        /// When overridden in a deriving type, returns an XML string representing the credential.
        /// </summary>
        public abstract string ToXmlString();

        /// <summary>
        /// The provider is per instance and not a data member, and it generates its own key.
        /// Decrypt only reverses Encrypt done on the same instance.
        /// </summary>
        private TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider();

        /// <summary>
        /// Encrypts a string and returns the encrypted bytes
        /// </summary>
        protected byte[] Encrypt(string plaintext)
        {
            // Null and empty both encrypt to an empty array, which Decrypt turns back into
            // string.Empty; Decrypt still rejects null.
            if (string.IsNullOrEmpty(plaintext))
                return new byte[0];

            SymmetricAlgorithm crypto = InitializeCrypto();

            using (MemoryStream memStream = new MemoryStream())
            {

                using (CryptoStream cryptoStream = new CryptoStream(memStream, crypto.CreateEncryptor(), CryptoStreamMode.Write))
                {

                    byte[] bytes = Encoding.UTF8.GetBytes(plaintext);

                    cryptoStream.Write(bytes, 0, bytes.Length);
                    // Writes the padded last block, so memStream holds the full ciphertext only
                    // after this call.
                    cryptoStream.FlushFinalBlock();

                    bytes = memStream.ToArray();

                    cryptoStream.Close();

                    return bytes;
                }

            }
        }

        /// <summary>
        /// Decrypts the byte data to original string format
        /// </summary>
        /// <param name="ciphertext">Byte data</param>
        /// <returns>Decrypted string</returns>
        protected string Decrypt(byte[] ciphertext)
        {
            if (ciphertext == null)
            {
                throw new ArgumentNullException("ciphertext");
            }
            if (ciphertext.Length == 0)
            {
                return string.Empty;
            }

            SymmetricAlgorithm crypto = InitializeCrypto();

            using (MemoryStream memStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memStream, crypto.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(ciphertext, 0, ciphertext.Length);
                    // Padding is removed here, and only then does memStream hold the whole
                    // plaintext.
                    cryptoStream.FlushFinalBlock();

                    byte[] decrypted = memStream.ToArray();
                    return Encoding.UTF8.GetString(decrypted);
                }
            }
        }

        /// <summary>
        /// Creates the crypto objects to be used for encryption and decryption
        /// </summary>
        /// <returns>The crypto object</returns>
        private SymmetricAlgorithm InitializeCrypto()
        {
            // DataContractSerializer does not run field initializers, so after deserialization the
            // field is null and a new provider, with a new key, is created here.
            if (tripleDes == null)
            {
                tripleDes = new TripleDESCryptoServiceProvider();
            }

            return tripleDes;
        }
    }

    /// <summary>
    /// Handles storage and validation of secure credentials for the UCJobEngine
    /// </summary>
    public static class JobEngineCredentialHandler
    {
        #region Data members

        /// <summary>
        /// Shared by LoadCredentials and SaveCredentials, so changing DataFile redirects both for
        /// the whole process.
        /// </summary>
        private static string dataFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"ValteMex\JobEngine\ucdat1.xml");

        #endregion

        #region Public properties
        /// <summary>
        /// Gets and sets the credentials file path.
        /// </summary>
        public static string DataFile
        {
            get { return dataFile; }
            set { dataFile = value; }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Validates the supplied username and passwor against the stored credentials. 
        /// </summary>
        /// <param name="username">Base 64 encoded SHA 256 hash of username</param>
        /// <param name="password">Base 64 encoded SHA 256 hash of password</param>
        /// <returns>True if validatio succeeds, false if it fails</returns>
        public static bool ValidateCredentials(string username, string password)
        {
            if (username == null)
            {
                throw new ArgumentNullException("username");
            }
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            // Convert.FromBase64String throws FormatException on malformed input. An empty string
            // decodes to an empty array, which the next method rejects.
            return ValidateHashedCredentials(Convert.FromBase64String(username),Convert.FromBase64String(password));
        }

        /// <summary>
        /// Validates the supplied binary username and password hashes against the stored credentials. 
        /// </summary>
        /// <param name="hashedUsernameToValidate">hashed username</param>
        /// <param name="hashedPasswordToValidate">hashed password</param>
        /// <returns>True if validatio succeeds, false if it fails</returns>
        public static bool ValidateHashedCredentials(byte[] hashedUsernameToValidate, byte[] hashedPasswordToValidate)
        {
            if (hashedUsernameToValidate == null || hashedUsernameToValidate.Length == 0)
            {
                throw new ArgumentException("username cannot be null or empty", "hashedUsernameToValidate");
            }
            if (hashedPasswordToValidate == null || hashedPasswordToValidate.Length == 0)
            {
                throw new ArgumentException("password cannot be null or empty", "hashedPasswordToValidate");
            }

            bool usernameValidates = false;
            bool passwordValidates = false;
            // When the file is missing, LoadCredentials first creates a store of fresh random
            // tokens, and the given values are then compared against those.
            byte[] protectedUser = null, protectedPass = null;

            // attempt to load credentials from store
            LoadCredentials(out protectedUser, out protectedPass);

            // check username
            usernameValidates = CompareCredentials(hashedUsernameToValidate, protectedUser);

            if (usernameValidates)
            {
                // validate password
                passwordValidates = CompareCredentials(hashedPasswordToValidate, protectedPass);
            }

            if (usernameValidates)
            {
                return passwordValidates;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Retrieves the current session username and password from the credentials store in base64 encoded
        /// Sha256 hash format.
        /// </summary>
        /// <param name="hashedUsername">returned SHA256 username hash</param>
        /// <param name="hashedPassword">returned SHA256 password hash</param>
        public static void GetHashedCredentials(out string hashedUsername, out string hashedPassword)
        {
            byte[] protectedU = null;
            byte[] protectedP = null;
            LoadCredentials(out protectedU, out protectedP);

            try
            {
                // Unprotect works in place on the arrays from LoadCredentials; the finally block
                // re-protects them even if hashing or encoding throws.
                ProtectedMemory.Unprotect(protectedU, MemoryProtectionScope.SameProcess);
                ProtectedMemory.Unprotect(protectedP, MemoryProtectionScope.SameProcess);

                //A credential that is not 32 bytes long is stored in the old, unhashed format
                //and is hashed before it is returned.
                if (IsCredentialNotHashed(protectedU))
                {
                    // A 16-byte generated token yields a 32-byte hash, which encodes to 44 Base64
                    // characters.
                    hashedUsername = Convert.ToBase64String(HashCredentialBytes(protectedU));
                }
                else
                {
                    hashedUsername = Convert.ToBase64String(protectedU);
                }

                if (IsCredentialNotHashed(protectedP))
                {
                    hashedPassword = Convert.ToBase64String(HashCredentialBytes(protectedP));
                }
                else
                {
                    hashedPassword = Convert.ToBase64String(protectedP);
                }
            }
            finally
            {                
                ProtectedMemory.Protect(protectedU, MemoryProtectionScope.SameProcess);
                ProtectedMemory.Protect(protectedP, MemoryProtectionScope.SameProcess);
            }
        }



        /// <summary>
        /// Computes a SHA256 hash of a base64 encoded UTF8 encoded string, returning a byte array.
        /// </summary>
        /// <param name="credString">UTF8 encoded string representing a credential value</param>
        /// <returns>Binary hashed credential value</returns>
        public static byte[] HashCredentialString(string credString)
        {
            if (credString == null)
            {
                throw new ArgumentNullException("credString");
            }

            // The input is Base64 of the raw bytes, so the decoded bytes are hashed, not the
            // string's characters.
            return HashCredentialBytes(Convert.FromBase64String(credString));
        }

        /// <summary>
        /// Computes a SHA256 hash of an unencrypted binary value representing a username or password.
        /// </summary>
        /// <param name="bytesToHash">Binary username or password to be hashed</param>
        /// <returns>SHA256 hash</returns>
        public static byte[] HashCredentialBytes(byte[] bytesToHash)
        {
            if (bytesToHash == null)
            {
                throw new ArgumentNullException("bytesToHash");
            }

            HashAlgorithm ha = null;
            //Attempt to instantiate the cryptographically enhanced SHA256provider 
            //  degrade gracefully to .NET managed code if its a
            //  platform where the enhanced code is not supported by the operating system
            try
            {
                ha = new SHA256CryptoServiceProvider();
            }
            catch (PlatformNotSupportedException)
            {
                ha = new SHA256Managed();
            }

            byte[] hashedBytes;
            // Disposes whichever provider was created; both yield a 32-byte hash, which
            // IsCredentialNotHashed relies on.
            using (ha)
            {
                hashedBytes = ha.ComputeHash(bytesToHash);
            }
            return hashedBytes;
        }

        /// <summary>
        ///  Saves the credentials to the credentials store.
        /// </summary>
        /// <param name="user">SHA256 hashed username credential</param>
        /// <param name="password">SHA256 hashed password for the credentials</param>
        public static void SaveCredentials(byte[] user, byte[] password)
        {
            // LoadCredentials later passes these bytes to ProtectedMemory.Protect, which needs a
            // length that is a multiple of 16. The 16-byte generated tokens and 32-byte SHA256
            // hashes both qualify.
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            // LocalMachine scope binds the data to this machine rather than to a user account; no
            // extra entropy is supplied.
            Byte[] userField = ProtectedData.Protect(user, null, DataProtectionScope.LocalMachine);
            Byte[] passwordField = ProtectedData.Protect(password, null, DataProtectionScope.LocalMachine);

            XmlDocument doc = new XmlDocument();
            XmlElement rootElement = doc.CreateElement("data");
            doc.AppendChild(rootElement);

            XmlElement userNode = doc.CreateElement("data1");
            userNode.AppendChild(doc.CreateTextNode(Convert.ToBase64String(userField)));
            rootElement.AppendChild(userNode);

            XmlElement passwordNode = doc.CreateElement("data2");
            passwordNode.AppendChild(doc.CreateTextNode(Convert.ToBase64String(passwordField)));
            rootElement.AppendChild(passwordNode);

            try
            {
                // Save does not create folders, so a missing directory throws
                // DirectoryNotFoundException, an IOException caught below.
                doc.Save(dataFile);
            }
            catch (IOException ioe)
            {
                // Both failures become ApplicationException, which LoadCredentials catches when
                // the store has to be created.
                throw new ApplicationException("An IO error occured while attempting to save credentials.", ioe);
            }
            catch (Exception e)
            {
                throw new ApplicationException("Credentials could not be saved.", e);
            }
        }

        #endregion
    
        #region Private methods

        /// <summary>
        /// Compares a hashed credential with a stored credential:
        /// 1) Unprotect the stored credential
        /// 2) If lengths match compare
        /// 3) If not matched, hash the stored credential and compare again
        /// 4) Reprotect the stored credential and return result
        /// </summary>
        /// <param name="hashedCredentialToValidate">hashed credential to validate</param>
        /// <param name="protectedStoredCredential">stored credential, protected in memory</param>
        /// <returns>True if the credentials match</returns>
        private static bool CompareCredentials(byte[] hashedCredentialToValidate, byte[] protectedStoredCredential)
        {
            bool compares = false;

            try
            {
                // Unprotects the caller's array in place; the finally block re-protects it even
                // when hashing throws.
                ProtectedMemory.Unprotect(protectedStoredCredential, MemoryProtectionScope.SameProcess);

                if (hashedCredentialToValidate.Length == protectedStoredCredential.Length)
                {
                    compares = AreByteArraysEqual(hashedCredentialToValidate, protectedStoredCredential);
                }

                // The stored credential may need to be converted to a binary hashed value
                if (!compares)
                {
                    // Covers the older unhashed form: a 16-byte stored token is hashed to 32 bytes
                    // and compared with the 32-byte input.
                    byte[] hashedStoredCredential = HashCredentialBytes(protectedStoredCredential);
                    if (hashedCredentialToValidate.Length == hashedStoredCredential.Length)
                    {
                        compares = AreByteArraysEqual(hashedCredentialToValidate, hashedStoredCredential);
                    }

                    // Zeroes the derived hash so it does not stay unprotected in memory.
                    for (int i = 0; i < hashedStoredCredential.Length; i++)
                    {
                        hashedStoredCredential[i] = 0;
                    }
                }
            }
            finally
            {
                ProtectedMemory.Protect(protectedStoredCredential, MemoryProtectionScope.SameProcess);
            }

            return compares;
        }

        private static bool AreByteArraysEqual(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }

            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Loads the username and the password information from the storage. If this file does not exist then
        /// this will call the generate security tokens method to write the token to the file.
        /// It can throw an exception if there is problem creating or loading the credentials.
        /// </summary>
        /// <param name="protectedUser">username</param>
        /// <param name="protectedPass">password</param>
        private static void LoadCredentials(out byte[] protectedUser, out byte[] protectedPass)
        {
            // If file does not exist, generate new credentials
            if (!File.Exists(dataFile))
            {
                // Only ApplicationException is wrapped; other exceptions pass through unchanged.
                try
                {
                SaveCredentials(GenerateSecurityToken(), GenerateSecurityToken());
                }
                catch(ApplicationException ex)
                {
                    throw new ApplicationException("Credentials do not exist and could not be created.", ex);
                }
            }

            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(dataFile);
            }
            catch (Exception e)
            {
                throw new ApplicationException("Credentials could not be loaded.", e);
            }

            // A file without /data/data1 or /data/data2 makes SelectSingleNode return null, and
            // InnerText then throws NullReferenceException. These reads are outside the try above.
            XmlElement userdata = (XmlElement)doc.SelectSingleNode("/data/data1");
            byte[] encUsername = Convert.FromBase64String(userdata.InnerText);

            XmlElement passdata = (XmlElement)doc.SelectSingleNode("/data/data2");
            byte[] encPassword = Convert.FromBase64String(passdata.InnerText);

            // Decrypt (unsecure) the username and password from the file
            protectedUser = ProtectedData.Unprotect(encUsername, null, DataProtectionScope.LocalMachine);
            // Protect in memory
            ProtectedMemory.Protect(protectedUser, MemoryProtectionScope.SameProcess);

            // Decrypt (unsecure) the username and password from the file
            protectedPass = ProtectedData.Unprotect(encPassword, null, DataProtectionScope.LocalMachine);
            // Protect in memory
            ProtectedMemory.Protect(protectedPass, MemoryProtectionScope.SameProcess);

        }

        /// <summary>
        /// Generate credentials for the communication. This function is used if the credential
        /// file does not exit. The function generates a random stream of characters. The password
        /// and username are then stored using the SaveCredentials method. If we do not have a file
        /// already generating a random security token
        /// </summary>
        /// <returns>a Random array of bytes</returns>
        private static byte[] GenerateSecurityToken()
        {
            // Each of the 16 bytes comes from a fresh 32-bit random draw taken modulo 64, so every
            // byte is in 0..63; a draw of 200 gives 8. Sixteen bytes also meet ProtectedMemory's
            // multiple-of-16 length.
            byte[] randomToken = new byte[4];
            RNGCryptoServiceProvider rnd = new RNGCryptoServiceProvider();
            byte[] token = new byte[16];

            for (int i = 0; i < 16; i++)
            {
                rnd.GetBytes(randomToken);
                token[i] = (byte)(BitConverter.ToUInt32(randomToken, 0) % 64);
            }

            return token;
        }

        /// <summary>
        /// Older versions stored unhashed credentials. A hashed credential is a 32 byte SHA256 value,
        /// so any credential of another length is treated as not hashed.
        /// </summary>
        /// <param name="protectedCred">credential to check</param>
        /// <returns>True if the credential is not a SHA256 hash</returns>
        private static bool IsCredentialNotHashed(byte [] protectedCred)
        {
            // The 16-byte generated tokens count as not hashed.
            return protectedCred.Length != 32;
        } 
        #endregion
    }
}
