/*
 * Checks that inserting a new view writes a limitation parameter into the insert statement and
 * returns the identity that the server reports. The data layer runs in a separate AppDomain
 * against a fake SQL server.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Web.DAL;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class ViewsDALTests
    {
        [Fact]
        public void InsertNew_WritesTheLimitationOfTheView()
        {
            var inserts = new List<string>();
            // The title count query answers 0, the insert is recorded, and the identity query
            // answers 42.
            using (var server = new FakeSqlServer(query =>
                query.Contains("SELECT Count(ViewTitle)") ? new[] { new[] { "Count" }, new[] { "0" } }
                : query.Contains("INSERT INTO Views") ? Record(inserts, query)
                : query.Contains("SELECT @@IDENTITY") ? new[] { new[] { "ID" }, new[] { "42" } }
                : null))
            {
                var domain = server.Domain("ViewsDAL");
                try
                {
                    domain.DoCallBack(InsertView);
                    Assert.Equal(42, (int)domain.GetData("viewID"));
                    Assert.Contains("@LimitationID", Assert.Single(inserts));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            }
        }

        private static string[][] Record(List<string> inserts, string query)
        {
            lock (inserts)
            {
                inserts.Add(query);
            }
            // An empty result with no header row answers the insert.
            return new string[0][];
        }

        private static void InsertView()
        {
            // The returned view ID is stored as domain data, the only way it crosses back to the
            // test.
            AppDomain.CurrentDomain.SetData("viewID", ViewsDAL.InsertNew("Limited summary", "Summary", false, true, 7));
        }
    }
}
