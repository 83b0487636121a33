// Stand-in for the chart library class PathInvalidException (third-party chart library, not available).
using System;

namespace Infragistics.UltraChart.Shared.Exceptions
{
	/// <summary>
	/// Thrown when an image cannot be written to the path given.
	/// </summary>
	public class PathInvalidException : Exception
	{
		public PathInvalidException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
