using System;
using System.Runtime.Serialization;

namespace ValteMex.Internationalization.Exceptions
{
    /// <summary>
    /// An exception whose message is looked up when it is read, so that it comes out in the
    /// culture of the thread that shows it.
    /// </summary>
    [Serializable]
    public abstract class LocalizedExceptionBase : Exception
    {
        [NonSerialized]
        private readonly Func<string> _localizedMessage;

        protected LocalizedExceptionBase()
        {
        }

        protected LocalizedExceptionBase(Func<string> localizedMessage)
        {
            _localizedMessage = localizedMessage;
        }

        protected LocalizedExceptionBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string Message
        {
            get { return _localizedMessage != null ? _localizedMessage() : base.Message; }
        }
    }
}
