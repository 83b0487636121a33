using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.Credentials
{
	/// <summary>
	/// Represents a WindowsCredential object that can be used to connect to a Windows source
	/// </summary>
	[DataContract(Name = "WindowsCredential", Namespace = "http://www.valtemex.com/credentials")]
	public class WindowsCredential : CredentialBase
	{
		/// <summary>
		/// Password is audited but marked not for display, so the audit trail records the change
		/// without showing the value.
		/// </summary>
		[DataMember(Name = "Password")]
		internal string password;
		/// <summary>
		/// The password of the user account that will be used to connect to the target
		/// </summary>
		[Auditable]
		[NonDisplayAudit]
		public string Password
		{
			get { return password; }
			set
			{
				// Any change of password flags that a rescan is needed; the flag is only ever set
				// here, never cleared, and setting the same password leaves it as it was.
				IsRescanRequired |= value != password;
				password = value;
			}
		}
	}
}
