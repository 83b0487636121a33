namespace NetflowDatabaseMaintenance
{
	using System.Collections.Generic;

	/// <summary>Provides methods to get maintenance operations.</summary>
	public interface IOperationListProvider
	{
		/// <summary>The get operations list.</summary>
		/// <returns>
		///     Dictionary with <c>string</c> key which contains name of procedure cross with <c>object[]</c> value which contains 
		///     parameters of the procedure.
		/// </returns>
		IDictionary<string, object[]> GetOperationsList();
	}
}
