/*
 * Supplies a version id for the website, read once from a core setting or generated, and cached in
 * a static field.
 */
using System;

namespace ValteMex.Orion.Web
{
    public class WebsiteRevision
    {
        public const string RegistryValueName = "WebsiteRevisionID";

        private static string _version;

        public static string VersionID
        {
            get
            {
                var context = System.Web.HttpContext.Current;
                // With debugging enabled each request gets its own request timestamp ticks, so the
                // id changes on every request and nothing is cached.
                if (context != null && context.IsDebuggingEnabled)
                    return context.Timestamp.Ticks.ToString();

                if (_version == null)
                {
                    var value = Common.OrionConfiguration.GetCoreSetting(RegistryValueName, null) as string;
                    // A missing setting falls back to a generated id, which then stays cached in
                    // the static field.
                    _version = value ?? GenerateVersionID();
                }
                return _version;
            }
        }

        public static string GenerateVersionID()
        {
            DateTime now = DateTime.Now;
            // UTC time as an OLE Automation date with two decimals, so generated ids step about
            // every 14.4 minutes.
            return now.ToUniversalTime().ToOADate().ToString("f2");
        }
    }
}
