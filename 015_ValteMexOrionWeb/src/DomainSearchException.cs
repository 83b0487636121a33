using System.Windows.Forms;
using ValteMex.Internationalization.Exceptions;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Localized exception to use when we need to throw this 
    /// type of exception across a service boundary.
    /// </summary>
    public class DomainSearchException : LocalizedExceptionBase
    {
        /// <summary>
        /// Backing field for MessagePriority, which tells the client which icon to show, for
        /// example "error" or "warning".
        /// </summary>
        private string _messagepriority;
        /// <summary>
        /// Backing field for MessageType; the searches in this code set it to "search".
        /// </summary>
        private string _messagetype;

        /// <summary>
        /// Custom exception property used to 
        /// indicate the type of message that is 
        /// can be passed along with the exception
        /// so that the client can display a message
        /// using the proper UI icon.
        /// </summary>
        public string MessagePriority
        {
            get { return _messagepriority; }
            set { _messagepriority = value; }
        }

        /// <summary>
        /// Custom exception property used to
        /// return the type of message associated
        /// with a particular exception.  Can be used
        /// if there is something special about the action
        /// in a particular DomainSearchException.
        /// </summary>
        public string MessageType
        {
            get { return _messagetype; }
            set { _messagetype = value; }
        }

        /// <summary>
        /// DomainSearchException default constructor
        /// </summary>
        public DomainSearchException()
            : base()
        {
        }

        public DomainSearchException(System.Func<string> localizedMessage, string messagePriority, string messageType)
            : base(localizedMessage)
        {
            _messagepriority = messagePriority;
            _messagetype = messageType;
        }
    }
}
