/*
 * Lists groups keyed by ID, optionally only enabled ones; fetches, deletes, enables or updates a
 * single group, with its ranges optional; and counts the enabled groups.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace ValteMex.Orion.NetFlow
{
	public interface IIPAddressGroupDAL 
	{
        Dictionary<int, IPAddressGroup> EnumerateGroups(bool enabledOnly);
        IPAddressGroup GetGroupByID(int groupID);
        void DeleteGroup(int groupID);
        void Enable(int groupID, bool enableState);
	    int EnabledCount();
	    void UpdateGroup(IPAddressGroup group, bool includeRanges);
    }
}
