using System;

namespace ValteMex.Netflow.Common.Licensing
{
    /// <summary>
    /// The state of the NetFlow licence.
    /// </summary>
    public interface ILicensing
    {
        ulong GetFeature(string featureName);
        bool IsEvaluationOrTempKey { get; }
        bool HasValidLicense { get; }
        DateTime Expiration { get; }
        bool Expired { get; }
        /// <summary>Days left.</summary>
        int TimeRemaining { get; }
        /// <summary>How many elements (interfaces) may be monitored.</summary>
        int LicenseLimit { get; }
        InstallTypes InstallType { get; }
    }
}
