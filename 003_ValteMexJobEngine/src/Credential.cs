/*
 * Holds a job credential as a type URI plus an XML payload that is stored only in
 * TripleDES-encrypted form, under a key each instance creates on first use. The public constructor
 * serializes a CredentialBase, RSA-encrypts it through XmlEncryptionHelper and then wraps that in
 * the symmetric layer, so Data returns the RSA-protected element, not the plain credential. The
 * Data getter decrypts on every read. Its setter works only between OnDeserializing and
 * OnDeserialized, so outside code cannot replace the payload. Equality and hashing compare the
 * type URI and the decrypted outer XML.
 */
using System;
using System.Xml;
using System.Security.Cryptography;
using ValteMex.JobEngine.Security;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    [DataContract(Name = "Credential", Namespace = "http://schemas.valtemex.com/2008/03/jobengine")]
    public sealed class Credential
    {
        public static Credential Empty
        {
            get { return empty; }
        }

        /// <summary>
        /// Empty carries the None type URI and no payload, so its Data getter returns null.
        /// </summary>
        static Credential()
        {
            empty = new Credential();
            empty.jobCredentialType = CredentialTypeUri.None;
        }

        private Credential()
        {
        }

        /// <summary>
        /// The element is encrypted as given, with no RSA layer; a null or empty type string is
        /// rejected before anything is stored.
        /// </summary>
        internal Credential(XmlElement credential, string credentialType)
        {
            if (credential == null)
                throw new ArgumentNullException("jobCredential");

            if (credentialType == null)
                throw new ArgumentNullException("credentialType");

            if (credentialType.Length == 0)
                throw new ArgumentException("jobCredential type is empty", "credentialType");

            jobCredentialType = credentialType;
            credentials = Encrypt(credential);
        }

        public Credential(CredentialBase credential, RSA rsa)
        {
            if (credential == null)
                throw new ArgumentNullException("jobCredential");

            if (rsa == null)
                throw new ArgumentNullException("rsa");

            jobCredentialType = credential.CredentialType;
            string x = credential.ToXmlString();
            XmlDocument temp = new XmlDocument();
            // The cast below expects the serialized credential's root element to be the first
            // child of the parsed document.
            temp.LoadXml(x);
            credentials = Encrypt(XmlEncryptionHelper.RSAEncrypt((XmlElement)temp.FirstChild, "protectedCredential", rsa, "rsaKey"));
        }

        public string CredentialType
        {
            get { return jobCredentialType; }
        }

        [DataMember(Name = "Data", Order=1)]
        public XmlElement Data
        {
            get
            {
                if (credentials == null)
                    return null;
                return Decrypt(credentials);
            }

            set
            {
                if (!deserializing)
                    throw new InvalidOperationException();

                if (value != null)
                    credentials = Encrypt(value);
            }
        }

        #region Object Methods
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is Credential))
                return false;

            Credential other = obj as Credential;

            // Decrypted XML is compared because each instance encrypts under its own key, so equal
            // payloads held by two instances have different ciphertext.
            return this.CredentialType == other.CredentialType
                && (this.credentials == null ? other.credentials == null
                    : other.credentials != null && this.Data.OuterXml == other.Data.OuterXml);
        }

        public static bool operator ==(Credential lhs, Credential rhs)
        {
            if (Object.ReferenceEquals(rhs, lhs))
                return true;

            if (((object)rhs == null) || ((object)lhs == null))
                return false;

            return lhs.Equals(rhs);
        }

        public static bool operator !=(Credential lhs, Credential rhs)
        {
            return !(lhs == rhs);
        }

        public override int GetHashCode()
        {
            // Hashes the decrypted XML for the same reason as Equals, so equal credentials get
            // equal hashes.
            return CredentialType.GetHashCode() ^ (credentials == null ? 0 : Data.OuterXml.GetHashCode());
        }
        #endregion // Object Methods

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            deserializing = true;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            deserializing = false;
        }

        private XmlElement Encrypt(XmlElement value)
        {
            EnsureSymmetricAlgorithm();
            // An element whose owner document is still empty is first made that document's root.
            if (value.OwnerDocument.FirstChild == null)
                value.OwnerDocument.AppendChild(value);

            return XmlEncryptionHelper.TripleDESEncrypt(value, des);
        }

        private XmlElement Decrypt(XmlElement value)
        {
            EnsureSymmetricAlgorithm();
            // Works on a deep clone of the owner document so that decrypting leaves the stored
            // ciphertext intact for later reads.
            XmlDocument doc = (XmlDocument)value.OwnerDocument.CloneNode(true);
            XmlElement encryptedXml = (XmlElement)doc.FirstChild;
            
            return XmlEncryptionHelper.TripleDESDecrypt(encryptedXml, des);
        }

        private void EnsureSymmetricAlgorithm()
        {
            // The key is never serialized, so a deserialized instance encrypts the incoming Data
            // under a fresh key of its own.
            if (des == null)
                des = new TripleDESCryptoServiceProvider();
        }

        private static readonly Credential empty;

        [DataMember(Name="CredentialType", Order=1, IsRequired=true)]
        private string jobCredentialType;
        private XmlElement credentials;

        private TripleDESCryptoServiceProvider des;
        private bool deserializing;
    }
}
