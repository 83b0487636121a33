namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// The parts of the product a licence covers; the name is the feature asked of the licence store.
    /// </summary>
    public enum LicensedArea
    {
        WebServer
    }
}
