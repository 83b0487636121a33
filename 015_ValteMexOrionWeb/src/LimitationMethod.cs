namespace ValteMex.Orion.Web
{
    /// <summary>
    /// This is an enum that determines which way the resource can be limitted
    /// so that it can be disallowed to resource designer to change such property.
    /// </summary>
    public enum LimitationMethod
    {
        /// <summary>
        /// The property can be limitted using Selection panel
        /// </summary>
        Selection = 0,

        /// <summary>
        /// Property can be limitted using checkbox
        /// </summary>
        Checkbox = 1,

        /// <summary>
        /// Property can be limited using search pattern
        /// </summary>
        Pattern = 2,
    }
}
