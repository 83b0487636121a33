/*
 * Static helpers for NetFlow web pages. They build edit-resource URLs that carry the current
 * request as ViewPath, and interface links whose anchors hold toolset attributes read from an
 * Interface object. They also format host name and IP display strings, colour utilization bars and
 * labels by thresholds, and produce message-box and key-handling scripts and recursive control
 * searches. BuildToolsetInterfaceLink and SiteAddress log lookup failures and fall back to empty
 * text or a local address instead of throwing.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValteMex.Orion.NPM.Web;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Config;
using ValteMex.Netflow.Common.Models;
using ValteMex.Netflow.Web.Reporting;
using ValteMex.Netflow.Web.Utility;
using ValteMex.Orion.Web.Helpers;
using ValteMex.Logging;
using ValteMex.Netflow.Strings;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Netflow.Web
{
    public static class UIHelper
    {
        #region Interface links and DNS formatting
        private static HandleBusinessLayerException cr;
        private static Log _log = new Log();

        /// <summary>
        /// {0} takes the toolbox attribute string directly after "&lt;a", {1} the interface ID used
        /// in the NI: net object, and {2} the encoded caption.
        /// </summary>
        private static string NI_LINK_TEMPLATE = "<a{0} href='/Orion/TrafficAnalysis/NetflowInterfaceDetails.aspx?NetObject=NI:{1}'>{2}</a>";
        /// <summary>
        /// Begins with a space so it forms valid attributes after "&lt;a"; an empty toolbox string
        /// leaves a plain anchor.
        /// </summary>
        private static string TOOLBOX_ATTR = " ifname='{0}' ifindex='{1}' community='{2}' nodehostname='{3}' ip='{4}'";

        /// <summary>
        /// Returns an URL that is assigned to the Edit resource button.
        /// </summary>
        public static string FormatEditUrl(string editPagePath)
        {
            // The raw URL is URL-encoded so it travels as one query value; for example,
            // "/Orion/View.aspx?a=1" becomes "%2fOrion%2fView.aspx%3fa%3d1". This needs a current
            // HttpContext.
            return String.Format("{0}?ViewPath={1}", editPagePath, HttpUtility.UrlEncode(HttpContext.Current.Request.RawUrl));
        }

        /// <summary>
        /// Returns an URL that is assigned to the Edit resource button.
        /// </summary>
        public static string FormatEditUrl(string editPagePath, int resourceId)
        {
            return String.Format("{0}?ResourceId={1}&ViewPath={2}", editPagePath, resourceId, HttpUtility.UrlEncode(HttpContext.Current.Request.RawUrl));
        }
        
        /// <summary>
        /// Returns an URL that is assigned to the Edit resource button.
        /// </summary>
        public static string FormatEditUrl(string editPagePath, int resourceId, AreaChartType defaultAreaType)
        {
            // DefaultAreaType is written with the enum's ToString, which gives its member name.
            return String.Format("{0}?ResourceId={1}&ViewPath={2}&DefaultAreaType={3}",
                           editPagePath, resourceId, HttpUtility.UrlEncode(HttpContext.Current.Request.RawUrl), defaultAreaType);
        }

        
        /// <returns>Toolbox interface link</returns>
        internal static String BuildToolsetInterfaceLink(int ifID)
        {
            // The Interface is loaded from the "I:" net object ID; if loading throws, a warning is
            // logged and no attributes are returned.
            String netObject = InterfaceIDToOrionNetObjectID(ifID);

            Interface intf;
            try
            {
                intf = new Interface(netObject);
            }
            catch (Exception e)
            {
                _log.Warn(e);
                return String.Empty;
            }

            if (null == intf) return String.Empty;

            // Each field starts empty, so if a read below fails part-way, the values already read
            // are kept and the rest stay empty.
            String ifName           = String.Empty;     // NA
            String ifIndex          = String.Empty;     // NA
            String nodeCommunity    = String.Empty;     // NA
            String nodeHostname     = String.Empty;     // NA
            String ip               = String.Empty;     // NA                      

            try
            {
                ifName          = intf.InterfaceName;
                ifIndex         = intf.InterfaceIndex.ToString();
                nodeCommunity   = intf.Node.CommunityString;
                nodeHostname    = intf.Node.Hostname;
                ip              = intf.Node.IPAddressString;
            }
            catch (Exception e)
            {
                _log.Warn(e);
            }

            // Each value is attribute-encoded before it goes into the single-quoted attributes.
            return String.Format(TOOLBOX_ATTR,
                HttpUtility.HtmlAttributeEncode(ifName),
                HttpUtility.HtmlAttributeEncode(ifIndex),
                HttpUtility.HtmlAttributeEncode(nodeCommunity),
                HttpUtility.HtmlAttributeEncode(nodeHostname),
                HttpUtility.HtmlAttributeEncode(ip));
        }

        internal static string InterfaceIDToOrionNetObjectID(int interfaceID)
        {
            // For example, interface 42 gives "I:42".
            return "I:" + interfaceID.ToString();
        }       

        /// <returns>Link</returns>
        public static String BuildInterfaceLink(object interfaceID, object caption)
        {
            // A null ID, or an ID whose text is not an Int32, gives an empty string instead of a
            // link.
            if (null == interfaceID)
            {
                return String.Empty;
            }

            int id;
            if (!Int32.TryParse(interfaceID.ToString(), out id))
            {
                return String.Empty;
            }

            String toolbox = BuildToolsetInterfaceLink(id);
            // For example, ID "15" and caption "eth0" give an anchor to
            // NetflowInterfaceDetails.aspx?NetObject=NI:15 with the text eth0; a null caption
            // becomes empty text through Convert.ToString.
            return String.Format(NI_LINK_TEMPLATE, toolbox, id, HttpUtility.HtmlEncode(Convert.ToString(caption)));
        }

        /// <summary>
        /// Replaces IP addresses with DNSes
        /// </summary>
        public static string FormatDNS(string prefix, string ipAddress1, string hostName1, string ipAddress2, string hostName2)
        {           
            string prefixedDNS = string.Empty;
            string DNS = FormatDNS(ipAddress1, hostName1, ipAddress2, hostName2);

            // A non-blank prefix is joined with " - ", so prefix "Source" gives "Source - "
            // followed by the formatted pair; a null or whitespace prefix returns the pair
            // unchanged.
            if (!string.IsNullOrWhiteSpace(prefix))
            {
                prefixedDNS = string.Format("{0} - {1}", prefix, DNS);
            }
            else
            {
                prefixedDNS = DNS;
            }

            return prefixedDNS;
        }

        /// <summary>
        /// Replaces IP addresses with DNSes
        /// </summary>
        public static string FormatDNS(string ipAddress1, string hostName1, string ipAddress2, string hostName2)
        {           
            string FormattedDNS1 = FormatDNS(ipAddress1, hostName1);
            string FormattedDNS2 = FormatDNS(ipAddress2, hostName2);
            // Each endpoint is formatted with the two-argument overload and placed into the
            // localized Resources.NTALIBCODE_MM0_48 pattern as its first and second argument.
            string DNS = string.Format(Resources.NTALIBCODE_MM0_48, FormattedDNS1, FormattedDNS2);

            return DNS;
        }

        /// <summary>
        /// Replaces IP addresses with DNSes
        /// </summary>
        public static string FormatDNS(string prefix, string ipAddress, string hostName)
        {            
            string prefixedDNS = string.Empty;
            string DNS = FormatDNS(ipAddress, hostName);

            // Same prefix rule as the four-address overload, applied to a single endpoint.
            if (!string.IsNullOrWhiteSpace(prefix))
            {
                prefixedDNS = string.Format("{0} - {1}", prefix, DNS);
            }
            else
            {
                prefixedDNS = DNS;
            }

            return prefixedDNS;
        }

        /// <summary>
        /// Replaces IP addresses with DNSes
        /// </summary>
        public static string FormatDNS(string ipAddress, string hostName)
        {
            string dns = string.Empty;

            if (!string.IsNullOrWhiteSpace(hostName))
            {
                dns += hostName;
            }

            if (ipAddress != hostName && !string.IsNullOrWhiteSpace(ipAddress))
            {
                dns += string.Format(" ({0})", ipAddress);
            }

            return dns;
        }
        #endregion

        #region toolbox stuff
        
        public static void PercentImageOnLoad(object sender)
        {
            // The sender must be an Image, or the cast throws; its width value is compared against
            // percentage thresholds.
            Image img = (Image)sender;

            // A width at or below the warning threshold gives green, at or below the error
            // threshold yellow, and anything above that red.
            if (img.Width.Value <= Thresholds.IfPercentUtilizationWarning.SettingValue)
            {
                img.ImageUrl = "/Orion/TrafficAnalysis/images/Bar.Green.gif";
            }
            else if (img.Width.Value <= Thresholds.IfPercentUtilizationError.SettingValue)
            {
                img.ImageUrl = "/Orion/TrafficAnalysis/images/Bar.Yellow.gif";
            }
            else
            {
                img.ImageUrl = "/Orion/TrafficAnalysis/images/Bar.Red.gif";

                // Only red bars are capped, at 100 pixels, so a width of 130 becomes 100; green
                // and yellow bars keep their width.
                if (img.Width.Value > 100)
                {
                    img.Width = 100;
                }
            }
        }

        public static void PercentLabelOnLoad(object sender)
        {
            Label lbl = (Label)sender;

            double d = Convert.ToDouble(lbl.Text);
            // The two checks are independent: above the warning threshold the text turns red, and
            // above the error threshold it turns bold, so a value above both gets both.
            if (d > Thresholds.IfPercentUtilizationWarning.SettingValue) lbl.ForeColor = System.Drawing.Color.Red;
            if (d > Thresholds.IfPercentUtilizationError.SettingValue) lbl.Font.Bold = true;

            // For example, "85" becomes "85 %".
            lbl.Text = String.Format("{0} %", lbl.Text);
        }

        #endregion

        #region Shared resource control elements

        public static string ResourceSWISErrorText
        {
            get
            {
                return "Can't load data. Ensure that Information Service is running. For more information check log file.";
            }
        }

        public static string MessageThresholdExceeded
        {
            get
            {
                string msg = "Are you sure you want to increase the maximum number of items to display?<br><br>" +
                             "Displaying more then 100 Top Talkers in environments with more than<br>" +
                             "50,000 interfaces is not recommended. Changing this settings may result<br>" +
                             "in slower NetFlow performance due to increased data aggregation.<br><br>" +
                             "<a target=\"_blank\" href=\"http://www.valtemex.com\" title=\"Data aggregation settings\"><u style=\"color:#646464\">How can I adjust data aggregation settings to improve performance?</u></a>";
                return msg;
            }
        }

        internal static bool IsOrionMasterPage(string pageMasterPageFile)
        {
            // Only "/Orion/View.master", compared ignoring case, returns true; null,
            // "NetflowView.master" and every other path return false.
            if (pageMasterPageFile == null)
                return false;

            if(0 == string.Compare("NetflowView.master", pageMasterPageFile, StringComparison.InvariantCultureIgnoreCase))
                return false;

            if (0 == string.Compare("/Orion/View.master", pageMasterPageFile, StringComparison.InvariantCultureIgnoreCase))
                return true;

            return false;
        }

        public static string GetEntityName(string topXXString)
        {
            if (string.IsNullOrEmpty(topXXString))
                return string.Empty;

            // Drops the first six characters and trims the rest, so "Top 10 Applications" gives
            // "Applications"; null or empty input gives an empty string.
            return topXXString.Substring(6).Trim();
        }

        /// <summary>
        /// Determines if Resource is actually loaded inside DetachResource.aspx
        /// </summary>
        public static bool IsDetached(string absoluteUri)
        {
            // A case-sensitive substring test on the given URI.
            return absoluteUri.Contains("DetachResource.aspx");
        }
            
        /// <summary>
        /// Returns string that is formatted in accordance to HF parsing rules.
        /// </summary>
        public static string AggrFormatHFValue(bool isAggregatedEntity, bool isCustomEnabled, int maxValue)
        {
            string formatString = "{0}~~{1}~~{2}";
            // Each boolean becomes 1 or 0 through Convert.ToInt16, so (true, false, 50) gives
            // "1~~0~~50", the layout AggrCheckHFValue accepts.
            string result = string.Format(formatString, Convert.ToInt16(isAggregatedEntity), Convert.ToInt16(isCustomEnabled), maxValue);

            return result;
        }

        /// <summary>
        /// Checks if hidden field value is correct.
        /// </summary>
        public static bool AggrCheckHFValue(string hfValue)
        {
            int tmp = 0;
            string[] separator = { "~~" };
            // Valid when splitting on "~~" gives at least three parts and the third parses as an
            // int. "1~~0~~50" passes and "1~~0" fails; the first two parts are not checked, and
            // extra parts are allowed.
            string[] vals = hfValue.Split(separator, StringSplitOptions.None);
            bool pValid = (vals.Length > 2 && int.TryParse(vals[2], out tmp));

            return pValid;
        }

        #endregion

        #region Alert Message Box

        public static string NoDataOnNodeMessageBox
        {
            get
            {
                // String.Format turns each quadruple brace into a double brace in the returned
                // script; the message body is the resource text followed by NSMsgBoxLinks.
                string boxJS = String.Format("Ext4.Msg.show({{{{title: \"{0}\", msg: \"{1}{2}\", buttons: Ext4.MessageBox.OK, icon: Ext4.MessageBox.INFO }}}}); return false;",
                                             Resources.NTALIBCODE_VB1_20,                                //Box title
                                             Resources.NTALIBCODE_VB1_17,
                                             NSMsgBoxLinks);

                return boxJS;
            }
        }

        /// <summary>
        /// ready java script for displaying MessageBox in case of no data
        /// </summary>
        public static string NoDataOnInterfaceMessageBox
        {
            get
            {
                // Same layout as the node box, with the interface-specific title and text.
                string boxJS = String.Format("Ext4.Msg.show({{{{title: \"{0}\", msg: \"{1}{2}\", buttons: Ext4.MessageBox.OK, icon: Ext4.MessageBox.INFO }}}}); return false;",
                                             Resources.NTALIBCODE_VB1_19,                                //box title
                                             Resources.NTALIBCODE_VB1_16,
                                             NSMsgBoxLinks);

                return boxJS;
            }
        }

        public static string NSMsgBoxLinks
        {
            get
            {
                // Formatting runs twice. The first pass puts anchor open and close markup into
                // placeholders {0} to {3} of the resource text; that markup has its own {0} and
                // {1}, which the second pass fills with the NetFlow and CBQoS help URLs.
                string selectorHtml = Resources.NTALIBCODE_VB1_18;
                selectorHtml = String.Format(selectorHtml, "<a href={0} title=What&nbsp;is&nbsp;NetFlow? target=_blank><u style=color:#646464;>","</u></a>&nbsp;"
                    +"<a href={1} target=_blank title=What&nbsp;is&nbsp;CBQoS?><u style=color:#646464;>" ,"</u></a>");

                selectorHtml = string.Format(selectorHtml,
                    HelpHelper.GetHelpUrl("OrionNetFlowPHWhatIsNetFlow"),
                    HelpHelper.GetHelpUrl("OrionNetFlowPHWhatIsCBQoS")
                );

                return selectorHtml;
            }
        }

        #endregion
        
        #region Misc methods

        public static void RegisterEnterKey(WebControl textBoxControl, Control buttonControl)
        {
            // Uses the button's ClientID, so the script matches the id the button is rendered
            // with.
            RegisterEnterKey(textBoxControl, buttonControl.ClientID);            
        }

        public static void RegisterEnterKey(WebControl textBoxControl, string buttonControlClientID)
        {            
            // When Enter (key code 13) is pressed, the handler clicks the element found by a
            // jQuery id attribute selector and returns false to stop the default action. The
            // doubled braces are literal braces in the format string.
            textBoxControl.Attributes.Add("onkeydown", string.Format(@"
            if(event.which || event.keyCode) 
            {{
             if ((event.which == 13) || (event.keyCode == 13)) 
                {{ 
                    $(""[id='{0}']"").click();
                    return false;
                }} 
                    else 
                {{
                    return true;
                }}
            }}
            ", buttonControlClientID));
        }

        public static string SiteAddress
        {
            get
            {
                // Errors reported by the business layer through this handler are logged.
                HandleBusinessLayerException handleBLException = new HandleBusinessLayerException(ex =>
                {
                    _log.Error(ex.Message, ex);
                });

                try
                {
                    using (CoreBusinessLayerProxy proxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(handleBLException))
                    {
                        var siteAddress = proxy.GetSiteAddress();

                        // An empty address is turned into an exception so it reaches the same
                        // fallback as any other failure.
                        if (string.IsNullOrEmpty(siteAddress)) { throw new ArgumentException("Target site is empty!"); }

                        // The scheme is https when IsHttpsUsed returns true, otherwise http,
                        // followed by :// and the site address.
                        return string.Format("{0}://{1}", (proxy.IsHttpsUsed() ? "https" : "http"), siteAddress);
                    }
                }
                catch (Exception e)
                {
                    _log.ErrorFormat("SiteAddress: Exception in GetSiteAddress = {0}", e);
                    // Any failure returns a local-host HTTP address instead of throwing.
                    return @"http://localhost";
                }
            }
        }

        public static Control FindControlRecursiveDownByName(Control container, string name)
        {
            // Matches only controls with a non-null ID that equals name exactly, case-sensitively.
            return FindControlRecursiveDown(container, (c) => { return c.ID != null && c.ID.Equals(name); });
        }

        public static Control FindControlRecursiveDown(Control container, Func<Control, bool> comparer)
        {
            if (container == null) { return null; }

            // Searches pre-order depth-first: the container is tested before its children, and the
            // first match wins.
            if (comparer(container)) { return container; }

            foreach (Control ctrl in container.Controls)
            {
                Control foundCtrl = FindControlRecursiveDown(ctrl, comparer);
                if (foundCtrl != null) { return foundCtrl; }
            }

            return null;
        }

        public static Control FindControlRecursiveUp(Control container, Func<Control, bool> comparer)
        {
            if (container == null) { return null; }

            // Walks from the container itself through each Parent up to the root.
            for (Control ctrl = container; ctrl != null; ctrl = ctrl.Parent)
            {
                if (comparer(ctrl)) { return ctrl; }
            }

            return null;
        }

        /// <summary>
        /// A key equal to "Transmitted", ignoring case, gets the egress icon; every other key gets
        /// the ingress icon.
        /// </summary>
        public static String GetIconForTotalTransferredResource(Object key)
        {
            // the extension must be given to VerifyIconPath separately.
            return string.Compare(key.ToString(), "Transmitted", true) == 0 ?
                IconPathHelper.VerifyIconPath("/Orion/TrafficAnalysis/images/ChartThumbs/{0}", "Icon-Egress", "default.gif") :
                IconPathHelper.VerifyIconPath("/Orion/TrafficAnalysis/images/ChartThumbs/{0}", "Icon-Ingress", "default.gif");
        }

        public static bool IsItSummaryResource(string viewType)
        {
            // Exact match ignoring case; a null view type returns false.
            return string.Equals(viewType, "NetFlow Summary", StringComparison.InvariantCultureIgnoreCase);
        }

        [Obsolete]
        public static string TosNotSupportedMessage
        {
            get
            {
                return @"No data available.  Type of Service information is not provided in Flow packets exported by the monitored device.";
            }
        }

        public static string GetJSAlertForDisabledFunctionalityOnDemo(string disabledFunctionDescription)
        {
            // The verbatim "\r\n\t" passes literal backslash sequences, which the JavaScript
            // string inside alert turns into a line break and a tab; the trailing return false
            // cancels the handler's default action.
            return string.Format(
"alert('{0}'); return false;", 
                    string.Format(Resources.NTAWEBJS_AK0_21, @"\r\n\t", disabledFunctionDescription)
            );
        }
        #endregion
    }
}
