/*
 * Base exception type of the product, marked serializable and given the standard set of
 * constructors.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// The base of the product's own exceptions.
    /// </summary>
    [Serializable]
    public class SWException : Exception
    {
        public SWException()
        {
        }

        public SWException(string message) : base(message)
        {
        }

        public SWException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the message and inner exception from serialized data; a derived type with
        /// fields of its own must store and read them itself.
        /// </summary>
        protected SWException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
