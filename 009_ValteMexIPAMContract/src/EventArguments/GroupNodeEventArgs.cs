/*
 * Event payload that holds a list of group ids, built either from a single id or from a given
 * sequence.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.IPAM.Contract.EventArguments
{
	public class GroupNodeEventArgs : EventArgs
	{
		public List<int> GroupIds { get; protected set; }

		public GroupNodeEventArgs(int groupId)
		{
			this.GroupIds = new List<Int32>();

			this.GroupIds.Add(groupId);
		}

		public GroupNodeEventArgs(IEnumerable<int> groupIds)
		{
			// The ids are copied into a new list, so later changes to the caller's sequence don't
			// show up in GroupIds; a null sequence makes the List constructor throw.
			this.GroupIds = new List<Int32>(groupIds);
		}
	}
}
