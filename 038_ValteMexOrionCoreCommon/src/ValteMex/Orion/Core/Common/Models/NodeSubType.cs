namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// How a node is polled (the Nodes.ObjectSubType column).
    /// </summary>
    public enum NodeSubType
    {
        ICMP,
        SNMP,
        WMI
    }
}
