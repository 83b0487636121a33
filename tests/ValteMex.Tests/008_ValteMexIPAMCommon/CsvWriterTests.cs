/*
 * Writes small DataTables to temporary files through CsvWriter and compares the exact text,
 * covering quoting, escaping, the header row, the two lookup callbacks and the error for a path
 * whose folder does not exist.
 */
using System;
using System.Data;
using System.IO;
using ValteMex.IPAM.Common;
using Xunit;

namespace ValteMex.Tests.IPAM.Common
{
    public class CsvWriterTests
    {
        /// <summary>
        /// With QuoteAll every cell is quoted; without it only the cell holding quotes is, and each
        /// inner quote is doubled. Lines end with a bare newline.
        /// </summary>
        [Theory]
        [InlineData(true, "\"Name\",\"Note\"\n\"a\",\"say \"\"hi\"\"\"\n\"b\",\"\"\n")]
        [InlineData(false, "Name,Note\na,\"say \"\"hi\"\"\"\nb,\n")]
        public void WriteToStream_QuotesAndEscapes(bool quoteAll, string expected)
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Note");
            table.Rows.Add("a", "say \"hi\"");
            // DBNull is written as an empty cell: "" when quoting all, nothing otherwise.
            table.Rows.Add("b", DBNull.Value);

            string path = Path.GetTempFileName();
            try
            {
                var writer = new CsvWriter(true, path) { QuoteAll = quoteAll };
                writer.WriteToStream(table);
                writer.Finish();
                Assert.Equal(expected, File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Theory]
        [InlineData(false, "Id=7\n")]
        [InlineData(true, "ID#\nId=7\n")]
        public void WriteToStream_AppliesTheLookups(bool header, string expected)
        {
            var table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Rows.Add(7);

            string path = Path.GetTempFileName();
            try
            {
                var writer = new CsvWriter(header, path) { QuoteAll = false };
                writer.LoockUpFieldValue = (value, field) => field + "=" + value;
                writer.LoockUpColumnName = name => name.ToUpperInvariant() + "#";
                writer.WriteToStream(table);
                writer.Finish();
                Assert.Equal(expected, File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void WriteToStream_ReportsAFileThatCannotBeCreated()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Rows.Add("a");

            // A fresh GUID folder name makes sure the directory is missing, so creating the file
            // has to fail.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "out.csv");
            var writer = new CsvWriter(true, path);
            Assert.ThrowsAny<IOException>(() => writer.WriteToStream(table));
        }
    }
}
