/*
 * Implements INpmAddNodeAdapter with no effect. Connection, poller, update and delete calls do
 * nothing, poller lookups return an empty Pollers object, and creating an interface throws
 * NotImplementedException.
 */
using System;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Web.NpmAdapters
{
    internal class DummyNpmAddNodeAdapter : INpmAddNodeAdapter
    {
        /// <summary>
        /// Holds no resources, so disposing has nothing to release.
        /// </summary>
        public void Dispose()
        { }

        public void Connect(Action<Exception> businessLayerExceptionHandler, int engineId, bool fallBackToAny)
        { }

        public void CreateNpmNodeCustomPollers(Node node)
        { }

        public void UpdateNpmNode(Node node)
        { }

        public void DeleteInterface(int interfaceId)
        { }

        public Pollers GetPollersForInterface(int interfaceId)
        {
            return new Pollers();
        }

        public int CreateNewInterface(Interface newInterface)
        {
            throw new NotImplementedException("Cannot Create New Interfaces with NPM being installed.");
        }
    }
}
