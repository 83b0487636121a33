using System;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// A module's licence does not allow what was asked.
    /// </summary>
    [Serializable]
    public class ModuleLicenseException : Exception
    {
        public ModuleLicenseException(string message)
            : base(message)
        {
        }
    }
}
