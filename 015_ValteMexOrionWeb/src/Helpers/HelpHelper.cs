/*
 * Builds a help URL from a topic fragment, picking one of two templates by keywords in the
 * fragment and taking the server from web settings.
 */
using System.Linq;
using System.Web;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web.Helpers
{
    /// <summary>
    /// Provides a mechanism for generating help links
    /// </summary>
    public static class HelpHelper
    {
        private const string _oldTemplate = @"{0}/NetPerfMon/Help/Resources/{1}";
        private const string _newTemplate = @"{0}/documentation/helpLoader.aspx?lang={2}&topic={1}.htm";

        public static string GetHelpUrl(string fragment)
        {
            string template;
            var bareFragment = fragment.ToLowerInvariant();
            var language = string.Empty;
            // The match is case-insensitive and accepts the keyword anywhere in the fragment; the
            // URL still uses the fragment in its given case.
            if (bareFragment.Contains("orion") || bareFragment.Contains("voip") || bareFragment.Contains("netflow") || bareFragment.Contains("apm"))
            {
                template = _newTemplate;
                language = Core.Strings.Resources.CurrentHelpLanguage;
            }
            else
            {
                // The old template has no {2} slot, so the language is left empty and unused.
                template = _oldTemplate;
            }
            
            string preHelpServer = null;
            try
            {
                preHelpServer = WebSettingsDAL.HelpServer;
            }
            catch
            {
                // When the settings lookup throws, this fixed server is used instead.
                preHelpServer = @"http://www.vendor.example";
            }

            return string.Format(template, preHelpServer, fragment, language);
        }
    }
}
