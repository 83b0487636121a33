using System;
using ValteMex.Logging;
using ValteMex.Netflow.Strings;
using SWNetflow = ValteMex.Netflow.Contracts;

namespace ValteMex.Netflow.Web.Utility
{
    /// <summary>
    /// Provides helped methods for acheiving information about registered licenses.
    /// </summary>
    public static class LicenseHelper
    {
        /// <summary>
        /// Only assigned when a valid key is loaded; demo mode and ResetState leave the last loaded
        /// value in place.
        /// </summary>
        private static bool _isEval;
        private static bool _isLicensed;
        private static string _licenseMessage;
        private static int _evalDaysLeft;
        /// <summary>
        /// MinValue makes the first TryLoadLicenseInfo call always query the business layer.
        /// </summary>
        private static DateTime _licnceLastChecked = DateTime.MinValue;
        private static TimeSpan _licnceValidity = TimeSpan.FromMinutes(5);
        private static bool _exceptionThrown;
        private static IRunModeInfo _runModeInfoProvider = new RunModeInfo();

        /// <summary>
        /// Gets or sets the license check interval, e.g. the amount of time between subsequent checks for new information in the license file, i.e. license updates.
        /// </summary>
        public static TimeSpan LicenseCheckInterval
        {
            set { _licnceValidity = value; }
        }

        /// <summary>
        /// Gets or sets the runmode information provider which is used to determin if we are in demo mode or in normal mode.
        /// </summary>
        public static IRunModeInfo RunModeInfoProvider
        {
            set { _runModeInfoProvider = value; }
        }

        /// <summary>
        /// Resets the internal state of this helper to its initalized, and uncached, state. Usefull when force updateing information about registered licenses.
        /// </summary>
        public static void ResetState()
        {
            _licnceLastChecked = DateTime.MinValue;
            _isLicensed = false;
            _evalDaysLeft = 0;
            _licenseMessage = String.Empty;
            _exceptionThrown = false;
        }
		
		private static Log _log = new Log();

		/// <summary>
		/// Gets if the registered license is an evaluation license.
		/// </summary>
		public static bool IsEval
		{
			get
			{
                TryLoadLicenseInfo(); 
				return _isEval;
			}
		}


        /// <summary>
        /// Makes sure license information is upto date. It will respect the license check interval. 
        /// </summary>
		public static void TryLoadLicenseInfo()
		{
		    // Demo mode skips the cache and the business layer on every call and forces a licensed
		    // state with an effectively unlimited day count.
		    if (_runModeInfoProvider.IsDemo)
		    {
                //we are in demo mode, ignore the license key
                //simulate a valid license
                _isLicensed = true;
                // Int32.MaxValue keeps the "days left > 0" test in IsLicensed true without a real
                // key.
                _evalDaysLeft = Int32.MaxValue;
		        return;
		    }

			// Cached result is reused only while it is younger than the check interval; a failed
			// load is retried on the next call regardless of age.
			if ((_licnceLastChecked >= DateTime.Now.Subtract(_licnceValidity)) && !_exceptionThrown)
		    {
                //we do not need to update our internal license state, it should have been verified within the specified interval
                return;
		    }
		    
			// Timestamp is taken before the call, so a slow or failing lookup still counts as a
			// check for the interval.
			_licnceLastChecked = DateTime.Now;
			_exceptionThrown = false;
		    SWNetflow.ILicenseInfo licenseInfo;
			try
			{
			    licenseInfo = BusinessLayerHelper.GetLicenseInfo();	
					
				_isLicensed = licenseInfo.IsValid;
				
				if (_isLicensed)
				{
					_isEval = licenseInfo.IsEvaluationKey;
					_evalDaysLeft = licenseInfo.DaysRemaining;

					// An expired key is reported as unlicensed even though IsValid was true; the
					// eval fields keep the values just read.
					if (licenseInfo.IsExpired)
					{
						_isLicensed = false;
						_licenseMessage = Resources.NTALIBCODE_VB1_11;
					}
				}
				else
				{
					_isLicensed = false;
					_licenseMessage = Resources.NTALIBCODE_VB1_12;
				}
			}
            catch (Exception ex)
			{
				_isLicensed = false;
				_log.ErrorFormat("Load license failed: {0}", ex.Message);
                _licenseMessage = Resources.NTALIBCODE_VB1_13;
                _exceptionThrown = true;
			}
			
		}
		
		/// <summary>
		/// Gets if there is any problems with the currently loaded license. <see cref="LicenseMessage"/>
		/// will holde the information about wether or not there is a problem with the license.
		/// </summary>
		public static bool IsLicensed
		{
			get
			{
                TryLoadLicenseInfo();
                // Both conditions are required: a valid non-expired key with zero days remaining
                // still reads as unlicensed.
                return _isLicensed && _evalDaysLeft > 0;
			}
		}

        /// <summary>
        /// Gets a value indicating wether or not there was any failure loading the license information.
        /// </summary>
        /// <value><c>true</c> if failed to communicate with license resolver; otherwise, <c>false</c>.</value>
        public static bool CommunicationFailed
        {
            get
            {
                TryLoadLicenseInfo();

                return _exceptionThrown;
            }
        }
		
		/// <summary>
		/// Gets a message if the loaded license is not valid.
		/// </summary>
		/// <value>A message containing information about license issues.</value>
		public static string LicenseMessage
		{
			get
			{
                TryLoadLicenseInfo();
				// Only a licensed state rebuilds the message; otherwise the message stored by the
				// last load is returned unchanged.
				if (_isLicensed)
				{
					if (!_isEval)
					{
                        return Resources.NTALIBCODE_VB1_14;
					}
					
					int daysLeft = _evalDaysLeft;
					if( daysLeft > 0)
					{
                        // Overwrites the cached message as a side effect, so later reads see the
                        // days-left text until the next load.
                        _licenseMessage = "";
                        _licenseMessage += String.Format(Resources.NTALIBCODE_VB1_15, daysLeft.ToString());
 					}
					else
					{
                        _licenseMessage = Resources.NTALIBCODE_VB1_11;
					}
				}

				return _licenseMessage;
			}
		}

	    /// <summary>
	    /// Checks whether the Current user has rights to perform the management operation
	    /// </summary>
	    /// <param name="profileAllowAdmin"><c>true</c> if user rights allow to perform the operation; otherwise <c>false</c>.</param>
	    /// <returns><c>true</c> if management operation is allowed; otherwise <c>false</c>.</returns>
	    public static bool IsAllowed(bool profileAllowAdmin)
        {
            return IsAllowedInternal(profileAllowAdmin, IsLicensed, _runModeInfoProvider.IsDemo);
        }

        /// <summary>
        /// Checks whether the Current user has rights to perform the management operation and defines the reaction to reject
        /// </summary>
        /// <param name="profileAllowAdmin"><c>true</c> if user rights allow to perform the operation; otherwise <c>false</c>.</param>
        /// <param name="isLicensed"></param>
        /// <param name="isDemoServer"></param>
        /// /// <returns><c>true</c> if management operation is allowed; otherwise <c>false</c>.</returns>
        internal static bool IsAllowedInternal(bool profileAllowAdmin, bool isLicensed, bool isDemoServer)
		{
            // && binds tighter than ||, so this is (admin and licensed) or demo; a demo server
            // allows the action even without admin rights.
            return profileAllowAdmin && isLicensed || isDemoServer;
		}
	}
}
