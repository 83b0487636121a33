/*
 * Disposable adapter for managing nodes and interfaces: it can connect, update or delete them,
 * force polls, and change an interface's state or power level.
 */
using System;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Web.NpmAdapters
{
    public interface INpmNodeManagementAdapter : IDisposable
    {
        /// <summary>
        /// Two Connect overloads; this one also takes an engine ID and a fallback flag.
        /// </summary>
        void Connect(Action<Exception> businessLayerExceptionHandler, int engineId, bool fallBackToAny);
        void Connect(Action<Exception> businessLayerExceptionHandler);
        void UpdateNpmNode(Node node);
        void UpdateInterface(Interface theInterface);
        void DeleteNpmNode(Node node);
        void DeleteInterface(int interfaceId);
        /// <summary>
        /// Batch form that takes an array of node IDs, beside the single-node DeleteNpmNode.
        /// </summary>
        void DeleteNpmNodes(int[] nodeIds);
        void NpmPollerForcePollNode(string netObjectId);
        string PollInterfaceNow(string netObjectId);
        void AdministrativelyShutDown(string netObjectId);
        void AdministrativelyEnable(string netObjectId);
        void EnergyWiseSetInterfacePowerLevel(string netObjectId, int level);
        Interface GetInterface(int interfaceId);
    }
}
