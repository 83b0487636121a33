/*
 * The last wizard scene. It shows a fixed localized information text in an InfoControl, always
 * passes Verify, and reports the final-scene type with its own title and hint.
 */
using System.Windows.Forms;
using ValteMex.Netflow.Strings;

namespace NetflowDatabaseMaintenance.Scenes
{
  internal class FinalScene : IMaintenanceScene
  {
    private readonly InfoControl _body;

    public FinalScene()
    {
      _body = new InfoControl();
      _body.SetInfoText(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_22);
    }

    #region IMaintenanceScene Members

    public bool Verify()
    {
      return true;
    }

    public UserControl SceneBodyControl
    {
      get { return _body; }
    }

    public MaintenanceSceneType Type
    {
      get { return MaintenanceSceneType.MaintenanceFinalScene; }
    }

    public string SceneTitle
    {
      get { return GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_23; }
    }

    public string HintText
    {
      get { return GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_24; }
    }

    /// <summary>
    /// Information sent to this scene is discarded.
    /// </summary>
    public void AddInfo(string information)
    {
    }

    #endregion
  }
}
