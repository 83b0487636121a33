using System;

namespace ValteMex.Netflow.Contracts
{
    /// <summary>
    /// The NetFlow licence as the collector reports it.
    /// </summary>
    public interface ILicenseInfo
    {
        Version Version { get; }
        bool IsValid { get; }
        bool IsEvaluationKey { get; }
        bool IsExpired { get; }
        int DaysRemaining { get; }
        int LicensedElementsCount { get; }
    }
}
