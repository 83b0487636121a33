/*
 * Reports a WMI access failure, always in the SecurityError category.
 * WmiConnectionBuilder.DoConnect raises it for the provider access-denied COM code and for
 * UnauthorizedAccessException, the latter with a fixed error number. The constructors forward
 * their arguments unchanged to WmiExceptionBase.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;

namespace ValteMex.Net.WMI
{
	public class WmiSecurityException : WmiExceptionBase
	{
		public override WmiExceptionCategory ErrorCategory
		{
			get
			{
				return WmiExceptionCategory.SecurityError;
			}
		}

		public WmiSecurityException(string message, COMException comException)
			: base(message, comException)
		{
		}

		public WmiSecurityException(string message, COMException comException, ManagementScope scope)
			: base(message, comException, scope)
		{
		}

		public WmiSecurityException(string message, ManagementException mgmtException)
			: base(message, mgmtException)
		{
		}

		public WmiSecurityException(string message, ManagementException mgmtException, ManagementScope scope)
			: base(message, mgmtException, scope)
		{
		}

		public WmiSecurityException(string message, uint errorNumber, Exception exception)
			: base(message, errorNumber, exception)
		{
		}

		public WmiSecurityException(string message, uint errorNumber, Exception exception, ManagementScope scope)
			: base(message, errorNumber, exception, scope)
		{
		}
	}
}
