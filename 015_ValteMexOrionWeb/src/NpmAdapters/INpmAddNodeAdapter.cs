/*
 * Disposable adapter whose Connect takes an exception handler, an engine ID and a fallback flag;
 * its other members create node pollers, update nodes, and create, delete or query interfaces.
 */
using System;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Web.NpmAdapters
{
    public interface INpmAddNodeAdapter : IDisposable
    {
        void Connect(Action<Exception> businessLayerExceptionHandler, Int32 engineId, Boolean fallBackToAny);

        void CreateNpmNodeCustomPollers(Node node);

        void UpdateNpmNode(Node node);

        void DeleteInterface(int interfaceId);

        Pollers GetPollersForInterface(int interfaceId);

        int CreateNewInterface(Interface newInterface);
    }
}
