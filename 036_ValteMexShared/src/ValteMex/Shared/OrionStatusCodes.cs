namespace ValteMex.Shared
{
    /// <summary>
    /// Status ids of the status table.
    /// </summary>
    public enum OrionStatusCodes
    {
        UNKNOWN = 0,
        UP = 1,
        WARNING = 3
    }
}
