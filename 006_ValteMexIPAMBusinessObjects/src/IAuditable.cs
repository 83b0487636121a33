namespace ValteMex.IPAM.BusinessObjects
{
	using System.Collections.Generic;
	using System.Data;

	/// <summary>
	/// Helper interface for business objects that take part in auditing
	/// </summary>
	internal interface IAuditable
	{
		/// <summary>
		/// Get an enumerable collection of the property names that are audited
		/// </summary>
		IEnumerable<string> PropertiesToAudit { get; }

		/// <summary>
		/// Convert the business object to a flat property data row
		/// </summary>
		/// <returns></returns>
		DataRow BusinessObjectToDataRow();
	}
}
