/*
 * Runs ValidateUser inside a domain made by FakeSqlServer and expects it to refuse the enabled
 * admin account whose stored password comes back from the password query.
 */
using System;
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
            // Each branch matches a query by its text. The account row has AccountEnabled set to
            // Y, the password query returns one stored value, and the password update gets an
            // empty result instead of null.
            using (var server = new FakeSqlServer(query =>
                query.Contains("SELECT AccountID") ? new[] { columns, new[] { "admin", "Y", null, null, "0", null, null } }
                : query.Contains("SELECT Password") ? new[] { new[] { "Password" }, new[] { "bm55WUThB4C1mDMcDP==" } }
                : query.Contains("UPDATE Accounts SET Password") ? new string[0][]
                : null))
            {
                var domain = server.Domain("Membership");
                try
                {
                    domain.DoCallBack(ValidateUser);
                    Assert.False((bool)domain.GetData("valid"));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            }
        }

        /// <summary>
        /// Static so DoCallBack can call it; it passes an empty password, and the result crosses
        /// back as the domain datum valid.
        /// </summary>
        private static void ValidateUser()
        {
            AppDomain.CurrentDomain.SetData("valid", new OrionMembershipProvider().ValidateUser("admin", ""));
        }
    }
}
