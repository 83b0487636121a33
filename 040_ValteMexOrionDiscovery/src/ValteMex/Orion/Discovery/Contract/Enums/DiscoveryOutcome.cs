/*
 * Outcomes that an ActivityResult reports; InventoryStep's basic result uses SuccessfulInventory.
 */
namespace ValteMex.Orion.Discovery.Contract.Enums
{
    public enum DiscoveryOutcome
    {
        SuccessfulInventory,
        NoDiscoveryInformation,
        Warning,
        UnexpectedError
    }
}
