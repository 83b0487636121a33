using System;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Raised by <see cref="CoreLicense.CheckLicense"/> for an evaluation licence.
    /// </summary>
    public class TrialLicenseReminderEventArgs : EventArgs
    {
        public TrialLicenseReminderEventArgs(int daysLeft)
        {
            DaysLeft = daysLeft;
        }

        public int DaysLeft { get; private set; }
    }
}
