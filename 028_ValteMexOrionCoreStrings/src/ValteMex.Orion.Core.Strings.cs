using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
namespace ValteMex.Orion.Core.Strings
{
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal partial class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager resourceManager = (resourceMan = new ResourceManager("ValteMex.Orion.Core.Strings.Resources", typeof(Resources).Assembly));
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static string ACTION_DEFAULTMESSAGEBODY
		{
			get
			{
				return ResourceManager.GetString("ACTION_DEFAULTMESSAGEBODY", resourceCulture);
			}
		}

		internal static string ACTION_DEFAULTMESSAGESUBJECT
		{
			get
			{
				return ResourceManager.GetString("ACTION_DEFAULTMESSAGESUBJECT", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_AOLIM
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_AOLIM", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_EMAIL
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_EMAIL", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_EMAILPAGE
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_EMAILPAGE", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_EVENTLOG_LOCAL
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_EVENTLOG_LOCAL", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_EVENTLOG_REMOTE
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_EVENTLOG_REMOTE", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_EXECUTEPROGRAM
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_EXECUTEPROGRAM", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_EXECUTEVBSCRIPT
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_EXECUTEVBSCRIPT", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_GETURL
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_GETURL", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_LOGTOFILE
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_LOGTOFILE", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_MSN
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_MSN", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_NCM
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_NCM", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_NCM_CONFIGCHANGEREPORT
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_NCM_CONFIGCHANGEREPORT", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_NCM_DOWNLOAD
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_NCM_DOWNLOAD", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_NCM_EXECUTESCRIPT
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_NCM_EXECUTESCRIPT", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_NETMESSAGE
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_NETMESSAGE", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_NETMESSAGE_DOMAIN
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_NETMESSAGE_DOMAIN", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_NOTEPAGE
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_NOTEPAGE", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_NPMEVENTLOG
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_NPMEVENTLOG", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_PLAYSOUND
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_PLAYSOUND", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_POSTURL
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_POSTURL", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_SNMPTRAP
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_SNMPTRAP", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_SYSLOG
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_SYSLOG", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_ALERTS_TEXTTOSPEECH
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_ALERTS_TEXTTOSPEECH", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_BASICALERTS_CHANGEPROPERTY
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_BASICALERTS_CHANGEPROPERTY", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_BASICALERTS_POSTURL
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_BASICALERTS_POSTURL", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_SYSLOG_DISCARD
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_SYSLOG_DISCARD", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_SYSLOG_FORWARD
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_SYSLOG_FORWARD", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_SYSLOG_FORWARD_OVERLOAD
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_SYSLOG_FORWARD_OVERLOAD", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_SYSLOG_FORWARD_RETAINADDR
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_SYSLOG_FORWARD_RETAINADDR", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_SYSLOG_FORWARD_SPOOF
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_SYSLOG_FORWARD_SPOOF", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_SYSLOG_FORWARD_WITHPORT
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_SYSLOG_FORWARD_WITHPORT", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_SYSLOG_MODIFYMESSAGE
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_SYSLOG_MODIFYMESSAGE", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_SYSLOG_RUNVBSCRIPT
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_SYSLOG_RUNVBSCRIPT", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_SYSLOG_SENDSYSLOG
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_SYSLOG_SENDSYSLOG", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_SYSLOG_TAGMESSAGE
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_SYSLOG_TAGMESSAGE", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_SYSLOG_TERMINATE
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_SYSLOG_TERMINATE", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_TRAPS_CHANGEIFSTATUS
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_TRAPS_CHANGEIFSTATUS", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_TRAPS_COLORTRAP
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_TRAPS_COLORTRAP", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_TRAPS_DISCARD
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_TRAPS_DISCARD", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_TRAPS_FORWARDTRAP
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_TRAPS_FORWARDTRAP", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_TRAPS_FORWARDTRAP_WITHPORT
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_TRAPS_FORWARDTRAP_WITHPORT", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_TRAPS_MODIFYMESSAGE
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_TRAPS_MODIFYMESSAGE", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_TRAPS_TAGTRAP
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_TRAPS_TAGTRAP", resourceCulture);
			}
		}

		internal static string ACTION_TITLE_TRAPS_TERMINATE
		{
			get
			{
				return ResourceManager.GetString("ACTION_TITLE_TRAPS_TERMINATE", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_IB0_1
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_IB0_1", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_0
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_0", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_1
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_1", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_10
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_10", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_11
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_11", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_12
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_12", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_13
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_13", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_14
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_14", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_15
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_15", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_16
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_16", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_17
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_17", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_18
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_18", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_19
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_19", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_2
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_2", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_20
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_20", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_21
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_21", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_22
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_22", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_23
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_23", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_24
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_24", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_25
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_25", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_26
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_26", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_27
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_27", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_28
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_28", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_29
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_29", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_3
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_3", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_30
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_30", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_31
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_31", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_32
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_32", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_33
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_33", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_34
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_34", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_35
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_35", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_36
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_36", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_37
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_37", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_38
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_38", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_39
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_39", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_4
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_4", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_40
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_40", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_41
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_41", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_42
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_42", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_43
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_43", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_44
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_44", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_45
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_45", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_5
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_5", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_6
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_6", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_7
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_7", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_8
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_8", resourceCulture);
			}
		}

		internal static string ACTIONSCODE_SO0_9
		{
			get
			{
				return ResourceManager.GetString("ACTIONSCODE_SO0_9", resourceCulture);
			}
		}

		internal static string ALERTENGINECODE_SO0_0
		{
			get
			{
				return ResourceManager.GetString("ALERTENGINECODE_SO0_0", resourceCulture);
			}
		}

		internal static string ALERTENGINECODE_SO0_1
		{
			get
			{
				return ResourceManager.GetString("ALERTENGINECODE_SO0_1", resourceCulture);
			}
		}

		internal static string ALERTENGINECODE_SO0_10
		{
			get
			{
				return ResourceManager.GetString("ALERTENGINECODE_SO0_10", resourceCulture);
			}
		}

		internal static string ALERTENGINECODE_SO0_11
		{
			get
			{
				return ResourceManager.GetString("ALERTENGINECODE_SO0_11", resourceCulture);
			}
		}

		internal static string ALERTENGINECODE_SO0_12
		{
			get
			{
				return ResourceManager.GetString("ALERTENGINECODE_SO0_12", resourceCulture);
			}
		}

		internal static string ALERTENGINECODE_SO0_2
		{
			get
			{
				return ResourceManager.GetString("ALERTENGINECODE_SO0_2", resourceCulture);
			}
		}

		internal static string ALERTENGINECODE_SO0_3
		{
			get
			{
				return ResourceManager.GetString("ALERTENGINECODE_SO0_3", resourceCulture);
			}
		}

		internal static string ALERTENGINECODE_SO0_4
		{
			get
			{
				return ResourceManager.GetString("ALERTENGINECODE_SO0_4", resourceCulture);
			}
		}

		internal static string ALERTENGINECODE_SO0_5
		{
			get
			{
				return ResourceManager.GetString("ALERTENGINECODE_SO0_5", resourceCulture);
			}
		}

		internal static string ALERTENGINECODE_SO0_6
		{
			get
			{
				return ResourceManager.GetString("ALERTENGINECODE_SO0_6", resourceCulture);
			}
		}

		internal static string ALERTENGINECODE_SO0_7
		{
			get
			{
				return ResourceManager.GetString("ALERTENGINECODE_SO0_7", resourceCulture);
			}
		}

		internal static string ALERTENGINECODE_SO0_8
		{
			get
			{
				return ResourceManager.GetString("ALERTENGINECODE_SO0_8", resourceCulture);
			}
		}

		internal static string ALERTENGINECODE_SO0_9
		{
			get
			{
				return ResourceManager.GetString("ALERTENGINECODE_SO0_9", resourceCulture);
			}
		}

		internal static string ALERTNOTIFICATIONS_SEVERITY_WARNING
		{
			get
			{
				return ResourceManager.GetString("ALERTNOTIFICATIONS_SEVERITY_WARNING", resourceCulture);
			}
		}

		internal static string AllActiveAlerts_AdvancedAlerts
		{
			get
			{
				return ResourceManager.GetString("AllActiveAlerts_AdvancedAlerts", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_alertacknowledged
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_alertacknowledged", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_alertnotechanged
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_alertnotechanged", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_custompropertychanged
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_custompropertychanged", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_groupadded
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_groupadded", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_groupchanged
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_groupchanged", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_groupdeleted
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_groupdeleted", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_listresourcesadded
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_listresourcesadded", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_listresourceschanged
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_listresourceschanged", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_listresourcesdeleted
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_listresourcesdeleted", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_nodeadded
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_nodeadded", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_nodechanged
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_nodechanged", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_nodedeleted
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_nodedeleted", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_nodemanaged
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_nodemanaged", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_nodepollingenginemoved
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_nodepollingenginemoved", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_nodeunmanaged
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_nodeunmanaged", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_settingschanged
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_settingschanged", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_useradded
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_useradded", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_userdeleted
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_userdeleted", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_userlogin
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_userlogin", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_userlogout
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_userlogout", resourceCulture);
			}
		}

		internal static string AuditActionTypes_orion_viewchanged
		{
			get
			{
				return ResourceManager.GetString("AuditActionTypes_orion_viewchanged", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_AcknowledgeAlert_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_AcknowledgeAlert_4html", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_AlertAcknowledge
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_AlertAcknowledge", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_AlertNoteChanged
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_AlertNoteChanged", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_AlertNoteChanged_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_AlertNoteChanged_4html", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ChangedView
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ChangedView", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ContainerMemberDefinition_Format
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ContainerMemberDefinition_Format", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ContainerMemberDefinitionAdded
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ContainerMemberDefinitionAdded", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ContainerMemberDefinitionAdded_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ContainerMemberDefinitionAdded_4html", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ContainerMemberDefinitionChanged
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ContainerMemberDefinitionChanged", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ContainerMemberDefinitionChanged_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ContainerMemberDefinitionChanged_4html", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ContainerMemberDefinitionDeleted
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ContainerMemberDefinitionDeleted", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ContainerMemberDefinitionDeleted_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ContainerMemberDefinitionDeleted_4html", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_CustomPropertyAdded
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_CustomPropertyAdded", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_CustomPropertyAdded_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_CustomPropertyAdded_4html", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_CustomPropertyChanged
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_CustomPropertyChanged", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_CustomPropertyChanged_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_CustomPropertyChanged_4html", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_CustomPropertyDeleted
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_CustomPropertyDeleted", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_CustomPropertyDeleted_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_CustomPropertyDeleted_4html", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_GroupAdded
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_GroupAdded", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_GroupAdded_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_GroupAdded_4html", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_GroupChanged
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_GroupChanged", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_GroupChanged_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_GroupChanged_4html", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_GroupDeleted
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_GroupDeleted", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_GroupDeleted_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_GroupDeleted_4html", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ListResourcesAdded
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ListResourcesAdded", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ListResourcesAdded_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ListResourcesAdded_4html", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ListResourcesChanged
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ListResourcesChanged", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ListResourcesChanged_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ListResourcesChanged_4html", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ListResourcesChanged1
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ListResourcesChanged1", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ListResourcesChanged1_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ListResourcesChanged1_4html", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ListResourcesDeleted
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ListResourcesDeleted", resourceCulture);
			}
		}

		internal static string Auditing_Plugin_ListResourcesDeleted_4html
		{
			get
			{
				return ResourceManager.GetString("Auditing_Plugin_ListResourcesDeleted_4html", resourceCulture);
			}
		}

		internal Resources()
		{
		}
	}
}
