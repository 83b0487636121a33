/*
 * Describes one core-chart Top-N resource: the constructor takes the DAL, the item key and the
 * caption and icon callbacks, and fills defaults into the settable options. The resource later
 * changes those options and attaches Parameters. DALTypeName reports which DAL class is in use.
 */
using System;
using ValteMex.Netflow.Web.CoreCharts;
using ValteMex.Netflow.Web.Reporting.ReportingDAL;
using ValteMex.Netflow.Web.Utility;

namespace ValteMex.Netflow.Web.UI
{
    /// <summary>
    /// What a core-chart Top-N resource shows: the DAL its report comes from, the key and caption of each item,
    /// and the options of its chart and legend. The resource fills Parameters once it has read its properties.
    /// </summary>
    public class TopResourceDescriptor : IChartLegendDescriptor
    {
        /// <summary>
        /// The seven arguments are fixed for the descriptor's lifetime. Every other property starts
        /// at the default set here, or at false or null, until a caller overrides it.
        /// </summary>
        public TopResourceDescriptor(ReportingDALBase dal,
                                     string keyName,
                                     string prefix,
                                     string itemDisplayName,
                                     string summaryViewKey,
                                     Func<object, string> getItemCaption,
                                     Func<object, string> getItemIconPath)
        {
            DAL = dal;
            KeyName = keyName;
            Prefix = prefix;
            ItemDisplayName = itemDisplayName;
            SummaryViewKey = summaryViewKey;
            GetItemCaption = getItemCaption;
            GetItemIconPath = getItemIconPath;
            // The default link is the description as text, and the key is ignored. A null
            // description gives an empty string, since string.Format writes null arguments as
            // empty.
            GetRootLink = (description, key) => string.Format("{0}", description);
            // By default an item link uses the key unchanged; callers replace this to adapt keys.
            ModifyKeyForItemLink = key => key;
            // Both directions are reported unless a resource turns one off.
            Tx = true;
            Rx = true;
            AllowEditItemCount = true;
            AllowPercentColumn = true;
            ChartDataUnitTexts = ChartDU.DefaultText;
            DefaultAreaType = AreaChartType.StackAreaChart;
            NotSupportedMessage = "Data not supported.";
        }

        /// <summary>
        /// Private setters: only the constructor assigns these.
        /// </summary>
        public ReportingDALBase DAL { get; private set; }
        public string ItemDisplayName { get; private set; }
        public string KeyName { get; private set; }
        public string Prefix { get; private set; }
        public string SummaryViewKey { get; private set; }
        public Func<object, string> GetItemCaption { get; private set; }
        public Func<object, string> GetItemIconPath { get; private set; }
        public Func<object, object, string> GetRootLink { get; set; }
        public Func<object, object> ModifyKeyForItemLink { get; set; }

        public bool DisplayTotalTraffic { get; set; }
        public string CustomColumnCaption { get; set; }
        public string CustomColumnDataName { get; set; }
        public string CustomMessage { get; set; }
        public bool HideLinks { get; set; }
        public bool HidePercentOfInterfaceSpeedOption { get; set; }
        public bool HidePercentOfTotalTrafficOption { get; set; }
        public TopResourceBase.ResourceType ResourceType { get; set; }
        public string ChartLegendFilePath { get; set; }
        public bool Tx { get; set; }
        public bool Rx { get; set; }
        /// <summary>
        /// Null until the resource assigns it after reading its properties.
        /// </summary>
        public TopResourceParameters Parameters { get; set; }

        public bool AllowEditItemCount { get; set; }
        public bool AllowPercentColumn { get; set; }
        public bool AlwaysShowUtilizationColumn { get; set; }
        public ChartDU.ChartDataUnitText ChartDataUnitTexts { get; set; }
        public AreaChartType DefaultAreaType { get; set; }
        public string NotSupportedMessage { get; set; }

        public string DALTypeName
        {
            // Uses the runtime type, so a CBQoSDAL passed as ReportingDALBase reports the CBQoSDAL
            // name. Null when no DAL was given.
            get { return DAL == null ? null : DAL.GetType().FullName; }
        }
    }
}
