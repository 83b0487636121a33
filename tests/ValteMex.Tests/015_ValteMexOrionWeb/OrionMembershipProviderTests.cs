using ValteMex.Orion.Web;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class OrionMembershipProviderTests
    {
        [Fact]
        public void ValidateUser_RefusesAnAccountWhoseStoredPasswordCannotBeDecrypted()
        {
            string[] columns = { "AccountID", "AccountEnabled", "Expires", "LastLogin", "AccountType", "GroupInfo", "AccountSID" };
            using (new FakeSqlServer(query =>
                query.Contains("SELECT AccountID") ? new[] { columns, new[] { "admin", "Y", null, null, "0", null, null } }
                : query.Contains("SELECT Password") ? new[] { new[] { "Password" }, new[] { "bm90IGVuY3J5cHRlZA==" } }
                : query.Contains("UPDATE Accounts SET Password") ? new string[0][]
                : null))
            {
                Assert.False(new OrionMembershipProvider().ValidateUser("admin", ""));
            }
        }
    }
}
