using System;
using ValteMex.LicenseServer;

namespace ValteMex.Netflow.Common.Licensing
{
    /// <summary>
    /// The NetFlow licence as the licence store tells it.
    /// </summary>
    public class Licensing : ILicensing
    {
        /// <summary>Name of the NetFlow feature in the licence store.</summary>
        public const string FeatureName = "NetFlow";

        public ulong GetFeature(string featureName)
        {
            return LicenseStore.IsFeatureAllowed(featureName) ? (ulong)LicenseStore.GetMaxElementCount(featureName) : 0UL;
        }

        public bool IsEvaluationOrTempKey
        {
            get { return false; }
        }

        public bool HasValidLicense
        {
            get { return LicenseStore.IsFeatureAllowed(FeatureName); }
        }

        /// <summary>A licence the store refuses has already expired.</summary>
        public DateTime Expiration
        {
            get { return HasValidLicense ? DateTime.MaxValue : DateTime.MinValue; }
        }

        public bool Expired
        {
            get { return !HasValidLicense; }
        }

        public int TimeRemaining
        {
            get { return HasValidLicense ? int.MaxValue : 0; }
        }

        public int LicenseLimit
        {
            get { return LicenseStore.GetMaxElementCount("Interfaces"); }
        }

        public InstallTypes InstallType
        {
            get { return LicenseHelper.OrionInstallationType; }
        }
    }
}
