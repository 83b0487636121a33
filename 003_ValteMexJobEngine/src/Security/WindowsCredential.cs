/*
 * A Windows credential of user name, password and domain, derived from CredentialBase, that keeps
 * each value only as a byte array from the inherited Encrypt and decrypts it on every property
 * read. Equality, hashing and XML output all work on the decrypted strings, and CredentialType
 * identifies it by the Windows URI.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using ValteMex.JobEngine.Serialization;

namespace ValteMex.JobEngine.Security
{
    [DataContract(Name = "WindowsCredential", Namespace = "http://schemas.valtemex.com/2008/03/jobengine")]
    public class WindowsCredential : CredentialBase
    {
        byte[] userName;

        byte[] password;

        byte[] domain;

        public override string CredentialType
        {
            get { return Security.CredentialTypeUri.Windows; }
        }

        /// <summary>
        /// All three arguments must be non-null, though empty strings, including an empty domain,
        /// are accepted; the property setters do no checking.
        /// </summary>
        public WindowsCredential(string userName, string password, string domain)
        {
            if (userName == null)
            {
                throw new ArgumentNullException("userName");
            }
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }
            if (domain == null)
            {
                throw new ArgumentNullException("domain");
            }

            this.userName = Encrypt(userName);
            this.password = Encrypt(password);
            this.domain = Encrypt(domain);
        }

        /// <summary>
        /// The serializer reads and writes through this property, so the XML holds the decrypted
        /// text.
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
        /// Stored and read back the same way as the user name and password.
        /// </summary>
        [DataMember(Name = "Domain", Order = 1)]
        public string Domain
        {
            get
            {
                return Decrypt(domain);
            }
            set
            {
                domain = Encrypt(value);
            }
        }

        /// <summary>
        /// Compares all three decrypted values ordinally, so a domain differing only in letter case
        /// makes the credentials unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj == null) || !(obj is WindowsCredential))
                return false;

            WindowsCredential credential = obj as WindowsCredential;
            return ((UserName == credential.UserName)
                && (Password == credential.Password)
                && (Domain == credential.Domain));
        }

        /// <summary>
        /// The reference check covers both sides null; one null side gives false.
        /// </summary>
        public static bool operator ==(WindowsCredential lhs, WindowsCredential rhs)
        {
            if (Object.ReferenceEquals(rhs, lhs))
                return true;

            if ((((object)rhs == null)) || (((object)lhs == null)))
                return false;

            return (lhs.UserName == rhs.UserName) 
                && (lhs.Password == rhs.Password) 
                && (lhs.Domain == rhs.Domain);
        }

        public static bool operator !=(WindowsCredential lhs, WindowsCredential rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Decrypts all three values on each call; equal strings give equal hashes, matching
        /// Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return UserName.GetHashCode() ^ Password.GetHashCode() ^ Domain.GetHashCode();
        }

        /// <summary>
        /// Passes the concrete type to SerializationHelper so this class's data contract is used.
        /// </summary>
        public override string ToXmlString()
        {
            return SerializationHelper<WindowsCredential>.ToXmlString(this);
        }
    }
}
