namespace ValteMex.Orion.Web.Reporting
{
    /// <summary>
    /// Header group alignment in the cell
    /// </summary>
	public enum OrionReportFieldGroupHeaderAlignment
	{
        /// <summary>
        /// Left
        /// </summary>
        Left,

        /// <summary>
        /// Right
        /// </summary>
        Right,

        /// <summary>
        /// Center
        /// </summary>
		Center,
	};
}
