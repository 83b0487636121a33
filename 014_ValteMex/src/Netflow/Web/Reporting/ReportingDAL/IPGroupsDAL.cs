using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.NetFlow;

namespace ValteMex.Netflow.Web.Reporting.ReportingDAL
{
    /// <summary>
    /// Address ranges of an IP address group for its detail page; the group's name comes from the reporting
    /// library (<c>ValteMex.Netflow.Reporting.ReportingDAL.IPGroupsDAL.GetIPAddressGroupName</c>).
    /// </summary>
    public static class IPGroupsDAL
    {
        /// <summary>
        /// Each range as text, "start - end" or a single address.
        /// </summary>
        public static List<string> GetIPAddressRanges(int groupID)
        {
            return new IPAddressGroupDAL().GetGroupByID(groupID).Ranges.Select(range => range.ToString()).ToList();
        }
    }
}
