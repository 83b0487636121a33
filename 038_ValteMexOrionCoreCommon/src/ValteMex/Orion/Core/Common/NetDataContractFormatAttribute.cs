/*
 * Swaps WCF's DataContractSerializer for NetDataContractSerializer on a single operation.
 * ApplyClientBehavior and ApplyDispatchBehavior both call ReplaceSerializerBehavior, so the swap
 * happens on proxies and on service dispatchers alike. ReplaceSerializerBehavior removes the
 * operation's DataContractSerializerOperationBehavior and adds the nested subclass, whose
 * CreateSerializer overrides hand WCF a NetDataContractSerializer for each message part.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Makes an operation carry its values with the NetDataContractSerializer, which keeps the .NET
    /// types, so derived classes travel without known-type lists.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NetDataContractFormatAttribute : Attribute, IOperationBehavior
    {
        public void AddBindingParameters(OperationDescription description, BindingParameterCollection parameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription description, ClientOperation proxy)
        {
            // This runs when a proxy is built, so the client writes and reads with the replacement
            // serializer.
            ReplaceSerializerBehavior(description);
        }

        public void ApplyDispatchBehavior(OperationDescription description, DispatchOperation dispatch)
        {
            ReplaceSerializerBehavior(description);
        }

        public void Validate(OperationDescription description)
        {
        }

        /// <summary>
        /// When no DataContractSerializerOperationBehavior is present, for example under
        /// XmlSerializerFormat, the operation is left unchanged.
        /// </summary>
        private static void ReplaceSerializerBehavior(OperationDescription description)
        {
            var behavior = description.Behaviors.Find<DataContractSerializerOperationBehavior>();
            // The type check stops a second application from replacing a behavior that was already
            // swapped.
            if (behavior != null && !(behavior is NetDataContractSerializerOperationBehavior))
            {
                description.Behaviors.Remove(behavior);
                // The new behavior is built from the description with default settings; values set
                // on the removed behavior are not copied across.
                description.Behaviors.Add(new NetDataContractSerializerOperationBehavior(description));
            }
        }

        private class NetDataContractSerializerOperationBehavior : DataContractSerializerOperationBehavior
        {
            public NetDataContractSerializerOperationBehavior(OperationDescription description) : base(description)
            {
            }

            /// <summary>
            /// The type and knownTypes arguments are ignored, because NetDataContractSerializer
            /// writes the CLR type into the payload itself. Both overloads are overridden because
            /// WCF may call either one.
            /// </summary>
            public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
            {
                return new NetDataContractSerializer(name, ns);
            }

            public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
            {
                return new NetDataContractSerializer(name, ns);
            }
        }
    }
}
