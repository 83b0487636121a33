/*
 * Application exception tagged with an IpamFaultType. MessageHelper.NewFaultException reads
 * FaultType from it to label the fault it builds; any other exception type is reported as Unknown.
 */
using System;
using System.Security.Permissions;
using ValteMex.Orion.IpSla.Contracts;

namespace ValteMex.IPAM.Contract
{
    public class IpamFaultException : ApplicationException
    {
        public IpamFaultType FaultType { get; protected set; }

        /// <summary>
        /// The parameterless form sets the type to Unknown and keeps the base exception's default
        /// message.
        /// </summary>
        public IpamFaultException() : this(IpamFaultType.Unknown)
        {
        }

        public IpamFaultException(IpamFaultType faultType)
        {
            FaultType = faultType;
        }

        public IpamFaultException(IpamFaultType faultType, String message) : base(message)
        {
            FaultType = faultType;
        }

        public IpamFaultException(IpamFaultType faultType, String message, Exception innerException) : base(message, innerException)
        {
            FaultType = faultType;
        }
    }
}
