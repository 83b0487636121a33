/*
 * Serializable fault body for WCF faults. Three private fields are data members with fixed wire
 * names and order, and they are exposed only through read-only properties. The only code that
 * writes them is SetExceptionInfo, which records a fault type together with an exception's message
 * and stack trace.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.IpSla.Contracts;

namespace ValteMex.IPAM.Contract
{
    [DataContract(Name = "IpamFaultContract", Namespace = "http://ipam-contracts.example/2009/08/IPAM")]
    public class IpamFaultContract
    {
        [DataMember(Name = "FaultType", Order = 1)]
        private IpamFaultType _faultType;
        [DataMember(Name = "Message", Order = 2)]
        private string _message;
        [DataMember(Name = "StackTrace", Order = 3)]
        private string _stackTrace;

        public string Message
        {
            get { return _message; }
        }

        public IpamFaultType FaultType
        {
            get { return _faultType; }
        }

        public string StackTrace
        {
            get { return _stackTrace; }
        }

        /// <summary>
        /// Precondition: ex must be non-null. MessageHelper.NewFaultException calls this method by
        /// reflection, passing the exception it is turning into a fault.
        /// </summary>
        public void SetExceptionInfo(IpamFaultType faultType, Exception ex)
        {
            _faultType = faultType;
            _message = ex.Message;
            _stackTrace = ex.StackTrace;
        }
    }
}
