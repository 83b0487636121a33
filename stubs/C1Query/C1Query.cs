// Stands in for the ComponentOne C1Query 8.0 COM control's query object (a Windows-only ActiveX control,
// not available here). It keeps the schema it is given; building SQL is the control's work and is refused.
using System;

namespace C1Query80
{
    public class C1Query
    {
        public const string NotAvailable = "The C1Query COM control is not available on this platform";

        public string Schema { get; set; }
        public string ClauseSelect { get; private set; }
        public string ClauseWhere { get; private set; }
        public string ClauseFrom { get; private set; }
        public string ClauseGroupBy { get; private set; }
        public string ClauseOrderBy { get; private set; }

        public void LoadSchemaFromFile(string fileName)
        {
            Schema = System.IO.File.ReadAllText(fileName);
        }

        public void BuildSQL()
        {
            throw new PlatformNotSupportedException(NotAvailable);
        }
    }
}
