/*
 * Marked obsolete; holds an address and a resolved address as two independent Uri values,
 * serialized from private fields and freely settable through the properties.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    [System.Obsolete]
    [DataContract(Name="TargetNode", Namespace="http://schemas.valtemex.com/2007/10/jobengine")]
    public class TargetNode
    {
        [DataMember(Name = "Address", Order = 1)]
        private Uri address;

        /// <summary>
        /// Nothing keeps this in step with Address, and either may be null.
        /// </summary>
        [DataMember(Name = "ResolvedAddress", Order = 1)]
        private Uri resolvedAddress;

        ///<summary>
        ///Returns the node address.
        ///</summary>
        public Uri Address
        {
            get 
            { 
                return address; 
            }
            set
            {
                address = value;
            }
        }

        public Uri ResolvedAddress
        {
            get
            {
                return resolvedAddress;
            }
            set
            {
                resolvedAddress = value;
            }
        }
    }
}
