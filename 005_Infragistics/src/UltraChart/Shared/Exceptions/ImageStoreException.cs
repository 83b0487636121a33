using System;

namespace Infragistics.UltraChart.Shared.Exceptions
{
	/// <summary>
	/// Exception raised when a chart image cannot be stored.
	/// </summary>
	public class ImageStoreException : Exception
	{
		/// <summary>
		/// Standard exception constructors, passing the message and any inner exception on to
		/// Exception.
		/// </summary>
		public ImageStoreException()
		{
		}

		public ImageStoreException(string message) : base(message)
		{
		}

		public ImageStoreException(string message, Exception innerEx) : base(message, innerEx)
		{
		}
	}
}
