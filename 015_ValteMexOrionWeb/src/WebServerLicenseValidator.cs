/*
 * Throttles web-server license checks through two ASP.NET cache entries. Validate returns early
 * while a "WebsiteLicenseCheck" timestamp is cached; otherwise it runs a license check and records
 * a new timestamp that lasts ten minutes. If the check raised a trial reminder,
 * WarnUserForDaysRemaining logs and writes a licensing event, at most once every twelve hours,
 * using its own cache entry.
 */
using System;
using System.Web;
using System.Web.Caching;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Web
{
    internal class WebServerLicenseValidator
    {
        private static readonly Log log = new Log();

        private readonly HttpContext _context;

        public WebServerLicenseValidator(HttpContext context)
        {
            _context = context;
        }

        public void Validate()
        {
            string lastCheck = _context.Cache["WebsiteLicenseCheck"] as string;
            if (!string.IsNullOrEmpty(lastCheck))
            {
                log.DebugFormat("License from cache is still valid.  Last check was at {0}", lastCheck);
                return;
            }

            log.DebugFormat("Checking license for Orion Webserver.");

            // int.MaxValue means no trial reminder was raised. The handler is attached before
            // CheckLicense so that any reminder during the check is captured.
            int daysLeftInEval = int.MaxValue;
            CoreLicense license = new CoreLicense(LicensedArea.WebServer);
            license.TrialLicenseReminder += (s, e) => { daysLeftInEval = e.DaysLeft; };
            license.CheckLicense();

            if (daysLeftInEval != int.MaxValue)
            {
                WarnUserForDaysRemaining(daysLeftInEval, license.ProductDisplayName);
            }

            TimeSpan interval = TimeSpan.FromMinutes(10);
            lastCheck = DateTime.Now.ToString();
            // Absolute expiry with no sliding window, and NotRemovable so memory pressure doesn't
            // force an early recheck. Only the non-empty string matters.
            _context.Cache.Insert("WebsiteLicenseCheck", lastCheck, null, DateTime.UtcNow.Add(interval), Cache.NoSlidingExpiration, CacheItemPriority.NotRemovable, null);
            log.InfoFormat("License Check completed at {0}.  Next check will be in {1} minutes.", lastCheck, interval.TotalMinutes);
        }

        private void WarnUserForDaysRemaining(int daysLeftInEval, string displayName)
        {
            string lastReminder = _context.Cache["WebsiteLicenseReminder"] as string;
            if (!string.IsNullOrEmpty(lastReminder))
            {
                log.DebugFormat("Last trail reminder was too recent. Don't bother the user. Last check was at {0}", lastReminder);
                return;
            }

            // With zero or fewer days left, nothing is logged and no reminder entry is cached, so
            // the next check evaluates again.
            if (daysLeftInEval <= 0)
                return;

            // Placeholders get the machine name, the days left and the product display name, in
            // that order.
            string message = string.Format(
                ValteMex.Orion.Core.Strings.Resources.LIBCODE_VB0_1 + ValteMex.Orion.Core.Strings.Resources.LIBCODE_VB0_2,
                Environment.MachineName, daysLeftInEval, displayName);
            log.Info(message);
            BusinessLayerOrionEvent.WriteEvent(message, CoreEventTypes.LicensingEventType);

            TimeSpan interval = TimeSpan.FromHours(12);
            lastReminder = DateTime.Now.ToString();
            // Cached only after the event is written, so reminders come at most every twelve hours
            // while the trial lasts.
            _context.Cache.Insert("WebsiteLicenseReminder", lastReminder, null, DateTime.UtcNow.Add(interval), Cache.NoSlidingExpiration, CacheItemPriority.NotRemovable, null);
            log.InfoFormat("Trial License Reminder completed at {0}.  Next check will be in {1} hours.", lastReminder, interval.TotalHours);
        }
    }
}
