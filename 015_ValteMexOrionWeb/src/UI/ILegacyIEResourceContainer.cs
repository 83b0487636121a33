namespace ValteMex.Orion.Web.UI
{
    /// <summary>
    /// A page that hosts resources in the layout of old Internet Explorer versions.
    /// </summary>
    public interface ILegacyIEResourceContainer
    {
    }
}
