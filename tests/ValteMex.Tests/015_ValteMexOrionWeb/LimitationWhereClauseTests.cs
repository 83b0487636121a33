/*
 * Checks how a limitation pattern becomes SQL LIKE clauses on table.field. * becomes %, quotes are
 * doubled, except adds NOT LIKE with AND, and or joins with OR. IP addresses lose their leading
 * zeros, and an empty pattern gives an unspaced clause.
 */
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.DAL;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class LimitationWhereClauseTests
    {
        [Theory]
        [InlineData("Nodes", "Caption", "core* except core-test", " ( Nodes.Caption LIKE 'core%'  AND Nodes.Caption NOT LIKE 'core-test' ) ")]
        [InlineData("Nodes", "Caption", "o'hare", " ( Nodes.Caption LIKE 'o''hare' ) ")]
        [InlineData("Nodes", "Caption", "", "(Nodes.Caption LIKE '')")]
        [InlineData("Nodes", "IP_Address", "010.000.000.001", " ( Nodes.IP_Address LIKE '10.0.0.1' ) ")]
        [InlineData("Nodes", "IP_Address", "10.0.* or 192.168.1.1", " ( Nodes.IP_Address LIKE '10.0.%'  OR Nodes.IP_Address LIKE '192.168.1.1' ) ")]
        public void PatternBecomesLikeClauses(string table, string field, string pattern, string expected)
        {
            var type = new LimitationType(1, "n", table, field, LimitationMethod.Pattern, false, "", false);
            Assert.Equal(expected, LimitationDALImplementation.BuildPatternWhereClause(type, pattern));
        }
    }
}
