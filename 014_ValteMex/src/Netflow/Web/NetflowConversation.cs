using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Netflow.Web.Reporting.Filters;
using ValteMex.Orion.Web;

namespace ValteMex.Netflow.Web
{
    /// <summary>
    /// Conversation between two endpoints, keyed as "NC:address1-address2;filters" with dotted or sortable
    /// addresses ("NC:10.0.0.1-10.0.0.2", "NC:10000000001-10000000002").
    /// </summary>
    public class NetflowConversation : NetflowObject
    {
        private static readonly Log _log = new Log();

        private readonly long _ipSort1;
        private readonly long _ipSort2;
        private readonly string _name;

        public NetflowConversation(string netObjectId)
        {
            // The prefix is checked outside the try, so a wrong prefix throws this message and is
            // not logged.
            if (!netObjectId.StartsWith("NC:"))
            {
                throw new ArgumentException("Cannot construct a NetflowConversation from a key that does not begin with \"NC:\".");
            }

            NetObjectID = netObjectId;
            try
            {
                Match match = Regex.Match(netObjectId, @"^NC:([^-;]+)-([^;]+)");
                if (!match.Success)
                {
                    throw new FormatException("The key holds no \"address1-address2\" pair.");
                }
                string ipSort1 = Utils.ParseIPString(match.Groups[1].Value);
                string ipSort2 = Utils.ParseIPString(match.Groups[2].Value);
                // These throw unless ParseIPString returned digits. The catch turns that into an
                // ArgumentException.
                _ipSort1 = Convert.ToInt64(ipSort1);
                _ipSort2 = Convert.ToInt64(ipSort2);
                _name = string.Format("{0} - {1}", HostsDAL.GetHostname(ipSort1), HostsDAL.GetHostname(ipSort2));
                // Substring(1) drops only the leading 'N'. "NC:1-2;F" becomes "C:1-2;F".
                _filters = FiltersHelper.CreateFilterCollection(netObjectId.Substring(1));
            }
            catch (Exception e)
            {
                // Every parse failure is logged with the full key, then rethrown as
                // ArgumentException with the cause inside.
                _log.Error("Failure parsing NetflowConversation key: " + netObjectId, e);
                throw new ArgumentException("Failure parsing NetObject key.", e);
            }
        }

        public override string UnfilteredNetObjectID
        {
            // Built from the parsed numbers, so a dotted key comes back in sortable form. Of the
            // filters, only the NetflowSource filter ID is kept.
            get { return string.Format("NC:{0}-{1};{2}", _ipSort1, _ipSort2, ((INetflowFilter)Filters.NetflowSource).FilterID); }
        }

        public override string Name
        {
            get { return _name; }
        }

        public long IPSort1
        {
            get { return _ipSort1; }
        }

        public long IPSort2
        {
            get { return _ipSort2; }
        }

        public override bool IsDirectional
        {
            get { return false; }
        }

        /// <summary>
        /// Conversations can't be listed; always an empty list.
        /// </summary>
        public static IEnumerable<NetObject> GetAllObjects()
        {
            return new List<NetObject>();
        }

        public static NetObject GetPreviewObject(Limitation viewLim)
        {
            return NetObjectFactory.Create(PreviewDAL.GetPreviewConversation(viewLim));
        }
    }
}
