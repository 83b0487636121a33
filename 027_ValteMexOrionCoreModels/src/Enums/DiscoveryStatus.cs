/*
 * Enumerates discovery scheduling and progress states; not marked for data-contract serialization.
 */
namespace ValteMex.Orion.Core.Models.Enums
{
  public enum DiscoveryStatus
  {
    Unknown,
    InProgress,
    Finished,
    Error,
    NotScheduled,
    Scheduled,
    NotCompleted,
    Canceling
  }
}
