using System;
using System.Threading;
using System.Windows.Forms;
using ValteMex.Logging;
using ValteMex.Netflow.Common;

namespace NetflowDatabaseMaintenance
{
  static class Program
  {
    private static readonly Log _log = new Log();

    /// <summary>
    /// Windows Forms requires a single-threaded apartment on the UI thread.
    /// </summary>
    [STAThread]
    static void Main()
    {
      // localize application using settings from configuration file
      LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);

      // we should configure logging through call or in configuration file
      Log.Configure("ValteMex.log4net");
      _log.Info("Application started...");

      // Both calls must come before the first window is created.
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);

      var form = new MainForm();
      Application.Run(form);
    }
  }
}
