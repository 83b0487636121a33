namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Indicates whether to sort a dimension listing in descending/ascending order when
    /// retrieving flows from the engine.
    /// </summary>
    public enum SortStyle
    {
        /// <summary>
        /// None leaves the order to the data source.
        /// </summary>
        None,
        Ascending,
        Descending
    }
}
