/*
 * Runs lite interface discovery on a node and adds chosen interfaces to it. It talks to the node's
 * polling engine through a business-layer proxy and runs SWQL queries through the in-process
 * information service. Discovery starts a job and polls for results every 250 ms until the shared
 * 60-second Timeout runs out, then maps each discovered ifIndex to an existing InterfaceID, or 0
 * when there is none. Adding splits the input by Manageable: managed interfaces go through an
 * import that is polled the same way, while unmanaged ones are looked up by index and created only
 * when missing.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.NPM.Common;
using ValteMex.NPM.Common.Models.Discovery.InterfaceDiscovery;

namespace ValteMex.Data.Providers.NPM.v3.Verbs
{
    public class AddingInterfaces
    {
        /// <summary>
        /// Looks up the node's EngineID and builds a proxy for that engine. If the query returns no
        /// rows, it falls back to a proxy created without an engine id. The error handler passed in
        /// rethrows every exception to the caller.
        /// </summary>
        private static NPMBusinessLayerProxy GetProxyForNode(int nodeId)
        {
            var swqlProxy = NPMInProcessInformationServiceProxy.Default;
            dynamic namedArgs = new System.Dynamic.ExpandoObject();
            namedArgs.nodeid = nodeId;

            System.Collections.IEnumerable dtEngine = swqlProxy.Query("select EngineID FROM Orion.Nodes WHERE NodeID=@nodeid", namedArgs, false).Rows;
            foreach (System.Data.DataRow row in dtEngine)
            {
                var engineId = Convert.ToInt32(row[0]);
                // Returns on the first row, so any further rows are ignored.
                return NPMBusinessLayerProxy.CreateNPMBusinessLayerProxy(ex => { throw ex; }, engineId);
            }
            
            return NPMBusinessLayerProxy.CreateNPMBusinessLayerProxy(ex => { throw ex; });
        }

        public LiteDiscoveryResult DiscoverInterfacesOnNode(int nodeId)
        {
            var result = new LiteDiscoveryResult();
            DiscoveredLiteInterface[] interfaces;

            // The proxy is disposed once polling ends, so the ID mapping below uses only the
            // information service.
            using (var proxy = GetProxyForNode(nodeId))
            {
                //At 60s we bail out with a Timeout exception. 
                //if we are at approximately 60s+1ms, we're done here, so break up the roundtrip from NWP
                var issuedTime = DateTime.Now; 

                //The Actual discovery and pulling the results is done with this call
                var discoid = proxy.StartLiteDiscoveryOnNode(nodeId, false);
                // An empty Guid is reported as InDiscovery with no interfaces rather than as a
                // failure, leaving the caller to ask again later.
                if (discoid == Guid.Empty)
                {
                    result.Result = LiteDiscoveryResultCode.InDiscovery;
                    result.DiscoveredInterfaces = null;

                    return result;
                }

                // A null result means the results are not ready yet. The limit is checked before
                // each 250 ms sleep, so a timeout is raised only on the first check after 60 s
                // have passed.
                while ((interfaces = proxy.GetLiteDiscoveryResults(discoid)) == null)
                {
                    //Check there's still progress happening, if not we need to release the API
                    if (issuedTime + Timeout < DateTime.Now)
                        throw new TimeoutException();

                    System.Threading.Thread.Sleep(250);
                }
            }

            foreach (DiscoveredLiteInterface di in interfaces)
            {
                // Starts every interface at 0, so interfaces with no matching database row come
                // back with InterfaceID 0.
                di.InterfaceID = 0;
            }

            var swqlProxy = NPMInProcessInformationServiceProxy.Default;
            dynamic namedArgs = new System.Dynamic.ExpandoObject();
            namedArgs.nodeid = nodeId;

            System.Collections.IEnumerable dtInterfaces = swqlProxy.Query("select InterfaceID, InterfaceIndex FROM Orion.NPM.Interfaces WHERE NodeID=@nodeid", namedArgs, false).Rows;
            foreach (System.Data.DataRow row in dtInterfaces)
            {
                var ifidx = Convert.ToInt32(row[1]);
                var confid = Convert.ToInt32(row[0]);
                // Matching uses ifIndex alone, and every discovered interface is checked against
                // each row. For example, the row (InterfaceID 57, InterfaceIndex 3) sets
                // InterfaceID 57 on every discovered interface with ifIndex 3.
                foreach (var i in interfaces)
                {
                    if (i.ifIndex == ifidx)
                    {
                        i.InterfaceID = confid;
                    }
                }
            }


            result.Result = LiteDiscoveryResultCode.OK;
            result.DiscoveredInterfaces = interfaces;
            return result;
        }

        /// <summary>
        /// Shared by both polling loops.
        /// </summary>
        static TimeSpan Timeout = TimeSpan.FromSeconds(60);

        /// <summary>
        /// A failure while adding managed interfaces returns Failed with no interface list, while a
        /// failure for unmanaged interfaces propagates to the caller after any managed imports have
        /// already been done. Managed results come first in the output, then unmanaged ones.
        /// </summary>
        public LiteDiscoveryResult AddInterfacesOnNode(int nodeId, DiscoveredLiteInterface[] interfacesToAdd, AddPollers pollers)
        {
            var result = new LiteDiscoveryResult();
            var discoveredInterfaces = new List<DiscoveredLiteInterface>();

            // Both filters are lazy Where queries over interfacesToAdd and are evaluated again
            // each time they are enumerated.
            var managedInterfaces = interfacesToAdd.Where(x => x.Manageable);
            var unmanagedInterfaces = interfacesToAdd.Where(x => !x.Manageable);

            try
            {
                if (managedInterfaces.Any())
                {
                    discoveredInterfaces.AddRange(AddManagedInterfaces(nodeId, managedInterfaces, pollers));
                }
            }
            catch
            {
                result.Result = LiteDiscoveryResultCode.Failed;
                return result;
            }
            try
            {
                if (unmanagedInterfaces.Any())
                {
                    discoveredInterfaces.AddRange(AddUnmanagedInterfaces(nodeId, unmanagedInterfaces, pollers));
                }
            }
            catch
            {
                throw;
            }

            result.Result = LiteDiscoveryResultCode.OK;
            result.DiscoveredInterfaces = discoveredInterfaces.ToArray();
            return result;
        }

        /// <summary>
        /// Sets InterfaceID on each input object in place and returns the same filtered sequence,
        /// so callers see the assigned IDs.
        /// </summary>
        private IEnumerable<DiscoveredLiteInterface> AddUnmanagedInterfaces(int nodeId, IEnumerable<DiscoveredLiteInterface> unmanagedInterfaces, AddPollers pollers)
        {
            var swqlProxy = NPMInProcessInformationServiceProxy.Default;

            using (var proxy = GetProxyForNode(nodeId))
            {
                foreach (var uiface in unmanagedInterfaces)
                {
                    //Ugliness returns here, include check if interface already exists in database
                    dynamic namedArgs = new System.Dynamic.ExpandoObject();
                    namedArgs.ifindex = uiface.ifIndex;
                    namedArgs.nodeid = nodeId;
                    // Rows with InterfaceSubType 1 are excluded from the existence check. When
                    // several rows match, the first row's InterfaceID is reused.
                    dynamic result = swqlProxy.Query("SELECT InterfaceID FROM Orion.NPM.Interfaces WHERE InterfaceIndex=@ifindex AND InterfaceSubType <> 1 AND NodeID=@nodeid", namedArgs, true);
                    //If interface already exists, don't create a new one, instead ignore the existing interface and let subsequent control do it's thing
                    if (result.Rows.Count > 0)
                    {
                        uiface.InterfaceID = Convert.ToInt32(result.Rows[0][0]);
                    }
                    else
                    {
                        Interface convertedIface = ConvertInterfaceToImportable(uiface, nodeId);
                        // The new interface's ID comes from the proxy's create call.
                        uiface.InterfaceID = proxy.CreateNewInterface(convertedIface);
                    }
                }
            }
            
            return unmanagedInterfaces;
        }

        /// <summary>
        /// Builds an importable Interface from a discovered one, copying its caption (used as both
        /// Caption and InterfaceName), ifIndex, ifType and ifSpeed. It sets subtype 2, object
        /// subtype "ICMP", zero intervals, a next poll time of now and unknown status images. The
        /// icon name comes from the type, so type 6 gives "6.gif".
        /// </summary>
        private static Interface ConvertInterfaceToImportable(DiscoveredLiteInterface uiface, int nodeId)
        {
            var newif = new Interface();
           	newif.NextPoll = DateTime.Now;
			newif.NextRediscovery = DateTime.Now;
			newif.PollInterval = 0;
			newif.StatCollection = 0;
			newif.RediscoveryInterval = 0;
			newif.ObjectSubType = "ICMP";
			newif.NodeID = nodeId;
			newif.InterfaceIndex = uiface.ifIndex;
			newif.Caption = newif.InterfaceName = uiface.Caption;
			newif.InterfaceType = uiface.ifType;
			newif.InterfaceSubType = 2;
			newif.InterfaceSpeed = uiface.ifSpeed;
			newif.InterfaceIcon = newif.InterfaceType + ".gif";
			newif.CollectAvailability = false;
			newif.OperStatus = 0;
			newif.AdminStatus = 0;
			
            newif.Status = "0";
			newif.StatusLED = newif.OperStatusLED = newif.AdminStatusLED = "unknown.gif";
            return newif;
        }

        /// <summary>
        /// Starts discovery with the flag set to true, then repeats ImportLiteDiscovery with the
        /// full managed set on each pass until it returns non-null. The result is the array the
        /// proxy confirms, not the input objects.
        /// </summary>
        private static IEnumerable<DiscoveredLiteInterface> AddManagedInterfaces(int nodeId, IEnumerable<DiscoveredLiteInterface> managedInterfaces, AddPollers pollers)
        {
            using (var proxy = GetProxyForNode(nodeId))
            {
                //At 60s we bail out with a Timeout exception. 
                //if we are at approximately 60s + 1ms, we're done here
                var issuedTime = DateTime.Now; 

                Guid discoid = proxy.StartLiteDiscoveryOnNode(nodeId, true);
                DiscoveredLiteInterface[] confirmedNewInterfaces;

                //Have to wait until NWP is ready to return the results.
                while ((confirmedNewInterfaces = proxy.ImportLiteDiscovery(nodeId, discoid, managedInterfaces.ToArray(), pollers)) == null)
                {
                    //Check there's still progress happening, if not we need to release the API
                    if (issuedTime + Timeout < DateTime.Now)
                        throw new TimeoutException();
                    System.Threading.Thread.Sleep(250);
                }

                return confirmedNewInterfaces;
            }
        }
    }
}
