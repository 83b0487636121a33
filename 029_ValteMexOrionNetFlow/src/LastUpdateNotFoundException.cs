/*
 * Declares an exception type with the usual message and inner-exception constructors, and marks it
 * serializable.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.NetFlow
{
	[Serializable]
	public class LastUpdateNotFoundException : Exception
	{
		#region Constructors
		public LastUpdateNotFoundException() { }
		public LastUpdateNotFoundException(string msg) : base(msg) { }
		public LastUpdateNotFoundException(string msg, Exception ex) : base(msg, ex) { }
		/// <summary>
		/// The runtime calls this constructor when deserializing, and it hands the stored state to
		/// the base Exception.
		/// </summary>
		protected LastUpdateNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		#endregion
	}
}
