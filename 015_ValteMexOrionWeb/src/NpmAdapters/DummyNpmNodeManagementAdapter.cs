/*
 * Implements INpmNodeManagementAdapter with no effect: every connect, update, delete, poll and
 * administrative call returns at once without doing anything.
 */
using System;
using Interface = ValteMex.Orion.Core.Common.Models.Interface;
using Node = ValteMex.Orion.Core.Common.Models.Node;

namespace ValteMex.Orion.Web.NpmAdapters
{
    internal class DummyNpmNodeManagementAdapter : INpmNodeManagementAdapter
    {
        public void Connect(Action<Exception> businessLayerExceptionHandler)
        {
        }

        public void Connect(Action<Exception> businessLayerExceptionHandler, int engineId, bool fallBackToAny)
        {
        }

        public void UpdateNpmNode(Node node)
        {
        }

        public void UpdateInterface(Interface theInterface)
        {
        }

        public void DeleteNpmNode(Node node)
        {
        }

        public void DeleteInterface(int interfaceId)
        {
        }

        public void DeleteNpmNodes(int[] nodeIds)
        {
        }

        public void NpmPollerForcePollNode(string netObjectId)
        {
        }

        /// <summary>
        /// Only two members return values, and both are fixed: this one returns an empty string for
        /// any netObjectId, and GetInterface returns null for any id, so callers must handle both
        /// results.
        /// </summary>
        public string PollInterfaceNow(string netObjectId)
        {
            return string.Empty;
        }

        public void AdministrativelyShutDown(string netObjectId)
        {
        }

        public void AdministrativelyEnable(string netObjectId)
        {
        }

        public void EnergyWiseSetInterfacePowerLevel(string netObjectId, int level)
        {
        }

        public Interface GetInterface(int interfaceId)
        {
            return null;
        }

        public void Dispose()
        {
        }
    }
}
