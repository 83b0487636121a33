namespace ValteMex.Orion.Pollers.Framework
{
    /// <summary>
    /// An inventory that tells how far it got, in percent.
    /// </summary>
    public interface IInventoryProgress
    {
        double Progress { get; }
    }
}
