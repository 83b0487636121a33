/*
 * Describes a selection choice: its shown name, sort order, type name and select action.
 */
namespace ValteMex.Orion.Core.Models.Interfaces
{
    public interface ISelectionType
    {
        string DisplayName { get; set; }
        uint Order { get; set; }
        string TypeName { get; }
        Discovery.SelectActionType ActionType { get; set; }
    }
}
