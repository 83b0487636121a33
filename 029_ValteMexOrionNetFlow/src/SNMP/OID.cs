/*
 * Collects SNMP object identifier strings as named public constants, grouped into nested static
 * classes by vendor. Because they are const, callers in other assemblies keep the old value until
 * recompiled.
 */
namespace ValteMex.Orion.NetFlow.SNMP
{
    public static class OID
    {
        public static class Alcatel
        {
            public const string vRtrIfGlobalIndexvRtrIfIndex = "1.3.6.1.4.1.6527.3.1.2.3.37.1.2"; // vRtr.vRtrIfTable.vRtrIfEntry.vRtrIfIndex                
        }

        /// <summary>
        /// Entries are ordered by shared table prefix; within each group only the final arc
        /// differs, for example the first three end in 2, 3 and 4 under the same prefix.
        /// </summary>
        public static class CBQoS
        {
            public const string cbQosIfType = "1.3.6.1.4.1.9.9.166.1.1.1.1.2"; 
            public const string cbQosPolicyDirection = "1.3.6.1.4.1.9.9.166.1.1.1.1.3"; 
            public const string cbQosIfIndex = "1.3.6.1.4.1.9.9.166.1.1.1.1.4"; // cbQosPolicyIndex
            
            public const string cbQosConfigIndex = "1.3.6.1.4.1.9.9.166.1.5.1.1.2"; // cbQosPolicyMap, OID 1.3.6.1.4.1.9.9.166.1.5.1.1.2 
            public const string cbQosObjectsType = "1.3.6.1.4.1.9.9.166.1.5.1.1.3"; 
            public const string cbQosParentObjectsIndex = "1.3.6.1.4.1.9.9.166.1.5.1.1.4";

            public const string cbQosPolicyMapName = "1.3.6.1.4.1.9.9.166.1.6.1.1.1";
            public const string cbQosPolicyMapDesc = "1.3.6.1.4.1.9.9.166.1.6.1.1.2";

            public const string cbQosCMName = "1.3.6.1.4.1.9.9.166.1.7.1.1.1";
            public const string cbQosCMDesc = "1.3.6.1.4.1.9.9.166.1.7.1.1.2";
            public const string cbQosCMInfo = "1.3.6.1.4.1.9.9.166.1.7.1.1.3";

            public const string cbQosCMPrePolicyByte64 = "1.3.6.1.4.1.9.9.166.1.15.1.1.6";
            public const string cbQosCMPostPolicyByte64 = "1.3.6.1.4.1.9.9.166.1.15.1.1.10";
            public const string cbQosCMDropByte64 = "1.3.6.1.4.1.9.9.166.1.15.1.1.17";            
            public const string cbQosCMNoBufDropPkt64 = "1.3.6.1.4.1.9.9.166.1.15.1.1.21";
        }

        /// <summary>
        /// Single-entry vendor group, like Alcatel.
        /// </summary>
        public static class Huawei
        {
            public const string hwifNet32BitIndex = "1.3.6.1.4.1.2011.5.25.110.1.2.1.2";  
        }
    }
}
