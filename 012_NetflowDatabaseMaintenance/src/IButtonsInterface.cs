namespace NetflowDatabaseMaintenance
{
	using System.Windows.Forms;

	/// <summary>
	/// Provide methods to disable and enable <c>Button</c>'s.
	/// </summary>
	public interface IButtonsInterface
	{
		/// <summary>
		/// The disable buttons.
		/// </summary>
		void DisableButtons();

		/// <summary>
		/// The enable buttons.
		/// </summary>
		void EnableButtons();

		/// <summary>Gets Back <c>Button</c>.</summary>
		Button GetBackButton { get; }

		/// <summary>Gets Cancel <c>Button</c>.</summary>
		Button GetCancelButton { get; }

		/// <summary>Gets Next <c>Button</c>.</summary>
		Button GetNextButton { get; }
	}
}
