namespace ValteMex.Orion.Web.Reporting
{
    /// <summary>
    /// Sort direction
    /// </summary>
    public enum OrionReportSortDirection
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Ascending
        /// </summary>
        Ascending,

        /// <summary>
        /// Descending
        /// </summary>
        Descending
    }
}
