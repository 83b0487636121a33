/*
 * Turns an endpoint key NE:endpoint;filters into a net object. The constructor captures the
 * endpoint text, parses the filters from everything after the leading N, then reads the first
 * endpoint of the endpoint filter to name the object. An IP endpoint is named by a host name
 * lookup, and any other kind by its own value. Listing gives nothing, and a sample comes from the
 * preview data layer.
 */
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
    /// One endpoint, keyed as "NE:endpoint;filters" where the endpoint is a dotted or sortable address or a host
    /// name, as the endpoint filter takes it.
    /// </summary>
    public class NetflowEndpoint : NetflowObject
    {
        private static readonly Log _log = new Log();

        private readonly string _endpoint;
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
                Match match = Regex.Match(netObjectId, @"^NE:([^;]+)");
                if (!match.Success)
                {
                    throw new FormatException("The key holds no endpoint.");
                }
                _endpoint = match.Groups[1].Value;
                // The filters must be parsed before the next line, which reads the endpoint from
                // them rather than from the captured text.
                _filters = FiltersHelper.CreateFilterCollection(netObjectId.Substring(1));
                // Only the first endpoint counts; an empty endpoint list makes the index throw
                // inside the try, which ends as ArgumentException.
                EndpointFilter.Endpoint endpoint = _filters.GetFilter<EndpointFilter>(true).Endpoints[0];
                _name = endpoint.EndpointType == EndpointFilter.EndpointType.IP ? HostsDAL.GetHostname(endpoint.Value) : endpoint.Value;
            }
            catch (Exception e)
            {
                // Failures from parsing, the filter lookup or the host name lookup are logged with
                // the key and rethrown wrapped.
                _log.Error("Failure parsing NetflowEndpoint key: " + netObjectId, e);
                throw new ArgumentException("Failure parsing NetObject key.", e);
            }
        }

        public override string UnfilteredNetObjectID
        {
            // Uses the captured text, not the looked-up name, and keeps only the source filter.
            get { return string.Format("NE:{0};{1}", _endpoint, ((INetflowFilter)Filters.NetflowSource).FilterID); }
        }

        public override string Name
        {
            get { return _name; }
        }

        public string Endpoint
        {
            get { return _endpoint; }
        }

        public override bool IsDirectional
        {
            get { return true; }
        }

        /// <summary>
        /// Endpoints can't be listed; always an empty list.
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
