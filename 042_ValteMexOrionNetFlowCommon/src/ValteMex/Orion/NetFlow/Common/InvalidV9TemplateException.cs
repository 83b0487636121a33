using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.NetFlow.Common
{
    /// <summary>
    /// A NetFlow v9 datagram could not be decoded because a template it needs is missing or invalid.
    /// </summary>
    [Serializable]
    public class InvalidV9TemplateException : Exception
    {
        public InvalidV9TemplateException(string message)
            : base(message)
        {
        }

        protected InvalidV9TemplateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
