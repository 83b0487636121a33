using System;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.IPAM.BusinessObjects.DNS
{
    /// <summary>
    /// This is the DNS types.
    /// </summary>
    public enum SupportedTypes : ushort
    {
        /// <summary>
        /// host IPv4 address
        /// </summary>
        A = Type.A,
        ///<summary>
        /// host IPv6 address 
        ///</summary>
        AAAA = Type.AAAA,
        /// <summary>
        /// mail exchange 
        /// </summary>
        MX = Type.MX,
        /// <summary>
        /// canonical name for an alias 
        /// </summary>
        CNAME = Type.CNAME,
        /// <summary>
        /// domain name pointer 
        /// </summary>
        PTR = Type.PTR,
    }

    /// <summary>
    /// This is the DNS classes.
    /// </summary>
    public enum QClass : ushort
    {
        ///<summary>
        /// the Internet 
        ///</summary> 
        IN = Class.IN,
        ///<summary>
        /// the CSNET class (Obsolete 
        /// - used only for examples in 
        /// some obsolete RFCs)
        ///</summary> 
        CS = Class.CS,
        ///<summary>
        ///the CHAOS class 
        ///</summary>
        CH = Class.CH,
        ///<summary>
        ///Hesiod 
        ///</summary>
        HS = Class.HS,
        ///<summary>
        /// any class 
        ///</summary>
        ANY = 255
    }
}
