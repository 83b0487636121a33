namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// The kind of a resource found on a node by the add-node wizard's list-resources step.
    /// </summary>
    public enum ResourceType
    {
        Interface,
        InterfaceGroup,
        Volume,
        Memory
    }
}
