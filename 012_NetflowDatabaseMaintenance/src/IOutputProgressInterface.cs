namespace NetflowDatabaseMaintenance
{
	/// <summary>
	///     Provides methods to handle process of maintenance.
	/// </summary>
	public interface IOutputProgressInterface
	{
		/// <summary>
		/// The initialize progress.
		/// </summary>
		/// <param name="text">
		/// The text.
		/// </param>
		void InitializeProgress(string text);

		/// <summary>
		/// The update progress.
		/// </summary>
		/// <param name="progress">
		/// The progress.
		/// </param>
		/// <param name="text">
		/// The text.
		/// </param>
		void UpdateProgress(int progress, string text);

		/// <summary>
		/// The append progress.
		/// </summary>
		/// <param name="text">
		/// The text.
		/// </param>
		void AppendProgress(string text);
	}
}
