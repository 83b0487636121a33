/*
 * Renders the report data as a bordered HTML table and returns the markup as a string. The header
 * row comes first: each column is looked up in the report to get its alignment, width and header
 * text, which may span several lines. The field list built there is reused by index for every data
 * row, so the header loop and the cell loop must walk the columns in the same order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Orion.Core.Strings; 

using System.Web;
using System.Web.UI;
using System.IO;

namespace ValteMex.Orion.Web.Reporting
{
	public class OrionReportExcelFormatter : OrionReportFormatter
	{
		public override string GetReport()
		{
			StringWriter sw = new StringWriter();
			HtmlTextWriter html = new HtmlTextWriter(sw);

			// Attributes added before RenderBeginTag attach to the tag that call opens. Every cell
			// below follows the same add-then-begin order.
			html.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "3");
			html.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			html.AddAttribute(HtmlTextWriterAttribute.Border, "1");
			html.RenderBeginTag(HtmlTextWriterTag.Table);

            
			html.RenderBeginTag(HtmlTextWriterTag.Tr);

			DataTable table = ConvertReaderToTable();
      List<OrionReportField> fields = new List<OrionReportField>(table.Columns.Count);

      foreach (DataColumn column in table.Columns)
      {
        OrionReportField field = Report.GetField(column);
        fields.Add(field);
        html.AddAttribute(HtmlTextWriterAttribute.Class, "PropertyHeader");
        html.AddAttribute(HtmlTextWriterAttribute.Bgcolor, "#CCCCCC");
        // A column with no matching report field shows its raw column name with default alignment.
        if (field == null)
        {
          html.RenderBeginTag(HtmlTextWriterTag.Td);
          html.WriteEncodedText(column.ColumnName);
          html.RenderEndTag();
        }
        else
        {
          html.AddAttribute(HtmlTextWriterAttribute.Align, field.Alignment.ToString().ToLowerInvariant());
          if (field.Width > 0)
            html.AddAttribute(HtmlTextWriterAttribute.Width, (field.Width / 15).ToString());
          html.RenderBeginTag(HtmlTextWriterTag.Td);
          bool firstbreak = true;
          // Header text is split on CR and LF and empty pieces are dropped. For example,
          // "Node\r\nName" becomes two lines joined by one break, not two.
          foreach (string f in field.Header.Split('\r', '\n').Where(s => !string.IsNullOrEmpty(s)))
          {
            if (!firstbreak) html.WriteBreak();
            firstbreak = false;
            html.WriteEncodedText(f);
          }
          html.RenderEndTag();
        }
      }
			html.RenderEndTag();

      foreach (DataRow row in table.Rows)
      {
        html.RenderBeginTag(HtmlTextWriterTag.Tr);

        for (int i = 0; i < table.Columns.Count; i++)
        {
          OrionReportField field = fields[i];
          string content;

          // Unmapped columns and icon columns show the raw value, trimmed. Other fields go through
          // ParseValue, whose output is HTML-decoded and then encoded again by WriteEncodedText,
          // so an entity such as &amp; ends up encoded only once.
          if ((field == null) || (field.Parser == OrionReportFieldParser.Icon))
          {
            content = row[i].ToString().Trim();
          }
          else
          {
            content = HttpUtility.HtmlDecode(field.ParseValue(row[i]));
          }

          html.AddAttribute(HtmlTextWriterAttribute.Class, "Property");
          if (field != null)
            html.AddAttribute(HtmlTextWriterAttribute.Align, field.Alignment.ToString().ToLowerInvariant());
          html.RenderBeginTag(HtmlTextWriterTag.Td);
          html.WriteEncodedText(content);
          html.RenderEndTag();
        }

        html.RenderEndTag();
      }

			html.RenderEndTag();    // Table

			return sw.ToString();
		}
	}

}
