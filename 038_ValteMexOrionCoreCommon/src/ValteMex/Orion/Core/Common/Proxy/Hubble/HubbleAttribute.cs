using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ValteMex.Orion.Core.Common.Proxy.Hubble
{
    /// <summary>
    /// Marks a service contract whose calls are timed by the call profiler: each client of it gets a
    /// <see cref="HubbleMessageInspector"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class HubbleAttribute : Attribute, IContractBehavior
    {
        public void ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(new HubbleMessageInspector());
        }

        public void AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime)
        {
        }

        public void Validate(ContractDescription contractDescription, ServiceEndpoint endpoint)
        {
        }
    }
}
