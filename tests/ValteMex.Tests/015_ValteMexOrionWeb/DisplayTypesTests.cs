/*
 * Checks how the display types turn numbers into text: Bytes in decimal and 1024-based units,
 * packets per second, and how Status rolls a list of statuses up into one, depending on a
 * per-request setting.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using ValteMex.Orion.Web.DisplayTypes;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class DisplayTypesTests
    {
        /// <summary>
        /// The short and normal forms step by 1000, so 2000 gives 2 KB; the 1024 form steps by
        /// 1024, so 1000 stays in bytes, 2048 / 1024 = 2 KB and 3221225472 / 1024^3 = 3 GB.
        /// </summary>
        [Theory]
        [InlineData(0L, "short", "0 B")]
        [InlineData(500L, "short", "500 B")]
        [InlineData(2000L, "short", "2 KB")]
        [InlineData(2000000L, "normal", "2 megabytes")]
        [InlineData(3000000000000L, "short", "3 TB")]
        [InlineData(1000L, "1024", "1000 B")]
        [InlineData(2048L, "1024", "2 KB")]
        [InlineData(3221225472L, "1024", "3 GB")]
        public void Bytes_ScaleToUnit(long value, string kind, string expected)
        {
            Bytes bytes = new Bytes(value);
            string text = kind == "short" ? bytes.ToShortString() : kind == "1024" ? bytes.ToShort1024String() : bytes.ToString();
            Assert.Equal(expected, text);
        }

        [Fact]
        public void Bytes_FormatsInACompositeFormatOrThroughConvert()
        {
            Bytes bytes = new Bytes(2000000L);
            Assert.Equal("2 megabytes", string.Format("{0}", bytes));
            // A numeric format string such as N0 is applied to the raw count, not to the scaled
            // text.
            Assert.Equal("2,000,000", string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:N0}", bytes));
            Assert.Equal("2 megabytes", System.Convert.ToString((object)bytes, System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void PacketsPerSecond_KeepsTheFraction()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The invariant culture fixes the decimal point; the earlier culture is put back in
            // finally so other tests run under it again.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("12.75 pps", new PacketsPerSecond(12.75).ToString());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Classic rollup: Up with Down or Unreachable gives Warning, all Unmanaged stays
        /// Unmanaged, Unknown is passed over beside Down or Up, and Unknown with Shutdown gives
        /// Unknown. With worst-status rollup on, the most severe member wins, with External ranked
        /// above Unknown and Shutdown.
        /// </summary>
        [Theory]
        [InlineData(false, "Up,Down", OBJECT_STATUS.Warning)]
        [InlineData(false, "Up,Unreachable", OBJECT_STATUS.Warning)]
        [InlineData(false, "Unmanaged,Unmanaged", OBJECT_STATUS.Unmanaged)]
        [InlineData(false, "Down,Unknown", OBJECT_STATUS.Down)]
        [InlineData(false, "Up,Unknown", OBJECT_STATUS.Up)]
        [InlineData(false, "Unknown,Shutdown", OBJECT_STATUS.Unknown)]
        [InlineData(true, "Up,Down,Warning", OBJECT_STATUS.Down)]
        [InlineData(true, "Unknown,External,Shutdown", OBJECT_STATUS.External)]
        public void Status_Summarize_ClassicOrWorst(bool worst, string statuses, OBJECT_STATUS expected)
        {
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
            // This request item selects worst-status rollup, and Summarize picks it up from the
            // current HttpContext.
            HttpContext.Current.Items["RequestCache:RollupWorstStatus"] = worst;
            try
            {
                var list = statuses.Split(',').Select(s => new Status((OBJECT_STATUS)System.Enum.Parse(typeof(OBJECT_STATUS), s)));
                Assert.Equal(expected, Status.Summarize(list).Value);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        /// <summary>
        /// Multi-word statuses are spelled out with spaces, and StringToInt maps that text back to
        /// the enum's number.
        /// </summary>
        [Theory]
        [InlineData(OBJECT_STATUS.LowerLayerDown, "Lower Layer Down")]
        [InlineData(OBJECT_STATUS.Unreachable, "Unreachable")]
        public void Status_TextRoundTrips(OBJECT_STATUS status, string text)
        {
            Assert.Equal(text, new Status(status).ToString());
            Assert.Equal((int)status, Status.StringToInt(text));
        }
    }
}
