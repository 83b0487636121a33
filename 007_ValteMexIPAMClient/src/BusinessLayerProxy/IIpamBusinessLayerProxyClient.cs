using System;
using ValteMex.IPAM.Contract.Service;

namespace ValteMex.IPAM.Client.BusinessLayerProxy
{
    /// <summary>
    /// A client of the IPAM business layer: every contract operation, and Dispose to close the channel.
    /// </summary>
    public interface IIpamBusinessLayerProxyClient : IIpamBusinessLayerService, IDisposable
    {
    }
}
