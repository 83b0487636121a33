namespace ValteMex.Orion.NPM.Web
{
    /// <summary>
    /// A page or control that shows one interface.
    /// </summary>
    public interface IInterfaceProvider
    {
        Interface Interface { get; }
    }
}
