namespace ValteMex.Orion.Discovery.Contract
{
    /// <summary>
    /// How an endpoint is reached over one protocol.
    /// </summary>
    public abstract class DiscoveredProtocolContext
    {
    }
}
