//
// Interface:  WmiExceptions.cs
//
// Description: contains WMI related exceptions 
//

namespace ValteMex.Net.WMI
{
    using System;

    /// <summary>
    /// Carries the name of the WMI result field involved. It reports the same Response category as
    /// WmiResponseException, so code that sorts errors only by ErrorCategory treats the two alike.
    /// </summary>
    public class WmiInvalidFieldException : WmiExceptionBase
    {
        public override WmiExceptionCategory ErrorCategory
        {
            get
            {
                return WmiExceptionCategory.Response;
            }
        }

        public string FieldName { get; private set; }
        /// <summary>
        /// Adds the field name to the base message only when one was given. For example, message
        /// "Value missing" with field "Caption" gives "Value missing fieldName: Caption"; a null or
        /// empty name leaves the base text as it is.
        /// </summary>
        public override string Message
        {
            get
            {
                if (string.IsNullOrEmpty(FieldName))
                {
                    return base.Message;
                }
                return string.Format("{0} fieldName: {1}", base.Message, FieldName);
            }
        }

        /// <summary>
        /// Neither constructor takes an error number from the caller. Both hand the base the fixed
        /// value 0xFFFFFFFF, and the second also passes a ManagementScope along.
        /// </summary>
        public WmiInvalidFieldException(string message, string fieldName, Exception ex) : base(message, 0xFFFFFFFF, ex)
		{
            FieldName = fieldName;
		}

        public WmiInvalidFieldException(string message, string fieldName, Exception ex,
                                        System.Management.ManagementScope scope)
            : base(message, 0xFFFFFFFF, ex, scope)
        {
            FieldName = fieldName;
        }
    }

    /// <summary>
    /// Reports the ConnectionError category. Each source kind (COMException, ManagementException,
    /// or any exception with an explicit error number) has a pair of constructors, one of which
    /// also carries a ManagementScope.
    /// </summary>
    public class WmiConnectionException : WmiExceptionBase
    {
        public override WmiExceptionCategory ErrorCategory
        {
            get
            {
                return WmiExceptionCategory.ConnectionError;
            }
        }

        public WmiConnectionException(string message, System.Runtime.InteropServices.COMException comException)
            : base(message, comException)
        {
        }

        /// <summary>
        /// The scope overloads keep the ManagementScope on the exception, so a handler can tell
        /// which scope the failing call was using.
        /// </summary>
        public WmiConnectionException(string message, System.Runtime.InteropServices.COMException comException,
                                      System.Management.ManagementScope scope)
            : base(message, comException, scope)
        {
        }

        public WmiConnectionException(string message, System.Management.ManagementException mgmtException)
            : base(message, mgmtException)
        {
        }

        public WmiConnectionException(string message, System.Management.ManagementException mgmtException,
                                      System.Management.ManagementScope scope)
            : base(message, mgmtException, scope)
        {
        }

        /// <summary>
        /// For exceptions that are neither COMException nor ManagementException; the caller
        /// supplies the error number itself.
        /// </summary>
        public WmiConnectionException(string message, uint errorNumber, Exception exception) : base(message, errorNumber, exception)
        {
        }

        public WmiConnectionException(string message, uint errorNumber, Exception exception,
                                      System.Management.ManagementScope scope)
            : base(message, errorNumber, exception, scope)
        {
        }
    }

    /// <summary>
    /// Has the same constructor set as WmiConnectionException and differs only in reporting the
    /// Response category, so catch blocks can branch either on the type or on ErrorCategory.
    /// </summary>
    public class WmiResponseException : WmiExceptionBase
    {
        public override WmiExceptionCategory ErrorCategory
        {
            get
            {
                return WmiExceptionCategory.Response;
            }
        }

        public WmiResponseException(string message, System.Runtime.InteropServices.COMException comException)
            : base(message, comException)
        {
        }

        public WmiResponseException(string message, System.Runtime.InteropServices.COMException comException,
                                      System.Management.ManagementScope scope)
            : base(message, comException, scope)
        {
        }

        public WmiResponseException(string message, System.Management.ManagementException mgmtException)
            : base(message, mgmtException)
        {
        }

        public WmiResponseException(string message, System.Management.ManagementException mgmtException,
                                      System.Management.ManagementScope scope)
            : base(message, mgmtException, scope)
        {
        }

        public WmiResponseException(string message, uint errorNumber, Exception exception)
            : base(message, errorNumber, exception)
        {
        }

        /// <summary>
        /// As in the other classes, the scope-taking overload passes the scope to the base
        /// unchanged, next to the message, error number and inner exception.
        /// </summary>
        public WmiResponseException(string message, uint errorNumber, Exception exception,
                                      System.Management.ManagementScope scope)
            : base(message, errorNumber, exception, scope)
        {
        }
    }
}
