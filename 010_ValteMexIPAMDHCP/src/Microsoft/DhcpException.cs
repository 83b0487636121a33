using System;
namespace ValteMex.IPAM.DHCP.Microsoft
{
    /// <summary>
    /// The basic Exception type thrown by the DhcpServer public API. Specific subclasses provide more specific hints as to the error. Additional information is retrievable in the exception message.
    /// </summary>
    public class DhcpException : Exception
    {
        /// <summary>
        /// Set only by the constructors that take an error code. The parameterless constructor
        /// leaves the default ErrorCodes value.
        /// </summary>
        private ErrorCodes _errorCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="DhcpException"/> class.
        /// </summary>
        public DhcpException() : base("An error occured in the Microsoft Dhcp") {}

        /// <summary>
        /// Initializes a new instance of the <see cref="DhcpException"/> class with a specified error message.
        /// </summary>
        /// <param name="errorcode">The error code that caused the exception.</param>
        /// <param name="message">The message that describes the error.</param>
        public DhcpException(ErrorCodes errorcode, string message) : base(message)
        {
            // Keeps the native-derived code alongside the readable message, so callers can tell
            // failures apart without parsing the text.
            _errorCode = errorcode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DhcpException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="errorcode">The error code that caused the exception.</param>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
        public DhcpException(ErrorCodes errorcode, string message, Exception innerException)
            : base(message, innerException)
        {
            // Same as above, while also preserving the exception that caused the failure.
            _errorCode = errorcode;
        }

    }

    /// <summary>
    /// The exception that is thrown when a DHCP server error occurs.
    /// </summary>
    /// <seealso cref="DhcpException"/>
    public class DhcpServerFailureException : DhcpException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DhcpServerFailureException"/> class with a specified error message.
        /// </summary>
        public DhcpServerFailureException(ErrorCodes errorcode, string message) : base(errorcode, message) {}
    }

    /// <summary>
    /// The exception that is thrown when a DHCP scope (subnet) error occurs.
    /// </summary>
    /// <seealso cref="DhcpException"/>
    public class DhcpScopeFailureException : DhcpException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DhcpScopeFailureException"/> class with a specified error message.
        /// </summary>
        public DhcpScopeFailureException(ErrorCodes errorcode, string message) : base(errorcode, message) {}
    }
}
