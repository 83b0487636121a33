using System;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Core
{
	/// <summary>
	/// Summary description for IRuler.
	/// </summary>
	public interface IRuler:IAdvanceAxis,Infragistics.UltraChart.Core.ITickmark{
		/// <summary>
		/// The ruler's kind, plus its data type.
		/// </summary>
		RulerGenre Genre{get;}
		System.Type Type{get;}
	}
}
