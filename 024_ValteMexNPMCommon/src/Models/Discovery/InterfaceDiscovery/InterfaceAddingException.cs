/*
 * Declares a serializable Exception subclass with no extra state; each of its four constructors
 * passes its arguments straight to the matching base Exception constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models.Discovery.InterfaceDiscovery
{
    [Serializable]
    public class InterfaceAddingException : Exception
    {
        public InterfaceAddingException()
        { }

        public InterfaceAddingException(string message)
            : base(message)
        { }

        /// <summary>
        /// Stores the causing exception as InnerException, so its own stack trace stays reachable.
        /// </summary>
        public InterfaceAddingException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Rebuilds the exception from SerializationInfo when it is deserialized.
        /// </summary>
        protected InterfaceAddingException(
         SerializationInfo info, 
         StreamingContext context) 
            : base(info, context)
        { }
    }
}
