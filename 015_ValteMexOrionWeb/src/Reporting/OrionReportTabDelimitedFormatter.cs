/*
 * Renders a report as tab-separated text. The output is the title and optional subtitle as "# "
 * lines, a blank line, a header row, and then one line per data row. Each column is matched to its
 * report field once, while headers are written. That array is reused for every row, so headers and
 * values rely on the same lookup.
 */
using System;
using System.Data;
using System.IO;

namespace ValteMex.Orion.Web.Reporting
{
    public class OrionReportTabDelimitedFormatter : OrionReportFormatter
    {
        public override string GetReport()
        {
            // lets return our string in tab delimited format
            StringWriter sw = new StringWriter();

            sw.WriteLine("# " + this.Report.Title);
            if (!string.IsNullOrEmpty(this.Report.Subtitle))
            {
                sw.WriteLine("# " + this.Report.Subtitle);
            }
            sw.WriteLine(); //a blank line

            DataTable dt = this.ConvertReaderToTable();

            //If Column is added through plugin, get right Report Field for that column.
            OrionReportField[] fields = new OrionReportField[dt.Columns.Count];

            // The flag puts a tab before every column except the first, so no line starts or ends
            // with a tab.
            bool first = true; //to take care of tab delimiters between values
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                OrionReportField field = this.Report.GetField(dt.Columns[i]);
                fields[i] = field;

                if (!first)
                   sw.Write('\t');

                first = false;

                // A column without a matching field uses its raw column name. A field header has
                // CRLF replaced by a space, so the header row stays on one line.
                sw.Write((field == null) ? dt.Columns[i].ColumnName : field.Header.Replace("\r\n", " "));
            }
            sw.WriteLine();

            foreach (DataRow row in dt.Rows)
            {
                first = true;
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    if (!first)
                        sw.Write('\t');

                    first = false;
                    OrionReportField field = fields[i];
                    // Unmatched columns and icon columns are written as trimmed raw text. All
                    // other columns go through the field's own parser.
                    if (field == null || field.Parser == OrionReportFieldParser.Icon)
                    {
                        sw.Write(row[i].ToString().Trim());
                    }
                    else
                    {
                        sw.Write(field.ParseValue(row[i]));
                    }
                }
                sw.WriteLine();
            }

            return sw.ToString();
        }
    }
}
