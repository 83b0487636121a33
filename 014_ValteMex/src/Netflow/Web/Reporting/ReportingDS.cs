using System;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.Netflow.Web.Reporting
{
    /// <summary>
    /// The data of one Top-N resource: its top table (one row per item) and its detail table (the bytes of each item
    /// per interval, with a null-key row holding the interval's total), filled from the reporting library's records.
    /// </summary>
    public class ReportingDS : DataSet
    {
        /// <summary>The application ID that unmonitored traffic is mapped to.</summary>
        public const int UNMONITORED_APP_VALUE = -1;

        public ReportTable Top { get; set; }
        public ReportDetailTable Detail { get; set; }
        public TopCBQoSDataTable TopCBQoS { get { return Top as TopCBQoSDataTable; } }
        public CBQoSDetailDataTable CBQoSDetail { get { return Detail as CBQoSDetailDataTable; } }

        /// <summary>
        /// Adds the records to the table; the columns are taken from the first record when the table has none.
        /// </summary>
        public static void Fill(DataTable table, IEnumerable<IDataRecord> records)
        {
            foreach (IDataRecord record in records)
            {
                if (table.Columns.Count == 0)
                {
                    for (int i = 0; i < record.FieldCount; i++)
                    {
                        table.Columns.Add(record.GetName(i), record.GetFieldType(i));
                    }
                }
                var values = new object[record.FieldCount];
                record.GetValues(values);
                table.Rows.Add(values);
            }
        }

        /// <summary>A row of a top or detail table, keyed by its table's KeyColumn.</summary>
        public class ReportRow : DataRow, IReportDetailRow
        {
            protected internal ReportRow(DataRowBuilder builder) : base(builder)
            {
            }

            public object Key { get { return this[((IReportBaseTable)Table).KeyColumn]; } }

            public string Name
            {
                get { return Table.Columns.Contains("Name") ? Convert.ToString(this["Name"]) : Convert.ToString(Key); }
            }

            public long TotalBytes { get { return IsNull("TotalBytes") ? 0 : Convert.ToInt64(this["TotalBytes"]); } }

            public DateTime Time { get { return Convert.ToDateTime(this["StartTime"]); } }
        }

        /// <summary>A Top-N table.</summary>
        public class ReportTable : DataTable, IReportTable
        {
            public ReportTable()
            {
            }

            public ReportTable(string keyColumn)
            {
                KeyColumn = keyColumn;
            }

            public string KeyColumn { get; set; }
            public TimePeriodUiDbInfo Period { get; set; }
            public double TotalBytes { get; set; }
            public DataTable OtherTrafficTable { get; set; }

            protected override Type GetRowType()
            {
                return typeof(ReportRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ReportRow(builder);
            }

            protected override DataTable CreateInstance()
            {
                return new ReportTable(KeyColumn) { Period = Period, TotalBytes = TotalBytes, OtherTrafficTable = OtherTrafficTable };
            }
        }

        /// <summary>A table of the items' bytes per interval; TotalBytes is charted.</summary>
        public class ReportDetailTable : DataTable, IReportTableDetail
        {
            public ReportDetailTable()
            {
            }

            public ReportDetailTable(string keyColumn)
            {
                KeyColumn = keyColumn;
                TableSetting = new ReportTableSetting("TotalBytes");
            }

            public string KeyColumn { get; set; }
            public TimePeriodUiDbInfo Period { get; set; }
            public ReportTableSetting TableSetting { get; set; }

            protected override Type GetRowType()
            {
                return typeof(ReportRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ReportRow(builder);
            }

            protected override DataTable CreateInstance()
            {
                return new ReportDetailTable(KeyColumn) { Period = Period, TableSetting = TableSetting };
            }
        }

        /// <summary>The top CBQoS classes of an interface, keyed by ClassID.</summary>
        public class TopCBQoSDataTable : ReportTable
        {
            public TopCBQoSDataTable() : base("ClassID")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(TopCBQoSRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TopCBQoSRow(builder);
            }

            protected override DataTable CreateInstance()
            {
                return new TopCBQoSDataTable { Period = Period, TotalBytes = TotalBytes, OtherTrafficTable = OtherTrafficTable };
            }
        }

        /// <summary>A class of a CBQoS policy with its bytes.</summary>
        public class TopCBQoSRow : ReportRow
        {
            protected internal TopCBQoSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ClassID { get { return Convert.ToInt32(this["ClassID"]); } }
            public string ClassName { get { return Convert.ToString(this["ClassName"]); } }
            public int PolicyMapID { get { return Convert.ToInt32(this["PolicyMapID"]); } }
            public string PolicyName { get { return Convert.ToString(this["PolicyName"]); } }
            public int Direction { get { return Convert.ToInt32(this["Direction"]); } }
            public long ObjectIndex { get { return Convert.ToInt64(this["ObjectIndex"]); } }
            public long ParentObjectIndex { get { return Convert.ToInt64(this["ParentObjectIndex"]); } }
        }

        /// <summary>The bytes of the CBQoS classes per interval, keyed by ClassID.</summary>
        public class CBQoSDetailDataTable : ReportDetailTable
        {
            public CBQoSDetailDataTable() : base("ClassID")
            {
            }

            protected override DataTable CreateInstance()
            {
                return new CBQoSDetailDataTable { Period = Period, TableSetting = TableSetting };
            }
        }
    }
}
