/*
 * Adds or upserts lists of addresses to resolve, and fetches pending work as one address with its
 * DNSFunction or as a batch of up to a given count in the caller's dictionary.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
	internal interface INetFlowAddressToResolveDAL
	{
        void AddAddresses(IList<IPAddressToResolve> ipAddresses);

        void AddUpdateAddresses(IList<IPAddressToResolve> ipAddresses);

        bool TryGetNextAddressToResolve(out double ipAddress, out DNSFunction function);

        bool TryGetNextXAddressesToResolve(Dictionary<double, DNSFunction> addressesToResolve,
            int rowsToFetchForNameResolutionCount);
    }
}
