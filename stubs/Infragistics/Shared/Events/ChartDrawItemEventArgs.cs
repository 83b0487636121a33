// Stand-in for the chart library class ChartDrawItemEventArgs (third-party chart library, not available).
using System;
using Infragistics.UltraChart.Core.Primitives;

namespace Infragistics.UltraChart.Shared.Events
{
	/// <summary>
	/// Raised before each primitive is drawn; a handler may hide it.
	/// </summary>
	public class ChartDrawItemEventArgs : EventArgs
	{
		private readonly Primitive _primitive;

		public ChartDrawItemEventArgs(Primitive primitive)
		{
			_primitive = primitive;
		}

		public Primitive Primitive
		{
			get { return _primitive; }
		}
	}
}
