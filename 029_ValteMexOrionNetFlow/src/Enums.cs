namespace ValteMex.Orion.NetFlow
{
    public enum AppSortColumn
    {
        Name = 0,
        Port,
        Protocol,
        GroupNameSrc,
        GroupNameDst
    }

    public enum NetFlowType
    {
        /// <summary>
        /// None is the default until the first packet from a node sets its flow type.
        /// </summary>
        None = 0,       // Not determined yet
        NetFlow,        // Cisco Original            
        SFlow,          // InMon sFlow         
        IPFIX,          // IPFlow IP flow
    }
}
