/*
 * Turns a domain key ND:domain;filters into a net object. After the prefix check, the domain is
 * captured up to the first semicolon and is also used as the display name, with no lookup.
 * Everything after the leading N is parsed as filters. Listing gives nothing, and a sample comes
 * from the preview data layer.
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
    /// Domain of endpoints, keyed as "ND:domain;filters".
    /// </summary>
    public class NetflowDomain : NetflowObject
    {
        private static readonly Log _log = new Log();

        private readonly string _key;
        private readonly string _name;

        public NetflowDomain(string netObjectId)
        {
            // This check is outside the try, so a wrong prefix is neither logged nor wrapped.
            if (!netObjectId.StartsWith("ND:"))
            {
                throw new ArgumentException("Cannot construct a NetflowDomain from a key that does not begin with \"ND:\".");
            }

            NetObjectID = netObjectId;
            try
            {
                // [^;]+ needs at least one character, so ND:;T:Today fails here and ends as the
                // ArgumentException below.
                Match match = Regex.Match(netObjectId, @"^ND:([^;]+)");
                if (!match.Success)
                {
                    throw new FormatException("The key holds no domain.");
                }
                _key = match.Groups[1].Value;
                _name = _key;
                // Substring(1) drops only the N, so ND:abc;T:Today yields the filter string
                // D:abc;T:Today.
                _filters = FiltersHelper.CreateFilterCollection(netObjectId.Substring(1));
            }
            catch (Exception e)
            {
                _log.Error("Failure parsing NetflowDomain key: " + netObjectId, e);
                throw new ArgumentException("Failure parsing NetObject key.", e);
            }
        }

        public override string UnfilteredNetObjectID
        {
            // Rebuilds the key from the domain and the source filter only, dropping the period and
            // any other filter.
            get { return string.Format("ND:{0};{1}", _key, ((INetflowFilter)Filters.NetflowSource).FilterID); }
        }

        public override string Name
        {
            get { return _name; }
        }

        public string Domain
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
            return NetObjectFactory.Create(PreviewDAL.GetPreviewDomain(viewLim));
        }
    }
}
