/*
 * Declares the DNS resolution event delegate and UIConsts, a set of shared string constants for
 * the traffic analysis web UI. The constants cover query parameter names, site-relative page
 * paths, friendly category names and image paths.
 */
using System;
using Resources = ValteMex.Netflow.Strings.Resources;

namespace ValteMex.Netflow.Web
{
    public delegate void DNSResolvedEventHandler(object sender, DNSResolvedEventArgs e);

    public static class UIConsts
    {
        /// <summary>
        /// Ends with a file query parameter, so a help topic name must be appended to form a usable
        /// address.
        /// </summary>
        public const string URL_NETFLOW_BASE_HELP = @"http://www.help-vendor.example/NetPerfMon/OrionHelp/wwhelp/wwhimpl/js/html/wwhelp.htm?context=OrionHelp&file=";
        /// <summary>
        /// Parameter names shared as keys, so pages that write and read a value agree on its name.
        /// </summary>
        public const string PARAMS_CHART_TYPE = "ChartType";
        public const string PARAMS_NET_OBJECT_ID = "NetObjectID";
        public const string PARAMS_CONTROL_TYPE = "ControlType";
        public const string PARAMS_FRIENDLY_NAME = "FriendlyName";
        public const string URL_NETFLOW_ADMIN_PAGE = "/Orion/TrafficAnalysis/Admin/NetflowSettings.aspx";
        public const string URL_NETFLOW_SOURCES_EDIT = "/Orion/TrafficAnalysis/Admin/AllNetflowSourcesEdit.aspx";
        /// <summary>
        /// Relative path with no leading slash, so it resolves against the current page's location
        /// rather than the site root.
        /// </summary>
        public const string URL_NETFLOW_TOPXX_SUMMARY_EDIT = @"Editors/TopXXReportSummaryEdit.aspx";
        public const string URL_ORION_ADMIN_NODES_ADD = "/Orion/Nodes/Add/Default.aspx";
        /// <summary>
        /// Format string whose {0} receives an IP address through String.Format.
        /// </summary>
        public const string URL_ORION_ADMIN_NODES_ADD_IP_ADDRESS_FORMAT = "/Orion/Nodes/Add/Default.aspx?IPAddress={0}";
        public const string URL_ORION_ADMIN_DISCOVERY = "/Orion/Discovery/Default.aspx";
        public const string URL_HELP_FIRST_NETFLOW = "OrionNetFlowAGSettingNetFlow";
        public const string FRIENDLY_NAME_APPLICAITON = "Applications";
        public const string FRIENDLY_NAME_COUNTRY = "Countries";
        public const string FRIENDLY_NAME_PROTOCOL = "Protocols";
        public const string FRIENDLY_NAME_DOMAIN = "Domains";
        public const string FRIENDLY_NAME_IP_ADDRESS_GROUP = "IP Address Groups";
        public const string FRIENDLY_NAME_TYPE_OF_SERVICE = "Type Of Services";
        public const string FRIENDLY_NAME_ENDPOINT = "Endpoints";
        public const string FRIENDLY_NAME_RECEIVER = "Receivers";
        public const string FRIENDLY_NAME_TRANSMITTERS = "Transmitters";
        public const string FRIENDLY_NAME_TOS = "Types of Service";
        public const string FRIENDLY_NAME_SOURCE_COUNTRY = "Traffic Sources by Country";
        public const string FRIENDLY_NAME_DEST_COUNTRY = "Traffic Destinations by Country";
        /// <summary>
        /// ASP.NET resolves the ~ prefix to the application root, so these paths work under any
        /// virtual directory once resolved.
        /// </summary>
        public const string SHOW_BUTTON_URL = "~/Orion/TrafficAnalysis/images/Widget.Contract.gif";
        public const string HIDE_BUTTON_URL = "~/Orion/TrafficAnalysis/images/Widget.Expand.gif";

    }
}
