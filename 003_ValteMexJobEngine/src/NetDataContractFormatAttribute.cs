using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using ValteMex.JobEngine.ServiceModel;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// Makes a WCF operation serialize its messages with the <see cref="System.Runtime.Serialization.NetDataContractSerializer"/>
    /// (which carries the CLR types on the wire) in place of the data contract serializer, on the client and the service:
    /// it gives the operation the formatter of a <see cref="NetDataContractSerializerOperationBehavior"/>, whichever of the
    /// two serializer behaviours runs first (the data contract one sets a formatter only where none is set).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NetDataContractFormatAttribute : Attribute, IOperationBehavior
    {
        public void AddBindingParameters(OperationDescription description, BindingParameterCollection parameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription description, ClientOperation proxy)
        {
            proxy.Formatter = null;
            ((IOperationBehavior)new NetDataContractSerializerOperationBehavior(description)).ApplyClientBehavior(description, proxy);
        }

        public void ApplyDispatchBehavior(OperationDescription description, DispatchOperation dispatch)
        {
            dispatch.Formatter = null;
            ((IOperationBehavior)new NetDataContractSerializerOperationBehavior(description)).ApplyDispatchBehavior(description, dispatch);
        }

        public void Validate(OperationDescription description)
        {
        }
    }
}
