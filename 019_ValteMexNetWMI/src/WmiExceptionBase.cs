/*
 * Serves as the base for the library's WMI exceptions, each carrying a category fixed by its
 * subclass, a 32-bit error number and an optional text form of the management scope. The number is
 * taken from a COM or management exception, or is given directly. Message appends the scope and
 * the number only when they were set.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Management;

namespace ValteMex.Net.WMI
{
	public abstract class WmiExceptionBase : ApplicationException
	{
		/// <summary>
		/// Equal to uint.MaxValue; an error number with this value is treated as absent and left
		/// out of Message.
		/// </summary>
		public const uint UnspecifiedError = 0xFFFFFFFF;

		public enum WmiExceptionCategory : int
		{
			InvalidNamespace = 0,
			SecurityError = 1,
			ConnectionError = 2,
			Response = 3,
		}

		public abstract WmiExceptionCategory ErrorCategory { get; }
		public uint ErrorNumber { get; private set; }
		public string Scope { get; private set; }


		protected WmiExceptionBase(string message)
			: base(message)
		{
			ErrorNumber = UnspecifiedError;
		}

		protected WmiExceptionBase(string message, COMException comException)
			: base(message, comException)
		{
			// The HRESULT is reinterpreted as unsigned, so -2147023174 is stored as 0x800706BA.
			ErrorNumber = (uint)comException.ErrorCode;
		}

		protected WmiExceptionBase(string message, COMException comException, ManagementScope scope)
			: base(message, comException)
		{
			ErrorNumber = (uint)comException.ErrorCode;
			Scope = ComposeScope(scope);
		}

		protected WmiExceptionBase(string message, ManagementException mgmtException)
			: base(message, mgmtException)
		{
			ErrorNumber = (uint)mgmtException.ErrorCode;
		}

		protected WmiExceptionBase(string message, ManagementException mgmtException, ManagementScope scope)
			: base(message, mgmtException)
		{
			ErrorNumber = (uint)mgmtException.ErrorCode;
			Scope = ComposeScope(scope);
		}

		protected WmiExceptionBase(string message, uint errorNumber, Exception exception)
			: base(message, exception)
		{
			ErrorNumber = errorNumber;
		}

		protected WmiExceptionBase(string message, uint errorNumber, Exception exception, ManagementScope scope)
			: base(message, exception)
		{
			ErrorNumber = errorNumber;
			Scope = ComposeScope(scope);
		}

		public override string Message
		{
			get
			{
				if (Scope == null && ErrorNumber == UnspecifiedError)
				{
					return base.Message;
				}

				var msg = new StringBuilder(base.Message);

				if (Scope != null)
				{
					msg.AppendFormat(" Scope: {0}", Scope);
				}

				if (ErrorNumber != UnspecifiedError)
				{
					msg.AppendFormat(" ErrorCode: 0x{0:X}", ErrorNumber);
				}

				return msg.ToString();
			}
		}

		public static string ComposeScope(ManagementScope scope)
		{
			if (scope != null)
			{
				var sb = new StringBuilder();
				if (scope.Path != null)
				{
					sb.AppendFormat(@"{0}\{1}", scope.Path.Server, scope.Path.NamespacePath);
				}

				if (scope.Options != null)
				{
					sb.AppendFormat(@"[{0}\{1}]", scope.Options.Authority, scope.Options.Username);
				}

				return sb.ToString();
			}
			return null;
		}
	}
}
