using System;
using System.Globalization;
using System.Threading;

namespace ValteMex.Netflow.Common.Licensing
{
    /// <summary>
    /// The licence forbids what was asked. The message comes from a resource when read: Message in the
    /// invariant culture (for logs), LocalizedMessage in the reading thread's UI culture.
    /// </summary>
    [Serializable]
    public class NetFlowLicenseException : Exception
    {
        [NonSerialized]
        private readonly Func<string> _messageProvider;

        public NetFlowLicenseException(Func<string> messageProvider)
        {
            _messageProvider = messageProvider;
        }

        public string LocalizedMessage
        {
            get { return _messageProvider != null ? _messageProvider() : base.Message; }
        }

        public override string Message
        {
            get
            {
                if (_messageProvider == null)
                    return base.Message;
                CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
                try
                {
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
                    return _messageProvider();
                }
                finally
                {
                    Thread.CurrentThread.CurrentUICulture = culture;
                }
            }
        }
    }
}
