namespace ValteMex.Orion.NPM.Web
{
    /// <summary>
    /// A page or control that shows one node.
    /// </summary>
    public interface INodeProvider
    {
        Node Node { get; }
    }
}
