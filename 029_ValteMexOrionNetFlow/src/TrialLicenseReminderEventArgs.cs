using System;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Parameters for TrialLicenseReminder event
    /// </summary>
    public sealed class TrialLicenseReminderEventArgs : EventArgs
    {
        /// <summary>
        /// Stored as given; no range check is made.
        /// </summary>
        private int daysLeft;
        /// <summary>
        /// Constructor for TrialLicenseReminderEventArgs class
        /// </summary>
        /// <param name="daysLeft">Number of days left for trial.</param>
        public TrialLicenseReminderEventArgs(int daysLeft) :
            base()
        {
            this.daysLeft = daysLeft;
        }
        ///<summary>
        /// Number of days left for trial.
        ///</summary>
        public int DaysLeft
        {
            get { return daysLeft; }
        }
    }
}
