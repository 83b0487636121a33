namespace ValteMex.Netflow.Reporting
{
    /// <summary>
    /// The account limitations of the current user as AND conditions on Nodes and Interfaces.
    /// </summary>
    internal interface ILimitationsFilterBuilder
    {
        string GetLimitationsFilter();
    }
}
