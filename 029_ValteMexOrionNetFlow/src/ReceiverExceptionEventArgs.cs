/*
 * Event data holding an error message and an optional exception, both fixed at construction and
 * exposed read-only.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    class ReceiverExceptionEventArgs : EventArgs
    {
        private readonly string _exceptionMessage;
        private readonly Exception _exception;

        /// <summary>
        /// Chains to the two-argument constructor with a null exception, so Exception returns null
        /// for instances made this way.
        /// </summary>
        public ReceiverExceptionEventArgs(string message)
            : this(message, null)
        {
        }

        public ReceiverExceptionEventArgs(string message, Exception exception)
        {
            _exceptionMessage = message;
            _exception = exception;
        }

        public string ExceptionMessage
        {
            get { return _exceptionMessage; }
        }

        public Exception Exception
        {
            get { return _exception; }
        }
    }
}
