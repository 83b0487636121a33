/*
 * Provides a base web user control for chart legends that renders extra legend table cells and
 * linked item icons and captions. InitializeChartLegend must run first: it stores the descriptor,
 * the top table and two flags, which every rendering helper below reads. RenderTopTableHeader
 * writes the header cells. RenderTopTableData writes the matching cells for each bound row and
 * reads the row through GetValueFromDataItem. GetItemIcon and GetTemplateCaption read the current
 * data item, so they work only inside a data-binding expression.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.UI;

using ValteMex.Logging;
using ValteMex.Netflow.Strings;
using ValteMex.Netflow.Web.Reporting;

using SWResource = ValteMex.Netflow.Strings.Resources;

namespace ValteMex.Netflow.Web.CoreCharts
{
    /// <summary>
    /// This is the base abstract class for the on-demand legends of Charts on TopN views.
    /// </summary>
    public abstract class ChartContentLegendBase : UserControl
    {
        private static Log log =  new Log();

        protected struct RegisterCollapseRowsTop {
            public string ButtonClientID, RowClientID;
            public string TopKey;
        }
        protected IList<RegisterCollapseRowsTop> registerCollapseRowsTop;


        protected TopUnifiedReportColumnsVisibility ColumnsVisibility
        {
            get;
            set;
        }

        protected IChartLegendDescriptor LegendDescriptor
        {
            get;
            private set;
        }

        protected DataTable TopTable { get; private set; }

        protected bool AppendPercents { get; private set; }
        protected bool AppendUtilizations { get; private set; }

        /// <summary>
        /// Call this before any render method. Those methods dereference LegendDescriptor and
        /// TopTable, so a null descriptor or table makes them throw NullReferenceException.
        /// </summary>
        public void InitializeChartLegend(IChartLegendDescriptor legendDescriptor, DataTable topTable, bool appendPercents, bool appendUtilizations)
        {
            this.LegendDescriptor = legendDescriptor;
            this.TopTable = topTable;
            this.AppendPercents = appendPercents;
            this.AppendUtilizations = appendUtilizations;
        }

        /// <summary>
        /// Writes zero, one or two header cells. The percent cell appears when AppendPercents is
        /// set. The utilization cell appears only if the bound table also has a UtilizationDouble
        /// column, and its label depends on HidePercentOfInterfaceSpeedOption. A null source throws
        /// ArgumentNullException, and a source that is not a DataTable throws ArgumentException.
        /// </summary>
        protected string RenderTopTableHeader(object dataSource)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }

            DataTable dsAsTable = dataSource as DataTable;

            if (dsAsTable == null)
            {
                throw new ArgumentException("dataSource must be DataTable");
            }

            StringBuilder ret = new StringBuilder();
            if (AppendPercents)
            {
                ret.AppendLine(String.Format("<td>{0}</td>", SWResource.NTALIBCODE_MM0_45));
            }

            if (AppendUtilizations && dsAsTable.Columns.Contains("UtilizationDouble"))
            {
                if (LegendDescriptor.HidePercentOfInterfaceSpeedOption)
                {
                    ret.AppendLine(String.Format("<td>{0}</td>", SWResource.NTALIBCODE_MM0_45));
                }
                else
                {
                    ret.AppendLine(String.Format("<td>{0}</td>", SWResource.NTALIBCODE_MM0_46));
                }
            }

            return ret.ToString();
        }

        protected string RenderTopTableData(object dataSource, object dataItem)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }
            if (dataItem == null)
            {
                // A null item produces no cells at all, not empty ones.
                return String.Empty;
            }

            DataTable dsAsTable = dataSource as DataTable;
            IReportTable dsAsReportTable = dataSource as IReportTable;

            if (dsAsTable == null)
            {
                throw new ArgumentException("dataSource must be DataTable");
            }
            if (dsAsReportTable == null)
            {
                throw new ArgumentException("dataSource must support IReportTable");

            }

            StringBuilder ret = new StringBuilder();
            // This uses the same test as the header, so the data cells line up with the header
            // cells.
            bool drawUtilization = AppendUtilizations && dsAsTable.Columns.Contains("UtilizationDouble");

            // When both are requested, each row writes two cells, matching the header.
            if (AppendPercents || drawUtilization)
            {
                double totalBytes = Convert.ToDouble(GetValueFromDataItem(dataItem, "TotalBytes"));
                // The share is taken against the total of TopTable, not of dataSource. For
                // example, 250 bytes out of a 1000-byte total gives 0.25, which the "0.##%" format
                // prints as "25%".
                double percentOfTotal = totalBytes / ((TopTable as IReportTable).TotalBytes);
                if (AppendPercents)
                {
                    ret.AppendFormat("<td>{0}</td>", percentOfTotal.ToString("0.##%"));
                }
                if (drawUtilization && LegendDescriptor.HidePercentOfInterfaceSpeedOption)
                {
                    ret.AppendFormat("<td>{0}</td>", percentOfTotal.ToString("0.##%"));
                }
                else if (drawUtilization)
                {
                    // The % format multiplies the share by 100, but the utilization value is
                    // printed unscaled followed by a literal percent sign. For example, 12.345
                    // prints as "(12.35%)". The (double) cast throws InvalidCastException unless
                    // the stored value is boxed as a double.
                    ret.AppendFormat("<td>{0:0.##%} ({1:0.##}%)</td>", percentOfTotal, (double)GetValueFromDataItem(dataItem, "UtilizationDouble"));
                }
            }

            return ret.ToString();
        }

        /// <summary>
        /// A DataRow is read by column name. Any other item is read through DataBinder.Eval, which
        /// resolves the key as a property path at run time.
        /// </summary>
        private object GetValueFromDataItem(object dataItem, string key)
        {
            if (dataItem is DataRow)
            {
                return (dataItem as DataRow)[key];
            }
            else
            {
                return DataBinder.Eval(dataItem, key);
            }
        }

        /// <summary>
        /// Gets the item icon html string.
        /// </summary>
        public virtual string GetItemIcon(object key)
        {
            log.Debug("GetItemIcon called");
            string iconPath = LegendDescriptor.GetItemIconPath(key);
            // Without an icon path the method returns &nbsp; so the table cell still holds
            // content. Otherwise the img tag is wrapped in the descriptor's root link, which is
            // built from the current item's key value.
            if (iconPath != null)
            {
                string retStr = string.Format("<img class=\"imgFloat\" src=\"{0}\" alt=\"{1} {2}\" />", iconPath, LegendDescriptor.KeyName, key);
                log.DebugFormat("retStr = {0}", retStr);
                return LegendDescriptor.GetRootLink(retStr, this.Eval(LegendDescriptor.KeyName));
            }
            log.Debug("retStr = &nbsp;");
            return "&nbsp;";
        }

        public virtual string GetTemplateCaption()
        {
            log.Debug("GetTemplateCaption called");
            // Eval and Page.GetDataItem read the item currently being bound, so this must be
            // called from a data-binding expression.
            object key = this.Eval(LegendDescriptor.KeyName);
            return LegendDescriptor.GetRootLink(LegendDescriptor.GetItemCaption(this.Page.GetDataItem()), key);
        }
    }
}
