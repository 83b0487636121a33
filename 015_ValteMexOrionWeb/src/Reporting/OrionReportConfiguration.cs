/*
 * Gathers historical table names from one or more report XML files into one configuration object,
 * keeping file order and duplicates; no files gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace ValteMex.Orion.Web.Reporting
{
    public class OrionReportConfiguration
    {
        public List<string> HistoricalTables { get; set; }

        public static OrionReportConfiguration Load(params string[] filenames)
        {
            var tableNames = new List<string>();
            foreach (var filename in filenames)
            {
                var doc = XDocument.Load(filename);
                // A HistoricalTable element without a Name attribute adds null, because casting a
                // missing XAttribute to string yields null.
                tableNames.AddRange(doc.XPathSelectElements("/ReportWriter/HistoricalTables/HistoricalTable")
                                       .Select(elt => (string) elt.Attribute("Name"))
                                       .ToList());
            }


            return new OrionReportConfiguration{HistoricalTables = tableNames};
        }
    }
}
