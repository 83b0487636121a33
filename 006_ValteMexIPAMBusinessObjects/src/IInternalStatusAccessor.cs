namespace ValteMex.IPAM.BusinessObjects
{
	/// <summary>
    /// Interface exposes internal service status values
	/// </summary>
	public interface IInternalStatusAccessor
	{
		/// <summary>
		/// Returns internal variable by name
		/// </summary>
		/// <param name="key">Key of the internal variable to read</param>
		/// <returns>String value of the variable</returns>
		string GetInternalStatusValue(InternalStatusKey key);
	}
}
