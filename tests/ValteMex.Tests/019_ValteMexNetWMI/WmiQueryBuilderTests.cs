/*
 * Checks the WQL string helpers: joining the values of one property with OR, and doubling
 * backslashes.
 */
using ValteMex.Net.WMI;
using Xunit;

namespace ValteMex.Tests.NetWMI
{
    public class WmiQueryBuilderTests
    {
        [Fact]
        public void BuildConditionString_JoinsValuesWithOr()
        {
            Assert.Equal("ProcessId = 3 OR ProcessId = 5", WmiQueryBuilder.BuildConditionString("ProcessId", 3, 5));
            // String values are wrapped in double quotes and keep their spaces; with no values the
            // result is empty.
            Assert.Equal("Name = \"a b\" OR Name = \"c\"", WmiQueryBuilder.BuildConditionString("Name", "a b", "c"));
            Assert.Equal(string.Empty, WmiQueryBuilder.BuildConditionString<int>("ProcessId"));
        }

        /// <summary>
        /// Each backslash is doubled, so the two in a UNC prefix become four; null comes back as
        /// null.
        /// </summary>
        [Theory]
        [InlineData(@"C:\Windows\a.exe", @"C:\\Windows\\a.exe")]
        [InlineData(@"\\server\share", @"\\\\server\\share")]
        [InlineData("plain", "plain")]
        [InlineData("", "")]
        [InlineData(null, null)]
        public void EscapeBackSlashes_DoublesEachBackslash(string text, string expected)
        {
            Assert.Equal(expected, WmiQueryBuilder.EscapeBackSlashes(text));
        }
    }
}
