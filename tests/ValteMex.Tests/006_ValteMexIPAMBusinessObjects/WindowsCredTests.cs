/*
 * Loads WindowsCred rows from a DataTable and checks how the stored password's prefix sets
 * IsClearText, how NormalizePassword treats encrypted and missing passwords, and that SetPassword
 * marks the credential dirty.
 */
using System.Data;
using ValteMex.IPAM.BusinessObjects;
using Xunit;

namespace ValteMex.Tests.IPAM.BusinessObjects
{
    public class WindowsCredTests
    {
        private static WindowsCred Load(object storedPassword)
        {
            var table = new DataTable();
            foreach (string column in WindowsCred.EIM_ALLPROPERTIES)
                table.Columns.Add(column, column == WindowsCred.EIM_CREDID ? typeof(int) : typeof(object));
            // The values follow the order of EIM_ALLPROPERTIES, so this row assumes five columns
            // with the credential id first and the password last.
            table.Rows.Add(5, System.Guid.Empty, "lab", "admin", storedPassword);
            using (var reader = table.CreateDataReader())
            {
                reader.Read();
                return WindowsCred.FromDataReader(reader);
            }
        }

        /// <summary>
        /// An E:; prefix marks an encrypted password, and T:; or no prefix means clear text.
        /// </summary>
        [Theory]
        [InlineData("E:;c2VjcmV0", false)]
        [InlineData("T:;secret", true)]
        [InlineData("secret", true)]
        public void Loaded_PrefixDecidesClearText(string stored, bool clearText)
        {
            var cred = Load(stored);
            Assert.Equal(5, cred.CredId);
            Assert.Equal("admin", cred.UserName);
            Assert.Equal(clearText, cred.IsClearText);
            Assert.True(cred.HasPassword);
            Assert.False(cred.IsDirty);
        }

        [Fact]
        public void NormalizePassword_KeepsEncryptedAndNullValues()
        {
            Assert.Equal("E:;c2VjcmV0", Load("E:;c2VjcmV0").NormalizePassword());

            // DBNull in the password column leaves no password, and normalizing it gives null.
            var empty = Load(System.DBNull.Value);
            Assert.False(empty.HasPassword);
            Assert.Null(empty.NormalizePassword());

            empty.SetPassword("pw");
            Assert.True(empty.IsClearText);
            Assert.True(empty.IsDirty);
        }
    }
}
