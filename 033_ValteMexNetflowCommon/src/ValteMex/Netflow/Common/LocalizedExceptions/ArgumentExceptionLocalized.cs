using System;

namespace ValteMex.Netflow.Common.LocalizedExceptions
{
    /// <summary>
    /// Argument exception whose message is read from a resource when it is shown, so it follows
    /// the UI culture of the thread that reads it.
    /// </summary>
    [Serializable]
    public class ArgumentExceptionLocalized : ArgumentException
    {
        [NonSerialized]
        private readonly Func<string> _messageProvider;

        public ArgumentExceptionLocalized(Func<string> messageProvider)
            : this(messageProvider, null)
        {
        }

        public ArgumentExceptionLocalized(Func<string> messageProvider, Exception innerException)
            : base(null, innerException)
        {
            _messageProvider = messageProvider;
        }

        public override string Message
        {
            get { return _messageProvider != null ? _messageProvider() : base.Message; }
        }
    }
}
