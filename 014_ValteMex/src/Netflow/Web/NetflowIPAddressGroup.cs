/*
 * Represents an IP address group as a flow-reporting object built from a key that begins with
 * "NG:". The constructor reads the numeric group id out of the key, loads the group's name and
 * address ranges through IPGroupsDAL, and builds the filter collection from the key. Any failure
 * is logged and rethrown, and a key with another prefix throws ArgumentException. Name, GroupName
 * and GroupRanges return the loaded data, while UnfilteredNetObjectID rebuilds a key from the id
 * and the source filter's id.
 */
namespace ValteMex.Netflow.Web
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    using NetObjTypes = ValteMex.Netflow.Web.Reporting.ReportingDAL.ReportEntityManager.NetflowNetObjectType;

    using ValteMex.Netflow.Common;
    using ValteMex.Netflow.Reporting.Common.Filters;
    using ValteMex.Netflow.Web.DAL;
    using ValteMex.Netflow.Web.Reporting.Filters;
    using ValteMex.Netflow.Web.Reporting.ReportingDAL;
    using ValteMex.Orion.Web;
    using ValteMex.Logging;

    public class NetflowIPAddressGroup : NetflowObject
    {
        private static readonly ValteMex.Logging.Log _myLog = new ValteMex.Logging.Log();

        private readonly int _groupId;
        private readonly string _groupName;
        private readonly List<string> _groupRanges;

        public NetflowIPAddressGroup(string netObjectId)
        {
            if (netObjectId.StartsWith("NG:"))
            {
                this.NetObjectID = netObjectId;
                try
                {
                    // The pattern matches "NG:" plus the leading digits, so for "NG:12;rest" Value
                    // is "NG:12" and Substring(3) gives "12". A key with no digits after the
                    // prefix yields an empty match, and Substring(3) on it throws, which lands in
                    // the catch below.
                    string IPAddressGroupKeyPostfixSearchPattern = @"^NG:\d+";
                    int id = Convert.ToInt32(Regex.Match(netObjectId, IPAddressGroupKeyPostfixSearchPattern).Value.Substring(3));
                    this._groupId = id;
                    this._groupName = ValteMex.Netflow.Reporting.ReportingDAL.IPGroupsDAL.GetIPAddressGroupName(this._groupId);
                    this._groupRanges = IPGroupsDAL.GetIPAddressRanges(this._groupId);
                    // The filter collection receives the whole key minus its first character.
                    this._filters = FiltersHelper.CreateFilterCollection(netObjectId.Substring(1));
                }
                catch (Exception ex)
                {
                    _myLog.Error(string.Format("Failed to construct a NetflowIPAddressGroup with key \"{0}\": \"{1}\".", netObjectId, ex.Message), ex);
                    throw;
                }
            }
            else
            {
                _myLog.DebugFormat("Failed to construct a NetflowIPAddressGroup with key \"{0}\".", netObjectId);
                throw new ArgumentException("Cannot construct a NetflowIPAddressGroup from a key that does not begin with \"NG:\".");
            }
        }

        public override string UnfilteredNetObjectID
        {
            // Keeps only the flow source filter. For example, group 12 with source filter id S
            // gives "NG:12;S".
            get { return string.Format("NG:{0};{1}", _groupId, ((INetflowFilter)_filters.NetflowSource).FilterID); }
        }

        public string GroupName
        {
            get { return _groupName; }
        }

        public List<string> GroupRanges
        {
            get { return _groupRanges; }
        }

        public override string IconPath
        {
            get
            {
                return GetIconPath(_groupId);
            }
        }

        public static string GetIconPath(long groupID)
        {
            return IconPathHelper.VerifyIconPath("/NetPerfMon/images/IPAddressGroups/{0}", groupID);
        }

        public override string Name
        {
            get { return _groupName; }
        }


        public static NetObject GetPreviewObject(Limitation viewLim)
        {
            return NetObjectFactory.Create(PreviewDAL.GetPreviewIPAddressGroup(viewLim));
        }

        /// <summary>
        /// Always returns an empty list.
        /// </summary>
        public static IEnumerable<NetObject> GetAllObjects()
        {
            return new List<NetObject>();
        }

        public override bool IsDirectional
        {
            get
            {
                return true;
            }
        }
    }
}
