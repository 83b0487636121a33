/*
 * Counts a node's cached templates and restores the cached templates.
 */
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    internal interface IFlowTemplateManager
    {
        int GetCachedTemplateCount(int nodeId);
        void RestoreCachedTemplates();
    }
}
