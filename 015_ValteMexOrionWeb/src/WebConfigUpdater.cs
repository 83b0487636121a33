/*
 * Sets up logging, from a given configuration file or from web.config in the folder above the
 * Orion directory, and records the arguments. It then logs any unhandled exception in the current
 * AppDomain and initializes OrionModuleManager.
 */
using System;
using System.IO;

using ValteMex.Logging;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Web
{
    [Serializable]
    public class WebConfigUpdater
    {
        public WebConfigUpdater(string orionDirectory, string appName, string logConfigurationFile)
        {
            var log = ConfigureLog(orionDirectory, appName, logConfigurationFile);
            log.InfoFormat("WebConfigUpdater: {0}, {1}", orionDirectory, appName);

            // A handler is added on every construction, so several instances in one AppDomain log
            // each unhandled exception several times.
            AppDomain.CurrentDomain.UnhandledException +=
                delegate(object sender, UnhandledExceptionEventArgs e)
                        {
                            log.Error("Unhandled exception.", e.ExceptionObject as Exception);
                        };

            OrionModuleManager.Initialize(orionDirectory, appName);
        }

        public WebConfigUpdater(string orionDirectory, string appName) : this(orionDirectory, appName, string.Empty)
        {
        }

        private static Log ConfigureLog(string orionDirectory, string appName, string logConfigurationFile)
        {
            string path;
            if (!string.IsNullOrEmpty(logConfigurationFile))
            {
                path = logConfigurationFile;
            }
            else
            {
                DirectoryInfo di = new DirectoryInfo(orionDirectory);
                // The configuration is taken from the parent folder; for a root directory Parent
                // is null and this line throws.
                path = Path.Combine(di.Parent.FullName, "web.config");

            }

            Log.Configure(path);
            Log log = new Log();
            return log;
        }
    }
}
