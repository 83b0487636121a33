/*
 * Checks typed reads from an IDataReader. It also checks that a type mismatch and an absent column
 * both come out as WmiInvalidFieldException, holding the field name and the original exception.
 */
using System;
using System.Data;
using ValteMex.Net.WMI;
using Xunit;

namespace ValteMex.Tests.NetWMI
{
    public class WmiReaderHelperTests
    {
        private static IDataReader Row()
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("ProcessId", typeof(uint));
            // ProcessId is boxed as uint, and the int read below needs that to fail.
            table.Rows.Add("svchost.exe", 4312u);
            var reader = table.CreateDataReader();
            // Read moves onto the single row; reading a field before it throws.
            reader.Read();
            return reader;
        }

        [Fact]
        public void ReadValue_ReturnsTypedFields()
        {
            var reader = Row();
            Assert.Equal("svchost.exe", WmiReaderHelper.ReadValue<string>(reader, "Name"));
            Assert.Equal(4312u, WmiReaderHelper.ReadValue<uint>(reader, "ProcessId"));
            Assert.Equal(4312u, WmiReaderHelper.ReadNullableValue<uint>(reader, "ProcessId"));
        }

        [Theory]
        [InlineData("ProcessId")]
        [InlineData("Missing")]
        public void ReadValue_WrapsFailuresWithFieldName(string field)
        {
            // A uint property read as int fails: the value is unboxed, not converted.
            var ex = Assert.Throws<WmiInvalidFieldException>(() => WmiReaderHelper.ReadValue<int>(Row(), field));
            // For "Missing", the failure comes from the absent column before any cast happens.
            Assert.Equal(field, ex.FieldName);
            Assert.EndsWith("fieldName: " + field, ex.Message);
            Assert.NotNull(ex.InnerException);
        }
    }
}
