using System.Xml.Linq;

namespace ValteMex.Orion.Web.Reporting
{
    /// <summary>
    /// A field the report's rows are grouped by (a &lt;Group&gt; of &lt;LayoutGroups&gt;).
    /// </summary>
    public class OrionReportLayoutGroup
    {
        public OrionReportLayoutGroup(string field)
        {
            Field = field;
        }

        public OrionReportLayoutGroup(XElement element)
            : this(OrionReportField.Read(element, "Field"))
        {
        }

        public string Field { get; private set; }
    }
}
