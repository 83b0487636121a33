namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// How a custom poller's values are collected and shown: a rate, a raw value, a bit status,
    /// an event count, or a table (array) of rows.
    /// </summary>
    public enum CustomPollerType
    {
        DiscreteRate,
        DiscreteRaw,
        BitStatus,
        EventCount,
        ARRAY
    }
}
