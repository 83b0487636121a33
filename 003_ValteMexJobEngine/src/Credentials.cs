/*
 * Holds three serializable credential shapes for jobs: a user name and password pair kept
 * encrypted in memory, a reference to a certificate by subject and store, and a wrapper that
 * carries one of the two with a type tag. UserNameCredential encrypts each string with a Rijndael
 * key and IV it creates on first use and keeps per instance, and decrypts again on every read, so
 * serialization, equality and hashing all work on plain strings. JobCredential compares and hashes
 * through the other two types' operators. A JobCredential can be read-only, as its static Empty
 * instance is, and then rejects property sets except during deserialization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using ValteMex.JobEngine.Serialization;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// Only the security type, UserName and Password are data members; the byte arrays, key and IV
    /// are never written, so a deserialized instance re-encrypts the values through the property
    /// setters under a key it creates on the first non-empty set.
    /// </summary>
    [DataContract(Name="UserNameCredential", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public sealed class UserNameCredential
    {
        /// <summary>
        /// Ciphertext from Encrypt; an empty array stands for an empty string and is never passed
        /// through the decryptor.
        /// </summary>
        byte[] userName,
            password;

        /// <summary>
        /// Shared by both fields and set by the first InitializeCrypto call that finds key null;
        /// both stay null while every stored value is empty.
        /// </summary>
        byte[] key, iv;

        /// <summary>
        /// Serialized under the member name as spelled here; with every member at Order 1 the
        /// serializer falls back to alphabetical order: Password, SecuityType, UserName.
        /// </summary>
        [DataMember(Name="SecuityType", Order=1)]
        private SecurityType securityType;

        /// <summary>
        /// Copies the ciphertext arrays but reuses the source's key and IV arrays, because the
        /// copied bytes can only be decrypted with the key that produced them.
        /// </summary>
        public UserNameCredential(UserNameCredential copy)
        {
            userName = new byte[copy.userName.Length];
            copy.userName.CopyTo(userName, 0);
            password = new byte[copy.password.Length];
            copy.password.CopyTo(password, 0);
            key = copy.key;
            iv = copy.iv;
            securityType = copy.SecurityType;
        }

        /// <summary>
        /// Both values become empty arrays, so no key is generated until a non-empty value is set.
        /// </summary>
        public UserNameCredential() : this(String.Empty, String.Empty)
        {
            
        }

        /// <summary>
        /// Null becomes an empty string, so an instance built here never holds null arrays; the
        /// values are marked PlainText, unlike the RSA constructor.
        /// </summary>
        public UserNameCredential(string userName, string password)
        {
            if (userName == null)
            {
                userName = String.Empty;
            }
            if (password == null)
            {
                password = String.Empty;
            }
            securityType = SecurityType.PlainText;
            this.userName = Encrypt(userName);
            this.password = Encrypt(password);
        }

        /// <summary>
        /// Encodes each string as UTF-16, encrypts it with the given RSA public key using PKCS#1
        /// v1.5 padding (false selects it over OAEP), Base64-encodes the result and then applies
        /// the local encryption, so the getters return Base64 RSA ciphertext rather than the
        /// original text. PKCS#1 v1.5 limits input to the modulus size minus 11 bytes: a 1024-bit
        /// key takes at most 117 bytes, or 58 UTF-16 characters. A null argument makes GetBytes
        /// throw instead of becoming empty.
        /// </summary>
        public UserNameCredential(string userName, string password, string publicKey)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            // Imports the key from its RSAKeyValue XML; only encryption is done, so the public
            // part is enough.
            rsa.FromXmlString(publicKey);

            UnicodeEncoding encoding = new UnicodeEncoding();

            securityType = SecurityType.RSAEncrypted;
            this.userName = Encrypt(Convert.ToBase64String(rsa.Encrypt(encoding.GetBytes(userName), false)));
            this.password = Encrypt(Convert.ToBase64String(rsa.Encrypt(encoding.GetBytes(password), false)));
        }

        /// <summary>
        /// Each read decrypts the stored bytes and each write re-encrypts with this instance's key;
        /// the serializer goes through here too, so the XML carries the decrypted text.
        /// </summary>
        [DataMember(Name = "UserName", Order = 1)]
        public string UserName
        {
            get
            {
                return Decrypt(userName);
            }
            set
            {
                userName = Encrypt(value);
            }
        }

        /// <summary>
        /// Same round trip as UserName, sharing its key and IV.
        /// </summary>
        [DataMember(Name = "Password", Order = 1)]
        public string Password
        {
            get
            {
                return Decrypt(password);
            }
            set
            {
                password = Encrypt(value);
            }
        }

        /// <summary>
        /// Not a data member itself; the securityType field carries the value in XML.
        /// </summary>
        public SecurityType SecurityType
        {
            get
            {
                return securityType;
            }
            set
            {
                securityType = value;
            }
        }
        /// <summary>
        /// Encrypt string data using random key and iv.
        /// </summary>
        /// <param name="plaintext">The string to encrypt.</param>
        /// <returns>Encrypted string data.</returns>
        private byte[] Encrypt(string plaintext)
        {
            // Check the arguments.
            if (string.IsNullOrEmpty(plaintext))
                return new byte[0];

            // Create an Rijndael object with the specified key and IV.
            using (SymmetricAlgorithm algorithmProvider = InitializeCrypto())
            {
                // Create an encryptor to perform the stream transform.
                using (MemoryStream msEncrypt = new MemoryStream())
                    using (ICryptoTransform encrypt = algorithmProvider.CreateEncryptor())
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encrypt, CryptoStreamMode.Write))
                        {
                            // Convert the string to encrypted stream.
                            byte[] bytes = Encoding.UTF8.GetBytes(plaintext);
                            // Input is UTF-8, so a non-ASCII character adds more than one byte
                            // toward the ciphertext length.
                            csEncrypt.Write(bytes, 0, bytes.Length);
                            // Pads and writes the last block; with the default PKCS7 padding the
                            // output rounds up to the next multiple of 16, e.g. 5 bytes become 16
                            // and exactly 16 bytes become 32. It must run before ToArray or the
                            // final block would be missing.
                            csEncrypt.FlushFinalBlock();
                            bytes = msEncrypt.ToArray();

                            // Return the encrypted data.
                            return bytes;
                        }
            }
        }
   
        /// <summary>
        /// Decrypt an encrypted string data.
        /// </summary>
        /// <param name="ciphertext">Stream containing the encrypted data.</param>
        /// <returns>Decryped data.</returns>
        private string Decrypt(byte[] ciphertext)
        {
            // Check the arguments.	
            if (ciphertext == null)
                throw new ArgumentNullException("ciphertext");

            // Encrypt turns empty input into an empty array, so this maps it back without creating
            // a key.
            if (ciphertext.Length == 0)
                return string.Empty;

            // Create an Rijndael object with the specified key and IV. 
            using (SymmetricAlgorithm algorithmProvider = InitializeCrypto())
                using (MemoryStream msDecrypt = new MemoryStream())
                    using (ICryptoTransform decrypt = algorithmProvider.CreateDecryptor())
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decrypt, CryptoStreamMode.Write))
                        {
                            // Convert the encrypted string to plain text.  
                            csDecrypt.Write(ciphertext, 0, ciphertext.Length);
                            // Removes the padding; a wrong key or IV or altered bytes usually
                            // surface here as a CryptographicException.
                            csDecrypt.FlushFinalBlock();

                            byte[] bytes = msDecrypt.ToArray();

                            // Return the decrypted text.
                            return Encoding.UTF8.GetString(bytes);
                        }
        }

        /// <summary>
        /// Creates a fresh Rijndael object per call. Setting KeySize and BlockSize discards any
        /// current key and IV, so on the first call reading Key and IV generates random 32-byte and
        /// 16-byte values that are stored and reused by every later call.
        /// </summary>
        private SymmetricAlgorithm InitializeCrypto()
        {
            SymmetricAlgorithm algorithmProvider = Rijndael.Create();
            algorithmProvider.KeySize = 256;
            algorithmProvider.BlockSize = 128;

            // Both fields are always assigned together, so a non-null key implies a non-null IV.
            if (key == null)
            {
                key = algorithmProvider.Key;
                iv = algorithmProvider.IV;
            }
            else
            {
                algorithmProvider.Key = key;
                algorithmProvider.IV = iv;
            }

            return algorithmProvider;
        }

        /// <summary>
        /// Compares decrypted text, not stored bytes, because each instance generates its own key
        /// unless copied; the string comparison is ordinal and case-sensitive.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj == null) || !(obj is UserNameCredential))
                return false;
            
            UserNameCredential credential = obj as UserNameCredential;
            return ((UserName == credential.UserName)
                && (Password == credential.Password)
                && (securityType == credential.securityType));
        }

        /// <summary>
        /// The reference check covers both sides null; if only one is null the result is false,
        /// otherwise the same three values as Equals are compared.
        /// </summary>
        public static bool operator ==(UserNameCredential lhs, UserNameCredential rhs)
        {
            if (Object.ReferenceEquals(rhs, lhs))
                return true;

            if ((((object)rhs == null)) || (((object)lhs == null)))
                return false;

            return (lhs.UserName == rhs.UserName)
                && (lhs.Password == rhs.Password) && lhs.securityType == rhs.securityType;
        }

        public static bool operator !=(UserNameCredential lhs, UserNameCredential rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Decrypts both values on each call; equal decrypted strings give equal hashes, keeping
        /// this consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return UserName.GetHashCode() ^ Password.GetHashCode() ^ securityType.GetHashCode();
        }
    }

    /// <summary>
    /// Names a certificate by subject and store only; nothing here opens a store or loads the
    /// certificate.
    /// </summary>
    [DataContract(Name = "CertificateCredential", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public sealed class CertificateCredential
    {
        string subject = String.Empty;

        private StoreLocation storeLocation;

        private StoreName storeName;
        
        /// <summary>
        /// Leaves both enums at 0, which is none of the named values of StoreLocation or StoreName.
        /// </summary>
        public CertificateCredential()
        {
        }

        /// <summary>
        /// Rejects null and empty subjects; the enum values are stored unchecked.
        /// </summary>
        public CertificateCredential(string subject, StoreLocation storeLocation, StoreName storeName)
        {
            if (subject == null)
            {
                throw new ArgumentNullException("subject");
            }
            if (subject == String.Empty)
            {
                throw new ArgumentException("Subject cannot be empty", "subject");
            }
            this.subject = subject;
            this.storeLocation = storeLocation;
            this.storeName = storeName;
        }
        
        [DataMember(Name = "Subject", Order = 1)]
        public string Subject 
        { 
            get
            {
                return subject;
            }
            // Only null is rejected here, so an empty subject can still be set after construction
            // or by deserialization.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                subject = value;
            }
        }

        [DataMember(Name = "StoreLocation", Order = 1)]
        public StoreLocation StoreLocation
        {
            get
            {
                return storeLocation;
            }
            set
            {
                storeLocation = value;
            }
        }

        [DataMember(Name = "StoreName", Order = 1)]
        public StoreName StoreName
        {
            get
            {
                return storeName;
            }
            set
            {
                storeName = value;
            }
        }

        /// <summary>
        /// Subject comparison is ordinal and case-sensitive.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj == null) || !(obj is CertificateCredential))
                return false;

            CertificateCredential credential = obj as CertificateCredential;
            return ((Subject == credential.Subject)
                && (StoreLocation == credential.StoreLocation)
                && (StoreName == credential.StoreName));
        }

        public static bool operator ==(CertificateCredential lhs, CertificateCredential rhs)
        {
            if (Object.ReferenceEquals(rhs, lhs))
                return true;

            if ((((object)rhs == null)) || (((object)lhs == null)))
                return false;

            return (lhs.Subject == rhs.Subject)
                && (lhs.StoreLocation == rhs.StoreLocation)
                && (lhs.StoreName == rhs.StoreName);
        }

        public static bool operator !=(CertificateCredential lhs, CertificateCredential rhs)
        {
            return !(lhs == rhs);
        }
         
        /// <summary>
        /// Reads the fields directly; they hold the same values Equals reads through the
        /// properties.
        /// </summary>
        public override int GetHashCode()
        {
            return subject.GetHashCode() ^ storeLocation.GetHashCode() ^ storeName.GetHashCode();
        }

        /// <summary>
        /// Rejects null before handing the formatting to SerializationHelper.
        /// </summary>
        public static string ToXml(CertificateCredential credential)
        {
            if (credential == null)
            {
                throw new ArgumentNullException("description");
            }
            return SerializationHelper<CertificateCredential>.ToXmlString(credential);
        }

        /// <summary>
        /// Deserializes CertificateCredential from XML.
        /// </summary>
        public static CertificateCredential FromXml(string xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }
            return SerializationHelper<CertificateCredential>.FromXml(xml);
        }
    }

    /// <summary>
    /// Carries one credential chosen by CredentialType; the constructors taking a credential set
    /// the tag to match, while the setters do not check that tag and credential agree.
    /// </summary>
    [DataContract(Name = "JobCredential", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public sealed class JobCredential
    {
        private UserNameCredential usernameCredential;

        private CertificateCredential certificateCredential;

        private JobCredentialType jobCredentialType;

        /// <summary>
        /// Serialized so a read-only instance stays read-only after a round trip; it plays no part
        /// in Equals or GetHashCode.
        /// </summary>
        [DataMember(Name = "ReadOnly", Order = 1)]
        private bool readOnly;
	
        /// <summary>
        /// Shared singleton made read-only by the static constructor, so code holding it cannot
        /// change its type or credentials.
        /// </summary>
        private static readonly JobCredential empty;

        /// <summary>
        /// Not serialized; true only between the OnDeserializing and OnDeserialized callbacks.
        /// </summary>
        private bool deserializing;

        public static JobCredential Empty
        {
            get
            {
                return JobCredential.empty;
            }
        }
        
        /// <summary>
        /// Sets the field directly because readOnly has no setter; Empty keeps the default type and
        /// both credentials null.
        /// </summary>
        static JobCredential()
        {
            JobCredential.empty = new JobCredential();
            JobCredential.empty.readOnly = true;
        }

        /// <summary>
        /// Leaves both credentials null and the type at its enum default, the same state as Empty
        /// but writable.
        /// </summary>
        public JobCredential()
        {
        }

        public JobCredential(UserNameCredential userNameCredential)
        {
            if (userNameCredential == null)
            {
                throw new ArgumentNullException("userNameCredential");
            }
            jobCredentialType = JobCredentialType.Username;
            usernameCredential = userNameCredential;
        }

        public JobCredential(CertificateCredential certificateCredential)
        {
            if (certificateCredential == null)
            {
                throw new ArgumentNullException("certificateCredential");
            }
            jobCredentialType = JobCredentialType.Certificate;
            this.certificateCredential = certificateCredential;
        }

        /// <summary>
        /// IsRequired makes the serializer reject XML that has no CredentialType element.
        /// </summary>
        [DataMember(Name = "CredentialType", Order = 1, IsRequired = true)]
        public JobCredentialType CredentialType
        {
            get
            {
                return jobCredentialType;
            }
            set
            {
                // The read-only check is skipped while the serializer is calling this setter.
                if (!deserializing && readOnly)
                    throw new InvalidOperationException();
                jobCredentialType = value;
            }
        }

        [DataMember(Name = "UserName", Order = 1)]
        public UserNameCredential UserName
        {
            get
            {
                return usernameCredential;
            }
            set
            {
                // Members at one Order are read alphabetically (Certificate, CredentialType,
                // ReadOnly, UserName), so ReadOnly is restored before UserName; without the
                // deserializing check a read-only credential would throw here on deserialization.
                if (!deserializing && readOnly)
                    throw new InvalidOperationException();
                usernameCredential = value;
            }
        }

        [DataMember(Name = "Certificate", Order = 1)]
        public CertificateCredential Certificate
        {
            get
            {
                return certificateCredential;
            }
            set
            {
                if (!deserializing && readOnly)
                    throw new InvalidOperationException();
                certificateCredential = value;
            }
        }

        /// <summary>
        /// Uses the credential types' == operators, which treat two nulls as equal; readOnly is
        /// ignored, so Empty equals a new JobCredential().
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj == null) || !(obj is JobCredential))
                return false;

            JobCredential credential = obj as JobCredential;
            return ((CredentialType == credential.CredentialType)
                && (UserName == credential.UserName)
                && (Certificate == credential.Certificate));
        }

        /// <summary>
        /// After the null cases, delegates to Equals.
        /// </summary>
        public static bool operator ==(JobCredential lhs, JobCredential rhs)
        {
            if (Object.ReferenceEquals(rhs, lhs))
                return true;

            if ((((object)rhs == null)) || (((object)lhs == null)))
                return false;

            return lhs.Equals(rhs);
        }

        public static bool operator !=(JobCredential lhs, JobCredential rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// A missing credential adds 0 through the helpers, so an instance with one credential
        /// hashes as its tag's hash XOR that credential's hash.
        /// </summary>
        public override int GetHashCode()
        {
            return CredentialType.GetHashCode() ^ GetUserNameHashCode() ^ GetCertificateHashCode();
        }

        private Int32 GetUserNameHashCode()
        {
            if (usernameCredential != null)
                return usernameCredential.GetHashCode();
            return 0;
        }

        private Int32 GetCertificateHashCode()
        {
            if (certificateCredential != null)
                return certificateCredential.GetHashCode();
            return 0;
        }

        /// <summary>
        /// Runs before any member is set, opening the window in which setters skip the read-only
        /// check.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            deserializing = true;
        }

        /// <summary>
        /// Restores the check once all members, ReadOnly included, are in place.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            deserializing = false;
        }

        /// <summary>
        /// Rejects null before handing the formatting to SerializationHelper.
        /// </summary>
        public static string ToXml(JobCredential credential)
        {
            if (credential == null)
            {
                throw new ArgumentNullException("jobCredential");
            }
            return SerializationHelper<JobCredential>.ToXmlString(credential);
        }

        /// <summary>
        /// Deserializes JobCredential from XML.
        /// </summary>
        public static JobCredential FromXml(string xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }
            return SerializationHelper<JobCredential>.FromXml(xml);
        }

    }
}
