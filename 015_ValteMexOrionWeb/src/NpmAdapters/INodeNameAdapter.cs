/*
 * Adapter that returns an adjusted name from an original name and a node ID.
 */
namespace ValteMex.Orion.Web.NpmAdapters
{
    public interface INodeNameAdapter
    {
        string AdjustName(string originalName, int nodeId);
    }
}
