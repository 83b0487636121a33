/*
 * Declares the contract for chart legend controls. IChartLegendDescriptor carries the settings and
 * callbacks a legend needs. IChartLegend takes that descriptor together with the top-items table
 * and two flags that turn on percentages and utilizations. ChartLegendBase makes a legend a Web
 * Forms user control and leaves InitializeChartLegend abstract for each legend to implement.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;

using ValteMex.Netflow.DAL;
using ValteMex.Netflow.Web.UI;

namespace ValteMex.Netflow.Web.CoreCharts
{
    public interface IChartLegend
    {
        void InitializeChartLegend(IChartLegendDescriptor legendDescriptor, DataTable topTable, bool appendPercents, bool appendUtilizations);
    }

    public interface IChartLegendDescriptor
    {
        string ItemDisplayName { get; }
        string KeyName { get; }
        string Prefix { get; }
        bool DisplayTotalTraffic { get; }
        string SummaryViewKey { get; }
        string CustomColumnCaption { get; }
        string CustomColumnDataName { get; }
        string CustomMessage { get; }
        bool HideLinks { get; }
        bool HidePercentOfInterfaceSpeedOption { get; }
        bool HidePercentOfTotalTrafficOption { get; }


        /// <summary>
        /// Delegates let each descriptor supply its own link, key, caption and icon logic per item
        /// object.
        /// </summary>
        Func<object, object, string> GetRootLink { get; }
        Func<object, object> ModifyKeyForItemLink { get; }
        Func<object, string> GetItemCaption { get; }
        Func<object, string> GetItemIconPath { get; }
        TopResourceBase.ResourceType ResourceType { get; }

        string DALTypeName { get; }
        string ChartLegendFilePath { get; }
        bool Tx { get; }
        bool Rx { get; }
        TopResourceParameters Parameters { get; }
    }

    public abstract class ChartLegendBase : UserControl, IChartLegend
    {
        public abstract void InitializeChartLegend(IChartLegendDescriptor legendDescriptor, DataTable topTable, bool appendPercents, bool appendUtilizations);
    }
}
