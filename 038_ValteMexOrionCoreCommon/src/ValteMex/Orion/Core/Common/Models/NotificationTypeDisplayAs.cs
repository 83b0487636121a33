namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// How the notification bar shows the items of a kind.
    /// </summary>
    public enum NotificationTypeDisplayAs
    {
        OneItemOnlyByLastDate,
        OneMessageForAllItems,
        Each
    }
}
