using System;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.Contracts
{
    /// <summary>
    /// A licence report; one made with no arguments reports no valid licence.
    /// </summary>
    [DataContract]
    public class LicenseInfo : ILicenseInfo
    {
        public LicenseInfo()
        {
        }

        public LicenseInfo(Version version, int licenseLevel, bool isEvaluationKey, int daysRemaining, int licensedElementsCount)
        {
            Version = version;
            LicenseLevel = licenseLevel;
            IsValid = true;
            IsEvaluationKey = isEvaluationKey;
            DaysRemaining = daysRemaining;
            LicensedElementsCount = licensedElementsCount;
        }

        [DataMember] public Version Version { get; private set; }
        [DataMember] public int LicenseLevel { get; private set; }
        [DataMember] public bool IsValid { get; private set; }
        [DataMember] public bool IsEvaluationKey { get; private set; }
        [DataMember] public int DaysRemaining { get; private set; }
        [DataMember] public int LicensedElementsCount { get; private set; }

        /// <summary>No valid licence, or an evaluation one with no days left.</summary>
        public bool IsExpired
        {
            get { return !IsValid || (IsEvaluationKey && DaysRemaining <= 0); }
        }
    }
}
