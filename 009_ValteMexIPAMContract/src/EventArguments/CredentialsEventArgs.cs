/*
 * Event payload carrying an integer id and a rescan flag; both setters are protected, so only the
 * constructor or a subclass can set them.
 */
using System;

using ValteMex.IPAM.BusinessObjects;

namespace ValteMex.IPAM.Contract.EventArguments
{
	public class CredentialsEventArgs : EventArgs
	{
		public Int32 Id { get; protected set; }
		public Boolean IsRescanRequired { get; protected set; }

		public CredentialsEventArgs(Int32 id, Boolean isRescanRequired)
		{
			this.Id = id;
			this.IsRescanRequired = isRescanRequired;
		}
	}
}
