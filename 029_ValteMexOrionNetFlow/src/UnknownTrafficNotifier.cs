/*
 * Reports unknown or unmanaged flow sources to users. Most methods build a message delegate from a
 * resource template, insert a NetFlow event using the current thread's UI culture, and record an
 * invariant-culture copy in the Windows event log or the application log. Most then add a
 * notification-bar item when the global setting allows. The reset methods clear the notification
 * flags held by the V9 and IPFIX packet classes and by an optional workflow manager. The full
 * reset also records a reset event and acknowledges the account's unknown-traffic notification
 * items.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Strings;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow.DAL;
using ValteMex.Orion.NetFlow.Workflow;

namespace ValteMex.Orion.NetFlow
{
    internal static class UnknownTrafficNotifier
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Creates the notification item only when the cached global setting is on.
        /// </summary>
        private static void ShowNotificationInOrionNotificationBar()
        {
            if (GlobalSettingsDALCached.ShowNotificationBarForUTN)
            {
                NetFlow.DAL.UnknownTrafficNotificationItemDAL.Create(Resources.NTALIBCODE_OSC_2, "/Orion/TrafficAnalysis/UnknownTrafficEvents.aspx");
            }
        }

        public static void UnmanagedNode(int count, string ipAddress)
        {
            // The message is a delegate so the same text can be produced twice: once in the
            // current UI culture for the stored event and once in the invariant culture for the
            // logs.
            Func<CultureInfo, String> messageProvider = (culture)
                => string.Format(Resources.ResourceManager.GetString("NTALIBCODE_MM0_22", culture),
                    Environment.MachineName,
                    ipAddress,
                    string.Format("/Orion/TrafficAnalysis/Utils/AddNode.aspx?IPAddress={0}", ipAddress));

            // The event is inserted first, so if that throws, nothing reaches the event log or the
            // debug log and no notification item is created.
            EventsDAL.InsertEvent(NetFlowEventType.UnsupportedFlowTypeWarning, messageProvider(Thread.CurrentThread.CurrentUICulture));

            string message = messageProvider(CultureInfo.InvariantCulture);
            SWEventLogging.WriteEntry(message, System.Diagnostics.EventLogEntryType.Information);
            // The count is prepended with no separator, so a count of 3 yields "MSG#:3"
            // immediately followed by the message.
            log.Debug(string.Format("MSG#:{0}{1}", count, message));
            ShowNotificationInOrionNotificationBar();
        }

        /// <summary>
        /// The DNS and IP values are also delegates that take a culture, so each is evaluated again
        /// for each culture pass.
        /// </summary>
        public static void NotPrimaryNpmNodeIpAddress(Func<CultureInfo, String> nodeDns, Func<CultureInfo, String> nodeIp, int count)
        {
            Func<CultureInfo, String> messageProvider = (culture)
                => string.Format(Resources.ResourceManager.GetString("NTALIBCODE_MM0_24", culture),
                    Environment.MachineName,
                    nodeDns(culture),
                    nodeIp(culture),
                    "/Orion/TrafficAnalysis/Admin/NetflowSettings.aspx");

            EventsDAL.InsertEvent(NetFlowEventType.NTABadIpAddress, messageProvider(Thread.CurrentThread.CurrentUICulture));

            string message = messageProvider(CultureInfo.InvariantCulture);
            SWEventLogging.WriteEntry(message, System.Diagnostics.EventLogEntryType.Information);

            log.Debug(string.Format("MSG#:{0}{1}", count, message));
            ShowNotificationInOrionNotificationBar();
        }

        public static void UnmonitoredInterface(Func<CultureInfo, String> interfaceName, Func<CultureInfo, String> nodeDns,
            Func<CultureInfo, String> interfaceIp, int inputInterfaceId, int nodeId, string streamType)
        {
            Func<CultureInfo, String> messageProvider = (culture)
                => string.Format(Resources.ResourceManager.GetString("NTALIBCODE_MM0_2", culture),
                    Environment.MachineName,
                    streamType,
                    interfaceName(culture),
                    string.Format("/Orion/TrafficAnalysis/NetflowNodeDetails.aspx?netObject=NN:{0}", nodeId),
                    interfaceIp(culture),
                    nodeDns(culture),
                    "/Orion/TrafficAnalysis/Admin/AllNetflowSourcesEdit.aspx?ViewPath=/Orion/TrafficAnalysis/SummaryView.aspx",
                    "/Orion/TrafficAnalysis/Admin/NetflowSettings.aspx");

            // The event is tied to both the node and the input interface, with the "I" marker.
            EventsDAL.InsertEvent(nodeId, inputInterfaceId, "I", NetFlowEventType.UnmonitoredInterfaceWarning, messageProvider(Thread.CurrentThread.CurrentUICulture));

            string message = messageProvider(CultureInfo.InvariantCulture);
            SWEventLogging.WriteEntry(message, System.Diagnostics.EventLogEntryType.Information);
            log.Debug(message);
            ShowNotificationInOrionNotificationBar();
        }

        /// <summary>
        /// Unlike the other interface warnings, this one adds no notification-bar item.
        /// </summary>
        public static void UnmonitoredInterfaceAdded(Func<CultureInfo, String> interfaceName, Func<CultureInfo, String> nodeDns,
            int inputInterfaceID, int currentNodeID, string streamType)
        {
            Func<CultureInfo, String> messageProvider = (culture)
                => string.Format(Resources.ResourceManager.GetString("NTALIBCODE_MM0_3", culture),
                    Environment.MachineName,
                    streamType,
                    interfaceName(culture),
                    nodeDns(culture),
                    string.Format("/Orion/TrafficAnalysis/NetflowInterfaceDetails.aspx?NetObject=NI:{0}", inputInterfaceID),
                    String.Format("/Orion/TrafficAnalysis/NetflowNodeDetails.aspx?NetObject=NN:{0}", currentNodeID));

            EventsDAL.InsertEvent(currentNodeID, inputInterfaceID, "I", NetFlowEventType.InterfaceAddedAutomatically, messageProvider(Thread.CurrentThread.CurrentUICulture));

            string message = messageProvider(CultureInfo.InvariantCulture);
            SWEventLogging.WriteEntry(message, System.Diagnostics.EventLogEntryType.Information);
            log.Debug(message);
        }

        public static void UnmanagedInterface(Func<CultureInfo, String> interfaceIp, Func<CultureInfo, String> nodeDns, Func<CultureInfo, String> interfaceName, int nodeId, int interfaceIndex)
        {
            // The template is taken from the default resource lookup rather than by culture, so
            // the culture passed in only changes the values inserted into it.
            Func<CultureInfo, String> messageProvider = (culture)
                => string.Format(Resources.NTALIBCODE_MM0_16,
                    Environment.MachineName,
                    interfaceIp(culture),
                    nodeDns(culture),
                    interfaceName(culture),
                    Environment.NewLine,
                    string.Format("/Orion/NetPerfMon/NodeDetails.aspx?NetObject=N:{0}", nodeId),
                    string.Format("/Orion/Nodes/ListResources.aspx?Nodes={0}", nodeId),
                    String.Format("/Orion/TrafficAnalysis/Admin/AddInterfaceIntoNPM.aspx?NodeId={0}&InterfaceIndex={1}&Manageable=1", nodeId, interfaceIndex));

            // The node id is passed in both id positions with the "N" marker, as in the other
            // node-level events here.
            EventsDAL.InsertEvent(nodeId, nodeId, "N", NetFlowEventType.UnmanagedInterfaceWarning, messageProvider(Thread.CurrentThread.CurrentUICulture));

            // The invariant message goes only to the event log; unlike the methods above, nothing
            // is written to the debug log.
            SWEventLogging.WriteEntry(messageProvider(CultureInfo.InvariantCulture), System.Diagnostics.EventLogEntryType.Information);
            ShowNotificationInOrionNotificationBar();
        }

        /// <summary>
        /// Follows the same steps as UnmanagedInterface, but uses a different template and sets the
        /// add-interface link's Manageable flag to 0 instead of 1.
        /// </summary>
        public static void UnmanageableInterface(Func<CultureInfo, String> interfaceIp, Func<CultureInfo, String> nodeDns, Func<CultureInfo, String> interfaceName, int nodeId, int interfaceIndex)
        {
            Func<CultureInfo, String> messageProvider = (culture)
                => string.Format(Resources.UTN_UnmanageableInterfaceEvent,
                    Environment.MachineName,
                    interfaceName(culture),
                    string.Format("/Orion/NetPerfMon/NodeDetails.aspx?NetObject=N:{0}", nodeId),
                    interfaceIp(culture),
                    nodeDns(culture),
                    String.Format("/Orion/TrafficAnalysis/Admin/AddInterfaceIntoNPM.aspx?NodeId={0}&InterfaceIndex={1}&Manageable=0", nodeId, interfaceIndex));

            EventsDAL.InsertEvent(nodeId, nodeId, "N", NetFlowEventType.UnmanagedInterfaceWarning, messageProvider(Thread.CurrentThread.CurrentUICulture));

            SWEventLogging.WriteEntry(messageProvider(CultureInfo.InvariantCulture), System.Diagnostics.EventLogEntryType.Information);
            ShowNotificationInOrionNotificationBar();
        }

        public static void UnsupportedFlowType(Node node)
        {
        }

        /// <summary>
        /// The message carries only the node address, and its invariant copy goes to the info log
        /// instead of the Windows event log.
        /// </summary>
        public static void NotEnabledNetFlowDataExport(string nodeIPAddress, int nodeId)
        {
            Func<CultureInfo, String> messageProvider = (culture)
                => string.Format(Resources.ResourceManager.GetString("NTALIBCODE_MM0_18", culture), nodeIPAddress);

            EventsDAL.InsertEvent(nodeId, nodeId, "N", NetFlowEventType.NTAFlowIfDisable, messageProvider(Thread.CurrentThread.CurrentUICulture));

            log.Info(messageProvider(CultureInfo.InvariantCulture));
            ShowNotificationInOrionNotificationBar();
        }

		/// <summary>
		/// Unlike the delegate-based methods, the event text is formatted once from the default
		/// template, with the machine name upper-cased; sourceNode must not be null.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Validity of argument external data")]
		public static void InvalidTemplateV9(ushort templateID, Node sourceNode)
        {
			// The log line is written before the event insert, so it is kept even if the insert
			// fails.
			log.InfoFormat("NTA received an invalid template with ID {0} from device {1}.", templateID, sourceNode.IPAddress);
			EventsDAL.InsertEvent(sourceNode.Id, sourceNode.Id, "N", NetFlowEventType.InvalidTemplateWarning, string.Format(Resources.NTALIBCODE_MM0_19,
                Environment.MachineName.ToUpperInvariant(),
                templateID,
                sourceNode.IPAddress,
                "http://knowledgebase.vendor.example/kb/questions/802/Required+flow+template+fields"));
            ShowNotificationInOrionNotificationBar();
        }

        /// <summary>
        /// Formats the same template per culture for the event and for the info log, with the
        /// machine name upper-cased.
        /// </summary>
        public static void InvalidTemplateIPFix(ushort templateID, Node sourceNode)
        {
            Func<CultureInfo, String> messageProvider = (culture)
                => string.Format(Resources.ResourceManager.GetString("NTALIBCODE_MM0_20", culture),
                     Environment.MachineName.ToUpperInvariant(),
                     templateID,
                     sourceNode.IPAddress);

            EventsDAL.InsertEvent(sourceNode.Id, sourceNode.Id, "N", NetFlowEventType.InvalidTemplateWarning, messageProvider(Thread.CurrentThread.CurrentUICulture));

            log.InfoFormat(messageProvider(CultureInfo.InvariantCulture));
            ShowNotificationInOrionNotificationBar();
        }

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Validity of argument external data")]
		public static void NoTemplateReceivedIn15MinutesV9(Node sourceNode)
        {
            // The help address is built from a fixed topic name and placed in the event text
            // together with the node address.
            string url = string.Format("http://help.vendor.example/NetPerfMon/Product/default.htm?context=Product&file={0}.htm", "OrionNTAPHNoTemplateError");
			log.WarnFormat("No template(s) were received to decode flows from device {0} within the past 15 minutes.", sourceNode.IPAddress);
			EventsDAL.InsertEvent(sourceNode.Id, sourceNode.Id, "N", NetFlowEventType.NoTemplateWarning , string.Format(Resources.NTALIBCODE_MM0_21,
                Environment.MachineName.ToUpperInvariant(),
                sourceNode.IPAddress,
                url));
            ShowNotificationInOrionNotificationBar();
        }

        /// <summary>
        /// A null account id throws before any flag is reset. Then the flags are cleared, a reset
        /// event is recorded, and the account's unknown-traffic notification items are acknowledged
        /// as of the current time.
        /// </summary>
        public static void ResetNotifications(INetFlowPacketWorkflowManager workflowManager, String accountId)
        {
            if (accountId == null) throw new ArgumentNullException("accountId");
            
            log.InfoFormat("Resetting notification events flags. AccountID: {0}", accountId);
            ResetNotificationsInternal(workflowManager);
            RaiseResetNotificationEvent();

            Orion.Core.BusinessLayer.DAL.NotificationItemDAL.AcknowledgeItemsByType(
                Orion.NetFlow.DAL.UnknownTrafficNotificationItemDAL.UnknownTrafficNotificationTypeGuid,
                accountId,
                DateTime.Now);
        }

        /// <summary>
        /// Clears the same flags but records no event and acknowledges no notification items.
        /// </summary>
        public static void ResetNotificationsNoEvent(INetFlowPacketWorkflowManager workflowManager)
        {
            log.Info("Resetting notification events flags.");
            ResetNotificationsInternal(workflowManager);
        }

        public static void RaiseResetNotificationEvent()
        {
            log.Info("Resetting unknown traffic notification events.");
            EventsDAL.InsertEvent(NetFlowEventType.NotificationResetEvent, Resources.NTALIBCODE_MK0_2);
        }


        /// <summary>
        /// The V9 and IPFIX packet classes are reset through static calls; a null workflow manager
        /// is allowed and skipped.
        /// </summary>
        private static void ResetNotificationsInternal(INetFlowPacketWorkflowManager workflowManager)
        {
            V9FlowPacket.ResetNotifications();
            IPFIXFlowPacket.ResetNotifications();
            if (workflowManager != null)
            {
                workflowManager.ResetNotifications();
            }
        }
    }
}
