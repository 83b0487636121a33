// Stand-in for the chart library class SceneGraph (third-party chart library, not available).
using System;
using System.Collections;
using System.Collections.Generic;
using Infragistics.UltraChart.Core.Primitives;

namespace Infragistics.UltraChart.Core
{
	/// <summary>
	/// The primitives of a drawn chart, in drawing order.
	/// </summary>
	public class SceneGraph : IProvidePrimitives, IEnumerable
	{
		private readonly List<Primitive> _primitives = new List<Primitive>();

		public void Add(Primitive primitive)
		{
			_primitives.Add(primitive);
		}

		public IEnumerator GetEnumerator()
		{
			return _primitives.GetEnumerator();
		}

		public Primitive GetPrimitiveFromRowColumn(int row, int column, Type primitiveType)
		{
			foreach (Primitive primitive in _primitives)
			{
				if (primitive.Row == row && primitive.Column == column && (primitiveType == null || primitiveType.IsInstanceOfType(primitive)))
					return primitive;
			}
			return null;
		}

		/// <summary>The topmost data primitive under the point, or null.</summary>
		public Primitive GetPrimitiveFromPoint(System.Drawing.Point point)
		{
			for (int i = _primitives.Count - 1; i >= 0; i--)
			{
				if (_primitives[i].Row >= 0 && _primitives[i].HitTest(point))
					return _primitives[i];
			}
			return null;
		}
	}
}
