namespace ValteMex.Orion.Web.Reporting
{
    /// <summary>
    /// The top mode
    /// </summary>
    public enum OrionReportTopMode
    {
        /// <summary>
        /// Count takes the top N rows, Percent takes the top N percent.
        /// </summary>
        All,
        Count,
        Percent
    };
}
