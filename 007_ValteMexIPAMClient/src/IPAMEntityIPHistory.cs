using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ValteMex.IPAM.Contract.Service;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Client.BusinessLayerProxy;

namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// This entity represents a set of IP Address History related methods.
    /// </summary>
    public class IPAMEntityIPHistory : ProxyEntity<IIpamBusinessLayerProxyClient>
    {
        /// <summary>
        /// These aliases must match the constants that ReadSubnetValue looks up with GetOrdinal.
        /// </summary>
        private readonly string[] subnetColumns =
        {
            string.Format("B.{0} AS {1}", "Address", SubnetAddress),
            string.Format("B.{0} AS {1}", "CIDR", SubnetCIDR),
            string.Format("B.{0} AS {1}", "FriendlyName", SubnetFriendlyName)
        };

        /// <summary>
        /// IP address property.
        /// </summary>
        private const string SubnetAddress = "ADDR";
        /// <summary>
        /// CIDR property.
        /// </summary>
        private const string SubnetCIDR = "CIDR";
        /// <summary>
        /// Friendly name property.
        /// </summary>
        private const string SubnetFriendlyName = "FriendlyName";

        internal IPAMEntityIPHistory(IpamClientProxy proxy)
            : base(proxy)
        {
        }
        /// <summary>
        /// Retrieve history for a given IPAddress or IPRange desired
        /// </summary>
        /// <param name="ipNodeId">ipNodeId of the desired ip</param>
        /// <param name="begin">Retrieve history from this time</param>
        /// <param name="end">Retrieve history until this time</param>
        /// <returns>list of the history desired</returns>
        public List<IPHistory> GetIPAssignedHistory(int ipNodeId, DateTime begin, DateTime end)
        {
            // ToList runs the query right away, so the reader and table are disposed before the
            // method returns.
            return GetIPAssignedHistoryEnumerable(ipNodeId, begin, end).ToList();  // natural "list" method
        }

        /// <summary>
        /// Retrieves a list of assigned information for a given assigned value.
        /// </summary>
        /// <param name="value">The value in question.</param>
        /// <param name="type">The type of history to search for the specified value.</param>
        /// <param name="begin">The minimum time to retrieve history for.</param>
        /// <param name="end">The maximum time to retrieve history for.</param>
        /// <returns>A List of history items, each with their own custom string value.</returns>
        public List<KeyValuePair<IPHistory, string>> GetAssignedHistory(string value, HistoryType type, DateTime begin, DateTime end)
        {
            return GetAssignedHistoryEnumerable(value, type, begin, end).ToList();  // natural "list" method
        }

        /// <summary>
        /// This is an iterator: the query runs on the first enumeration, and the table stays open
        /// until enumeration ends or the enumerator is disposed.
        /// </summary>
        private IEnumerable<IPHistory> GetIPAssignedHistoryEnumerable(int ipNodeId, DateTime begin, DateTime end)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(GetSelectHistorySWQL(-1, "A", null));

            // Times are formatted with the invariant "s" pattern, for example 2020-01-02T03:04:05,
            // so the text does not depend on the current culture.
            builder.AppendFormat("WHERE (A.{0} = '{1}') ", "IPNodeId", ipNodeId);
            // between history times
            builder.AppendFormat("AND ( (A.{0} >= '{1}') AND (A.{0} <= '{2}') ) ",
                "Time", begin.ToString("s", System.Globalization.CultureInfo.InvariantCulture),
                end.ToString("s", System.Globalization.CultureInfo.InvariantCulture));
            // order by time desc
            builder.AppendFormat("ORDER BY A.{0} DESC", "Time");

            using (DataTable ds = Proxy.SwisProxy.Query(builder.ToString()))
            {
                if (ds == null)
                    yield break;

                using (DataTableReader reader = ds.CreateDataReader())
                {
                    while (reader.Read())
                    {
                        var history = IPHistory.FromDataReader(reader);
                        yield return history;
                    }
                }
            }
        }

        private IEnumerable<KeyValuePair<IPHistory, string>> GetAssignedHistoryEnumerable(string value, HistoryType type, DateTime begin, DateTime end)
        {
            StringBuilder builder = new StringBuilder();
            // The subnet columns come after the history columns, so FromDataReader still finds its
            // own fields.
            builder.Append(GetSelectHistorySWQL(-1, "A", subnetColumns));

            builder.AppendFormat("JOIN {0} IP ON IP.{1} = A.{2} ", "IPAM.IPNode", "IpNodeId", "IPNodeId");
            // Each history row is joined through its IP node to that node's subnet info; rows with
            // no match on either join are dropped.
            builder.AppendFormat("JOIN {0} B ON B.{1} = IP.{2} ", "IPAM.IPHistorySubnetInfo", "GroupId", "SubnetId");

            // The history type is compared as its integer value.
            builder.AppendFormat("WHERE (A.{0} = {1}) ", "HistoryType", (int)type);
            // either source or target must contain value for subnet searching
            builder.AppendFormat("AND ( (A.{0} = '{2}') OR (A.{1} = '{2}') ) ", "FromValue", "IntoValue", IPAMInfoProxy.Encode(value));
            // between history times
            builder.AppendFormat("AND ( (A.{0} >= '{1}') AND (A.{0} <= '{2}') ) ",
                "Time", begin.ToString("s", System.Globalization.CultureInfo.InvariantCulture),
                end.ToString("s", System.Globalization.CultureInfo.InvariantCulture));
            // order by time desc
            builder.AppendFormat("ORDER BY A.{0} DESC", "Time");

            using (DataTable ds = Proxy.SwisProxy.Query(builder.ToString()))
            {
                if (ds == null)
                    yield break;

                using (DataTableReader reader = ds.CreateDataReader())
                {
                    while (reader.Read())
                    {
                        IPHistory history = IPHistory.FromDataReader(reader);
                        string subnetValue = ReadSubnetValue(reader);
                        yield return new KeyValuePair<IPHistory, string>(history, subnetValue);
                    }
                }
            }
        }

        /// <summary>
        /// Custom history search query, row limiter, and processor.
        /// </summary>
        /// <param name="top"></param>
        /// <param name="prefix">IPs is always the prefix</param>
        /// <param name="advanceColumns">Columns are always appended after the regular history columns</param>
        /// <returns></returns>
        private string GetSelectHistorySWQL(int top, string prefix, IEnumerable<string> advanceColumns)
        {
            StringBuilder builder = new StringBuilder();

            // SELECT [TOP [N]]
            builder.Append("SELECT ");
            if (top > 0)
            {
                builder.AppendFormat("TOP {0} ", top);
            }

            // PROPERTIES
            // ^..HistoryId,Time,HistoryType,IPNodeId,IpNodeValue,FromValue,IntoValue,DecidedBy
            // ^..B.Address AS ADDR,B.CIDR AS CIDR,B.FriendlyName AS FriendlyName
            var cols = new List<string>(IPHistory.EIM_ALLPROPERTIES.Select(prop => prefix + "." + prop));
            // Columns passed in are added without a prefix, so callers must qualify them with
            // their own aliases.
            if (advanceColumns != null)
            {
                cols.AddRange(advanceColumns);
            }
            builder.Append(string.Join(",", cols.ToArray()));

            // FROM
            builder.AppendFormat(" FROM {0} {1} ", "IPAM.IPHistory", prefix);

            return builder.ToString();
        }

        /// <summary>
        /// Peeks into the reader extracting a formatted Address / CIDR pair from the two columns.
        /// </summary>
        /// <param name="reader">The reader expected to contain a subnet, but not have it oriented on its address.</param>
        /// <returns>The formatted subnet information, or empty.</returns>
        private string ReadSubnetValue(System.Data.IDataReader reader)
        {
            // The columns are found by their aliases rather than by position, so their place in
            // the SELECT list does not matter.
            int friendlyOrdinal = reader.GetOrdinal(SubnetFriendlyName);
            string friendlyName = !reader.IsDBNull(friendlyOrdinal) ? reader.GetString(friendlyOrdinal) : string.Empty;
            if (!string.IsNullOrEmpty(friendlyName))
            {
                return friendlyName; // prefer friendly name over CIDR
            }
            // read address and CIDR, forming & returning of the strings
            int addressOrdinal = reader.GetOrdinal(SubnetAddress);
            string address = !reader.IsDBNull(addressOrdinal) ? reader.GetString(addressOrdinal) : string.Empty;
            int cidrOrdinal = reader.GetOrdinal(SubnetCIDR);
            int cidr = !reader.IsDBNull(cidrOrdinal) ? reader.GetInt32(cidrOrdinal) : 0; // 0 is illegal CIDR, not likely
            return string.Format("{0} / {1}", address, cidr); // "ADDR / CIDR"
        }
    }
}
