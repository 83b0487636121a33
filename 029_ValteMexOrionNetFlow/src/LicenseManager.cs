/*
 * Wraps an ILicensing object, exposing its values as read-only properties and enforcing them in
 * CheckLicenseStatus. The check logs a license dump at info level. It then throws
 * NetFlowLicenseException when the license is invalid or expired. For a non-evaluation key it also
 * throws when the install type differs from Orion's or is SAM. For an NPM install it throws when
 * the interface count from the NPM business layer differs from the license limit. For evaluation
 * or temporary keys it raises TrialLicenseReminder at most about once a day, tracked in
 * lastTrialReminderTime.
 */
using System;
using System.Text;
using ValteMex.Logging;
using ValteMex.NPM.Common;
using ValteMex.Netflow.Common.Licensing;
using ValteMex.Netflow.Strings;

namespace ValteMex.Orion.NetFlow
{
    public class LicenseManager
    {
        private static readonly Log _log = new Log();

        public event EventHandler<TrialLicenseReminderEventArgs> TrialLicenseReminder;
        /// <summary>
        /// Starts one day and one minute in the past, so the first check on an evaluation key
        /// already sees at least a day elapsed and fires the reminder at once.
        /// </summary>
        private DateTime lastTrialReminderTime = DateTime.Now.AddDays(-1).AddMinutes(-1);

        ILicensing licensing;

        public ILicensing License
        {
            get{return licensing;}
        }

        public LicenseManager(ValteMex.Netflow.Common.Licensing.ILicensing _licensing)
        {
            licensing = _licensing;
        }

        /// <summary>
        /// The text is built only when info logging is on; with no valid license a single line is
        /// logged instead of the details.
        /// </summary>
        private void dumpLicenseInformation()
        {
            if (_log.IsInfoEnabled)
            {
                StringBuilder sb = new StringBuilder();
                if (HasValidLicense)
                {
                    ValteMex.Netflow.Common.Licensing.ILicensing info = licensing;
                    sb.AppendFormat("Has Valid License: {0}\r\n", info.HasValidLicense);
                    sb.AppendFormat("Is Eval: {0}\r\n", info.IsEvaluationOrTempKey);
                    sb.AppendFormat("Expiration date: {0}\r\n", info.Expiration);
                    sb.AppendFormat("Time Remaining: {0}\r\n", info.TimeRemaining);
                    sb.AppendFormat("License limit: {0}\r\n", info.LicenseLimit);
                    sb.AppendFormat("Install type: {0}\r\n", info.InstallType);
            
                }
                else
                    sb.AppendFormat("No valid license were found.\r\n");

                _log.Info(string.Concat("License Information:\r\n", sb));
            }
        }


        #region Properties

        public bool HasValidLicense
        {
            get { return licensing.HasValidLicense; }
        }

        public bool Expired
        {
            get { return licensing.Expired; }
        }

        public bool IsEvaluationOrTempKey
        {
            get { return licensing.IsEvaluationOrTempKey; }
        }

        public int TimeRemaining
        {
            get { return licensing.TimeRemaining; }
        }

        public int LicensedComponentsCount
        {
            get { return licensing.LicenseLimit; }
        }

        public InstallTypes InstallType
        {
            get { return licensing.InstallType; }
        }

        #endregion

        public void CheckLicenseStatus()
        {
            dumpLicenseInformation();
            if (!HasValidLicense)
                throw new NetFlowLicenseException(() => String.Format(Resources.NTALIBCODE_MM0_31, AppContext.HostName));
            // Validity is tested before expiry, and both before the reminder, so an invalid or
            // expired license throws without ever raising TrialLicenseReminder.
            if (Expired)
                throw new NetFlowLicenseException(() => String.Format(Resources.NTALIBCODE_MM0_32, AppContext.HostName));
            if (licensing.IsEvaluationOrTempKey)
            {
                DateTime now = DateTime.Now;
                if (now.Subtract(lastTrialReminderTime).TotalDays >= 1)
                {
                    // Stores now minus one minute, so the next reminder is due a minute early.
                    // Example: a reminder at 12:00 stores 11:59, and the next one fires on any
                    // check from 11:59 the following day.
                    lastTrialReminderTime = DateTime.Now.AddMinutes(-1);
                    if (TrialLicenseReminder != null)
                    {
                        TrialLicenseReminder(this, new TrialLicenseReminderEventArgs(licensing.TimeRemaining));
                    }
                }
            }
            if (!IsEvaluationOrTempKey)
            {
                // Throws when the license's install type differs from Orion's, or when it is SAM
                // even if the two match.
                if (InstallType != LicenseHelper.OrionInstallationType||InstallType==InstallTypes.SAM)
                {
                    _log.ErrorFormat("Orion install type:{0}, NTA install type: {1}", LicenseHelper.OrionInstallationType, InstallType);
                    throw new NetFlowLicenseException(()=>Resources.NTALIBCODE_MM0_33);
                }
                else
                    if (InstallType == InstallTypes.NPM)
                        {
                            try
                            {
                                using (NPMBusinessLayerProxy npm = NPMBusinessLayerProxy.CreateNPMBusinessLayerProxy(BusinessLayerExceptionHandler))
                                {
                                    int orionComponentsCount = npm.GetLicensedInterfaceCount();
                                    // NPM's -1 is mapped to int.MaxValue, so it compares equal
                                    // only when LicenseLimit is also int.MaxValue.
                                    if (orionComponentsCount == -1) orionComponentsCount = int.MaxValue;
                                    if (orionComponentsCount != LicensedComponentsCount)
                                    {
                                        _log.ErrorFormat("Orion components count:{0}, NTA components count: {1}", 
                                            orionComponentsCount, LicensedComponentsCount);
                                        throw new NetFlowLicenseException(()=>Resources.NTALIBCODE_MM0_34);
                                    }
                                }
                            }
                            catch (NetFlowLicenseException)
                            {
                                throw;
                            }
                            catch(Exception ex)
                            {
                                _log.ErrorFormat("Check orion license failed: {0}",ex.Message);
                            }
                    }
            }
        }


        /// <summary>
        /// Passed to the NPM proxy factory as its error callback; it logs the whole exception, not
        /// just its message.
        /// </summary>
        protected void BusinessLayerExceptionHandler(Exception ex)
        {
            _log.Error(ex);
        }
    }
}
