namespace ValteMex.Orion.Web.UI
{
    /// <summary>
    /// A page that hosts resources.
    /// </summary>
    public interface IResourceContainer
    {
    }
}
