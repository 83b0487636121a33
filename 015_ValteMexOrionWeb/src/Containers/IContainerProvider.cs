/*
 * Extends the net object provider contract with a read-only Container property.
 */
using ValteMex.Orion.Web.UI;

namespace ValteMex.Orion.Web.Containers
{
    public interface IContainerProvider : INetObjectProvider
    {
        Container Container { get; }
    }
}
