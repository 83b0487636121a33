namespace NetflowDatabaseMaintenance
{
	/// <summary>Controls the maintenance operations and the state of the <see cref="System.Windows.Forms.Form"/>.</summary>
	public interface IScenesController
	{
		/// <summary>Gets the current scene.</summary>
		IMaintenanceScene CurrentScene { get; }

		/// <summary>Gets a value indicating whether is doing some thing.</summary>
		bool DoingSomething { get; }

		/// <summary>Gets the previous maintenance scene.</summary>
		/// <returns>The <see cref="IMaintenanceScene"/>.</returns>
		IMaintenanceScene GetPreviousScene();

		/// <summary>Gets the next mainenance scene.</summary>
		/// <returns>The <see cref="IMaintenanceScene"/>.</returns>
		IMaintenanceScene GetNextScene();

		/// <summary>The perform operations if needed.</summary>
		/// <param name="footer">
		///     The footer.
		/// </param>
		/// <param name="header">
		///     The header.
		/// </param>
		void PerformOperationsIfNeeded(IButtonsInterface footer, IHeaderInterface header);

		/// <summary>
		/// The send message to abort operations.
		/// </summary>
		void SendMessageToAbort(); 
	}
}
