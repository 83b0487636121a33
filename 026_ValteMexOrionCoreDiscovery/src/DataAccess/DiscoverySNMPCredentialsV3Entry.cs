/*
 * Looks up and stores SNMPv3 credential rows in DiscoverySNMPCredentialsV3 so that identical
 * credential sets share one row. Insert first calls the nine-field GetCredentials lookup and
 * returns any hit; only on a miss does it run a locked check-and-insert batch, then builds the
 * result from its own arguments plus the returned ID. UpdateData maps a row onto the entry,
 * keeping constructor defaults for nullable text and flag columns. Null context and passwords are
 * turned into empty strings before any query, so lookups and inserts agree on what is stored.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Data.SqlClient;
using System.Data;

using ValteMex.Logging;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
	public class DiscoverySNMPCredentialsV3Entry : BaseSNMPCredentials
	{		
		#region Constructors

		/// <summary>
		/// Private, so entries come only from the static methods; the defaults here survive
		/// wherever UpdateData finds DBNull.
		/// </summary>
		private DiscoverySNMPCredentialsV3Entry()
		{
			// Every instance, including the one built by Insert's object initializer, runs this
			// constructor and so starts with Version set to SNMPv3.
			Version = SnmpVersions.SNMPv3;
			UserName = string.Empty;
			Context = string.Empty;
			AuthenticationPassword = string.Empty;
			PrivacyPassword = string.Empty;
			AuthenticationLevel = AuthenticationLevels.NoAuthNoPriv;
			AuthenticationMethod = AuthenticationMethods.None;
			PrivacyMethod = EncryptionMethods.None;
			IsAuthPasswordHashed = false;
			IsPrivacyPasswordHashed = false;
		}

		#endregion

		#region Public enums, constants and static methods

		/// <summary>
		/// Shared by all instances for the debug messages written by Insert.
		/// </summary>
		private static Log log = new Log();

		public enum AuthenticationLevels
		{
			NoAuthNoPriv = 0,
			AuthNoPriv = 1,
			AuthPriv = 2
		}

		public enum AuthenticationMethods
		{
			None = 0,
			MD5 = 1,
			SHA = 2
		}

		public enum EncryptionMethods
		{
			None = 0,
			DES = 1,
			AES = 2,
			AES192 = 3,
			AES256 = 4
		}

		/// <summary>
		/// Marked obsolete with error set to true, so any call to it fails to compile.
		/// </summary>
		[Obsolete("This method belongs to old discovery process. Used by migration process.", true)]
		public static DiscoverySNMPCredentialsV3Entry GetCredentials(int credentialsID)
		{
			DataTable dataTable = ExecuteDataTable(@"SELECT CredentialsID, SNMPUser, Context, AuthPassword, IsAuthPassHashed, EncryptPassword, IsEncryptPassHashed, AuthLevel, AuthMethod, EncryptMethod 
FROM DiscoverySNMPCredentialsV3 WHERE CredentialsID = @CredentialsID",
				new SqlParameter("@CredentialsID", credentialsID));

			if (dataTable == null) return null;

			if (dataTable.Rows.Count > 1)
				throw new ResultCountException(1, dataTable.Rows.Count);

			DiscoverySNMPCredentialsV3Entry entry = new DiscoverySNMPCredentialsV3Entry();
			entry.UpdateData(dataTable.Rows[0]);
			return entry;
		}

		/// <summary>
		/// Matches every one of the nine values; the four text columns compare under a
		/// case-sensitive collation, so a user name differing only in case is a different
		/// credential. Returns null when no table comes back and throws ResultCountException on
		/// more than one match.
		/// </summary>
		public static DiscoverySNMPCredentialsV3Entry GetCredentials(string user, string context, string authPassword,
			string privacyPassword, AuthenticationLevels authLevel, AuthenticationMethods authMethod,
			EncryptionMethods privacyMethod, bool isAuthPasswordHashed, bool isPrivacyPasswordHashed)
		{
			if (user == null) throw new ArgumentNullException("user");
			// Null is turned into empty text because a SQL equality against NULL never matches,
			// which would hide a stored row.
			if (context == null) context = string.Empty;
			if (authPassword == null) authPassword = string.Empty;
			if (privacyPassword == null) privacyPassword = string.Empty;

			DataTable dataTable = ExecuteDataTable(@"SELECT CredentialsID, SNMPUser, Context, AuthPassword, IsAuthPassHashed, EncryptPassword, IsEncryptPassHashed, AuthLevel, AuthMethod, EncryptMethod 
FROM DiscoverySNMPCredentialsV3
WHERE (SNMPUser = @User Collate SQL_Latin1_General_CP1_CS_AS) AND (Context = @Context Collate SQL_Latin1_General_CP1_CS_AS) AND (AuthPassword = @AuthPass Collate SQL_Latin1_General_CP1_CS_AS) AND (EncryptPassword = @EncryptPass Collate SQL_Latin1_General_CP1_CS_AS) AND AuthLevel = @AuthLevel AND AuthMethod = @AuthMethod AND
EncryptMethod = @EncryptMethod AND IsAuthPassHashed = @AuthPassHash AND IsEncryptPassHashed = @EncryptPassHash",
				new SqlParameter("@User", user),
				new SqlParameter("@Context", context),
				new SqlParameter("@AuthPass", authPassword),
				new SqlParameter("@EncryptPass", privacyPassword),
				new SqlParameter("@AuthLevel", authLevel),
				new SqlParameter("@AuthMethod", authMethod),
				new SqlParameter("@EncryptMethod", privacyMethod),
				new SqlParameter("@AuthPassHash", isAuthPasswordHashed),
				new SqlParameter("@EncryptPassHash", isPrivacyPasswordHashed));

			if (dataTable == null) return null;

			if (dataTable.Rows.Count > 1)
				throw new ResultCountException(1, dataTable.Rows.Count);

			DiscoverySNMPCredentialsV3Entry entry = new DiscoverySNMPCredentialsV3Entry();
			entry.UpdateData(dataTable.Rows[0]);
			return entry;
		}

		/// <summary>
		/// Returns the existing entry, or inserts and returns a new one
		/// </summary>
		public static DiscoverySNMPCredentialsV3Entry Insert(string user, string context, 
			string authPassword, string privacyPassword, AuthenticationLevels authLevel, AuthenticationMethods authMethod,
			EncryptionMethods privacyMethod, bool isAuthPasswordHashed, bool isPrivacyPasswordHashed)
		{
			if (user == null) throw new ArgumentNullException("user");
			if (context == null) context = string.Empty;
			if (authPassword == null) authPassword = string.Empty;
			if (privacyPassword == null) privacyPassword = string.Empty;

			log.DebugFormat("Inserting DiscoverySNMPCredentialsV3. SNMPUser: {0}", user);

			// A plain lookup first, so the common case of an existing credential skips the
			// transactional batch below.
			DiscoverySNMPCredentialsV3Entry snmpv3Entry = GetCredentials(user, context, authPassword,
			privacyPassword, authLevel, authMethod, privacyMethod, isAuthPasswordHashed, isPrivacyPasswordHashed);
			if (snmpv3Entry != null)
			{
				log.DebugFormat("Existing DiscoverySNMPCredentialsV3 found. SNMPUser: {0}", user);
				return snmpv3Entry;
			}

			// The batch repeats the check under updlock and serializable hints inside its own
			// transaction, so a concurrent caller inserting the same credential waits on the held
			// range lock instead of slipping in between check and insert. It returns
			// SCOPE_IDENTITY for a new row or the existing CredentialsID, and Convert.ToInt32
			// turns either into the ID.
			int id = Convert.ToInt32(ExecuteScalar(@"BEGIN TRANSACTION
IF NOT EXISTS(SELECT * FROM DiscoverySNMPCredentialsV3 with (updlock, serializable)
        WHERE (SNMPUser = @User Collate SQL_Latin1_General_CP1_CS_AS) AND (Context = @Context Collate SQL_Latin1_General_CP1_CS_AS) AND (AuthPassword = @AuthPass Collate SQL_Latin1_General_CP1_CS_AS) AND (EncryptPassword = @EncryptPass Collate SQL_Latin1_General_CP1_CS_AS) AND AuthLevel = @AuthLevel AND AuthMethod = @AuthMethod AND
        EncryptMethod = @EncryptMethod AND IsAuthPassHashed = @AuthPassHash AND IsEncryptPassHashed = @EncryptPassHash
    )
BEGIN
    INSERT INTO DiscoverySNMPCredentialsV3 (SNMPUser, Context, AuthPassword, IsAuthPassHashed, EncryptPassword, IsEncryptPassHashed, AuthLevel, AuthMethod, EncryptMethod) 
    VALUES (@User, @Context, @AuthPass, @AuthPassHash, @EncryptPass, @EncryptPassHash, @AuthLevel, @AuthMethod, @EncryptMethod)
    SELECT NewID = SCOPE_IDENTITY()
END
ELSE
BEGIN
  SELECT CredentialsID
  FROM DiscoverySNMPCredentialsV3
  WHERE SNMPUser = @User AND Context = @Context AND AuthPassword = @AuthPass AND EncryptPassword = @EncryptPass AND AuthLevel = @AuthLevel AND AuthMethod = @AuthMethod AND
    EncryptMethod = @EncryptMethod AND IsAuthPassHashed = @AuthPassHash AND IsEncryptPassHashed = @EncryptPassHash
END
COMMIT TRANSACTION",
				new SqlParameter("@User", user),
				new SqlParameter("@Context", context),
				new SqlParameter("@AuthPass", authPassword),
				new SqlParameter("@EncryptPass", privacyPassword),
				new SqlParameter("@AuthLevel", authLevel),
				new SqlParameter("@AuthMethod", authMethod),
				new SqlParameter("@EncryptMethod", privacyMethod),
				new SqlParameter("@AuthPassHash", isAuthPasswordHashed),
				new SqlParameter("@EncryptPassHash", isPrivacyPasswordHashed)));

			// Built from the arguments rather than re-read, so it carries the normalized values
			// passed in together with the ID the batch returned.
			return new DiscoverySNMPCredentialsV3Entry
			{
				CredentialsID = id,
				UserName = user,
				Context = context,
				AuthenticationPassword = authPassword,
				PrivacyPassword = privacyPassword,
				AuthenticationLevel = authLevel,
				AuthenticationMethod = authMethod,
				PrivacyMethod = privacyMethod,
				IsAuthPasswordHashed = isAuthPasswordHashed,
				IsPrivacyPasswordHashed = isPrivacyPasswordHashed
			};
		}

		/// <summary>
		/// Deletes by CredentialsID and reports true when at least one row was removed.
		/// </summary>
		public bool Delete()
		{
			int rowsAffected = ExecuteNonQuery("DELETE FROM DiscoverySNMPCredentialsV3 WHERE CredentialsID = @CredentialsID", 
				new SqlParameter("@CredentialsID", this.CredentialsID));
			return rowsAffected > 0;
		}

		#endregion
		#region Public properties

		public AuthenticationLevels AuthenticationLevel { get; private set; }
		public AuthenticationMethods AuthenticationMethod { get; private set; }
		public EncryptionMethods PrivacyMethod { get; private set; }

		public string UserName { get; private set; }
		public string Context { get; private set; }
		public string AuthenticationPassword { get; private set; }
		public string PrivacyPassword { get; private set; }
		public bool IsAuthPasswordHashed { get; private set; }
		public bool IsPrivacyPasswordHashed { get; private set; }
		#endregion

		#region Private / protected methods


		protected override void UpdateData(DataRow dbData)
		{
			if (dbData == null) throw new ArgumentNullException("dbData");

			// CredentialsID and SNMPUser are cast directly, so a DBNull in either throws
			// InvalidCastException.
			CredentialsID = (int)dbData["CredentialsID"];
			UserName = (string)dbData["SNMPUser"];
			// Text and flag columns are copied only when they hold a value of the expected type; a
			// DBNull leaves the empty string or false set by the constructor.
			if (dbData["Context"] is string)
				Context = (string)dbData["Context"];
			if (dbData["AuthPassword"] is string)
				AuthenticationPassword = (string)dbData["AuthPassword"];
			if (dbData["EncryptPassword"] is string)
				PrivacyPassword = (string)dbData["EncryptPassword"];
			if (dbData["IsAuthPassHashed"] is bool)
				IsAuthPasswordHashed = (bool)dbData["IsAuthPassHashed"];
			if (dbData["IsEncryptPassHashed"] is bool)
				IsPrivacyPasswordHashed = (bool)dbData["IsEncryptPassHashed"];

			// Convert.ToInt32 accepts any integer column width before the cast to the enum; a
			// number outside the enum is kept as an unnamed value rather than rejected.
			AuthenticationLevel = (AuthenticationLevels)Convert.ToInt32(dbData["AuthLevel"]);
			AuthenticationMethod = (AuthenticationMethods)Convert.ToInt32(dbData["AuthMethod"]);
			PrivacyMethod = (EncryptionMethods)Convert.ToInt32(dbData["EncryptMethod"]);
		}

		#endregion
	}
}
