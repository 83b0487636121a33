using System;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.Shared
{

	/// <summary>
	/// Encapsulates a Style that is to be emitted by an IStyleResolver.  A collection of 
	/// RankedStyles will be sorted according to their precedence.
	/// </summary>
	internal sealed class RankedStyle : IComparable
	{
		private string		cssClass;
		private int			precedence;
		private Style		style;

		/// <summary>
		/// A RankedStyle object encapsulates a Style that is to be emitted by, for example, an IStyleResolver.
		/// </summary>
		/// <param name="managedStyle"></param>
		/// <param name="generatedClassName"></param>
		internal RankedStyle(Style managedStyle, string generatedClassName)
			: this(managedStyle, generatedClassName, Priority.NORMAL)
		{
		}

		/// <summary>
		/// A RankedStyle object encapsulates a Style that is to be emitted by, for example, an IStyleResolver.
		/// </summary>
		/// <param name="managedStyle"></param>
		/// <param name="generatedClassName"></param>
		/// <param name="priority"></param>
		internal RankedStyle(Style managedStyle, string generatedClassName, int priority)
		{
			this.style = managedStyle;
			// Null class names become empty strings so that GetHashCode and CompareTo do not
			// throw.
			this.cssClass = generatedClassName == null ?
				string.Empty
				: generatedClassName;
			this.precedence = priority;
		}

		internal string CssClass
		{
			get
			{
				return this.cssClass;
			}
		}

		internal int Precedence
		{
			get
			{
				return this.precedence;
			}
		}

		internal Style Style
		{
			get
			{
				return this.style;
			}
		}

		public override int GetHashCode()
		{
			// Equality and hash use only class name and precedence, so two RankedStyles holding
			// different Style objects are treated as the same.
			return this.cssClass.GetHashCode() ^ this.precedence;
		}

		public override bool Equals(object other)
		{
			bool equal = false;
			RankedStyle o = other as RankedStyle;
			if ( o != null )
			{
				equal = o.cssClass == this.cssClass &&
					o.precedence == this.precedence;
			}
			return equal;
		}

		/// <summary>
		/// Interface IComparable -- Compare this object to another in order to sort a collection of RankedStyles
		/// in the order in which they should be emitted.
		/// </summary>
		/// <param name="other">The other RankedStyle.</param>
		/// <returns></returns>
		public int CompareTo(object other)
		{
			// Anything that is not a RankedStyle sorts after this one, whichever side it is on.
			int cmp = -1; // CompareTo as if this object is not of the same type ...
			RankedStyle otherRanked = other as RankedStyle;
			if ( otherRanked != null )
			{
				if ( otherRanked.precedence == this.precedence )
				{
					// Equal precedence falls back to the culture-sensitive string order of the
					// class names, so the sort comes out the same every time.
					cmp = this.cssClass.CompareTo(otherRanked.cssClass);
				}
				else
				{
					// Lower precedence sorts first, so REDUCED styles are emitted before NORMAL
					// and ELEVATED ones and appear earlier in the output.
					cmp = otherRanked.precedence < this.precedence ?
						1
						: -1;
				}
			}
			return cmp;
		}

		/// <summary>
		/// Priority constants for determining the relative position of Styles.
		/// </summary>
		public class Priority
		{
			/// <summary>
			/// MAXIMUM priority,
			/// </summary>
			internal static readonly int MAXIMUM = Int32.MaxValue;
			/// <summary>
			/// ELEVATED priority i.e. higher than NORMAL.
			/// </summary>
			internal static readonly int ELEVATED = Priority.MAXIMUM >> 1;
			/// <summary>
			/// The NORMAL priority.
			/// </summary>
			internal static readonly int NORMAL = 0;
			/// <summary>
			/// REDUCED priority i.e. lower than NORMAL.
			/// </summary>
			internal static readonly int REDUCED = Int32.MinValue >> 1;
			/// <summary>
			/// MINIMUM priority.
			/// </summary>
			internal static readonly int MINIMUM = Int32.MinValue;
		}
	}
}
