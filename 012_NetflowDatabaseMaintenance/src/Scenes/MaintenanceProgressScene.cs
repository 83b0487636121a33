using System.Windows.Forms;
using ValteMex.Netflow.Strings;

namespace NetflowDatabaseMaintenance.Scenes
{
  /// <summary>
  /// Progress screen that also acts as the output sink for MaintenanceHelper.
  /// </summary>
  internal class MaintenanceProgressScene : IMaintenanceScene, IOutputProgressInterface
  {
    private readonly MaintenanceProgressControl _body;

    public MaintenanceProgressScene()
    {
      _body = new MaintenanceProgressControl();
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
      get { return MaintenanceSceneType.MaintenanceProgress; }
    }

    public string SceneTitle
    {
      get { return GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_29; }
    }

    public string HintText
    {
      get { return GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_30; }
    }

    /// <summary>
    /// Intentionally ignored, because output arrives through the progress methods instead.
    /// </summary>
    public void AddInfo(string information)
    {
    }

    #endregion

    #region IOutputProgressInterface Members

    /// <summary>
    /// This method set initial value to progressbar and add command
    /// </summary>
    public void InitializeProgress(string text)
    {
      _body.InitializeProgress(text);
    }

    /// <summary>
    /// This method set progressbar move
    /// </summary>
    /// <param name="progress"></param>
    /// <param name="text"></param>
    public void UpdateProgress(int progress, string text)
    {
      _body.UpdateProgressInfo(progress, text);
    }

    /// <summary>
    /// This method change text in label
    /// </summary>
    /// <param name="text"></param>
    public void AppendProgress(string text)
    {
      _body.AppendProgressInfo(text);
    }

    #endregion
  }
}
