/*
 * Whether an inventory could query the device; results start as Success.
 */
namespace ValteMex.Orion.Pollers.Framework
{
    public enum ResultState
    {
        Success,
        Failed
    }
}
