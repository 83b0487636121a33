/*
 * Begin and End pair that resolves an IP address string to a name asynchronously, optionally using
 * NetBIOS.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    internal interface INameResolutionService
    {
        IAsyncResult BeginResolveIpAddress(string ipAddress, AsyncCallback asyncCallback, object stateObject, bool useNetbios);

        string EndResolveIpAddress(IAsyncResult asyncResult);
    }
}
