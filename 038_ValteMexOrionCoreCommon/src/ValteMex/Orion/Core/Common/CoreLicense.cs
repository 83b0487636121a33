using System;
using ValteMex.LicenseServer;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// The licence of one area of the product, as the licence store answers for it.
    /// </summary>
    public class CoreLicense
    {
        private static readonly Log _log = new Log();
        private readonly LicensedArea _area;

        public CoreLicense(LicensedArea area)
        {
            _area = area;
        }

        /// <summary>
        /// Raised when the area runs on an evaluation licence, with the days it has left.
        /// </summary>
        public event EventHandler<TrialLicenseReminderEventArgs> TrialLicenseReminder;

        public string ProductDisplayName
        {
            get { return "Orion " + _area; }
        }

        /// <summary>
        /// Throws <see cref="LicenseException"/> unless the licence store allows the area.
        /// </summary>
        public void CheckLicense()
        {
            if (!LicenseStore.IsFeatureAllowed(_area.ToString()))
            {
                _log.ErrorFormat("No licence for {0}", _area);
                throw new LicenseException(string.Format("{0} is not licensed", ProductDisplayName));
            }
        }
    }
}
