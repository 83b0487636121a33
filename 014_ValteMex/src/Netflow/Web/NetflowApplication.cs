/*
 * Wraps an application identified by a key of the form "NA:<port>[.T|.U]". The constructor parses
 * the port and protocol, looks the application up, and builds filters from the key. When no
 * application is found, IsUnknown is set, and most members then fall back to the parsed ID instead
 * of the stored application. Any failure during construction is logged and the request is
 * transferred to an error page rather than the exception being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;

using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Strings;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Netflow.Web.Utility;
using ValteMex.Orion.NetFlow;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.UI;

namespace ValteMex.Netflow.Web
{
    public class NetflowApplication : NetflowObject
    {
        private static readonly Log _log = new Log();

        private readonly ValteMex.Orion.NetFlow.Application _app;
        private readonly ApplicationID _appID;
        private ApplicationsDAL _appDal = new ApplicationsDAL();

        public NetflowApplication(string netObjectId)
        {
            // The prefix check is case-sensitive, although the regex below ignores case.
            if (!netObjectId.StartsWith("NA:"))
            {
                _log.DebugFormat("Failed to construct a NetflowApplication with key \"{0}\".", netObjectId);
                throw new ArgumentException("Cannot construct a NetflowApplication from a key that does not begin with \"NA:\".");
            }

            NetObjectID = netObjectId;
            try
            {
                // Matches an optional minus sign, digits, and an optional ".T" or ".U". Example:
                // "NA:80.T;5" matches "NA:80.T", and Substring(3) leaves "80.T" for ApplicationID.
                string pattern = "^NA:-?\\d+(\\.(T|U))?";
                string matched = Regex.Match(netObjectId, pattern, RegexOptions.IgnoreCase).Value;
                if (matched == string.Empty)
                {
                    // An empty message marks a failed match, so the catch block logs without a
                    // message text.
                    throw new Exception(string.Empty);
                }

                _appID = new ApplicationID(matched.Substring(3));
                IsUnknown = false;
                bool found = _appDal.GetApplication(Convert.ToInt32(_appID.Port), _appID.TCP, _appID.UDP, out _app);
                if (!found)
                {
                    IsUnknown = true;
                }

                // The filter collection is built from the whole key minus its first character.
                _filters = Reporting.Filters.FiltersHelper.CreateFilterCollection(netObjectId.Substring(1));
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    _log.Error(string.Format("Failed to construct a NetflowApplication with key \"{0}\": \"{1}\".", netObjectId, ex.Message), ex);
                }
                else
                {
                    _log.Error(string.Format("Failed to construct a NetflowApplication with key \"{0}\"", netObjectId));
                }

                OrionErrorPageBase.TransferToErrorPage(HttpContext.Current, new ErrorInspectorDetails
                {
                    Error = new Exception(Resources.NTALIBCODE_VB0_7),
                    Title = Resources.NTALIBCODE_VB0_6
                });
            }
        }

        public static IEnumerable<NetObject> GetAllObjects()
        {
            return new List<NetObject>();
        }

        public static NetObject GetPreviewObject(Limitation viewLim)
        {
            return NetObjectFactory.Create(PreviewDAL.GetPreviewApplication(viewLim));
        }

        /// <summary>
        /// Both branches produce "NA:&lt;id&gt;&lt;suffix&gt;;&lt;source filter id&gt;". An unknown
        /// application uses the parsed port; a found one uses the application's MapTo.
        /// </summary>
        public override string UnfilteredNetObjectID
        {
            get
            {
                string suffix;
                if (IsUnknown)
                {
                    suffix = NetFlowCommon.GetApplicationSuffix(_appID);
                    return string.Format("NA:{0}{1};{2}", _appID.Port, suffix, ((INetflowFilter)_filters.NetflowSource).FilterID);
                }

                suffix = NetFlowCommon.GetApplicationSuffix(_app.Protocols);
                return string.Format("NA:{0}{1};{2}", _app.MapTo, suffix, ((INetflowFilter)_filters.NetflowSource).FilterID);
            }
        }

        public override string Name
        {
            get
            {
                if (IsUnknown)
                {
                    // Port values above 65535 are shown as a removed application, with the value
                    // as its ID.
                    if (_appID.Port > 65535)
                    {
                        return GetRemovedApplicationLabel(_appID.Port);
                    }
                    return "Application " + _appID.Port.ToString();
                }
                return _app.Name;
            }
        }

        public string AppNameAndPort
        {
            get
            {
                if (!Port.HasValue)
                {
                    return Name;
                }
                return Name + " (" + Port.ToString() + ")";
            }
        }

        /// <summary>
        /// Returns a port only for a found application with exactly one port whose MapTo is not
        /// below zero; otherwise null, and AppNameAndPort then shows the name alone.
        /// </summary>
        public int? Port
        {
            get
            {
                if (!IsUnknown && _app.Ports.Count == 1 && _app.Ports[0].MapTo > -1)
                {
                    return _app.Ports[0].Port;
                }
                return null;
            }
        }

        public string PortRanges
        {
            get
            {
                if (IsUnknown)
                {
                    return _appID.Port.ToString();
                }
                return NetFlowCommon.GetPortRangesString(_app.Ports);
            }
        }

        public bool IsUnknown { get; set; }

        public string Protocol
        {
            get
            {
                if (IsUnknown)
                {
                    return NetFlowCommon.GetProtocolStr(_appID.TCP, _appID.UDP, false);
                }
                return NetFlowCommon.GetProtocolStr(_app.Protocols);
            }
        }

        public bool IsUnmonitored
        {
            get { return IsUnknown || _app.MapTo == -1; }
        }

        /// <summary>
        /// Collects the IDs of IP groups with the given direction and a nonzero ID, then joins
        /// every range of those groups with ", ". The final separator is cut off, and when no
        /// ranges are found the text "Any destination" is returned.
        /// </summary>
        public string IPAddresses(ConditionDirection pDirection)
        {
            string addresses = string.Empty;
            List<int> groupIds = new List<int>();
            foreach (ApplicationGroup group in _app.IPGroups)
            {
                if (group.Direction == pDirection && group.GroupID != 0)
                {
                    groupIds.Add(group.GroupID);
                }
            }

            foreach (int groupId in groupIds)
            {
                foreach (Range range in new IPAddressGroupDAL().GetGroupByID(groupId).Ranges)
                {
                    addresses = addresses + range.ToString() + ", ";
                }
            }

            if (addresses.LastIndexOf(", ") > -1)
            {
                addresses = addresses.Remove(addresses.LastIndexOf(", "));
            }

            if (addresses == string.Empty)
            {
                return "Any destination";
            }
            return addresses;
        }

        public bool HasGroups
        {
            get
            {
                if (_app == null)
                {
                    return false;
                }
                return _app.IPGroups.Count > 0;
            }
        }

        public bool IsMultiPort
        {
            get { return !IsUnknown && _app.Ports.Count > 1; }
        }

        /// <summary>
        /// Icon lookup order: the parsed port for an unknown application, then the first configured
        /// port, then the application ID.
        /// </summary>
        public override string IconPath
        {
            get
            {
                if (IsUnknown)
                {
                    return GetIconPath(_appID.Port);
                }
                if (_app.Ports.Count > 0)
                {
                    return GetIconPath(_app.Ports[0].Port);
                }
                return GetIconPath(_app.ID);
            }
        }

        public override bool IsDirectional
        {
            get { return false; }
        }

        /// <summary>
        /// Returns an empty string for any non-string input. Otherwise it removes every occurrence
        /// of the unmonitored-application value's decimal text from the name.
        /// </summary>
        public static string FilterOtherTrafficPort(object pName)
        {
            if (!(pName is string))
            {
                return string.Empty;
            }

            int unmonitoredValue = Reporting.ReportingDS.UNMONITORED_APP_VALUE;
            return ((string)pName).Replace(unmonitoredValue.ToString(), string.Empty);
        }

        public static string GetIconPath(int port)
        {
            return IconPathHelper.VerifyIconPath("/NetPerfMon/images/Applications/{0}", port);
        }

        public static string GetRemovedApplicationLabel(int appID)
        {
            return string.Format("Removed Application with ID {0}", appID);
        }
    }
}
