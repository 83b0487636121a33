using System;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// The licence does not allow what was asked.
    /// </summary>
    [Serializable]
    public class LicenseException : Exception
    {
        public LicenseException(string message)
            : base(message)
        {
        }
    }
}
