using System.IO;
using ValteMex.Orion.Core.Models.Reporting;

namespace ValteMex.Orion.Core.Web.Reporting
{
    /// <summary>
    /// A report produced in one format: text formats are read from Result, Excel output is
    /// written by WriteXlsOutput.
    /// </summary>
    public abstract class ReportBase
    {
        public ReportFormat ReportFormat { get; set; }

        public abstract string Result { get; }

        public abstract void WriteXlsOutput(TextWriter writer);
    }
}
