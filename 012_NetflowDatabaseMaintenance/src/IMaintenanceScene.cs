namespace NetflowDatabaseMaintenance
{
	using System.Windows.Forms;

	/// <summary>
	/// Scene - is a <c>UserControl</c> object that have to set it into the body of main <c>Form</c> program. Provides functionality 
	/// to add info to the <c>UserControl</c> and change its titile and hint text.
	/// </summary>
	public interface IMaintenanceScene
	{
		#region Public Properties

		/// <summary>
		/// Gets the instance of <c>UserControl</c> to set into the body of main <c>Form</c> program.
		/// </summary>
		UserControl SceneBodyControl { get; }

		/// <summary>
		/// Gets type of the maintenance scene.
		/// </summary>
		MaintenanceSceneType Type { get; }

		/// <summary>
		/// Gets the titile of <c>UserControl</c> to set into the body of main <c>Form</c> program.
		/// </summary>
		string SceneTitle { get; }

		/// <summary>
		/// Gets the hint text of <c>UserControl</c> to set into the body of main <c>Form</c> program.
		/// </summary>
		string HintText { get; }

		#endregion

		#region Public Methods and Operators

		/// <summary>
		/// Add information to <c>UserControl</c> into the body of main <c>Form</c> program.
		/// </summary>
		/// <param name="information">
		/// The information.
		/// </param>
		void AddInfo(string information);

		/// <summary>
		/// The verify.
		/// </summary>
		/// <returns>
		/// The <see cref="bool"/>.
		/// </returns>
		bool Verify();

		#endregion
	}

	/// <summary>The maintenance scene type.</summary>
	public enum MaintenanceSceneType
	{
		/// <summary>The maintenance startup scene.</summary>
		MaintenanceStartupScene = 0, 

		/// <summary>The maintenance configuration.</summary>
		MaintenanceConfiguration = 1, 

		/// <summary>The maintenance configuration summary.</summary>
		MaintenanceConfigurationSummary = 2, 

		/// <summary>The maintenance progress.</summary>
		MaintenanceProgress = 3, 

		/// <summary>The maintenance final scene.</summary>
		MaintenanceFinalScene = 4
	}

	/// <summary>The shrink level.</summary>
	public enum ShrinkLevel
	{
		/// <summary>The disabled.</summary>
		Disabled = 0, 

		/// <summary>The quick.</summary>
		Quick = 1, 

		/// <summary>The full.</summary>
		Full = 2
	}

	/// <summary>The re index level.</summary>
	public enum ReIndexLevel
	{
		/// <summary>The disabled.</summary>
		Disabled = 0, 

		/// <summary>The quick.</summary>
		Quick = 1, 

		/// <summary>The intermediate.</summary>
		Intermediate = 2, 

		/// <summary>The full.</summary>
		Full = 3
	}
}
