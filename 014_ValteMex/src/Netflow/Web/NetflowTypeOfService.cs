/*
 * Turns a type-of-service key NTS:id;filters into a net object. The numeric ID is captured and
 * converted, its name is looked up from the types-of-service data, and everything after the
 * leading N is parsed as filters. Unlike the country, domain, endpoint and node objects, it is not
 * directional. Listing gives nothing, and a sample comes from the preview data layer.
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
    /// Type of service, keyed as "NTS:tosID;filters".
    /// </summary>
    public class NetflowTypeOfService : NetflowObject
    {
        private static readonly Log _log = new Log();

        private readonly int _key;
        private readonly string _name;

        public NetflowTypeOfService(string netObjectId)
        {
            if (!netObjectId.StartsWith("NTS:"))
            {
                throw new ArgumentException("Cannot construct a NetflowTypeOfService from a key that does not begin with \"NTS:\".");
            }

            NetObjectID = netObjectId;
            try
            {
                // \d+ takes only the leading digits: NTS:12;T:Today gives 12, while NTS:x fails
                // the match and ends as ArgumentException.
                Match match = Regex.Match(netObjectId, @"^NTS:(\d+)");
                if (!match.Success)
                {
                    throw new FormatException("The key holds no tosID.");
                }
                // A digit run beyond the int range throws OverflowException here, which is also
                // wrapped below.
                _key = Convert.ToInt32(match.Groups[1].Value);
                _name = TypesOfServiceDAL.GetTypeOfServiceName(_key);
                _filters = FiltersHelper.CreateFilterCollection(netObjectId.Substring(1));
            }
            catch (Exception e)
            {
                _log.Error("Failure parsing NetflowTypeOfService key: " + netObjectId, e);
                throw new ArgumentException("Failure parsing NetObject key.", e);
            }
        }

        public override string UnfilteredNetObjectID
        {
            // The key is rebuilt from the number, so NTS:012 comes back as NTS:12, and only the
            // source filter is kept.
            get { return string.Format("NTS:{0};{1}", _key, ((INetflowFilter)Filters.NetflowSource).FilterID); }
        }

        public override string Name
        {
            get { return _name; }
        }

        public int TypeOfServiceID
        {
            get { return _key; }
        }

        public override bool IsDirectional
        {
            get { return false; }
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
            return NetObjectFactory.Create(PreviewDAL.GetPreviewTypeOfService(viewLim));
        }
    }
}
