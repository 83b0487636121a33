/*
 * A user name and password credential derived from CredentialBase that stores both values only as
 * byte arrays from the inherited Encrypt and turns them back into strings with Decrypt on each
 * property read. Equality, hashing and XML output all work on those decrypted strings, and
 * CredentialType identifies the type by the UsernamePassword URI.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using ValteMex.JobEngine.Serialization;

namespace ValteMex.JobEngine.Security
{
    [DataContract(Name = "UsernamePasswordCredential", Namespace = "http://schemas.valtemex.com/2008/03/jobengine")]
    public sealed class UserNamePasswordCredential : CredentialBase
    {
        byte[] userName;

        byte[] password;

        public override string CredentialType
        {
            get { return Security.CredentialTypeUri.UsernamePassword; }
        }

        /// <summary>
        /// Null values are rejected here, but the property setters hand any value straight to
        /// Encrypt.
        /// </summary>
        public UserNamePasswordCredential(string userName, string password)
        {
            if (userName == null)
            {
                throw new ArgumentNullException("userName");
            }
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            this.userName = Encrypt(userName);
            this.password = Encrypt(password);
        }

        /// <summary>
        /// The serializer reads and writes through this property, so the XML holds the decrypted
        /// text rather than the stored bytes.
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
        /// Same round trip as UserName.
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
        /// Compares the values the getters return rather than the stored arrays; the comparison is
        /// ordinal and case-sensitive.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj == null) || !(obj is UserNamePasswordCredential))
                return false;

            UserNamePasswordCredential credential = obj as UserNamePasswordCredential;
            return ((UserName == credential.UserName)
                && (Password == credential.Password));
        }

        /// <summary>
        /// The reference check covers both sides null; one null side gives false.
        /// </summary>
        public static bool operator ==(UserNamePasswordCredential lhs, UserNamePasswordCredential rhs)
        {
            if (Object.ReferenceEquals(rhs, lhs))
                return true;

            if ((((object)rhs == null)) || (((object)lhs == null)))
                return false;

            return (lhs.UserName == rhs.UserName) && (lhs.Password == rhs.Password);
        }

        public static bool operator !=(UserNamePasswordCredential lhs, UserNamePasswordCredential rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Decrypts both values on each call; equal strings give equal hashes, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return UserName.GetHashCode() ^ Password.GetHashCode();
        }

        /// <summary>
        /// Passes the concrete type to SerializationHelper so this class's data contract is used
        /// rather than CredentialBase's.
        /// </summary>
        public override string ToXmlString()
        {
            return SerializationHelper<UserNamePasswordCredential>.ToXmlString(this);
        }

    }
}
