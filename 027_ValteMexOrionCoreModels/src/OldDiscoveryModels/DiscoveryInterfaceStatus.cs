/*
 * Marks whether a discovered interface has been imported or not.
 */
namespace ValteMex.Orion.Core.Models.OldDiscoveryModels
{
  public enum DiscoveryInterfaceStatus
  {
    Imported,
    NotImported
  }
}
