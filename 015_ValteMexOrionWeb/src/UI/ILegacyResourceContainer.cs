namespace ValteMex.Orion.Web.UI
{
    /// <summary>
    /// A page that hosts resources the old way, without the current UI framework.
    /// </summary>
    public interface ILegacyResourceContainer
    {
    }
}
