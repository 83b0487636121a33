namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// An object that can say its own identifier.
    /// </summary>
    public interface IGetIdentifier<T>
    {
        T ID { get; }
    }
}
