namespace ValteMex.Orion.Web.Reporting
{
    /// <summary>
    /// The range of valid values
    /// </summary>
    public enum OrionReportFieldValidRange
    {
        /// <summary>
        /// All takes any value, ZeroAndAbove allows zero, and Positive does not.
        /// </summary>
        All,
        ZeroAndAbove,
        Positive
    }
}
