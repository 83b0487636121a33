namespace Valtemex.IPAM.BusinessObjects
{
	using System.Runtime.Serialization;

	/// <summary>
	/// Result object to be used to marshal results to the Core
	/// </summary>
	[DataContract]
	public class DhcpManagementResult
	{
		#region Public properties

		/// <summary>
		/// Name of method that was called
		/// </summary>
		[DataMember]
		public string Method;

		/// <summary>
		/// Success of the called method
		/// </summary>
		[DataMember]
		public bool Success;

		/// <summary>
		/// Key used to identify type of detailed error
		/// </summary>
		[DataMember]
		public string Key;

		/// <summary>
		/// Code of error that was raised while executing a method
		/// </summary>
		[DataMember]
		public string ErrorCode;

		/// <summary>
		/// Human readable message of error that was raised while executing a method
		/// </summary>
		[DataMember]
		public string ErrorMessage;

		#endregion
	}
}
