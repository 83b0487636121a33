using System.Data;

namespace ValteMex.Netflow.Web.Reporting
{
    /// <summary>
    /// Orders the rows of a top table for charting.
    /// </summary>
    public static class TopTablePostProcessor
    {
        /// <summary>
        /// A copy of the CBQoS top table with the rows that <paramref name="rowFilter"/> selects, in
        /// <paramref name="sort"/> order. By default the parent classes (whose bytes hold their child classes') are
        /// left out and the classes are ranked by TotalBytes, highest first.
        /// </summary>
        public static DataTable PostProcessCbqosTopTable(DataTable topTable, string rowFilter, string sort)
        {
            if (rowFilter == null)
            {
                rowFilter = topTable.Columns.Contains("IsParent") ? "IsParent = false" : string.Empty;
            }
            DataTable result = topTable.Clone();
            foreach (DataRow row in topTable.Select(rowFilter, sort ?? "TotalBytes DESC"))
            {
                result.ImportRow(row);
            }
            return result;
        }
    }
}
