/*
 * Maps a request's DataFormat value to a report format, builds report settings from a period
 * string and a net object ID, and writes a finished report to the HTTP response.
 * GetRequestedFormat picks the format a report is produced in, and WriteReportToResponse then
 * switches on that format twice: once to set the content type and once to choose how the body is
 * written. The response is ended afterwards, so nothing else is written to it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.IO;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.Charting;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Web;
using ValteMex.Orion.Core.Models.Reporting;
using ValteMex.Orion.Core.Web.Reporting;

namespace ValteMex.Orion.Web.Helpers
{
    public static class ReportHelper
    {
        private const string DataFormatQueryParameter = "DataFormat";
        public const string ReportsRootFolderName = "Reports";

        public static DirectoryInfo GetReportsRootFolderDir()
        {
            // The folder is the install location plus "Reports"; creating a DirectoryInfo does not
            // require the directory to exist.
            string rootPath = Path.Combine(RegistrySettings.GetInstallLocation(), ReportsRootFolderName);
            return new DirectoryInfo(rootPath);
        }
        
        public static ReportFormat? GetRequestedFormat(HttpRequest request)
        {
            // The HttpRequest indexer searches the query string, form, cookies and server
            // variables; an absent value gives null, which means no format was requested.
            string dataFormat = request[DataFormatQueryParameter];
            if (dataFormat != null)
            {
                // Matching ignores case, so "xls" gives Xls, and any unlisted value such as "pdf"
                // falls back to Html rather than null.
                switch (dataFormat.ToUpper())
                {
                    case "CSV":
                    case "CDF":
                    case "RAW":
                        return ReportFormat.Csv;
                    case "TEXT":
                    case "TXT":
                        return ReportFormat.Text;
                    case "EXCEL":
                    case "EXCELL":
                    case "XLS":
                        return ReportFormat.Xls;
                    case "XML":
                        return ReportFormat.Xml;
                    default:
                        return ReportFormat.Html;
                }
            }
            return null;
        }

        public static ReportSettings GetReportSettings(string period, string netObjectID)
        {
            var reportSettings = new ReportSettings();

            DateTime beginPeriod = default(DateTime);
            DateTime endPeriod = default(DateTime);
            // Period is passed by ref, so the value stored below is the period string as it stands
            // after Parse.
            Periods.Parse(ref period, ref beginPeriod, ref endPeriod);

            reportSettings.Period = period;
            reportSettings.PeriodBegin = beginPeriod;
            reportSettings.PeriodEnd = endPeriod;
            
            int netObjId = 0;
            // Everything after the first colon is parsed, so "N:42" gives 42. Without a colon
            // IndexOf returns -1, the +1 makes it 0, and the whole string is parsed. Text that is
            // not a number leaves 0, and a null ID throws.
            int.TryParse(netObjectID.Substring(netObjectID.IndexOf(":")+1), out netObjId);
            reportSettings.NetObjectID = netObjId;

            return reportSettings;
        }

        public static void WriteReportToResponse(HttpResponse httpResponse, ReportBase report)
        {
            // Html sets no content type, which leaves the response default in place.
            switch (report.ReportFormat)
            {
                case ReportFormat.Csv:
                case ReportFormat.Text:
                    httpResponse.ContentType = "text/plain";
                    break;
                case ReportFormat.Xls:
                    httpResponse.ContentType = "application/vnd.ms-excel";
                    break;
                case ReportFormat.Xml:
                    httpResponse.ContentType = "text/xml";
                    break;
                case ReportFormat.Html:
                    break;
            }

            // Html writes nothing here. Csv, Xml and Text write the Result string, while Xls
            // streams through the response's output writer.
            switch (report.ReportFormat)
            {
                case ReportFormat.Csv:
                case ReportFormat.Xml:
                case ReportFormat.Text:
                    httpResponse.Write(report.Result);
                    break;
                case ReportFormat.Xls:
                    report.WriteXlsOutput(httpResponse.Output);
                    break;
            }
            // End stops page processing, so no further page markup follows the report.
            httpResponse.End();
        }
    }
}
