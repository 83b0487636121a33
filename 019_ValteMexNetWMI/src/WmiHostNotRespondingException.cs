/*
 * Reports a WMI host that did not answer, always in the ConnectionError category.
 * WmiConnectionBuilder.DoConnect raises it when Connect fails with the RPC-server-unavailable or
 * call-rejected COM codes. Each constructor passes its arguments unchanged to the matching
 * WmiExceptionBase constructor, which sets the error number and the scope text.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;

namespace ValteMex.Net.WMI
{
	public class WmiHostNotRespondingException : WmiExceptionBase
	{
		public override WmiExceptionCategory ErrorCategory
		{
			get
			{
				return WmiExceptionCategory.ConnectionError;
			}
		}

		public WmiHostNotRespondingException(string message, COMException comException)
			: base(message, comException)
		{
		}

		public WmiHostNotRespondingException(string message, COMException comException, ManagementScope scope)
			: base(message, comException, scope)
		{
		}

		public WmiHostNotRespondingException(string message, ManagementException mgmtException)
			: base(message, mgmtException)
		{
		}

		public WmiHostNotRespondingException(string message, ManagementException mgmtException, ManagementScope scope)
			: base(message, mgmtException, scope)
		{
		}

		public WmiHostNotRespondingException(string message, uint errorNumber, Exception exception)
			: base(message, errorNumber, exception)
		{
		}

		public WmiHostNotRespondingException(string message, uint errorNumber, Exception exception, ManagementScope scope)
			: base(message, errorNumber, exception, scope)
		{
		}
	}
}
