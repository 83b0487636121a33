using System;
using System.Configuration;
using System.Globalization;
using System.Threading;

namespace ValteMex.Orion.Core.Common.i18n
{
    /// <summary>
    /// Runs a block in the primary locale of the installation (appSettings "PrimaryLocale", else
    /// the installed UI culture) and gives the thread back its cultures when disposed.
    /// </summary>
    public sealed class LocaleThreadState : IDisposable
    {
        private readonly CultureInfo _culture;
        private readonly CultureInfo _uiCulture;

        private LocaleThreadState()
        {
            _culture = Thread.CurrentThread.CurrentCulture;
            _uiCulture = Thread.CurrentThread.CurrentUICulture;
        }

        public static IDisposable EnsurePrimaryLocale()
        {
            var state = new LocaleThreadState();
            string name = ConfigurationManager.AppSettings["PrimaryLocale"];
            CultureInfo primary = string.IsNullOrEmpty(name) ? CultureInfo.InstalledUICulture : CultureInfo.GetCultureInfo(name);
            Thread.CurrentThread.CurrentCulture = primary;
            Thread.CurrentThread.CurrentUICulture = primary;
            return state;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _culture;
            Thread.CurrentThread.CurrentUICulture = _uiCulture;
        }
    }
}
