namespace NetflowDatabaseMaintenance
{
	/// <summary>
	/// Provides method to set title of <c>Form</c>.
	/// </summary>
	public interface IHeaderInterface
	{
		/// <summary>
		/// Sets the text to the title of the form.
		/// </summary>
		/// <param name="text">
		/// The text.
		/// </param>
		void SetBannerText(string text);
	}
}
