/*
 * Turns NetFlow application IDs into display labels and "monitor port" buttons. An instance is
 * bound to one NetflowObject, and its application filter decides through IsUnmonitored whether
 * unknown applications are shown; BuildAppName, the instance MonitorPort, AddScripts and IsAllowed
 * all branch on that answer. IDs arrive as objects whose text is "port" or "port.suffix", and only
 * the part before the first dot is used as the port. Both MonitorPort overloads look the
 * application up through ApplicationsDAL and render a button whose click calls OpenModalDialog.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Orion.NetFlow;
using ValteMex.Orion.Web.UI;
using ValteMex.Netflow.Web.Utility;
using Valtemex.NetFlow.Common.Extensions;
using ValteMex.Logging;

namespace ValteMex.Netflow.Web.UI
{
    public class ApplicationHelper
    {
        private static Log _log = new Log();
        private NetflowObject netflowObject = null;
        /// <summary>
        /// Format for the BuildAppName debug lines: {0} is the reason, {1} the raw app ID and {2}
        /// the protocol name.
        /// </summary>
        private const string debugMsgBAN = "BuildAppName(appID = '{1}', protocolName='{2}') - {0}";

        public ApplicationHelper(NetflowObject netflowObject)
        {
            this.netflowObject = netflowObject;
        }

        /// <summary>
        /// Uses the text before the first dot, so "80.2" gives 80 and "443" gives 443. Non-numeric
        /// text makes Convert.ToInt32 throw FormatException.
        /// </summary>
        public static int ExtractPortNumber(object appID)
        {
            return Convert.ToInt32(appID.ToString().Split('.')[0]);
        }

        /// <summary>
		/// returns bool if unmonitored stuff is disabled
		/// true if we should see unknown things
		/// </summary>
        public bool IsUnmonitored
        {
            get
            {
                // Without an application filter in the collection, unknown applications are
                // treated as not shown.
                if (netflowObject.Filters.Any(f => f is INetflowApplicationFilter))
                {
                    // Single requires exactly one application filter in the collection; two such
                    // filters would make it throw InvalidOperationException.
                    INetflowApplicationFilter naf = netflowObject.Filters.Single(n => n is INetflowApplicationFilter)
                        as INetflowApplicationFilter;

                    return naf.ExistUnknownApplication;
                }
                return false;
            }
        }



        /// <summary>
        /// Builds the label for one application row. A null or non-numeric ID gives an empty
        /// string. A failed lookup falls back to the caller's name plus the protocol text. A found
        /// application is labelled by checking MapTo, then unmonitored mode, then the port count,
        /// then the protocols, in that order.
        /// </summary>
        public string BuildAppName(object pAppID, object pAppName, object pProtocolName)
        {

            if (pAppID == null)
            {
                _log.DebugFormat(debugMsgBAN, " return because pAppID = 0 ", pAppID, pProtocolName);
                return string.Empty;
            }

            int appID;
            if (!NetFlowCommon.GetAppIDFromStr(pAppID, out appID))
            {
                _log.DebugFormat(debugMsgBAN, " return because appID cant convert to int ", pAppID, pProtocolName);
                return string.Empty;
            }

            // An empty protocol name counts as both protocols, and this "TCP,UDP" text also
            // appears in the fallback labels below.
            if (string.IsNullOrEmpty(pProtocolName.ToString()))
            {
                pProtocolName = "TCP,UDP";
            }

            bool bTCP;
            bool bUDP;
            NetFlowCommon.GetProtocols(pProtocolName.ToString(), out bTCP, out bUDP);


            ValteMex.Orion.NetFlow.Application app;


            if (new ApplicationsDAL().GetApplication(appID, bTCP, bUDP, out app) == false)
            {
				if (IsUnmonitored)
				{
					// IDs above 65535, the highest TCP/UDP port, cannot be a plain port, so the
					// caller's name is replaced by the label NetflowApplication returns for that
					// ID.
					if (appID > 65535)
					{
						pAppName = NetflowApplication.GetRemovedApplicationLabel(appID);
					}
					// For example, name "1234" with protocol "TCP" gives "1234 (TCP)". When not in
					// unmonitored mode, the code below logs and then returns the same shape.
					return pAppName + " (" + pProtocolName + ")";
				}
                _log.DebugFormat(string.Format(debugMsgBAN, (" return because can't get application (new ApplicationsDAL().GetApplication return false). tcp=" + bTCP + " ,udp= " + bUDP), pAppID, pProtocolName));
                return pAppName + " (" + pProtocolName + ")";
            }


            // A MapTo of -1 returns the bare name before any port or protocol detail is
            // considered.
            if (app.MapTo == -1)
            {
                return app.Name;
            }

            // In unmonitored mode every found application gets its protocol description, whatever
            // ports it has.
            if (IsUnmonitored)
            {
                return app.Name + " (" + app.Protocols.Description() + ")";
            }

            if (app.Ports.Count == 0)
            {
                return string.Empty;
            }

            // With several ports no single port number can be shown, so only the name appears,
            // plus the protocol description unless both protocols apply.
            if (app.Ports.Count > 1)
            {
                if (app.Protocols == ValteMex.Orion.NetFlow.ApplicationProtocol.Both)
                {
                    return app.Name;
                }
                return app.Name + " (" + app.Protocols.Description() + ")";
            }

            // A name built from the resource prefix plus the port number already carries the port,
            // so the port is not repeated.
            if (app.Name == String.Format("{0}{1}", Strings.Resources.NTALIBCODE_MM0_47, app.Ports[0].Port.ToString()))
            {
                if (app.Protocols == ValteMex.Orion.NetFlow.ApplicationProtocol.Both)
                {
                    return app.Name;
                }
                return app.Name + " (" + app.Protocols.Description() + ")";
            }

            // For a single named port, name "Web" with port 80 gives "Web (80 " followed by the
            // protocol description and ")" when only one protocol applies, or "Web (80)" when both
            // apply.
            if (app.Protocols != ValteMex.Orion.NetFlow.ApplicationProtocol.Both)
            {
                return String.Format("{0} ({1} {2})", app.Name, app.Ports[0].Port.ToString(), app.Protocols.Description());
            }

            return String.Format("{0} ({1})", app.Name, app.Ports[0].Port.ToString());
        }

        /// <summary>
        /// Returns an empty string unless unknown applications are shown and an ID is given.
        /// Otherwise it gathers the dialog arguments (ID, name, port text, protocols and IP group
        /// IDs) and renders an Apply-styled button. A call with four arguments resolves to this
        /// overload, because C# prefers the candidate that needs no defaulted parameters.
        /// </summary>
        public string MonitorPort(object pAppID, object pAppName, object pProtocolName, string ownerID)
        {
            if (!(IsUnmonitored && pAppID != null))
            {
                return string.Empty;
            }


            String appIDStr = pAppID.ToString();
            String appname = pAppName.ToString();
            String protocols = pProtocolName.ToString();

            string ports = appIDStr;

            int sourceGroupID = 0; int destinationGroupID = 0;
            int appIDint = Convert.ToInt32(appIDStr.Split('.')[0]);

            bool tcp; bool udp;
            NetFlowCommon.GetProtocols(pProtocolName.ToString(), out tcp, out udp);
            ValteMex.Orion.NetFlow.Application app;
            int iport;

            // For a known application the port text comes from its port ranges. The group IDs come
            // from its IP groups: a later group of the same direction overwrites an earlier one,
            // and any direction other than Source counts as destination.
            if (new ValteMex.Orion.NetFlow.ApplicationsDAL().GetApplication(appIDint, tcp, udp, out app))
            {                
                ports = NetFlowCommon.GetPortRangesString(app.Ports);
                if (app.IPGroups.Count>0)
                {
                    foreach (ValteMex.Orion.NetFlow.ApplicationGroup ag in app.IPGroups)
                    {
                        if (ag.Direction == ValteMex.Orion.NetFlow.ConditionDirection.Source)
                        {
                            sourceGroupID = ag.GroupID;
                        }
                        else
                        {
                            destinationGroupID = ag.GroupID;
                        }
                    }
                }
            }                
            // if port is unknown it cannot be special named application but has to have port as name like "123"
            else
            {                
                iport = 0;
                // Only an ID that parses whole as an integer can exceed 65535 here. "80.1" fails
                // TryParse and goes on to use port 80.
                if (int.TryParse(ports, out iport) && iport > 65535)
                {
                    // app name is not get but have to be, don't add link to monitor this application
                    return string.Empty;
                }
                ports = appIDint.ToString();
            }

            LocalizableButton mb = new LocalizableButton();

            mb.ID = ownerID + "_monitorButton" + appIDStr;
            mb.DisplayType = ValteMex.Orion.Web.UI.ButtonType.SmallNeutral;
            mb.LocalizedText = CommonButtonType.Apply;
            mb.Text = Strings.Resources.NTALIBCODE_TM1_1;

            // The name and protocol text are JavaScript-encoded before being placed inside the
            // quoted arguments. The trailing "return false;" cancels the button's postback, so
            // only the dialog opens.
            mb.OnClientClick = "OpenModalDialog(\"" + appIDStr + "\",\"" + System.Web.HttpUtility.JavaScriptStringEncode(appname) +
                                "\",\"" + ports + "\",\"" + System.Web.HttpUtility.JavaScriptStringEncode(protocols) +
                                "\",\"" + sourceGroupID + "\",\"" + destinationGroupID + "\"); return false;";

            // The button is rendered directly into a string instead of being added to a control
            // tree, so the caller can embed the markup in its own output.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            {
                using (HtmlTextWriter htmlWriter = new HtmlTextWriter(sw))
                {
                    mb.RenderControl(htmlWriter);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Static variant with no NetflowObject, so it does not check IsUnmonitored; only a null ID
        /// returns empty. Without an ownerID it returns the bare OpenModalDialog call, which has no
        /// "return false;". With a newPageUrl the button navigates to that page instead of opening
        /// the dialog.
        /// </summary>
        public static string MonitorPort(object pAppID, object pAppName, object pProtocolName, string ownerID = null, string newPageUrl = null)
        {
            if (pAppID == null)
            {
                return string.Empty;
            }


            String appIDStr = pAppID.ToString();
            String appname = pAppName.ToString();
            String protocols = pProtocolName.ToString();

            string ports = appIDStr;

            int sourceGroupID = 0; int destinationGroupID = 0;
            int appIDint = Convert.ToInt32(appIDStr.Split('.')[0]);

            bool tcp; bool udp;
            NetFlowCommon.GetProtocols(pProtocolName.ToString(), out tcp, out udp);
            ValteMex.Orion.NetFlow.Application app;
            int iport;

            if (new ValteMex.Orion.NetFlow.ApplicationsDAL().GetApplication(appIDint, tcp, udp, out app))
            {                
                ports = NetFlowCommon.GetPortRangesString(app.Ports);
                if (app.IPGroups.Count>0)
                {
                    foreach (ValteMex.Orion.NetFlow.ApplicationGroup ag in app.IPGroups)
                    {
                        if (ag.Direction == ValteMex.Orion.NetFlow.ConditionDirection.Source)
                        {
                            sourceGroupID = ag.GroupID;
                        }
                        else
                        {
                            destinationGroupID = ag.GroupID;
                        }
                    }
                }
            }                
            // if app is unknown it cannot be special named application but has to have port as name like "123"
            // except it's historical high port mapped to 65535, 
            else
            {                
                iport = 0;
                if (int.TryParse(ports, out iport) && iport > 65535)
                {
                    // app name is not get but have to be, don't add link to monitor this application
                    return string.Empty;
                }
                ports = appIDint.ToString();
            }

            string openClientDialogStr = "OpenModalDialog(\"" + appIDStr + "\",\"" + System.Web.HttpUtility.JavaScriptStringEncode(appname) +
                                "\",\"" + ports + "\",\"" + System.Web.HttpUtility.JavaScriptStringEncode(protocols) +
                                "\",\"" + sourceGroupID + "\",\"" + destinationGroupID + "\")";

            if (ownerID == null)
            {
                return openClientDialogStr;
            }


            LocalizableButton mb = new LocalizableButton();

            mb.ID = ownerID + "_monitorButton" + appIDStr;

            mb.DisplayType = ValteMex.Orion.Web.UI.ButtonType.SmallNeutral;
            mb.LocalizedText = CommonButtonType.Apply;
            mb.Text = Strings.Resources.NTALIBCODE_TM1_1; 
            if (newPageUrl == null)
            {
                mb.OnClientClick = openClientDialogStr;
            }
            else
            {
                // Values are URL-encoded for the query string, then JavaScript-encoded because the
                // URL sits inside a quoted script literal.
                mb.OnClientClick = string.Format("this.click='void(0)'; this.href='{0}?pAppID={1}&pAppName={2}&pProtocolName={3}'; this.click()", newPageUrl,
                    System.Web.HttpUtility.JavaScriptStringEncode(System.Web.HttpUtility.UrlEncode(appIDStr)),
                    System.Web.HttpUtility.JavaScriptStringEncode(System.Web.HttpUtility.UrlEncode(appname)),
                    System.Web.HttpUtility.JavaScriptStringEncode(System.Web.HttpUtility.UrlEncode(protocols)));
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            {
                using (HtmlTextWriter htmlWriter = new HtmlTextWriter(sw))
                {

                    mb.RenderControl(htmlWriter);
                }
            }


            return sb.ToString();
        }


        /// <summary>
        /// In unmonitored mode only, shows the given control and registers the three scripts, so
        /// pages that get buttons from the instance MonitorPort also get these scripts. The page
        /// needs a ScriptManager, because GetCurrent returns null without one.
        /// </summary>
        public void AddScripts(Control unmonitoredStuffControl, Page page)
        {
            if (IsUnmonitored)
            {
                unmonitoredStuffControl.Visible = true;


                ScriptManager.GetCurrent(page).Scripts.Add(new ScriptReference("/Orion/TrafficAnalysis/scripts/MonitorPort.js"));
                ScriptManager.GetCurrent(page).Scripts.Add(new ScriptReference("/Orion/TrafficAnalysis/scripts/json2.js"));
                ScriptManager.GetCurrent(page).Scripts.Add(new ScriptReference("/Orion/TrafficAnalysis/scripts/DemoScripts.js"));
            }
        }

        /// <summary>
        /// Narrows the caller's permission. A false base value stays false, and a
        /// NetflowApplication object also needs its first application filter to allow unknown
        /// applications. Every other NetflowObject keeps the base value.
        /// </summary>
        public bool IsAllowed(bool baseIsAllowed)
        {
            if (baseIsAllowed == false)
                return false;

            if (netflowObject is NetflowApplication)
            {
                INetflowApplicationFilter naf = netflowObject.Filters.First(n => n is INetflowApplicationFilter) as INetflowApplicationFilter;
                if (naf == null || naf.ExistUnknownApplication == false)
                    return false;
            }

            return true;
        }
    }
}
