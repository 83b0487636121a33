using System.Configuration;
using System.Globalization;
using System.Threading;
using ValteMex.Logging;

namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// Localizes the NetFlow programs' threads from their configuration file.
    /// </summary>
    public static class LocaleHelper
    {
        /// <summary>Name of the appSettings key that holds the UI culture (e.g. "en-US").</summary>
        public const string UICultureSettingName = "UICulture";

        private static readonly Log _log = new Log();

        /// <summary>
        /// Sets the thread's UI culture to the one the configuration names; leaves it as it is when none is
        /// named or the name is not a culture. Returns the thread.
        /// </summary>
        public static Thread UseUICultureFromConfiguration(Thread thread)
        {
            var name = ConfigurationManager.AppSettings[UICultureSettingName];
            if (!string.IsNullOrEmpty(name))
            {
                try
                {
                    thread.CurrentUICulture = CultureInfo.GetCultureInfo(name);
                }
                catch (CultureNotFoundException)
                {
                    _log.WarnFormat("UI culture '{0}' from the configuration is not known; keeping {1}.", name, thread.CurrentUICulture.Name);
                }
            }
            return thread;
        }
    }
}
