namespace ValteMex.Orion.NetFlow.Packet_Parsers.V9Options
{
    /// <summary>
    /// Common interface that all V9OptionRecord must respect
    /// </summary>
    interface IV9FlowOption
    {
        /// <summary>
        /// This method returns unique combination for option since there are more different Option templates in V9 (see SNMPPoller.Packet_Parsers.V9Options.V9OptionRecords namespace)
        /// </summary>
        /// <returns>A string id</returns>
        string GetUniqueId();
    }
}
