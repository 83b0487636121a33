/*
 * Wraps a protocol identified by a key that starts with "NP:" followed by the protocol number. The
 * constructor reads the number, fetches the long and short protocol names, and builds filters from
 * the key without its first character. Any failure is logged and rethrown, so no half-built object
 * is returned. The properties then only return the stored values or values derived from them.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Orion.Web;

namespace ValteMex.Netflow.Web
{
    public class NetflowProtocol : NetflowObject
    {
        private static readonly Log _log = new Log();

        private readonly int _protocolNumber;
        private readonly string _shortProtocolName;
        private readonly string _longProtocolName;

        public NetflowProtocol(string netObjectId)
        {
            if (!netObjectId.StartsWith("NP:"))
            {
                throw new ArgumentException("Cannot construct a NetflowProtocol from a key that does not begin with \"NP:\".");
            }

            NetObjectID = netObjectId;
            try
            {
                string pattern = "^NP:\\d+";
                // Example: "NP:6;2" matches "NP:6", and Substring(3) gives 6. A key with no digits
                // after the prefix yields an empty match, and Substring(3) then throws.
                _protocolNumber = Convert.ToInt32(new Regex(pattern).Match(netObjectId).Value.Substring(3));
                // The boolean selects the long name (false) or the short name (true).
                _longProtocolName = ValteMex.Netflow.Reporting.ReportingDAL.ProtocolsDAL.GetProtocolName(_protocolNumber, false);
                _shortProtocolName = ValteMex.Netflow.Reporting.ReportingDAL.ProtocolsDAL.GetProtocolName(_protocolNumber, true);
                _filters = Reporting.Filters.FiltersHelper.CreateFilterCollection(netObjectId.Substring(1));
            }
            catch (Exception ex)
            {
                _log.Error(string.Format("Failed to construct a Netflow Protocol with NetObjectID \"{0}\": {1}", netObjectId, ex.Message), ex);
                throw;
            }
        }

        public override string UnfilteredNetObjectID
        {
            // The result has the form "NP:<number>;<filter id of the netflow source filter>".
            get { return string.Format("NP:{0};{1}", _protocolNumber, ((INetflowFilter)Filters.NetflowSource).FilterID); }
        }

        public override string Name
        {
            get { return _longProtocolName; }
        }

        public int ProtocolNumber
        {
            get { return _protocolNumber; }
        }

        public string ShortProtocolName
        {
            get { return _shortProtocolName; }
        }

        public override string IconPath
        {
            get { return GetIconPath(_protocolNumber); }
        }

        public override bool IsDirectional
        {
            get { return false; }
        }

        public static string GetIconPath(int protocolNumber)
        {
            return IconPathHelper.VerifyIconPath("/NetPerfMon/images/Protocols/{0}", protocolNumber);
        }

        public static IEnumerable<NetObject> GetAllObjects()
        {
            return new List<NetObject>();
        }

        public static NetObject GetPreviewObject(Limitation viewLim)
        {
            return NetObjectFactory.Create(PreviewDAL.GetPreviewProtocol(viewLim));
        }
    }
}
