namespace ValteMex.IPAM.BusinessObjects
{
	using System.Collections.Generic;

	/// <summary>
	/// Helpper Interface for Custom Properties
	/// </summary>
    public interface ICustomProperties
	{
		/// <summary>
		/// Get an enumerable collection of key value pairs representing custom fields
		/// </summary>
        IEnumerable<KeyValuePair<string, string>> CustomFields { get; }
	}
}
