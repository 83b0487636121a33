/*
 * Event data holding a single read-only warning message string, fixed at construction.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
	sealed class ListenerWarningEventArgs : EventArgs
	{
		private readonly string _warningMessage;

		public ListenerWarningEventArgs(string warningMessage)
		{
			_warningMessage = warningMessage;
		}

		public string WarningMessage
		{
			get { return _warningMessage; }
		}
	}
}
