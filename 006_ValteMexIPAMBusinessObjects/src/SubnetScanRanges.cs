namespace ValteMex.IPAM.BusinessObjects
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// A wrapper class around a collection of IPOrdinalRange objects; the sparse subnet 
	/// scanning logic iterates over this collection.
	/// </summary>
	public class SubnetScanRanges
	{
		/// <summary>
		/// Get or set the enumerator for the List of IPOrdinalRange objects over which we're iterating.
		/// </summary>
		protected IEnumerator<IPOrdinalRange> Enumerator { get; set; }


		/// <summary>
		/// Get or set the current position in the list of IPOrdinalRange objects over which we're iterating.
		/// Current MAY BE NULL, and indicates that the iteration is complete.
		/// </summary>
		protected IPOrdinalRange Current { get; set; }


		/// <summary>
		/// Instantiate an Enumerator object that wraps an existing List of IPOrdinalRange objects.
		/// </summary>
		/// <param name="ordinalRanges">The list of IPOrdinalRange objects to wrap.</param>
		public SubnetScanRanges(List<IPOrdinalRange> ordinalRanges)
		{
			// The list's enumerator is captured here, so changing the list afterwards makes the
			// next MoveNext throw.
			if (null == ordinalRanges)
				throw new ArgumentNullException("ordinalRanges");

			// Current stays null until Restart is called, so IsInCurrentRange is false and
			// AlignCurrentRange does nothing before then.
			Current = null;
			Enumerator = ordinalRanges.GetEnumerator();
		}


		/// <summary>
		/// Indicates whether the passed-in IP ordinal is within the current IPOrdinalRange.
		/// </summary>
		/// <param name="ipOrdinal">The IP ordinal.</param>
		/// <returns><c>true</c> if the ordinal lies within the current range; otherwise, <c>false</c>.</returns>
		public bool IsInCurrentRange(int ipOrdinal)
		{
			if (null == Current)
				return false;

			// Both bounds are inclusive. For example, with From 10 and To 20, ordinals 10 and 20
			// are both in range, and any negative ordinal is below every range.
			return (ipOrdinal >= (long)Current.From) && (ipOrdinal <= (long)Current.To);
		}


		/// <summary>
		/// Move the current IPOrdinalRange object along the collection until the passed-in IP ordinal is not
		/// beyond the end of the current range.
		/// </summary>
		/// <param name="ipOrdinal">The IP ordinal.</param>
		public void AlignCurrentRange(int ipOrdinal)
		{
			// If Enumerator or Current are null, there's nothing to do.
			if (null == Enumerator || null == Current)
				return;

			// Advance until the ordinal no longer lies past the end of the current range.
			for (bool btemp = true; btemp; btemp = MoveNext())
			{
				// The current range is tested before advancing. Ranges must be ordered by To for
				// this to stop at the first range that can hold the ordinal. If no range reaches
				// it, Current ends up null.
				if (ipOrdinal <= (long)Current.To)
					break;
			}
		}


		/// <summary>
		/// Start the iteration over with the first element of the Enumerator's collection of IPOrdinalRange
		/// objects.
		/// </summary>
		public void Restart()
		{
			// If Enumerator is null, there's nothing to do.
			if (null == Enumerator)
				return;

			Enumerator.Reset();
			// This positions Current on the first range. An empty list leaves Current null.
			MoveNext();
		}


		/// <summary>
		/// On exhaustion this sets Current to null, which is how every other member detects the end
		/// of the ranges.
		/// </summary>
		private bool MoveNext()
		{
			if (null != Enumerator && Enumerator.MoveNext())
			{
				Current = Enumerator.Current;
				return true;
			}
			else
			{
				Current = null;
				return false;
			}
		}
	}

	/// <summary>
	/// An IPOrdinalRange instance defines a range (inclusive) of IP address ordinals through which to carry out a subnet scan.
	/// </summary>
	public class IPOrdinalRange
	{
		/// <summary>
		/// Get or set the first element in the range.
		/// </summary>
		public uint From
		{
			get { return fFrom; }
			set { fFrom = value; }
		}
		private uint fFrom;


		/// <summary>
		/// Get or set the last element in the range.
		/// </summary>
		public uint To
		{
			get { return fTo; }
			set { fTo = value; }
		}
		private uint fTo;


		/// <summary>
		/// Instantiate an IPOrdinalRange instance and set its private members.
		/// </summary>
		/// <param name="from">The first element in the range.</param>
		/// <param name="to">The last element in the range.</param>
		public IPOrdinalRange(uint from, uint to)
		{
			From = from;
			To = to;
		}
	}
}
