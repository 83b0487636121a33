/*
 * Base class for top CBQoS report resources. It hands out the detail and top tables from
 * DataSource after grooming them, and returns null when there is no data source. For pie charts it
 * assigns each class a legend colour by its position in ascending ClassID order. It then clears
 * the colour of any slice below 3% of total bytes.
 */
using System.Data;
using System.Drawing;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.Chart2;
using ValteMex.Netflow.Web.DAL.CBQoS;
using ValteMex.Netflow.Web.Reporting;
using ValteMex.Netflow.Web.Utility;
using System.Linq;

namespace ValteMex.Netflow.Web.UI
{
  public abstract class TopCBQoSReportBase : TopXXReportBase
  {
    public IFilterCollection ResourceFilters { get; set; }

    public DataTable GetDetailTable()
    {
      if (DataSource != null)
      {
        GroomDetailTable(DataSource.CBQoSDetail);
        // The detail table is groomed first and then adjusted together with the top table for
        // area-chart display.
        return DataTransformationHelper.AdjustAreaChartData(DataSource.TopCBQoS, DataSource.CBQoSDetail, true);
      }
      return null;
    }

    public ReportingDS.TopCBQoSDataTable GetTopTable()
    {
      if (DataSource != null)
      {
        // These settings are made before grooming and colouring, so ClassID in ascending order
        // becomes the colour key passed to CalculateLegendColorsForPieChart.
        AppendUtilizations = true;
        ColorKeyColumn = "ClassID";
        ColorKeyColumnOrderASC = true;
        GroomTopTable(DataSource.TopCBQoS);
        CalculateLegendColorsForPieChart(DataSource.TopCBQoS);
        return DataSource.TopCBQoS;
      }
      return null;
    }

    private void CalculateLegendColorsForPieChart(DataTable topTable)
    {
      if (AppendColors && ChartStyle != ChartStyle.NoChart)
      {
        if (ChartType == ChartType.Pie2D || ChartType == ChartType.Pie3D)
        {
          // Inside the pie branch the ChartType == Area test is always false. As a result,
          // clearing colours for small slices always happens for pie charts.
          CalculateCbqosLegendColors(topTable, ChartType == ChartType.Area, ColorKeyColumn, "", ColorKeyColumnOrderASC);
        }
      }
    }

    private void CalculateCbqosLegendColors(DataTable topTable, bool areaChart, string columnKey, string additionalSelect, bool orderByASC)
    {
      if (topTable == null)
        throw new System.ArgumentNullException("topTable");
      if (string.IsNullOrEmpty(columnKey))
        throw new System.ArgumentNullException("columnKey");
      if (topTable.Columns.IndexOf(columnKey) == -1)
        throw new System.ArgumentException(string.Format("column {0} not found", columnKey));
      if (topTable.Columns.IndexOf("TotalBytes") == -1)
        throw new System.ArgumentException("column TotalBytes not found");
      if (additionalSelect == null)
        throw new System.ArgumentNullException("additionalSelect can't be null only empty");

      string order = "DESC";
      if (orderByASC)
      {
        order = "ASC";
      }
      // An empty filter selects every row, sorted by the key, for example "ClassID ASC".
      DataRow[] rows = topTable.Select(additionalSelect, string.Format("{0} {1}", columnKey, order));
      if (topTable.Columns.IndexOf("Color") == -1)
      {
        topTable.Columns.Add(new DataColumn("Color"));
      }
      
      int i;
      for (i = 0; i < rows.Length; i++)
      {
          // Each row receives the legend colour for its index in that sort order, stored as an
          // HTML colour string.
          rows[i]["Color"] = ColorTranslator.ToHtml(Color.FromArgb(Chart.LegendColor(i).ToArgb()));
      }
      
      if (!areaChart)
      {
        // With totals of 970 and 30 out of 1000, 30/1000 is exactly 0.03 and keeps its colour,
        // while 29 would lose it. When the sum is 0 every ratio is NaN, the comparison is false,
        // and all colours stay.
        double sum = rows.AsEnumerable().Sum(n => (double)n.Field<long>("TotalBytes"));
        var lnCmd = from r in rows.AsEnumerable()
            where ((double)r.Field<long>("TotalBytes")) / sum < 0.03
            select r;
        foreach (var cmd in lnCmd)
        {
          cmd["Color"] = null;
        }
      }
    }

  }

}
