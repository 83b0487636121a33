/*
 * Serializable DNS record row. Its public fields and IsReverse are plain storage that bypass the
 * base class's ChangePropertyValue, so writing them records no change.
 */
using System;
using ValteMex.IPAM.BusinessObjects;

namespace ValteMex.IPAM.WebSite.Controls
{
	[Serializable]
	public class DnsRecord : BusinessObjectBase
	{
		public int ForestId;
		public int ServerId;
		public int ZoneId;
		public string HostName;
		public int RRType;
		public int RRClass;
        public string RData;
		public DateTime ? Discovered;
        public string Comment;
		public DateTime? NameUpdated;

		public bool IsReverse { get; set; }
	}
}
