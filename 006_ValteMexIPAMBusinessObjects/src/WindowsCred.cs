namespace ValteMex.IPAM.BusinessObjects
{
	using System;
	using System.Data;
	using ValteMex.IPAM.BusinessObjects.Utility;
	using ValteMex.Orion.Common;
    using System.Runtime.Serialization;
    using System.Security;
	using System.Collections.Generic;
	using ValteMex.IPAM.BusinessObjects.Credentials;

    /// <summary>
    /// Domain/Server credentials for Discovery and Authentication
    /// </summary>
    [DataContract(Name = "WindowsCred", Namespace = "http://www.valtemex.example/ipam")]
	public class WindowsCred : IValidate, IAuditable
	{
		#region EIM property names

		/// <summary>
		/// These names are used both as the column names FromDataReader looks up and as the audit
		/// property names.
		/// </summary>
		public const string EIM_ENTITYNAME = "IPAM.WindowsCred";
		public const string EIM_CREDID = "CredId";
        public const string EIM_PERMANENTID = "PermanentId";
        public const string EIM_DISPLAYNAME = "DisplayName";
		public const string EIM_USERNAME = "UserName";
		public const string EIM_ENCRYPTEDPASSWORD = "EncryptedPassword";

		#endregion

		#region Fields

        [DataMember(Name = "CredId")]
        internal int? _credId;

        [DataMember(Name = "PermanentId")]
        internal Guid _permanentId;

        [DataMember(Name = "DisplayName")]
        internal string _displayName;

        [DataMember(Name = "UserName")]
        internal string _userName;

        /// <summary>
        /// Holds the stored form with its prefix ("E:;…" or "T:;…"), which is what gets serialized,
        /// not the bare secret.
        /// </summary>
        [DataMember(Name = "EncryptedPassword")]
        internal string _encryptedPassword;

		private bool _isDirty;

		private static string[] _allprops = new string[] { EIM_CREDID, EIM_PERMANENTID, EIM_DISPLAYNAME, EIM_USERNAME, EIM_ENCRYPTEDPASSWORD };

		private static string[] _allauditprops = new string[] { EIM_DISPLAYNAME, EIM_USERNAME, EIM_ENCRYPTEDPASSWORD };

		#endregion

		#region Public Properties

        /// <summary>
        /// Gets or sets the cred id.
        /// </summary>
        /// <value>
        /// The cred id.
        /// </value>
        public int CredId
		{
			// -1 stands for "no id". Any negative value set becomes null, so IsNew is true exactly
			// when no id is held. Setting CredId never marks the object dirty.
			get { return (this._credId == null) ? -1 : this._credId.Value; }
            set
            {
                if (value < 0)
                    this._credId = null;
                else
                    this._credId = value;
            }
		}

        /// <summary>
        /// Gets or sets the permanent id.
        /// </summary>
        /// <value>
        /// The permanent id.
        /// </value>
        public Guid PermanentId
		{
            get { return _permanentId; }
			set
			{
                // The flag is set only on a real change, and |= keeps it set until IsDirty is
                // cleared.
                _isDirty |= (value != _permanentId);
                _permanentId = value;
			}
        }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _isDirty |= (value != _displayName);
                _displayName = value;
            }
        }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        /// <value>
        /// The user name.
        /// </value>
        public string UserName
		{
            get { return _userName; }
			set
			{
                _isDirty |= (value != _userName);
                _userName = value;
			}
		}

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public SecureString Password
        {
            get
            {
                int stringStart; 
                
                // The secret is the text after the first ';'. "E:" means encrypted and "T:" means
                // clear text. A value with neither prefix is taken whole as clear text.
                if (_encryptedPassword == null) 
                    return null;

                if (_encryptedPassword.StartsWith("E:"))
                {
                    stringStart = _encryptedPassword.IndexOf(";");
                    // An "E:" value without ';' decrypts as an empty string.
                    if (stringStart < 0)
                        return CryptoHelper.DecryptToSecureString("");
                    else
                        return CryptoHelper.DecryptToSecureString(_encryptedPassword.Substring(stringStart + 1));
                }
                else 
                    if (_encryptedPassword.StartsWith("T:"))
                    {
                        stringStart = _encryptedPassword.IndexOf(";");
                        if (stringStart < 0)
                            return CryptoHelper.PassThroughSecureString(String.Empty);
                        else
                            return CryptoHelper.PassThroughSecureString(_encryptedPassword.Substring(stringStart + 1));
                    }
                    else
                        return CryptoHelper.PassThroughSecureString(_encryptedPassword);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is dirty.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is dirty; otherwise, <c>false</c>.
        /// </value>
        public bool IsDirty
		{
			get { return _isDirty; }
			set { _isDirty = value; }
		}

        /// <summary>
        /// Gets a value indicating whether this instance is new.
        /// </summary>
        /// <value><c>true</c> if this instance is new; otherwise, <c>false</c>.</value>
        public bool IsNew
		{
            get { return CredId < 0; }
		}

        /// <summary>
        /// Gets a value indicating whether this instance is clear text (not encrypted).
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is clear text; otherwise, <c>false</c>.
        /// </value>
        public bool IsClearText
        {
            get
            {
                // A null password is not clear text. "T:" values and values with no prefix both
                // count as clear text.
                if (_encryptedPassword != null && !_encryptedPassword.StartsWith("E:"))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has password.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has password; otherwise, <c>false</c>.
        /// </value>
        public bool HasPassword
        {
            // This is true even when the secret after the prefix is empty.
            get { return this._encryptedPassword != null; }
        }

        #endregion

		#region IValidate Members

#pragma warning disable 1591

        /// <summary>
        /// Determines whether this instance is valid. Validation is not supported for this type.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Validates this instance. Validation is not supported for this type.
        /// </summary>
        public void Validate()
        {
            throw new NotSupportedException();
        }

#pragma warning restore 1591

        #endregion

        #region IAuditable
		
        /// <summary>
        /// Get an enumerator over all of fields that should be considered when dealing with Auditing.
        /// </summary>
        public IEnumerable<string> PropertiesToAudit
		{
			get
			{
				// Yields the names one by one, so callers cannot alter the shared static array.
				foreach (string propName in _allauditprops)
					yield return propName;
			}
        }		

		/// <summary>
		/// Convert the current business object to a flat-looking property dataRow.
		/// </summary>
		/// <returns></returns>
		public DataRow BusinessObjectToDataRow()
		{
			// Only display name, user name and the stored password form go into the audit row,
			// never CredId or PermanentId.
			return AuditHelper.ToDataRow(this, this.PropertiesToAudit);
		}
		
		#endregion

		#region EIM_ALLPROPERTIES

		/// <summary>
		/// Get an enumerator over all of the fields in the object.
		/// </summary>
		public static IEnumerable<string> EIM_ALLPROPERTIES
		{
			get
			{
				foreach (string propName in _allprops)
					yield return propName;
			}
		}
		#endregion

		#region Public Methods

        /// <summary>
        /// Sets the password.
        /// </summary>
        /// <param name="secret">The secret.</param>
        public void SetPassword(string secret)
        {
            // Clear Text secret
            _encryptedPassword = "T:;" + secret;
            // Marks the object dirty even when the secret is unchanged. The "T:;" prefix puts the
            // secret after the first ';', where Password and NormalizePassword look for it.
            _isDirty = true;
        }

        /// <summary>
        /// Sets the password.
        /// </summary>
        /// <param name="secret">The secret.</param>
        public void SetPassword(SecureString secret)
        {
            // Clear Text secret
            _encryptedPassword = "T:;" + CryptoHelper.PassThroughClearString(secret);
            // The secret is converted back to a plain string before it is stored with the
            // clear-text prefix.
            _isDirty = true;
        }

        /// <summary>
        /// Normalizes the password and returns a normalized password value.
        /// </summary>
        public string NormalizePassword()
        {
            if (IsClearText)
            {
                string clearText;
                if (_encryptedPassword != null)
                {
                    // For "T:;abc", IndexOf gives 2, so the substring starts at 3 and yields
                    // "abc". With no ';', -1 + 1 gives 0 and the whole string is taken.
                    // A value with no prefix is taken whole, as Password does.
                    clearText = _encryptedPassword.StartsWith("T:")
                        ? _encryptedPassword.Substring(_encryptedPassword.IndexOf(";") + ";".Length)
                        : _encryptedPassword;
                    // The value is rewritten in place to the encrypted form. IsDirty is left
                    // unchanged.
                    _encryptedPassword = "E:;" + CryptoHelper.Encrypt(clearText);
                }
            }
            // Values that are already encrypted, and null, are returned as they are.
            return _encryptedPassword;
        }

        /// <summary>
        /// Creates an instance of WindowsCred from a DataReader cursor
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static WindowsCred FromDataReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader must not be null");
            // CredId must be present and non-null. All other columns are optional per row.
            int iCredId = reader.GetOrdinal(EIM_CREDID);
            if (iCredId < 0)
                throw new InvalidOperationException("CredId is not present within dataset");
            if (reader.IsDBNull(iCredId))
                throw new InvalidOperationException("CredId is not allowed to be NULL");
			WindowsCred instance = new WindowsCred();
			int iPermanentId = reader.GetOrdinal(EIM_PERMANENTID);
			int iDisplayName = reader.GetOrdinal(EIM_DISPLAYNAME);
            int iUserName = reader.GetOrdinal(EIM_USERNAME);
            int iEncryptedPassword = reader.GetOrdinal(EIM_ENCRYPTEDPASSWORD);
            // The public setters below raise the dirty flag, which is cleared at the end.
            instance.CredId = reader.GetInt32(iCredId);
            if (!reader.IsDBNull(iPermanentId))
                instance.PermanentId = DatabaseFunctions.GetGuid(reader, iPermanentId);
            if (!reader.IsDBNull(iDisplayName))
                instance.DisplayName = DatabaseFunctions.GetString(reader, iDisplayName);
            if (!reader.IsDBNull(iUserName))
                instance.UserName = DatabaseFunctions.GetString(reader, iUserName);
            // Assigned to the field directly, so the stored prefix is kept verbatim and no
            // re-encryption or dirty marking happens.
            if (iEncryptedPassword >= 0 && !reader.IsDBNull(iEncryptedPassword))
                instance._encryptedPassword = DatabaseFunctions.GetString(reader, iEncryptedPassword);
            // A freshly loaded instance must read as unchanged even though the setters above
            // flagged it.
            instance.IsDirty = false;
            return instance;
        }

		#endregion
    }
}
