namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Event type ids of the Events table under which the core records its messages.
    /// </summary>
    public static class CoreEventTypes
    {
        public const int LicensingEventType = 1000;
    }
}
