using System;

namespace ValteMex.Orion.Web.InformationService
{
    /// <summary>
    /// A SWQL query the information service refused, with the cause read from its fault.
    /// </summary>
    [Serializable]
    public class SwisQueryException : Exception
    {
        public enum Reason
        {
            Unknown,
            LicensingError
        }

        public SwisQueryException(string message, Reason cause, Exception innerException)
            : base(message, innerException)
        {
            Cause = cause;
        }

        public Reason Cause { get; private set; }
    }
}
