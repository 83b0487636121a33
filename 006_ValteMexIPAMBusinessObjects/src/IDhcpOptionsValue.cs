namespace ValteMex.IPAM.BusinessObjects
{
	using System.Xml;

	/// <summary>
	/// Helper interface to be used for options with any value type
	/// </summary>
	public interface IDhcpOptionsValue
	{
		/// <summary>
		/// Id of value
		/// </summary>
		int OptionId { get; set; }

		/// <summary>
		/// Code of dhcp option
		/// </summary>
		int Code { get; set; }

		/// <summary>
		/// Xml serialized value of the option
		/// </summary>
		string XmlValue { get; set; }

		/// <summary>
		/// Compares current value with another one
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		bool IsIdentical(IDhcpOptionsValue value);

		/// <summary>
		/// Allows to clone value objects
		/// </summary>
		/// <returns></returns>
		IDhcpOptionsValue Clone();

		/// <summary>
		/// Serializes internal value to string
		/// </summary>
		/// <returns></returns>
		string Serialize();

		/// <summary>
		/// Deserializes value from string
		/// </summary>
		/// <param name="xmlValue"></param>
		void Deserialize(string xmlValue);

		/// <summary>
		/// Returns value that must be used for audit
		/// </summary>
		/// <returns></returns>
		string GetAuditValue();
	}
}
