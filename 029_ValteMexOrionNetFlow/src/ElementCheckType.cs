namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Used by template schemas to define which elements are required for a schema, and which are optional. 
    /// </summary>
    public enum ElementCheckType
    {
        /// <summary>
        /// Mandatory is the first value, so it is also the default.
        /// </summary>
        Mandatory,
        Optional
    }
}
