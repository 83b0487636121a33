/*
 * Exception for NPM service errors that passes its message, inner exception and serialization data
 * straight to the SWException base. The parameterless form supplies a fixed default message.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;

namespace ValteMex.NPM.Common
{
    public class NPMServiceException : SWException
    {
        public NPMServiceException()
            : base("An error occured in the NPM Service Engine")
        {
        }

        public NPMServiceException(string message) : base(message)
        {
        }

        public NPMServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets the base restore its state when the exception is deserialized.
        /// </summary>
        protected NPMServiceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
