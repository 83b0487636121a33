/*
 * The first wizard scene. It shows a fixed localized information text in an InfoControl, always
 * passes Verify, and reports the startup-scene type with its own title and hint.
 */
using System.Windows.Forms;
using ValteMex.Netflow.Strings;

namespace NetflowDatabaseMaintenance.Scenes
{
  public class StartupScene : IMaintenanceScene
  {
    private readonly InfoControl _body;

    public StartupScene()
    {
      _body = new InfoControl();
      _body.SetInfoText(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_31);
    }

    #region IMaintenanceScene implementation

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
      get { return MaintenanceSceneType.MaintenanceStartupScene; }
    }

    public string SceneTitle
    {
      get { return GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_32; }
    }

    public string HintText
    {
      get { return GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_33; }
    }

    /// <summary>
    /// Unlike the final scene, text passed here is added to the info control after the text set in
    /// the constructor.
    /// </summary>
    public void AddInfo(string information)
    {
      _body.AppendInfo(information);
    }

    #endregion
  }
}
