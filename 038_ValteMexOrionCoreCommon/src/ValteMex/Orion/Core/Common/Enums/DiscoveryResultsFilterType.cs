namespace ValteMex.Orion.Core.Common.Enums
{
    /// <summary>
    /// What the filter value of a discovery results query compares with.
    /// </summary>
    public enum DiscoveryResultsFilterType
    {
        None,
        DateOfFinished,
        ProfileID,
        MachineType
    }
}
