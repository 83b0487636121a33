using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using ValteMex.JobEngine.Serialization;

namespace ValteMex.JobEngine.Security
{
	/// <summary>
	/// Encapsulates credentials for job that uses x509 certificate
	/// authentication
	/// </summary>
	[DataContract(Name = "X509CertificateCredential", Namespace = "http://schemas.valtemex.com/2008/3/jobengine")]
	public sealed class X509CertificateCredential : CredentialBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="X509CertificateCredential"/>
		/// </summary>
		public X509CertificateCredential()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="X509CertificateCredential"/>
		/// class with predefined values
		/// </summary>
		/// <param name="subject">Subject string of x509 certificate used</param>
		/// <param name="storeLocation">Value of X509StoreLocation where certificate is stored</param>
		/// <param name="storeName">Name of the store where certificate is stored</param>
		public X509CertificateCredential(string subject, StoreLocation storeLocation, StoreName storeName)
		{
			// Null and empty subjects are rejected here. The parameterless constructor leaves
			// storeLocation and storeName at 0, which is no named member of either enum.
			if (subject == null)
				throw new ArgumentNullException("subject");

			if (subject == string.Empty)
				throw new ArgumentException("Subject cannot be empty", "subject");

			this.subject = subject;
			this.storeLocation = storeLocation;
			this.storeName = storeName;
		}

        public override string CredentialType
        {
            get { return CredentialTypeUri.Certificate; }
        }

		/// <summary>
		/// Subject string of x509 certificate used
		/// </summary>
		[DataMember(Name="Subject", Order=1)]
		public string Subject
		{
			get { return subject; }
			set
			{
				// Rejects null only, so an empty subject can still be set here. DataMember sits on
				// this property, so the check also runs while deserializing.
				if (value == null)
					throw new ArgumentNullException("value");

				subject = value;
			}
		}

		/// <summary>
		/// Store location
		/// </summary>
		[DataMember(Name="StoreLocation", Order=1)]
		public StoreLocation StoreLocation
		{
			get { return storeLocation; }
			set { storeLocation = value; }
		}

		/// <summary>
		/// Store name
		/// </summary>
		[DataMember(Name="StoreName", Order=1)]
		public StoreName StoreName
		{
			get { return storeName; }
			set { storeName = value; }
		}

		#region Object Methods

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is X509CertificateCredential))
                return false;

            X509CertificateCredential other = obj as X509CertificateCredential;

            // Equal when subject, store location and store name all match; the subject comparison
            // is ordinal.
            return this.Subject == other.Subject
                && this.StoreLocation == other.StoreLocation
                && this.StoreName == other.StoreName;
        }

        public static bool operator ==(X509CertificateCredential lhs, X509CertificateCredential rhs)
        {
            if (Object.ReferenceEquals(rhs, lhs))
                return true;

            if (((object)rhs == null) || ((object)lhs == null))
                return false;

            // Compares the same three values directly instead of calling Equals; keep the two in
            // step.
            return lhs.Subject == rhs.Subject
                && lhs.StoreLocation == rhs.StoreLocation
                && lhs.StoreName == rhs.StoreName;
        }

        public static bool operator !=(X509CertificateCredential lhs, X509CertificateCredential rhs)
        {
            return !(lhs == rhs);
        }

		public override int GetHashCode()
		{
			// Uses the same three values as Equals, so equal credentials hash alike.
			return subject.GetHashCode() ^ StoreLocation.GetHashCode() ^ StoreName.GetHashCode();
		}

		#endregion

        /// <summary>
        /// This XML is what Credential's RSA constructor loads and encrypts.
        /// </summary>
        public override string ToXmlString()
        {
            return SerializationHelper<X509CertificateCredential>.ToXmlString(this);
        }

        private StoreLocation storeLocation;
        private StoreName storeName;
		private string subject = string.Empty;
    }
}
