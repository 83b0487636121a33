namespace ValteMex.Orion.Web.Reporting
{
    /// <summary>
    /// Report orientation
    /// </summary>
    public enum OrionReportOrientation
    {
        /// <summary>
        /// Landscape
        /// </summary>
        Landscape,

        /// <summary>
        /// Portrait
        /// </summary>
        Portrait
    }
}
