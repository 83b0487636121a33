/*
 * Declares data access for IP address groups: enumeration into a dictionary keyed by ID, lookup,
 * deletion, enabling, counting and update. Updates include ranges only when includeRanges is set.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
	public interface IIPAddressGroupDAL
	{
		Dictionary<Int32, IPAddressGroup> EnumerateGroups(bool enabledOnly);
		IPAddressGroup GetGroupByID(int groupID);
		void DeleteGroup(int groupID);
		void Enable(int groupID, bool enableState);
		int EnabledCount();
		void UpdateGroup(IPAddressGroup group, bool includeRanges);
	}
}
