/*
 * Declares a family of provider interfaces. Each one extends INetflowObjectProvider, which itself
 * extends INodeProvider, and adds one typed property for a single flow object kind. A host
 * implements the interface that matches its object and can still be used wherever a generic
 * NetflowObject or node provider is expected. EndpointResourceHost follows this pattern for
 * endpoints.
 */
using ValteMex.Orion.NPM.Web;

namespace ValteMex.Netflow.Web
{
    public interface INetflowObjectProvider : INodeProvider
    {
        NetflowObject NetflowObject { get; }
    }

    public interface INetflowASConvProvider : INetflowObjectProvider
    {
        NetflowASConv NetflowASConv { get; }
    }

    public interface INetflowASProvider : INetflowObjectProvider
    {
        NetflowAS NetflowAS { get; }
    }

    public interface INetflowApplicationProvider : INetflowObjectProvider
    {
        NetflowApplication NetflowApplication { get; }
    }

    public interface INetflowCBQoSProvider : INetflowObjectProvider
    {
        NetflowCBQoS NetflowCBQoS { get; }
    }

    public interface INetflowConversationProvider : INetflowObjectProvider
    {
        NetflowConversation NetflowConversation { get; }
    }

    public interface INetflowCountryProvider : INetflowObjectProvider
    {
        NetflowCountry NetflowCountry { get; }
    }

    public interface INetflowDomainProvider : INetflowObjectProvider
    {
        NetflowDomain NetflowDomain { get; }
    }

    public interface INetflowEndpointProvider : INetflowObjectProvider
    {
        NetflowEndpoint NetflowEndpoint { get; }
    }

    public interface INetflowIPAddressGroupProvider : INetflowObjectProvider
    {
        NetflowIPAddressGroup NetflowIPAddressGroup { get; }
    }

    public interface INetflowInterfaceProvider : INetflowObjectProvider
    {
        NetflowInterface NetflowInterface { get; }
    }

    public interface INetflowNodeProvider : INetflowObjectProvider
    {
        NetflowNode NetflowNode { get; }
    }

    public interface INetflowProtocolProvider : INetflowObjectProvider
    {
        NetflowProtocol NetflowProtocol { get; }
    }

    public interface INetflowTypeOfServiceProvider : INetflowObjectProvider
    {
        /// <summary>
        /// This member is spelled NetFlowTypeOfService with a capital F, unlike the type it
        /// returns.
        /// </summary>
        NetflowTypeOfService NetFlowTypeOfService { get; }
    }
}
