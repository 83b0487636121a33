/*
 * Pass-through node name adapter: AdjustName ignores the node id and returns the given name
 * unchanged.
 */
using ValteMex.Orion.Core.Common;
using System.Web.SessionState;
using ValteMex.Logging;

namespace ValteMex.Orion.Web.NpmAdapters
{
    internal class DummyNodeNameAdapter : INodeNameAdapter
    {
        #region INodeNameAdapter Members

       public string AdjustName(string originalName, int nodeId)
        {
            return originalName;
        }

        #endregion
    }
}
