namespace ValteMex.NPM.Common.Models.Discovery
{
    /// <summary>
    /// A tree item that stands for the pollers whose type starts with <see cref="Identifier"/>.
    /// </summary>
    public interface IDiscoveredPollerIdentifier
    {
        string Identifier { get; }
    }
}
