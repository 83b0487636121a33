using System.Data;

namespace ValteMex.Orion.Web.Reporting
{
    /// <summary>
    /// Writes the rows of a report in one output format.
    /// </summary>
    public abstract class OrionReportFormatter
    {
        public OrionReport Report { get; set; }

        public IDataReader Reader { get; set; }

        /// <summary>
        /// The sort the report was run with.
        /// </summary>
        public string Sort { get; set; }

        public abstract string GetReport();

        /// <summary>
        /// The rows of <see cref="Reader"/> as a table, read to its end; an empty table when there
        /// is no reader.
        /// </summary>
        protected DataTable ConvertReaderToTable()
        {
            var table = new DataTable();
            if (Reader != null)
                table.Load(Reader);
            return table;
        }
    }
}
