namespace ValteMex.Orion.Web.Reporting
{
    /// <summary>
    /// Content alignment in the cell
    /// </summary>
    public enum OrionReportFieldAlignment
    {
        /// <summary>
        /// Left
        /// </summary>
        Left,

        /// <summary>
        /// Center
        /// </summary>
        Center,

        /// <summary>
        /// Right
        /// </summary>
        Right
    };
}
