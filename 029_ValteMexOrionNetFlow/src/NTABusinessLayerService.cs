/*
 * Serves license details and collector maintenance through a single WCF service instance. License
 * data is read from the shared AppContext license manager. Collector updates and deletions are
 * passed to a DAL resolved from the injected provider, and any failure is logged and rethrown.
 * Unknown-traffic notification resets go to the receiver object from AppContext.
 */
using System.Reflection;
using System.ServiceModel;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Contracts;
using System;


namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Single plus Multiple means one object handles every call and calls may run in parallel, so
    /// any state added here must be safe to share across threads; exception details are also sent
    /// back to clients in faults.
    /// </summary>
    [ServiceBehavior(
		InstanceContextMode = InstanceContextMode.Single, 
        IncludeExceptionDetailInFaults = true,
        AutomaticSessionShutdown = true,  
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class NTABusinessLayerService : INTABusinessLayerService, IDisposable, ICollectorServicesDAL
    {
        private static readonly Log _log = new Log();
        private IDALProvider _dalProvider;

        public NTABusinessLayerService(IDALProvider dalProvider)
        {
            _dalProvider = dalProvider;
        }

        /// <summary>
        /// Returns a filled LicenseInfo only while the license is valid; otherwise it returns a
        /// default-constructed one.
        /// </summary>
        public LicenseInfo GetLicenseInfo()
        {
            if (AppContext.LicenseManagerInstance.HasValidLicense)
            {
                return new LicenseInfo(Assembly.GetExecutingAssembly().GetName().Version, 0,
                                       AppContext.LicenseManagerInstance.IsEvaluationOrTempKey,
                                       AppContext.LicenseManagerInstance.TimeRemaining,
                                       AppContext.LicenseManagerInstance.LicensedComponentsCount);
            }
            else
            {
                return new LicenseInfo();
            }
        }

        #region ICollectorServices

        /// <summary>
        /// The DAL is fetched from the provider on every call instead of being cached in the
        /// service.
        /// </summary>
        public void UpdatedCollectorService(string serverName, string port)
        {
            PerformDALAction(()=> _dalProvider.GetDAL<ICollectorServicesDAL>().UpdatedCollectorService(serverName, port));
        }

        public void DeleteCollectorService(string serverName)
        {
            PerformDALAction(()=> _dalProvider.GetDAL<ICollectorServicesDAL>().DeleteCollectorService(serverName));
        }

        #endregion ICollectorServices

        /// <summary>
        /// Logs the full exception text, then uses a bare throw so the caller gets the original
        /// exception and stack trace.
        /// </summary>
        private void PerformDALAction(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Following exception thrown during Deleting of Collectors: {0}", ex.ToString());
                throw;
            }
        }

        public void ResetUnknownTrafficNotifications(string accountId)
        {
            // Sets the configured UI culture on the current thread before forwarding the reset.
            LocaleHelper.UseUICultureFromConfiguration(System.Threading.Thread.CurrentThread);

            var notificationManager = AppContext.ReceiverAppObject;
            notificationManager.ResetUnknownTrafficNotifications(accountId);
        }

        #region IDispose implementation

        /// <summary>
        /// Does nothing; the DAL provider is kept and not released.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
