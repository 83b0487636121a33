using System;
using System.Data;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace ValteMex.Orion.Web.Reporting
{
    public class OrionReportXmlFormatter : OrionReportFormatter
    {
        /// <summary>
        /// Returns Report in XML format
        /// </summary>
        /// <returns>string in XML format</returns>
        public override string GetReport()
        {
            XElement el = new XElement("Report");
            // A null Title makes the XAttribute constructor throw.
            el.Add(new XAttribute("Title", this.Report.Title));

            if (!string.IsNullOrEmpty(this.Report.Subtitle))
            {
                el.Add(new XAttribute("SubTitle", this.Report.Subtitle));
            }

            DataTable dt = this.ConvertReaderToTable();

            //If Column is added through plugin, get right Report Field for that column.
            List<OrionReportField> fields = new List<OrionReportField>(dt.Columns.Count);
            List<string> headers = new List<string>(dt.Columns.Count);
            foreach(DataColumn dataColumn in dt.Columns)
            {
                fields.Add(this.Report.GetField(dataColumn));
                // Some characters that are illegal or awkward in XML names become "_"; any other
                // invalid characters are encoded. Two column names
                // that differ only in those characters then collide, and the second XAttribute
                // throws.
                headers.Add(XmlConvert.EncodeLocalName(Regex.Replace(dataColumn.ColumnName, "[ <>\\\\/\"':;]", "_")));
            }

            XElement recordElement;

            foreach (DataRow row in dt.Rows)
            {
                recordElement = new XElement("Record");
                el.Add(recordElement);

                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    OrionReportField field = fields[i];
                        
                    string value;

                    // Icon columns and columns with no matching field are written as raw trimmed
                    // text and not run through the parser.
                    if (field == null || field.Parser == OrionReportFieldParser.Icon)
                    {
                        value = row[i].ToString().Trim();
                    }
                    else
                    {
                        value = field.ParseValue(row[i]);
                    }

                    recordElement.Add(new XAttribute(headers[i], value));
                }
            }

            return el.ToString();
        }
    }
}
