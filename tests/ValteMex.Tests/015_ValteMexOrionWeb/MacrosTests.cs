/*
 * Runs the common macro parser inside an application domain made by FakeSqlServer, whose callback
 * answers the status table query with one row holding StatusId. Parse stores two expansions as
 * domain data, and the test reads them back and checks them.
 */
using System;
using ValteMex.Orion.Web;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class MacrosTests
    {
        [Fact]
        public void CommonMacros_HourIsANumberAndAnUnclosedOpenerIsKeptOnce()
        {
            // The macro parser loads the status table once, at its first use.
            using (var server = new FakeSqlServer(query => query.Contains("FROM [StatusInfo]") ? new[] { new[] { "StatusId" } } : null))
            {
                var domain = server.Domain("Macros");
                try
                {
                    // Parse runs in the new domain, so the parser's first use in this test happens
                    // there.
                    domain.DoCallBack(Parse);
                    // int.Parse throws unless HOUR expands to a plain number, and an hour of the
                    // day lies between 0 and 23.
                    Assert.InRange(int.Parse((string)domain.GetData("hour")), 0, 23);
                    // Text with an opener but no closing brace comes back unchanged, with the
                    // opener neither dropped nor doubled.
                    Assert.Equal("Node ${Caption", (string)domain.GetData("unclosed"));
                }
                finally
                {
                    // The domain is unloaded in finally so it goes away even when an assertion
                    // fails, before the server is disposed.
                    AppDomain.Unload(domain);
                }
            }
        }

        /// <summary>
        /// Static and parameterless to fit DoCallBack; the strings it stores under hour and
        /// unclosed cross back to the calling domain.
        /// </summary>
        private static void Parse()
        {
            AppDomain.CurrentDomain.SetData("hour", Macros.ParseCommonMacros("${HOUR}"));
            AppDomain.CurrentDomain.SetData("unclosed", Macros.ParseCommonMacros("Node ${Caption"));
        }
    }
}
