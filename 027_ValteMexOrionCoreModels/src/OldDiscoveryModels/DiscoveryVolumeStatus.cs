/*
 * Marks whether a discovered volume has been imported or not.
 */
namespace ValteMex.Orion.Core.Models.OldDiscoveryModels
{
  public enum DiscoveryVolumeStatus
  {
    Imported,
    NotImported
  }

}
