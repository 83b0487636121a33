/*
 * Dictionary of strings whose keys match by ordinal comparison, ignoring case.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.IPAM.BusinessObjects
{
    public class AttrBag : Dictionary<string, string>
	{
		public AttrBag() : base(StringComparer.OrdinalIgnoreCase)
		{
		}
	}
}
