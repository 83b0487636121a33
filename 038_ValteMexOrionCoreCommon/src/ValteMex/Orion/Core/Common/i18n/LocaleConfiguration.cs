using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Threading;

namespace ValteMex.Orion.Core.Common.i18n
{
    /// <summary>
    /// Which locale the web assets and threads use: the thread's UI culture, unless appSettings
    /// "PrimaryLocale" names one for the installation.
    /// </summary>
    public static class LocaleConfiguration
    {
        public enum ThreadType
        {
            UI,
            Formatting
        }

        public static CultureInfo SuggestLocaleForThread(ThreadType type)
        {
            string primary = ConfigurationManager.AppSettings["PrimaryLocale"];
            if (!string.IsNullOrEmpty(primary))
                return CultureInfo.GetCultureInfo(primary);
            return type == ThreadType.UI ? Thread.CurrentThread.CurrentUICulture : Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// The name of the locale the web assets of this request are in ("de-DE"; "" for the invariant).
        /// </summary>
        public static string LocaleForWebAssets()
        {
            return SuggestLocaleForThread(ThreadType.UI).Name;
        }

        /// <summary>
        /// The locale folders to search for a web asset, most specific first ("de-DE", "de", "").
        /// </summary>
        public static string[] LocaleSearchPattern()
        {
            var result = new List<string>();
            for (CultureInfo c = SuggestLocaleForThread(ThreadType.UI); !string.IsNullOrEmpty(c.Name); c = c.Parent)
                result.Add(c.Name);
            result.Add(string.Empty);
            return result.ToArray();
        }

        /// <summary>
        /// The culture of the name, made specific when the name is neutral ("de" gives "de-DE").
        /// </summary>
        public static CultureInfo GetNonNeutralLocale(string name)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo(name ?? string.Empty);
            return culture.IsNeutralCulture ? CultureInfo.CreateSpecificCulture(culture.Name) : culture;
        }
    }
}
