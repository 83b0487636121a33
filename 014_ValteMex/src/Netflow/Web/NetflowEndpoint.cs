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
    /// One endpoint, keyed as "NE:ipSort;filters".
    /// </summary>
    public class NetflowEndpoint : NetflowObject
    {
        private static readonly Log _log = new Log();

        private readonly long _key;
        private readonly string _name;

        public NetflowEndpoint(string netObjectId)
        {
            if (!netObjectId.StartsWith("NE:"))
            {
                throw new ArgumentException("Cannot construct a NetflowEndpoint from a key that does not begin with \"NE:\".");
            }

            NetObjectID = netObjectId;
            try
            {
                Match match = Regex.Match(netObjectId, @"^NE:(\d+)");
                if (!match.Success)
                {
                    throw new FormatException("The key holds no ipSort.");
                }
                _key = Convert.ToInt64(match.Groups[1].Value);
                _name = HostsDAL.GetHostname(match.Groups[1].Value);
                _filters = FiltersHelper.CreateFilterCollection(netObjectId.Substring(1));
            }
            catch (Exception e)
            {
                _log.Error("Failure parsing NetflowEndpoint key: " + netObjectId, e);
                throw new ArgumentException("Failure parsing NetObject key.", e);
            }
        }

        public override string UnfilteredNetObjectID
        {
            get { return string.Format("NE:{0};{1}", _key, ((INetflowFilter)Filters.NetflowSource).FilterID); }
        }

        public override string Name
        {
            get { return _name; }
        }

        public long IPSort
        {
            get { return _key; }
        }

        public override bool IsDirectional
        {
            get { return true; }
        }

        /// <summary>
        /// These objects can't be listed; always an empty list.
        /// </summary>
        public static IEnumerable<NetObject> GetAllObjects()
        {
            return new List<NetObject>();
        }

        public static NetObject GetPreviewObject(Limitation viewLim)
        {
            return NetObjectFactory.Create(PreviewDAL.GetPreviewEndpoint(viewLim));
        }
    }
}
