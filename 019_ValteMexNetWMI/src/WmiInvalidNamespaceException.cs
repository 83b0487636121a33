/*
 * Reports a rejected WMI namespace, which BuildConnection raises when the name contains characters
 * other than word characters or backslashes; Message appends the namespace when it is non-empty.
 */
using System;

namespace ValteMex.Net.WMI
{
	public class WmiInvalidNamespaceException : WmiExceptionBase
	{
		public string NameSpace { get; private set; }

		public WmiInvalidNamespaceException(string message, string nameSpace) : base(message)
		{
			NameSpace = nameSpace;
		}

		public override WmiExceptionCategory ErrorCategory
		{
			get
			{
				return WmiExceptionCategory.InvalidNamespace;
			}
		}

		public override string Message
		{
			get
			{
				if (String.IsNullOrEmpty(NameSpace))
				{
					return base.Message;
				}
				else
				{
					return String.Format("{0} Namespace: {1}", base.Message, NameSpace);
				}
			}
		}
	}
}
