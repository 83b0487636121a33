/*
 * CryptoHelper wraps RSA encryption with the certificate whose subject is the engine name, looked
 * up in the local machine's personal store. Text is encoded as UTF-16, encrypted with the
 * certificate's public key, and carried as Base64. Decryption reverses this with the private key,
 * returning either a string or a read-only SecureString. The pass-through methods only convert
 * between string and SecureString, with no encryption. Every encrypt or decrypt call looks the
 * certificate up again.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace ValteMex.IPAM.BusinessObjects.Utility
{
	/// <summary>
	/// Provides wrapped encryption/decryption functionality
	/// </summary>
	public class CryptoHelper
	{
		private const String certificateDistinguishedName = "CN=ValteMex IPAM Engine";


		#region Crypto signaling prefixes and separators
		/// <summary>
		/// Signals no encryption must be applied
		/// </summary>
		internal const String SIG_CLEARTEXT = "T:";
		/// <summary>
		/// Signals encryption must be applied
		/// </summary>
		internal const String SIG_ENCRYPTED = "E:";
		/// <summary>
		/// Signals the end of a crypto signalling prefix and begin of real value
		/// </summary>
		internal const String SIG_SEPARATOR = ";";
		#endregion

		/// <summary>
		/// Encrypt <c>plainText</c> using the engine certificate's public key
		/// </summary>
		internal static String Encrypt(String plainText)
		{
			X509Certificate2 certificate;
			RSACryptoServiceProvider rsa;
			UnicodeEncoding encoding;
			byte[] encryptedBytes;
			String value;

			certificate = GetCertificate();
			rsa = (RSACryptoServiceProvider) certificate.PublicKey.Key;

			encoding = new UnicodeEncoding();
			// False selects PKCS#1 v1.5 padding rather than OAEP, and both decrypt methods use the
			// same setting. RSA encrypts a single block, so the UTF-16 bytes (two per character)
			// must fit within the key size minus the padding overhead, or Encrypt throws.
			encryptedBytes = rsa.Encrypt(encoding.GetBytes(plainText), false);
			value = Convert.ToBase64String(encryptedBytes);
			return value;
		}

		/// <summary>
		/// This reverses Encrypt: Base64 decode, private-key decrypt, then UTF-16 decode. It needs
		/// the process to be able to use the certificate's private key.
		/// </summary>
		internal static String Decrypt(String cipherText)
		{
			X509Certificate2 certificate;
			RSACryptoServiceProvider rsa;
			UnicodeEncoding encoding;
			String value;

			certificate = GetCertificate();
			rsa = (RSACryptoServiceProvider) certificate.PrivateKey;

			encoding = new UnicodeEncoding();
			value = encoding.GetString(rsa.Decrypt(Convert.FromBase64String(cipherText), false));
			return value;
		}

		internal static SecureString DecryptToSecureString(String cipherText)
		{
			X509Certificate2 certificate;
			RSACryptoServiceProvider rsa;
			UnicodeEncoding encoding;
			SecureString secure;
			char[] chars;

			certificate = GetCertificate();
			rsa = (RSACryptoServiceProvider) certificate.PrivateKey;

			encoding = new UnicodeEncoding();
			secure = new SecureString();

			// The decrypted characters are copied into the SecureString one by one. MakeReadOnly
			// then blocks any further changes.
			chars = encoding.GetChars(rsa.Decrypt(Convert.FromBase64String(cipherText), false));
			foreach(char c in chars)secure.AppendChar(c);

			secure.MakeReadOnly();
			return secure;
		}

		/// <summary>
		/// This only copies the secret's characters into a read-only SecureString. Nothing is
		/// encrypted.
		/// </summary>
		public static SecureString PassThroughSecureString(String secret)
		{
			SecureString secure;
			char[] chars;

			secure = new SecureString();
			chars = secret.ToCharArray();
			foreach(char c in chars)secure.AppendChar(c);

			secure.MakeReadOnly();
			return secure;
		}

		public static String PassThroughClearString(SecureString secret)
		{
			if(null==secret)
				return null;

			// The secret is copied into an unmanaged BSTR, then into a managed string, and the
			// BSTR is freed before returning.
			IntPtr ptr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(secret);
			string value = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(ptr);
			System.Runtime.InteropServices.Marshal.FreeBSTR(ptr);
			return value;
		}

		internal static String Encrypt(SecureString secret)
		{
			X509Certificate2 certificate;
			RSACryptoServiceProvider rsa;
			UnicodeEncoding encoding;
			byte[] encryptedBytes;
			String value;

			IntPtr ptr;

			certificate = GetCertificate();
			rsa = (RSACryptoServiceProvider) certificate.PublicKey.Key;

			encoding = new UnicodeEncoding();
			// The pointer starts at IntPtr.Zero, so the finally block sees a defined value even if
			// marshalling the secret throws.
			ptr = IntPtr.Zero;
			try
			{
				ptr = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(secret);
				encryptedBytes = rsa.Encrypt(encoding.GetBytes(System.Runtime.InteropServices.Marshal.PtrToStringUni(ptr)), false);
				value = Convert.ToBase64String(encryptedBytes);
				return value;
			}
			finally
			{
				// The unmanaged UTF-16 copy of the secret is zeroed and freed whether encryption
				// succeeds or throws.
				System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(ptr);
			}
		}

		private static X509Certificate2 GetCertificate()
		{
			X509Store store;
			X509Certificate2Collection certs, theseCerts;

			store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
			// OpenExistingOnly opens the store without creating it if it does not exist.
			store.Open(OpenFlags.OpenExistingOnly);
			certs = store.Certificates;
			// Passing false to validOnly also matches expired or untrusted certificates. When
			// several certificates share the name, the first is used.
			theseCerts = certs.Find(X509FindType.FindBySubjectDistinguishedName, certificateDistinguishedName, false); // IPAM engine certificate
			if(theseCerts.Count < 1) throw new ApplicationException("No valid certificate found");
			return theseCerts[0];
		}
	}
}
