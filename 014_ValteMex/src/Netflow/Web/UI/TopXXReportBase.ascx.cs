/*
 * Supplies the shared base for a user control that shows a ranked traffic report as a chart and a
 * table, keeping the chosen chart type, data unit and flow direction for each resource in the
 * ASP.NET session. On first load it seeds the flow direction from the report parameters. When the
 * control is hosted asynchronously, it injects ExtJS menu buttons whose clicks post back through
 * an update panel, with the chosen option as the postback argument. GroomTopTable and
 * GroomDetailTable add derived bitrate, utilization, percentage and legend-colour columns to a
 * data table, and RenderTopTableHeader and RenderTopTableData emit matching table cells. Session
 * keys built by GetSessionStr include Resources.ID, so Resources must be assigned before any
 * stored setting is read or written.
 */
namespace ValteMex.Netflow.Web.UI
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using ValteMex.Netflow.Common;
    using Valtemex.NetFlow.Common.Extensions;
    using ValteMex.Netflow.Reporting.Common.Filters;
    using ValteMex.Netflow.Strings;
    using ValteMex.Netflow.Web.Reporting;
    using ValteMex.Netflow.Web.Utility;
    using ValteMex.Orion.Web;
    using ValteMex.Orion.Web.DisplayTypes;

    using Control = System.Web.UI.Control;

    /// <summary>
    /// Derived controls must supply NetObjectPrefix. All chart settings below are resolved per
    /// resource through the session, resource properties and global settings.
    /// </summary>
    public abstract class TopXXReportBase : UserControl
    {
        #region Private Members

        /// <summary>
        /// A single static logger shared by every instance of every derived control.
        /// </summary>
        private static readonly ValteMex.Logging.Log log = new ValteMex.Logging.Log();

        private const int SMALLER_BUTTONS_RESOURCE_WIDTH = 451;

        // column name of calculated utilization
        protected const string GROOM_COLUMN_UTILIZATION = "UtilizationDouble";
        /// <summary>
        /// Name of the double column that CalculateBitrate fills and RenderTopTableData reads.
        /// Because both sides use this constant, changing it keeps them in step.
        /// </summary>
        protected const string GROOM_COLUMN_BITRATE = "BitrateDouble";

        /// <summary>
        /// Backing field for ChartStyle. It holds the enum's default value until SetChartValues or
        /// a setter assigns it.
        /// </summary>
        private ChartStyle chartStyle;
        private int reportWidth;

        /// <summary>
        /// Client script template filled by string.Format in RegisterButtonScript, so every literal
        /// brace is doubled and every {n} slot must match the argument order there. Slot {3}, the
        /// control's ClientID, is appended to each global name so that several resources on one
        /// page keep separate state. mainFnc creates up to three ExtJS menu buttons, skipping any
        /// whose element id already exists, and marks the current choices with a check icon. A
        /// click stores the choice in a _result variable and posts back to update panel {2}; after
        /// the partial refresh, pageLoaded redraws using the remembered choices.
        /// </summary>
        private string m_Script = @"

        Ext4.BLANK_IMAGE_URL = '/Orion/js/extjs/resources/images/default/s.gif';
        
        Ext4.QuickTips.init();

        Ext4.apply(Ext4.QuickTips.getQuickTip(), {{
            showDelay: 50,
            trackMouse: true
        }});

        var _result1{3};    // chartType actual value
        var _result2{3};    // dataUnit actual value
        var _result3{3};    // flowDirection actual value

        var btnHandler{3} = function(button, event, btnType) {{

            if (btnType == 'Pie2D' || btnType == 'Pie3D' || btnType == 'Area')
            {{
                _result1{3} = btnType;
            }}
            else if (btnType == 'Both' || btnType == 'Ingress' || btnType == 'Egress')
            {{
                _result3{3} = btnType;
            }}
            else
            {{
                _result2{3} = btnType;
            }}

            __doPostBack('{2}', btnType);

            event.stopEvent();

            return false;
        }}
        

        function mainFnc{3}(res1, res2, res3)
        {{

            // no data = no buttons
            noDataImgVisible = $('#{7}').is(':visible');
            //if (noDataImgVisible) {{ return; }} // we hide all buttons when No Data presented

            // chart style/resource style = no chart = no buttons
            noChart = '{8}';
            if (noChart == 'NoChart') {{ return; }}

            if (res1 == null)   {{  res1 = '{5}';   }}
            if (res2 == null)   {{  res2 = '{6}';   }}
            if (res3 == null)   {{  res3 = '{11}';   }}

            ar = 'IconUnChecked';
            pie2d = 'IconUnChecked';
            pie3d = 'IconUnChecked';

            bitRate = 'IconUnChecked';
            interf = 'IconUnChecked';
            percTB = 'IconUnChecked';
            transf = 'IconUnChecked';
            
            both = 'IconFDBoth';
            ingress = 'IconFDIngress';
            egress = 'IconFDEgress';
            fd = 'IconFDIngress';

            if (res3 == 'Both') {{  both = 'IconChecked'; fd='IconFDBoth'; }}
            if (res3 == 'Ingress') {{  ingress = 'IconChecked'; fd='IconFDIngress'; }}
            if (res3 == 'Egress') {{  egress = 'IconChecked'; fd='IconFDEgress';}}

            if (res1 == 'Pie2D') {{  pie2d = 'IconChecked';  }}
            if (res1 == 'Pie3D') {{  pie3d = 'IconChecked';  }}
            if (res1 == 'Area')  {{  ar = 'IconChecked';     }}
            
            // ensure that if it is InterfaceUtilization and NodeDetailsView
            // bit rate bullet should be checked! Not InterfaceUtilization item
            if (res2 == 'InterfaceUtilization' && {4})
            {{
                bitRate = 'IconChecked';
            }}
            else
            {{
                if (res2 == 'BitRate'){{  bitRate = 'IconChecked';}}
                if (res2 == 'InterfaceUtilization'){{  interf = 'IconChecked';}}
            }}

            if (res2 == 'PercentOfTotalBytes'){{  percTB = 'IconChecked';}}
            if (res2 == 'TransferredBytes'){{  transf = 'IconChecked';}}

            if ($('#{2}_NTADataUnits').length==0) {{
                btnDataUnits = new Ext4.Button(
                    {{
                        id: '{2}_NTADataUnits',
                        renderTo: '{1}',
                        cls: 'x-btn-text-icon btnDataUnitsColumn',
                        iconCls: 'DataUnits',
                        tooltip: '{24}',
                        menu: {{ items: [{{ iconCls: bitRate, text: '{13}', handler: Ext4.bind(btnHandler{3}, this, ['BitRate'], true) }},
                                         {{ iconCls: interf, disabled: {4}, text: '{14}', handler: Ext4.bind(btnHandler{3}, this, ['InterfaceUtilization'], true) }},
                                         {{ iconCls: percTB, disabled: {17}, text: '{15}', handler: Ext4.bind(btnHandler{3}, this, ['PercentOfTotalBytes'], true) }},
                                         {{ iconCls: transf, text: '{16}', handler: Ext4.bind(btnHandler{3}, this, ['TransferredBytes'], true)}}]
                        }}
                    }}); //btnDataUnits
                if ({10}) {{  btnDataUnits.setText(''); }}

                if (res1 == 'Pie2D' || res1 == 'Pie3D') {{ btnDataUnits.setDisabled(true); }} // no hide second button
            }}

            if ($('#{2}_NTAChartType').length==0) {{
                btnChartType = new Ext4.Button(
                {{
                    id: '{2}_NTAChartType',
                    renderTo: '{1}',
                    cls: 'x-btn-text-icon btnChartTypeColumn',
                    iconCls: 'GraphStyle',
                    tooltip: '{25}',
                    menu: {{
                            items:  [{{ iconCls: ar, text: '{18}', handler: Ext4.bind(btnHandler{3}, this, ['Area'], true) }},
                                     {{ iconCls: pie2d, text: '{19}', handler: Ext4.bind(btnHandler{3}, this, ['Pie2D'], true) }},
                                     {{ iconCls: pie3d, text: '{20}', handler: Ext4.bind(btnHandler{3}, this, ['Pie3D'], true) }}]
                          }}
                }}); //btnChartType   
                //$('#{2}_NTAChartType').find('a').attr('href', 'javascript: return false;');

                if ({10}) {{  btnChartType.setText(''); }}
            }}

            if ('{12}' != 'False' && $('#{2}_NTAFlowDirection').length==0) // Not Orion View so FD button is not rendered
            {{

                btnFlowDirection = new Ext4.Button(
                    {{
                        id: '{2}_NTAFlowDirection',
                        renderTo: '{1}',
                        cls: 'x-btn-text-icon btnFlowDirectionColumn',
                        iconCls: fd,
                        tooltip: '{26}',
                        menu: {{ items: [{{ iconCls: both, text: '{23}', handler: Ext4.bind(btnHandler{3}, this, ['Both'], true) }},
                                         {{ iconCls: ingress, text: '{21}', handler: Ext4.bind(btnHandler{3}, this, ['Ingress'], true) }},
                                         {{ iconCls: egress, text: '{22}', handler: Ext4.bind(btnHandler{3}, this, ['Egress'], true) }}]
                        }}
                    }}); //btnFlowDirection
                if ({10}) {{  btnFlowDirection.setText(''); }}
            }}
            

            }} //mainFnc


        Ext4.onReady(function() {{

            mainFnc{3}(null, null, null);

            var prm = Sys.WebForms.PageRequestManager.getInstance();
                prm.add_pageLoaded(SetYUI);

                // The above code willc all the SetYUI javascript method when updatepanel is done refreshing the page. :)

                // now SetYUI() is a javascript function which sets the YUI of your controls. below is my code. uc an alter it as u wish.
                function SetYUI()
                {{
                    mainFnc{3}(_result1{3},_result2{3},_result3{3});
                }}
        }}); // onReady function ---------------------------------------------------------

        ";

        #endregion Private Members

        #region Public Members

        public ReportingDS DataSource;

        #endregion Public Members

        /// <summary>
        /// Each derived control must supply this prefix.
        /// </summary>
        protected abstract string NetObjectPrefix { get; }

        #region Constructor

        /// <summary>
        /// These assignments, not the DefaultValue attributes, give the render flags their starting
        /// values, because DefaultValueAttribute only informs designers and serializers. Bytes,
        /// packets, percents and colours start on; utilization and bitrate start off.
        /// </summary>
        public TopXXReportBase()
        {
            AppendBytes = true;
            AppendPackets = true;
            AppendPercents = true;
            AppendUtilizations = false;
            AppendBitrate = false;
            AppendColors = true;
            ColorKeyColumn = "TotalBytes";
            ColorKeyColumnOrderASC = false;
            DataSupported = true;
        }

        #endregion Constructor

        #region Protected Methods

        /// <summary>
        /// Builds the header cells of the top table. Each condition here must mirror the one in
        /// RenderTopTableData, or header and data cells fall out of alignment.
        /// </summary>
        protected virtual string RenderTopTableHeader(object dataSource)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }

            // A non-DataTable source, such as a DataView, is rejected rather than silently
            // producing an empty header.
            var table = dataSource as DataTable;

            if (table == null)
            {
                throw new ArgumentException("dataSource must be DataTable");
            }

            var stringBuilder = new StringBuilder();

            if (AppendBytes && table.Columns.Contains("TotalBytes"))
            {
                stringBuilder.AppendLine("<td>Bytes</td>");
            }

            if (AppendPackets && table.Columns.Contains("TotalPackets"))
            {
                stringBuilder.AppendLine("<td>Packets</td>");
            }

            // Percent has no column check because its value is derived from TotalBytes and the
            // table total rather than read from its own column.
            if (AppendPercents)
            {
                stringBuilder.AppendLine("<td>Percent</td>");
            }

            // Utilization and bitrate headers appear only after GroomTopTable has added their
            // computed columns, so calling this before grooming leaves them out.
            if (AppendUtilizations && table.Columns.Contains(GROOM_COLUMN_UTILIZATION))
            {
                stringBuilder.AppendLine("<td>Utilization</td>");
            }

            if (AppendBitrate && table.Columns.Contains(GROOM_COLUMN_BITRATE))
            {
                stringBuilder.AppendLine("<td>Bitrate</td>");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Emits one row's cells in the same order and under the same conditions as
        /// RenderTopTableHeader. The dataItem is read through DataBinder.Eval, so any row object
        /// exposing the named fields works.
        /// </summary>
        protected virtual string RenderTopTableData(object dataSource, object dataItem)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }

            var table = dataSource as DataTable;
            // Both casts are taken on the same object. The source must be a DataTable that also
            // implements IReportTable, which supplies the grand total used for the percent column.
            var reportTable = dataSource as IReportTable;

            if (table == null)
            {
                throw new ArgumentException("dataSource must be DataTable");
            }

            if (reportTable == null)
            {
                throw new ArgumentException("dataSource must support IReportTable");
            }

            var stringBuilder = new StringBuilder();

            // Render column Bytes
            if (AppendBytes && table.Columns.Contains("TotalBytes"))
            {
                // The raw TotalBytes value is wrapped in Bytes, and that type's ToString decides
                // the unit and format shown.
                stringBuilder.AppendFormat(
                    "<td>{0}</td>",
                    new Bytes(DataBinder.Eval(dataItem, "TotalBytes")).ToString());
            }

            // Render column Packets
            if (AppendPackets && table.Columns.Contains("TotalPackets"))
            {
                stringBuilder.AppendFormat(
                    "<td>{0}</td>",
                    new NTAPackets(DataBinder.Eval(dataItem, "TotalPackets")).ToString());
            }

            // Render column Percent
            if (AppendPercents)
            {
                // The row's bytes are divided by the table-wide total, e.g. 250 of 1000 bytes
                // gives 0.25.
                var intTotalBytes = Convert.ToDouble(DataBinder.Eval(dataItem, "TotalBytes"));
                var percentage = intTotalBytes / reportTable.TotalBytes;

                // The "0.##%" format multiplies by 100 and keeps up to two decimals, so 0.25
                // prints as "25%" and 1/3 as "33.33%".
                stringBuilder.AppendFormat("<td>{0}</td>", percentage.ToString("0.##%"));
            }

            // Render column Utilization
            if (AppendUtilizations && table.Columns.Contains(GROOM_COLUMN_UTILIZATION))
            {
                // The stored utilization is a fraction, scaled by 100 and printed with a literal
                // percent sign, so 0.04 becomes "4%" and 0.1234 becomes "12.34%". The direct cast
                // requires the column to hold a double, which CalculateTableColumn guarantees.
                stringBuilder.AppendFormat(
                    "<td>{0:0.##}%</td>",
                    100 * (double)DataBinder.Eval(dataItem, GROOM_COLUMN_UTILIZATION));
            }

            // Render column Bitrate
            if (AppendBitrate && table.Columns.Contains(GROOM_COLUMN_BITRATE))
            {
                // The bitrate double is wrapped in BitsPerSecond, and AppendFormat uses that
                // object's string form for the cell.
                stringBuilder.AppendFormat(
                    "<td>{0}</td>",
                    new BitsPerSecond((double)DataBinder.Eval(dataItem, GROOM_COLUMN_BITRATE)));
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Registers a style block that sizes and positions the header buttons and supplies the
        /// check and flow-direction icon classes that the client script refers to.
        /// </summary>
        private void AdjustButtonPosition()
        {
            int firstButtonWidth, secondButtonWidth, thirdButtonWidth;
            int rightPadding = 80;
            int bottomPadding = 80;

            // The styles are emitted only when a resource with a positive width is attached.
            // Otherwise nothing is registered and the buttons keep their default styling.
            if (Resources != null && Resources.Width > 0)
            {
                firstButtonWidth = 113;
                secondButtonWidth = 151;
                thirdButtonWidth = 189;

                rightPadding = 33;
                bottomPadding = 12;

                // This text is passed through string.Format, so every literal CSS brace is
                // doubled. A single brace added here would make Format throw.
                string cssTag = @"<style type='text/css'>
.GraphStyle,
.DataUnits 
{{
    background-image: url(/Orion/TrafficAnalysis/images/ChartThumbs/dataunits.gif) !important;
    background-repeat: no-repeat !important;
    padding-top:0px !important;
}}
.GraphStyle 
{{
    background-image: url(/Orion/TrafficAnalysis/images/ChartThumbs/graphstyle.gif) !important;
}}

.x-btn-text-icon 
{{
	padding-bottom:0px !important;
}}

.IconChecked 
{{
	background-image: url(/Orion/TrafficAnalysis/images/icon_yelcheck.gif) !important;
    background-repeat: no-repeat !important;
}}

.IconUnChecked 
{{
	background-image: none;
}}

.IconFDIngress 
{{
	background-image: url(/Orion/TrafficAnalysis/images/ChartThumbs/Icon-Ingress.gif) !important;
    background-repeat: no-repeat !important;
}}

.IconFDEgress 
{{
	background-image: url(/Orion/TrafficAnalysis/images/ChartThumbs/Icon-Egress.gif) !important;
    background-repeat: no-repeat !important;
}}

.IconFDBoth
{{
	background-image: url(/Orion/TrafficAnalysis/images/ChartThumbs/Icon-BothDirections.gif) !important;
    background-repeat: no-repeat !important;
}}

.ntaTable td
{{
	padding: 3px;
}}

.x-btn-left{{
	height:16px !important;
	background:url(/Orion/TrafficAnalysis/images/FSButtons/left.gif) no-repeat 0 0;
}}

.x-btn-right{{
	height:16px !important;
	background:url(/Orion/TrafficAnalysis/images/FSButtons/right.gif) no-repeat 0 0;
}}

.x-btn-center
{{
	height:16px !important;
	background:url(/Orion/TrafficAnalysis/images/FSButtons/sprite.gif) repeat-x 0 0;
}}

.x-btn-over .x-btn-left {{ background-position: 0 0px;}}
.x-btn-over .x-btn-right {{ background-position: 0 0px; }}
.x-btn-over .x-btn-center {{ background-position: 0 0px; }}

.x-btn-menu-active .x-btn-left {{ height:16px !important; background:url(/Orion/TrafficAnalysis/images/FSButtons/left.gif) no-repeat 0 0; }}
.x-btn-menu-active .x-btn-right {{ height:16px !important; background:url(/Orion/TrafficAnalysis/images/FSButtons/right.gif) no-repeat 0 0; }}
.x-btn-menu-active .x-btn-center {{ height:16px !important; background:url(/Orion/TrafficAnalysis/images/FSButtons/sprite.gif) repeat-x 0 0; }}

.btnFlowDirectionColumn, .btnChartTypeColumn, .btnDataUnitsColumn
{{ 
    width: {3}px !important; float:right; position: static !important; margin-bottom: 0px !important; margin-left: 4px !important; 
}}

/* Parent of Ext generated button tags */
.x4-reset {{ display: inline !important; }}

</style>";

                string cssFixture = string.Format(
                    cssTag,
                    firstButtonWidth,
                    secondButtonWidth,
                    Resources.Column,
                    rightPadding,
                    bottomPadding,
                    thirdButtonWidth);

                // The key includes the resource column. Because ClientScript registers a given
                // type and key only once, resources in the same column share one style block.
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "css_fixture" + Resources.Column, cssFixture);
            }
        }

        /// <summary>
        /// ExtJS 4.0 is requested during Init so that it is included before the Ext4 calls in the
        /// registered button script run.
        /// </summary>
        protected override void OnInit(EventArgs ex)
        {
            base.OnInit(ex);
            ValteMex.Orion.Web.OrionInclude.CoreFramework(ValteMex.Orion.Web.OrionInclude.Framework.ExtJs, "4.0");
        }

        /// <summary>
        /// Reads the InlineRendering request value. A missing or non-boolean value yields false,
        /// which lets RegisterButtonScript add the header buttons.
        /// </summary>
        protected bool InlineRendering
        {
            get
            {
                var result = false;
                if (bool.TryParse(Page.Request["InlineRendering"], out result))
                {
                    return result;
                }

                return false;
            }
        }

        /// <summary>
        /// True when no interface is in scope. The sources are checked in order: report parameters,
        /// then the NetObject query value, then the URL query itself.
        /// </summary>
        protected bool HideInterfaceUtilization
        {
            get
            {
                if (NetObjectReportParameters != null)
                {
                    return NetObjectReportParameters.Interface == null;
                }

                // An empty NetObject value skips NetObjectFactory. A created object that is not a
                // NetflowObject falls through to the URL check.
                var netObject = Request.QueryString["NetObject"];
                var nObj = string.IsNullOrEmpty(netObject) ? null : NetObjectFactory.Create(netObject);
                if (nObj != null && nObj is NetflowObject)
                {
                    return (nObj as NetflowObject).Interface == null;
                }

                var strQuery = Page.Request.Url.Query;

                // Final fallback: the raw query string is inspected by the filter utilities to
                // decide whether it names an interface.
                return !ValteMex.Netflow.Reporting.Common.Filters.Utils.IsInterface(strQuery);
            }
        }

        /// <summary>
        /// When true, the Percent of Total Bytes menu item is disabled in the client script (slot
        /// {17}).
        /// </summary>
        public virtual bool HidePercentOfTotalTrafficOption { get; set; }

        /// <summary>
        /// Combined with HideInterfaceUtilization to disable the Interface Utilization menu item.
        /// </summary>
        public virtual bool HidePercentOfInterfaceSpeedOption { get; set; }

        #endregion Protected Methods

        #region Render

        /// <summary>
        /// When DataSupported is false, the child controls are not rendered at all; only
        /// NotSupportedMessage appears in a small bold div.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (DataSupported)
            {
                base.Render(writer);
            }
            else
            {
                writer.Write(string.Format("<div style='margin-left:10px; font-size:11px; font-weight:bold;'>{0}</div>", NotSupportedMessage));
            }
        }

        #endregion Render

        #region Public Properties

        public string NotSupportedMessage { get; set; }

        public int TopCount { get; set; }

        public bool DataSupported { get; set; }

        /// <summary>
        /// Derived from DataUnits each time it is read, so it follows session and resource changes
        /// without being stored.
        /// </summary>
        public ValteMex.Netflow.Web.Chart2.Chart.DataTypes ChartDataType
        {
            get
            {
                return ValteMex.Netflow.Web.Utility.ChartDU.GetChartDataType(this.DataUnits);
            }
        }

        #endregion

        #region Chart Area Type

        [PersistenceMode(PersistenceMode.Attribute)]
        public AreaChartType AreaType { get; set; }

        #endregion

        #region Display Total Traffic

        [PersistenceMode(PersistenceMode.Attribute)]
        public bool DisplayTotalTraffic { get; set; }

        #endregion

        #region Flow Direction

        /// <summary>
        /// Resolution order is session value, then the report parameters' ingress and egress flags.
        /// A value derived from the parameters is written back to the session. If neither source
        /// yields a direction other than NotSet, the getter throws, so callers such as
        /// RegisterButtonScript must tolerate an exception.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute)]
        internal ChartFD.ChartFlowDirection FlowDirection
        {
            get
            {
                string strFlowDirection = "";
                var retFlowDirection = ChartFD.ChartFlowDirection.NotSet;

                // GetSessionStr uses Resources.ID, so each resource keeps its own direction, e.g.
                // key "NTA_ChartSessionSettings#FlowDirection#12" for resource 12.
                if (Session[GetSessionStr("FlowDirection")] != null)
                {
                    strFlowDirection = Session[GetSessionStr("FlowDirection")].ToString();
                    retFlowDirection = ValteMex.Netflow.Web.Utility.ChartFD.Parse(strFlowDirection);

                    log.DebugFormat("Get from session value FlowDirection = '{0}.'", strFlowDirection);

                    // A session string that ChartFD.Parse maps to NotSet is ignored, and the
                    // parameters are consulted instead.
                    if (retFlowDirection != ChartFD.ChartFlowDirection.NotSet)
                    {
                        return retFlowDirection;
                    }
                }

                // Without parameters there is no second source, so reaching here with nothing
                // usable in session throws.
                if (NetObjectReportParameters == null)
                {
                    log.ErrorFormat("NetObject is null and FlowDirection was not found in session");
                    throw new Exception("TopXXReportBase: NetObject or NetObject.Filters is null");
                }

                retFlowDirection = ValteMex.Netflow.Web.Utility.ChartFD.GetFlowDirectionFromFilter(NetObjectReportParameters.Ingress, NetObjectReportParameters.Egress);

                log.DebugFormat("Get from NetObject value FlowDirection = '{0}'. Ingress='{1}', Egress='{2}'",
                                strFlowDirection, NetObjectReportParameters.Ingress, NetObjectReportParameters.Egress);

                if (retFlowDirection != ChartFD.ChartFlowDirection.NotSet)
                {
                    // Caching the derived direction means later reads in the same session take the
                    // session path.
                    Session[GetSessionStr("FlowDirection")] = retFlowDirection.ToString();

                    return retFlowDirection;
                }

                log.ErrorFormat("FlowDirection is not set!");
                throw new Exception("FlowDirection is not set!");
            }

            // The setter stores the enum name, which ChartFD.Parse turns back into the value on
            // the next read.
            set
            {
                var chartFlowDirection = value;
                Session[GetSessionStr("FlowDirection")] = chartFlowDirection.ToString();
            }
        }

        #endregion

        #region Chart Type

        /// <summary>
        /// The session value wins over the resource's "ChartType" property. Matching against each
        /// enum's Description ignores case, and anything unmatched, including a missing value,
        /// becomes Area.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute)]
        public ChartType ChartType
        {
            get
            {
                string str = "";

                if (this.Session[GetSessionStr("ChartType")] != null)
                {
                    str = this.Session[GetSessionStr("ChartType")].ToString();
                }
                else
                {
                    // Read only when the session has no entry. A resource without this property
                    // yields null, which falls through to Area.
                    str = ((StringDictionary)this.Resources.Properties)["ChartType"];
                }

                if (string.Compare(str, ChartType.Pie2D.Description(), StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return ChartType.Pie2D;
                }
                
                if (string.Compare(str, ChartType.Pie3D.Description(), StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return ChartType.Pie3D;
                }

                return ChartType.Area;
            }

            set
            {
                var chartType = value;
                // Stores the Description rather than the enum name, because the getter compares
                // against Description.
                this.Session[GetSessionStr("ChartType")] = chartType.Description();
            }
        }

        #endregion

        #region Chart Data

        /// <summary>
        /// Resolved on every read through GetResourceDataUnit for the current resource.
        /// </summary>
        public ChartDU.ChartDataUnit DataUnits
        {
            get
            {
                return this.GetResourceDataUnit(this.Resources);
            }
        }

        /// <summary>
        /// Priority is session, then resource property, then global setting, and the lookup also
        /// tidies redundant copies. For example, session "BitRate" with resource "BitRate" returns
        /// BitRate and removes the session entry. With no session value, a resource "BitRate" equal
        /// to the global unit is removed from the resource properties and BitRate is returned.
        /// </summary>
        protected ChartDU.ChartDataUnit GetResourceDataUnit(ResourceInfo res)
        {
            // get last setting saved in session
            string chartDataUnit = String.Empty;

            // The global unit is validated by ChartDU and serves as the last fallback and as the
            // comparison value for pruning the resource property.
            ChartDU.ChartDataUnit globalChartDataUnit = ChartDU.CheckChartDataUnitsString(GlobalSettingsDALCached.ChartGlobalDataUnits);

            string resourceDataUnitInString = ((StringDictionary)res.Properties)["DataUnits"];

            ChartDU.ChartDataUnit resourceDataUnit = ChartDU.ChartDataUnit.Unknown;
            // Checking the enum names first keeps Enum.Parse from throwing on a missing or unknown
            // property value. Those cases stay Unknown.
            if (Enum.GetNames(typeof(ChartDU.ChartDataUnit)).Contains(resourceDataUnitInString))
            {
                resourceDataUnit = (ChartDU.ChartDataUnit)Enum.Parse(typeof(ChartDU.ChartDataUnit), resourceDataUnitInString);
            }

            object oChartDataUnit = Session[GetSessionStr(res.ID, "DataUnits")];
            if (oChartDataUnit != null)
            {
                chartDataUnit = oChartDataUnit.ToString();
            }

            ChartDU.ChartDataUnit result;

            // An empty session value is not an enum name, so this branch runs only when the
            // session holds a valid unit.
            if (Enum.GetNames(typeof(ChartDU.ChartDataUnit)).Contains(chartDataUnit))
            {
                // there is setting in the session
                result = (ChartDU.ChartDataUnit)Enum.Parse(typeof(ChartDU.ChartDataUnit), chartDataUnit);
                // Dropping an identical session copy lets a later change to the resource property
                // take effect.
                if (result == resourceDataUnit)
                {
                    // resource settings is the same - no need to keep it in session
                    Session.Remove(GetSessionStr(res.ID, "DataUnits"));
                }
            }
            else if (resourceDataUnit != ChartDU.ChartDataUnit.Unknown)
            {
                // there is resource setting
                result = resourceDataUnit;
                // The resource property is removed when it equals the global unit, so the resource
                // follows future global changes.
                if (resourceDataUnit == globalChartDataUnit)
                {
                    // saving resource setting is unnecessary, it is the same as global
                    ((StringDictionary)res.Properties).Remove("DataUnits");
                }
            }
            else
            {
                // use global settings
                result = globalChartDataUnit;
            }

            // Interface utilization is meaningless without an interface, so it is replaced by
            // BitRate whatever its source.
            if (HideInterfaceUtilization && result == ChartDU.ChartDataUnit.InterfaceUtilization)
            {
                result = ChartDU.ChartDataUnit.BitRate;
            }

            return result;
        }

        /// <summary>
        /// Set by SetChartValues from the ResourceStyle property. NoChart suppresses legend
        /// colouring and the client buttons.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute)]
        public virtual ChartStyle ChartStyle
        {
            get
            {
                return this.chartStyle;
            }

            set
            {
                this.chartStyle = value;
            }
        }

        #endregion

        [PersistenceMode(PersistenceMode.Attribute)]
        public int ReportWidth
        {
            get { return this.reportWidth; }
            set { this.reportWidth = value; }
        }

        /// <summary>
        /// A fixed report height, independent of ReportWidth.
        /// </summary>
        public int ReportHeight
        {
            get { return 300; }
        }

        /// <summary>
        /// Must be set before session-backed settings are used, since GetSessionStr, ChartType,
        /// DataUnits and SetChartValues all dereference it.
        /// </summary>
        public ResourceInfo Resources { get; set; }

        [PersistenceMode(PersistenceMode.Attribute)]
        public NetObjectReportParameters NetObjectReportParameters { get; set; }
        
        [PersistenceMode(PersistenceMode.Attribute)]
        public ChartDU.ChartDataUnitText ChartDataUnitTexts { get; set; }

        #region Other private methods

        /// <summary>
        /// Calculates utilization value for table column
        /// </summary>
        /// <param name="topTable">Result table</param>
        protected void CalculateInterfaceUtilization(DataTable topTable)
        {
            log.DebugFormat("Calculating interface utilization for table: {0}.", topTable.TableName);

            this.CalculateInterfaceUtilization(topTable, GROOM_COLUMN_UTILIZATION);

            log.DebugFormat("Interface utilization for table: {0} has been calculated.", topTable.TableName);
        }

        /// <summary>
        /// Calculates interface utilization value for table column with given name
        /// </summary>
        /// <param name="table">result table</param>
        /// <param name="destinationColumnName">column name where we want to have the calculation</param>
        protected void CalculateInterfaceUtilization(DataTable table, string destinationColumnName)
        {
            log.DebugFormat("Calculating interface utilization for table: {0} and column: {1}.", table.TableName, destinationColumnName);

            // GetInterfaceBandwidth dereferences the interface, so NetObjectReportParameters must
            // carry one before this is called.
            var bandwidth = GetInterfaceBandwidth(NetObjectReportParameters);

            log.DebugFormat("Bandwith calculated: {0}", bandwidth);

            // The factor 8 / (seconds × bandwidth) turns bytes into a fraction of capacity. For
            // example, 1,500,000 bytes over 300 s on a bandwidth of 1,000,000 gives 40,000 /
            // 1,000,000 = 0.04.
            this.CalculateTableColumn(
                table,
                destinationColumnName, 
                timeLengthInSeconds => (((1 / (timeLengthInSeconds * bandwidth)) * 8)));

            log.DebugFormat("Interface utilization for table: {0} has been calculated.", table.TableName);
        }

        /// <summary>
        /// Calculates bitrate value for table column.
        /// </summary>
        /// <param name="table">Result table</param>
        protected void CalculateBitrate(DataTable table)
        {
            log.DebugFormat("Calculating bitrate for table: {0}.", table.TableName);

            this.CalculateBitrate(table, GROOM_COLUMN_BITRATE);

            log.DebugFormat("Bitrate for table: {0} has been calculated.", table.TableName);
        }

        /// <summary>
        /// Calculates bitrate value for table column with given name.
        /// </summary>
        /// <param name="table">result table</param>
        /// <param name="destinationColumnName">column name where we want to have the calculation</param>
        protected void CalculateBitrate(DataTable table, string destinationColumnName)
        {
            log.DebugFormat("Calculating bitrate for table: {0} and column: {1}.", table.TableName, destinationColumnName);

            // Bits per second is bytes × 8 / seconds, e.g. 1,500,000 bytes over 300 s gives
            // 40,000.
            this.CalculateTableColumn(table, destinationColumnName, timeLengthInSeconds => ((1 / timeLengthInSeconds) * 8));

            log.DebugFormat("Bitrate for table: {0} has been calculated.", table.TableName);
        }

        /// <summary>
        /// Calculates specified data for table and column with the give name.
        /// </summary>
        /// <param name="table">Result table</param>
        /// <param name="destinationColumnName">column name where we want to have the calculation</param>
        /// <param name="calculateTheValue">function with which we calculate new table data</param>
        private void CalculateTableColumn(DataTable table, string destinationColumnName, Func<double, double> calculateTheValue)
        {
            log.DebugFormat("Calculating table column: '{0}' for table: '{1}'", destinationColumnName, table.TableName);

            // create new column if none exist
            if (table.Columns.IndexOf(destinationColumnName) == -1)
            {
                // A new double column defaults to 0, so rows skipped or failed below still read as
                // 0.
                table.Columns.Add(new DataColumn(destinationColumnName, Type.GetType("System.Double")) { DefaultValue = 0 });
            }
            else if (table.Columns[destinationColumnName].DataType != typeof(double))
            {
                throw new ArgumentException(string.Format("Existing column {0} c invalid type", destinationColumnName));
            }

            // An empty table still gets the column, which lets RenderTopTableData include its
            // cells without error, but nothing is computed.
            if (table.Rows.Count == 0)
            {
                return;
            }

            // IReportBaseTable provides the reporting period whose intervals and length give the
            // time divisor.
            var reportTable = table as IReportBaseTable;
            if (reportTable == null)
            {
                throw new ArgumentException("Calculate table column, input table doesn't implement IReportBaseTable interface");
            }

            var period = reportTable.Period;
            // The starting divisor is the first interval's sample length in seconds, e.g. 5
            // minutes gives 300. It is kept until a detail row finds a different timestamp after
            // it; non-detail rows replace it with the whole period length.
            double timeLengthInSeconds = period.Intervals.First().SampleMinutes * 60;

            log.DebugFormat("CalculateTableColumn: Time length for first interval: {0}, rows count: {1}", timeLengthInSeconds, table.Rows.Count);

            // Walking from the last row backwards lets each detail row compare itself with the row
            // after it, which was already processed.
            for (var i = table.Rows.Count - 1; i >= 0; i--)
            {
                var reportRow = table.Rows[i] as IReportRow;
                if (reportRow == null)
                {
                    throw new InvalidCastException("Invalid DataRow type, IReportRow is required.");
                }

                var detailReportRow = reportRow as IReportDetailRow;
                
                try
                {
                    // detail report row
                    if (detailReportRow != null)
                    {
                        // The interval is this row's Time minus the next row's Time, e.g. 10:05
                        // minus 10:00 gives 300 seconds. When the next row shares this row's
                        // timestamp, or this is the last row, the length from the previous
                        // iteration is reused, so rows in the same time slot share one divisor.
                        if (i < table.Rows.Count - 1 && (table.Rows[i + 1] as IReportDetailRow).Time != detailReportRow.Time)
                        {
                            var tsInterval = detailReportRow.Time - (table.Rows[i + 1] as IReportDetailRow).Time;
                            timeLengthInSeconds = tsInterval.TotalSeconds;

                            log.VerboseFormat(
                                "CalculateTableColumn: Time length for row '{0} - {1}': {2}",
                                detailReportRow.Time.ToString("HH:mm:ss.fffffff"),
                                reportRow.Key,
                                timeLengthInSeconds);
                        }
                    }
                    else
                    {
                        // Aggregate rows have no timestamp of their own and are averaged over the
                        // whole report period.
                        timeLengthInSeconds = period.TimeLength.TotalSeconds;
                        log.VerboseFormat(
                            "CalculateTableColumn: Time length for row '{0}': {1}",
                            reportRow.Key,
                            timeLengthInSeconds);
                    }

                    // The caller's lambda supplies the per-byte factor, so this same loop serves
                    // both bitrate and utilization.
                    var value = reportRow.TotalBytes * calculateTheValue(timeLengthInSeconds);

                    ((DataRow)reportRow)[destinationColumnName] = value;

                    log.VerboseFormat(
                        "CalculateTableColumn: Value for row '{0}': {1}",
                        reportRow.Key,
                        value);
                }
                catch (Exception ex)
                {
                    ((DataRow)reportRow)[destinationColumnName] = 0;
                    // A failure on one row stores 0 for that row and logs a warning, so the
                    // remaining rows are still calculated.
                    log.WarnFormat("Catched exception during table column calculation: {0} ", ex.Message);
                }
            }

            log.DebugFormat("CalculateTableColumn finished.");
        }

        /// <summary>
        /// Gets interface bandwidth based on current traffic direction
        /// </summary>
        /// <returns>Interface bandwidth</returns>
        protected static double GetInterfaceBandwidth(NetObjectReportParameters netObjectReportParams)
        {
            // The interface speed is the default capacity. It is replaced only when the interface
            // is flagged with a custom bandwidth that yields a positive value.
            var ifSpeed = netObjectReportParams.Interface.InterfaceSpeed.Value;
            if (((NetObject)netObjectReportParams.Interface).GetProperty<bool>("CustomBandwidth"))
            {
                double? direction = null;

                // Both directions add the two custom bandwidths, e.g. in 10 and out 20 give 30.
                // Ingress alone uses the inbound value; egress is tested on the FlowDirection
                // filter rather than the Egress flag.
                if (netObjectReportParams.Ingress && netObjectReportParams.Egress)
                {
                    direction = netObjectReportParams.Interface.InBandwidth.Value + netObjectReportParams.Interface.OutBandwidth.Value;
                }
                else if (netObjectReportParams.Ingress)
                {
                    direction = netObjectReportParams.Interface.InBandwidth.Value;
                }
                else if (FlowDirectionTypeHelper.Contains(netObjectReportParams.FlowDirection, FlowDirectionFilter.FlowDirectionType.Egress))
                {
                    direction = netObjectReportParams.Interface.OutBandwidth.Value;
                }
                else
                {
                    // With a custom bandwidth but neither direction selected, there is no
                    // bandwidth to choose, so the call throws.
                    throw new InvalidExpressionException("Ingress or Egress has to be filled");
                }

                // A zero or negative custom value falls back to the interface speed.
                if (direction.HasValue && direction.Value > 0)
                {
                    ifSpeed = direction.Value;
                }
            }
            return ifSpeed;
        }

        /// <summary>
        /// Stores each detail row's share of the total row for the same time slot. For example, a
        /// total of 1000 bytes at 10:00 and a keyed row of 250 bytes at 10:00 give 0.25. The total
        /// row itself gets 1.0.
        /// </summary>
        protected void CalculateAbsolutePercentage(DataTable topTable, string destinationColumnName)
        {
            var reportTable = topTable as IReportBaseTable;
            if (reportTable == null) 
            {
                throw new ArgumentException("topTable doesn't support IReportBaseTable");
            }

            // create new column if none exist
            if (topTable.Columns.IndexOf(destinationColumnName) == -1)
            {
                // The new double column defaults to 0, which remains for rows that have no
                // matching total.
                topTable.Columns.Add(new DataColumn(destinationColumnName, Type.GetType("System.Double")) { DefaultValue = 0 });
            }
            else if (topTable.Columns[destinationColumnName].DataType != typeof(double))
            {
                throw new ArgumentException(string.Format("Existing column {0} c invalid type", destinationColumnName));
            }

            // With no rows there is nothing to divide, but the column has still been added for the
            // chart.
            if (topTable.Rows.Count == 0)
            {
                return;
            }

            // These values carry the most recent total row forward across the sorted rows of its
            // time slot.
            long totalBytes = 0;
            DateTime startOfInterval = DateTime.MinValue;

            // select Total rows first
            foreach (var row in topTable.Select("", string.Format("StartTime, {0} ASC", reportTable.KeyColumn)))
            {
                // Every row must be a detail row, because its Time groups it with its total.
                var detailRow = row as IReportDetailRow;
                if (detailRow == null)
                {
                    throw new ArithmeticException("Invalid DataRow type");
                }

                // Rows with a null key are the per-slot totals. Sorting by StartTime and then key
                // places each total ahead of that slot's keyed rows, because DataTable sorting
                // puts DBNull first.
                if (detailRow.Key == DBNull.Value)
                {
                    totalBytes = detailRow.TotalBytes;
                    startOfInterval = detailRow.Time;
                }

                // Rows in a slot with no total row, or whose total is 0, fail this test and keep
                // 0, which also avoids dividing by zero.
                if (totalBytes > 0 && startOfInterval == detailRow.Time)
                {
                    row[destinationColumnName] = (double)detailRow.TotalBytes / totalBytes;
                }
            }
        }

        /// <summary>
        /// Drops the per-slot total rows, whose key column is null, so only keyed entries remain.
        /// </summary>
        protected void RemoveNullKeyRows(DataTable data)
        {
            var reportTable = data as IReportBaseTable;
            if (reportTable == null)
            {
                throw new ArgumentException("topTable doesn't support IReportBaseTable");
            }

            // the total
            var rows = data.Select(string.Format("{0} IS NULL", reportTable.KeyColumn));
            // AcceptChanges runs only if something was deleted, so an unchanged table keeps its
            // pending row states.
            if (rows.Length > 0)
            {
                foreach (var row in rows)
                {
                    // delete total row with null value
                    row.Delete();
                }

                // Delete only marks rows. AcceptChanges removes them from Rows, so later counts
                // and loops no longer see them.
                data.AcceptChanges();
            }
        }

        /// <summary>
        /// The query value UseIfUtilization overrides the global setting, which defaults to "true"
        /// when absent. "true" in any case or "1" enables it; any other text disables it.
        /// </summary>
        private bool UseInterfaceBandwidthUtilization
        {
            get
            {
                var val = Request.QueryString["UseIfUtilization"];
                if (string.IsNullOrEmpty(val))
                {
                    val = GlobalSettingsDAL.GetGlobalSetting("UseIfUtilization", "true");
                }
                return string.Equals("true", val, StringComparison.InvariantCultureIgnoreCase) || string.Equals("1", val);
            }
        }

        #endregion

        /// <summary>
        /// Grooms a top table in place and returns it. NetObjectReportParameters must be set, since
        /// each step reads its Interface.
        /// </summary>
        protected DataTable GroomTopTable(DataTable topTable)
        {
            if (UseInterfaceBandwidthUtilization)
            {
                // The &= can only switch percents off: with interface utilization enabled and an
                // interface present, the Percent column is dropped; without an interface the
                // current value stays.
                AppendPercents &= NetObjectReportParameters.Interface == null;
            }

            if (AppendUtilizations == false && UseInterfaceBandwidthUtilization)
            {
                // Utilization is switched on only when it was off, the setting is enabled and an
                // interface exists. With default settings, an interface report therefore shows
                // Utilization instead of Percent.
                AppendUtilizations = NetObjectReportParameters.Interface != null;
            }

            // Both computed columns need an interface, utilization for its bandwidth, so without
            // one neither column is added and their cells are not rendered.
            if (AppendUtilizations && NetObjectReportParameters.Interface != null)
            {
                CalculateInterfaceUtilization(topTable);
            }

            if (AppendBitrate && NetObjectReportParameters.Interface != null)
            {
                CalculateBitrate(topTable);
            }

            // Legend colours are assigned by ColorKeyColumn, descending unless
            // ColorKeyColumnOrderASC is set, and are skipped when the resource shows no chart.
            if (AppendColors && ChartStyle != ChartStyle.NoChart)
            {
                DataTransformationHelper.CalculateLegendColor(topTable, ChartType == ChartType.Area, ColorKeyColumn, string.Empty, ColorKeyColumnOrderASC);
            }

            return topTable;
        }

        /// <summary>
        /// Adds the chart column for the active data unit and records its name in the table
        /// settings. Units not listed, such as transferred bytes, leave the chart column setting
        /// untouched.
        /// </summary>
        protected DataTable GroomDetailTable(DataTable data)
        {
            var tableSource = data as IReportTableDetail;
            
            if (tableSource == null)
            {
                throw new ArgumentException("Input DataTable doesn't support interface IReportTableDetail");
            }

            // All three derived units write to the same column name, so only the one matching
            // DataUnits exists per call.
            const string chartColumnName = "chartData";

            // The percentage step runs before total rows may be removed below, because it needs
            // those total rows to divide by.
            switch (this.DataUnits)
            {
                case ChartDU.ChartDataUnit.InterfaceUtilization:
                    CalculateInterfaceUtilization(data, chartColumnName);
                    tableSource.TableSetting.ChartColumnName = chartColumnName;
                    break;
                case ChartDU.ChartDataUnit.BitRate:
                    CalculateBitrate(data, chartColumnName);
                    tableSource.TableSetting.ChartColumnName = chartColumnName;
                    break;
                case ChartDU.ChartDataUnit.PercentOfTotalBytes:
                    CalculateAbsolutePercentage(data, chartColumnName); 
                    tableSource.TableSetting.ChartColumnName = chartColumnName;
                    break;
            }

            // Total rows are kept only when total traffic is to be displayed.
            if (this.DisplayTotalTraffic == false)
            {
                RemoveNullKeyRows(data);
            }
            
            return data;
        }

        #region Render table properties

        /// <summary>
        /// These flags drive which cells RenderTopTableHeader and RenderTopTableData emit and which
        /// columns GroomTopTable computes.
        /// </summary>
        [DefaultValue(true)]
        protected bool AppendBytes { get; set; }

        [DefaultValue(false)]
        protected bool AppendPackets { get; set; }

        [DefaultValue(true)]
        public bool AppendPercents { get; set; }

        [DefaultValue(false)]
        protected bool AppendUtilizations { get; set; }

        [DefaultValue(false)]
        protected bool AppendBitrate { get; set; }

        [DefaultValue(true)]
        protected bool AppendColors { get; set; }

        [DefaultValue("TotalBytes")]
        protected string ColorKeyColumn { get; set; }

        [DefaultValue(false)]
        protected bool ColorKeyColumnOrderASC { get; set; }

        #endregion

        #region Html generation

        /// <summary>
        /// On the first request the session flow direction is overwritten from the report
        /// parameters, so a value left from an earlier page is replaced. Postbacks keep the session
        /// value set by the client buttons.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                var ingressEgress = ValteMex.Netflow.Web.Utility.ChartFD.GetFlowDirectionFromFilter(NetObjectReportParameters.Ingress, NetObjectReportParameters.Egress);
                Session[GetSessionStr("FlowDirection")] = ingressEgress.ToString();
            }

            // The buttons are registered on every load, including postbacks, so they are rebuilt
            // after each refresh.
            this.RegisterButtonScript();
        }

        /// <summary>
        /// Adds the chart, data-unit and flow-direction buttons to the resource header. This
        /// happens only when an AjaxResourceHost is on the page, asynchronous loading is enabled
        /// and inline rendering is off.
        /// </summary>
        protected virtual void RegisterButtonScript()
        {
            if (AjaxResourceHost.GetCurrent(this.Page) != null && GlobalSettingsDALCached.WebUseAsync && !InlineRendering)
            {
                // ChartStyle and AreaType are refreshed from resource properties first, because
                // the script embeds ChartStyle.
                SetChartValues();

                try
                {
                    // UNDER MASTER PAGE -> OrionMasterPage : MasterPage
                    Control bodyResWrapper = UIHelper.FindControlRecursiveUp(this, c => c.ID != null && c.GetType().Name.Equals("orion_resourcewrapper_ascx"));

                    // RES AREA
                    Control headerBar = UIHelper.FindControlRecursiveDownByName(bodyResWrapper, "headerBar");
                    // The header bar and its button placeholder are looked up inside the enclosing
                    // resource wrapper. The ExtJS buttons render into a div added to that
                    // placeholder.
                    Control headerBar_btnHolder = UIHelper.FindControlRecursiveDownByName(bodyResWrapper, "HeaderButtonsPlaceHolder");

                    // Returning here or at any later return skips AdjustButtonPosition, because
                    // the return leaves the method from inside the try.
                    if (headerBar == null || headerBar_btnHolder == null)
                    {
                        log.Error("RegisterButtonScript - cannot find HeaderBar or HeaderButtonsPlaceHolder");
                        return;
                    }

                    string clientIDBoundPanel = string.Format("{0}_pnlGraphButton", headerBar.ClientID);
                    // The div id is derived from headerBar.ClientID so each resource gets its own
                    // render target, passed to the script as slot {1}.
                    headerBar_btnHolder.Controls.Add(new LiteralControl(string.Format("<div ID=\"{0}\" style=\"float:right\"></div>", clientIDBoundPanel)));
                    string pnlBoundExtJS = clientIDBoundPanel;

                    // The empty div is added before this check, but a hidden header gets no button
                    // script.
                    if (!headerBar.Visible)
                    {
                        return;
                    }

                    // find updatepanel - so on Refresh we can do callback
                    Control ntaUpdatePanel = UIHelper.FindControlRecursiveUp(this, c => c.ID != null && c.ClientID.Contains("ntaUpdatePanel"));
                    // Fallback order: an ancestor whose ClientID contains "ntaUpdatePanel", then
                    // the host's AjaxHostUpdatePanel for detached URLs, then an ancestor
                    // containing "pnlUpdate".
                    if (ntaUpdatePanel == null)
                    {
                        if (UIHelper.IsDetached(Request.Url.AbsoluteUri))
                        {
                            ntaUpdatePanel = UIHelper.FindControlRecursiveDownByName(AjaxResourceHost.GetCurrent(this.Page), "AjaxHostUpdatePanel");
                        }

                        if (ntaUpdatePanel == null)
                        {
                            ntaUpdatePanel = UIHelper.FindControlRecursiveUp(this, c => c.ID != null && c.ClientID.Contains("pnlUpdate"));
                        }

                        if (ntaUpdatePanel == null)
                        {
                            // without an update panel the postback target of the script is unknown
                            log.Error("RegisterButtonScript - cannot find AjaxResourceHost");
                            return;
                        }
                    }

                    string resDataUnit = DataUnits.ToString();
                    string noDataCID;
                    // The no-data image's ClientID is passed to the script as slot {7}. Without
                    // it, no buttons are registered.
                    Control resContent_NoData = UIHelper.FindControlRecursiveDownByName(this, "imgNoData");
                    if (resContent_NoData == null)
                    {
                        log.Error("RegisterButtonScript - cannot find ImgNoData");
                        return;
                    }

                    noDataCID = resContent_NoData.ClientID;
                    string resChartStyle = ChartStyle.ToString();

                    // Column 1 is used when no resource is attached.
                    int resColumn = 1;
                    if (Resources != null)
                    {
                        resColumn = Resources.Column;
                    }

                    // resWidthBig fills slot {10}; when true, the script clears the text of each
                    // button.
                    bool resWidthBig = true;
                    bool isOrionView = false;
                    // The flow-direction button is rendered only when the page uses the master
                    // page recognised by UIHelper or the URL is detached. The script tests slot
                    // {12} against the string 'False', which is what bool.ToString yields.
                    if (UIHelper.IsOrionMasterPage(this.Page.MasterPageFile) || UIHelper.IsDetached(Request.Url.AbsoluteUri))
                    {
                        isOrionView = true;
                    }

                    // Either condition disables the Interface Utilization menu item; in the script
                    // this also shows a stored InterfaceUtilization choice as BitRate.
                    bool hideIfUsm = HideInterfaceUtilization | HidePercentOfInterfaceSpeedOption;

                    // Slot map: {2} update panel ClientID (postback target and button id prefix),
                    // {5} chart type, {6} data unit and {11} flow direction as initial choices,
                    // {8} chart style where NoChart suppresses all buttons, {13}-{16} data-unit
                    // labels, {18}-{20} chart-type labels, {21}-{23} direction labels, {24}-{26}
                    // tooltips. Reading FlowDirection here can throw; the catch below logs that.
                    string btnJSfunc = string.Format(m_Script, "", pnlBoundExtJS, ntaUpdatePanel.ClientID, this.ClientID,
                                                     hideIfUsm.ToString().ToLower(),
                                                     ChartType.ToString(),
                                                     resDataUnit, noDataCID,
                                                     resChartStyle,
                                                     resColumn,
                                                     resWidthBig.ToString().ToLower(),
                                                     FlowDirection.ToString(),
                                                     isOrionView,
                                                     ChartDataUnitTexts.Bitrate,
                                                     ChartDataUnitTexts.InterfaceUtilization,
                                                     ChartDataUnitTexts.PercentOfTotalBytes,
                                                     ChartDataUnitTexts.TransferredBytes,
                                                     HidePercentOfTotalTrafficOption.ToString().ToLower(),
                                                     ValteMex.Netflow.Strings.Resources.NTAWEBJS_MM0_1,
                                                     ValteMex.Netflow.Strings.Resources.NTAWEBJS_MM0_2,
                                                     ValteMex.Netflow.Strings.Resources.NTAWEBJS_MM0_3,
                                                     FlowDirectionFilter.GetFlowDirectionTitle(true, false),
                                                     FlowDirectionFilter.GetFlowDirectionTitle(false, true),
                                                     FlowDirectionFilter.GetFlowDirectionTitle(true, true),
                                                     ValteMex.Netflow.Strings.Resources.NTAWEBJS_MM0_4,
                                                     ValteMex.Netflow.Strings.Resources.NTAWEBJS_MM0_5,
                                                     ValteMex.Netflow.Strings.Resources.NTAWEBJS_MM0_6);

                    // Keyed by ClientID, so each resource instance registers its own script once
                    // per page, and the trailing true wraps it in script tags.
                    this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "button" + this.ClientID, btnJSfunc, true);
                }
                catch (Exception ex)
                {
                    // Any exception is logged, and execution continues to the button styling
                    // below.
                    log.Error("Exception in RegisterButtonScript: {0}.", ex);
                }

                // Reached after a normal finish or a caught exception, but not after an early
                // return inside the try.
                this.AdjustButtonPosition();
            }
        }

        /// <summary>
        /// Uses the attached resource's ID, so Resources must not be null here.
        /// </summary>
        public string GetSessionStr(string pIndexStr)
        {
            return GetSessionStr(Resources.ID, pIndexStr);
        }

        /// <summary>
        /// Builds the per-resource session key, e.g. resource 12 and "ChartType" give
        /// "NTA_ChartSessionSettings#ChartType#12".
        /// </summary>
        public static string GetSessionStr(int resourceID, string pIndexStr)
        {
            return string.Format("NTA_ChartSessionSettings#{0}#{1}", pIndexStr, resourceID);
        }

        /// <summary>
        /// Reads the chart style and area type from resource properties, falling back to Chart and
        /// LineChart for missing or unrecognised values.
        /// </summary>
        private void SetChartValues()
        {
            string properties = ((StringDictionary)this.Resources.Properties)["ResourceStyle"];

            // The comparison ignores case and is made against each style's Description, so only
            // the NoChart description turns the chart off.
            if (string.Compare(properties, ChartStyle.Chart.Description(), StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                this.ChartStyle = ChartStyle.Chart;
            }
            else if (string.Compare(properties, ChartStyle.NoChart.Description(), StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                this.ChartStyle = ChartStyle.NoChart;
            }
            else
            {
                this.ChartStyle = ChartStyle.Chart;
            }

            string areaType = ((StringDictionary)this.Resources.Properties)["AreaType"];
            // Checking the enum names first keeps Enum.Parse from throwing on unknown or
            // differently cased values, which fall back to LineChart.
            if (areaType != null && Enum.GetNames(typeof(AreaChartType)).Contains(areaType))
            {
                this.AreaType = (AreaChartType)Enum.Parse(typeof(AreaChartType), areaType);
            }
            else
            {
                this.AreaType = AreaChartType.LineChart;
            }
        }

        #endregion
    }
}
