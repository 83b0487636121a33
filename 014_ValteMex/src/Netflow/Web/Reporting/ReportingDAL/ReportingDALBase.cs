using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.Reporting.Filters;

namespace ValteMex.Netflow.Web.Reporting.ReportingDAL
{
    /// <summary>
    /// The data of a Top-N resource as a <see cref="ReportingDS"/>: the top rows from the reporting library's DAL
    /// (<c>GetTopData</c>) and, for a chart, the bytes of those items per interval (<c>GetDetailData</c>).
    /// </summary>
    public class ReportingDALBase
    {
        private readonly ValteMex.Netflow.Reporting.ReportingDAL.ReportingDALBase _dal;
        private readonly string _keyColumn;

        /// <param name="dal">The reporting library's DAL of the entity.</param>
        /// <param name="keyColumn">The column that keys the entity's rows (e.g. ClassID).</param>
        public ReportingDALBase(ValteMex.Netflow.Reporting.ReportingDAL.ReportingDALBase dal, string keyColumn)
        {
            _dal = dal;
            _keyColumn = keyColumn;
        }

        /// <summary>The arguments the reporting library's DAL reads besides the filters.</summary>
        protected virtual Dictionary<string, string> CustomArguments
        {
            get { return new Dictionary<string, string>(); }
        }

        protected virtual ReportingDS.ReportTable NewTopTable()
        {
            return new ReportingDS.ReportTable(_keyColumn);
        }

        protected virtual ReportingDS.ReportDetailTable NewDetailTable()
        {
            return new ReportingDS.ReportDetailTable(_keyColumn);
        }

        public ReportingDS GetReport(IFilterCollection filters, int count, bool tx, bool rx, bool includeTotalTraffic, bool includeChartArea)
        {
            return GetReport(filters, count, tx, rx, includeTotalTraffic, includeChartArea, null, null);
        }

        /// <summary>
        /// Reads the top rows and, when <paramref name="includeChartArea"/> is set, their bytes per interval. A row
        /// without a key is the total of all traffic: it becomes the top table's TotalBytes instead of an item.
        /// <paramref name="includeTotalTraffic"/> asks the library for that total; <paramref name="viewID"/> is not
        /// read, since the library's queries take no view.
        /// </summary>
        public ReportingDS GetReport(IFilterCollection filters, int count, bool tx, bool rx, bool includeTotalTraffic, bool includeChartArea, string topKey, int? viewID)
        {
            var ds = new ReportingDS();
            var period = new TimePeriodUiDbInfo(filters.PeriodFilterUi());
            IFilterCollection dbFilters = filters.WithDbPeriod(period);
            ReportingDS.ReportTable top = NewTopTable();
            top.TableName = "Top";
            top.Period = period;
            ReportingDS.Fill(top, _dal.GetTopData(dbFilters, count, tx, rx, CustomArguments, includeTotalTraffic, topKey));
            var totalRow = top.Rows.Cast<ReportingDS.ReportRow>().FirstOrDefault(r => r.Key == DBNull.Value);
            if (totalRow != null)
            {
                top.TotalBytes = totalRow.TotalBytes;
                top.Rows.Remove(totalRow);
            }
            else
            {
                top.TotalBytes = top.Rows.Cast<ReportingDS.ReportRow>().Sum(r => (double)r.TotalBytes);
            }
            ds.Tables.Add(top);
            ds.Top = top;

            ReportingDS.ReportDetailTable detail = NewDetailTable();
            detail.TableName = "Detail";
            detail.Period = period;
            if (includeChartArea)
            {
                var ids = new ArrayList(top.Rows.Cast<ReportingDS.ReportRow>().Select(r => r.Key).ToList());
                var arguments = new Dictionary<string, string>(CustomArguments) { { "TopCount", count.ToString() } };
                ReportingDS.Fill(detail, _dal.GetDetailData(dbFilters, includeTotalTraffic, tx, rx, ids, arguments));
            }
            ds.Tables.Add(detail);
            ds.Detail = detail;
            return ds;
        }

        public DataTable GetTopTable(ReportingDS ds)
        {
            return ds.Top;
        }

        public DataTable GetDetailTable(ReportingDS ds)
        {
            return GetDetailReportTable(ds);
        }

        /// <summary>The detail table of the report; an empty one when the report was read without a chart.</summary>
        public ReportingDS.ReportDetailTable GetDetailReportTable(ReportingDS ds)
        {
            if (ds.Detail == null)
            {
                ds.Detail = NewDetailTable();
                ds.Detail.Period = ds.Top == null ? null : ds.Top.Period;
            }
            return ds.Detail;
        }

        public IAsyncNTAResult BeginGetReport(IFilterCollection filters, int count, bool tx, bool rx, bool includeTotalTraffic, bool includeChartArea)
        {
            return new AsyncNTAResult(() => GetReport(filters, count, tx, rx, includeTotalTraffic, includeChartArea));
        }

        /// <summary>Reads the report in the background; the report is read whole, never in parts.</summary>
        public IAsyncNTAResultCoreCharts BeginGetReportCoreCharts(IFilterCollection filters, int count, bool tx, bool rx, bool includeTotalTraffic, bool includeChartArea, bool disableProgressiveLoading)
        {
            return new AsyncNTAResult(() => GetReport(filters, count, tx, rx, includeTotalTraffic, includeChartArea));
        }
    }
}
