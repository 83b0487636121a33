/*
 * Gives an operation NetDataContractSerializer in place of the data contract serializer for its
 * messages. The base behaviour calls these factories when it builds the operation's formatter, and
 * each overload builds the serializer from the root name and namespace only, since it writes CLR
 * type names itself and needs no known types.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using System.Xml;

namespace ValteMex.JobEngine.ServiceModel
{
    /// <summary>
    /// Serializer behaviour of an operation that creates a <see cref="NetDataContractSerializer"/> for its messages.
    /// </summary>
    public class NetDataContractSerializerOperationBehavior : DataContractSerializerOperationBehavior
    {
        public NetDataContractSerializerOperationBehavior(OperationDescription operation)
            : base(operation)
        {
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return new NetDataContractSerializer(name, ns);
        }

        /// <summary>
        /// Same as the string overload, for names passed as XmlDictionaryString.
        /// </summary>
        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return new NetDataContractSerializer(name, ns);
        }
    }
}
