/*
 * Declares a lookup returning a drawn primitive of a requested type for a given data row and
 * column.
 */
using System;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Core.Primitives;

namespace Infragistics.UltraChart.Core
{
	/// <summary>
	/// Summary description for IProvidePrimitives.
	/// </summary>
	public interface IProvidePrimitives
	{
		Primitive GetPrimitiveFromRowColumn(int row, int column, Type primitiveType);
	}
}
