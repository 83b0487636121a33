/*
 * Wraps the maintenance options control as a wizard scene. On construction it queries the database
 * for the expired-item count and shows it in the info text. Verify rejects a state with no option
 * chosen. GetOperationsList turns the control's current selections into operation names with their
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ValteMex.Netflow.Strings;

namespace NetflowDatabaseMaintenance.Scenes
{
	/// <summary>
	/// This UI scene represent Netflow Database Maintenance user control for Flow Data and Database Maintenance
	/// </summary>
	internal class MaintenanceOptionsScene : IMaintenanceScene, IOperationListProvider
	{
	    private readonly MaintenanceOptionsControl _body;
	    private readonly string note1 = GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_12;

	    public MaintenanceOptionsScene()
	    {
		    _body = new MaintenanceOptionsControl();
			// The count is queried and formatted once, when the scene is built, and is not
			// refreshed afterwards.
			_body.SetInfoText(String.Format(note1, InfoProvider.GetExpiredItemsCount()));
	    }

	    public bool Verify()
	    {
		    // Verification fails only when all three options are off; any single selection is
		    // enough to proceed.
		    if (_body.FlowsCleanUpSelected == false
			    && _body.ShrinkDatabaseSelected == ShrinkLevel.Disabled
			    && _body.ReIndexSelected == ReIndexLevel.Disabled)
		    {
				MessageBox.Show(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_25, GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_26, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			    return false;
		    }
			
			return true;
	    }

	    #region IMaintenanceScene implementation
		public UserControl SceneBodyControl
		{
			get { return _body; }
		}

		public MaintenanceSceneType Type
		{
			get { return MaintenanceSceneType.MaintenanceConfiguration; }
		}

		public string SceneTitle
		{
			get { return GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_27; }
		}

		public string HintText
		{
			get { return String.Format(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_28, Environment.NewLine); }
		}
		public void AddInfo(string information)
		{
			// Nothing to do in this scene
		}
		#endregion

		/// <summary>
		/// Provides <code>MaintenanceProcess</code> UI scene with operations list containing operation name for key and parameter for value
		/// </summary>
		public IDictionary<string, object[]> GetOperationsList()
		{
			// Dictionary.Add throws on a duplicate key, so each operation name can appear at most
			// once in the result.
			var opList = new Dictionary<string, object[]>();

			if (_body.FlowsCleanUpSelected)
				opList.Add("FlowsCleanUp", new object[] { _body.ExpiredIpsMinutesBeforeBailout });

			if (_body.ShrinkDatabaseSelected != ShrinkLevel.Disabled)
				opList.Add("ShrinkDatabase", new object[] { _body.ShrinkDatabaseSelected });

			if (_body.ReIndexSelected != ReIndexLevel.Disabled)
			{
				// The re-index entry is placed between StopService and StartService entries, which
				// carry null instead of an argument array.
				opList.Add("StopService", null);
				// Full maps to 0, Intermediate to 10 and Quick to 30; any other non-disabled level
				// adds no IndexDefrag entry but still adds the stop and start entries.
				switch (_body.ReIndexSelected)
				{
					case ReIndexLevel.Full:
						opList.Add("IndexDefrag", new object[] { 0 });
						break;

					case ReIndexLevel.Intermediate:
						opList.Add("IndexDefrag", new object[] { 10 });
						break;

					case ReIndexLevel.Quick:
						opList.Add("IndexDefrag", new object[] { 30 });
						break;
				}
				opList.Add("StartService", null);
			}

			return opList;
		}
	}
}
