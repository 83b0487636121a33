/*
 * Add-node wizard plugin contract plus a Save step receiving the Node.
 */
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Web
{
    public interface IAddCoreNodePlugin : IAddNodePluginWizard
    {
        void Save(Node node);
    }
}
