/*
 * Checks the chart control's label renderers, its date format shortening, palette wrap, reduction
 * of long series, loading with no data, and the session entries its images leave when rendered
 * twice. The collection attribute keeps these tests from running in parallel with others in the
 * same collection.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;
using ValteMex.Netflow.Web.Chart2;
using Xunit;

namespace ValteMex.Tests.WebChart2
{
    [Collection("Chart drawing")]
    public class ChartTests
    {
        /// <summary>The chart as a page holds it (the naming container of its image): initialized, then rendered once.</summary>
        private sealed class PageChart : Chart, INamingContainer
        {
            public PageChart(DataTable data)
            {
                ID = "traffic";
                ClientIDMode = ClientIDMode.Static;
                DataSource = data;
                ImagePipePageName = "pipe.aspx";
                // Runs the steps the test needs in page order inside the constructor: initialize,
                // then render once into a discarded writer.
                OnInit(EventArgs.Empty);
                RenderControl(new HtmlTextWriter(new StringWriter()));
            }
        }

        public ChartTests()
        {
            // xUnit builds a new instance for each test, so this runs before every test and fixes
            // the decimal point and the date pattern.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Values step by 1000 and drop trailing zeros: 2500000 gives 2.5 MB, 999 stays in bytes,
        /// and 2000 bits per second gives 2 kbps.
        /// </summary>
        [Theory]
        [InlineData(Chart.DataTypes.Bytes, 2500000.0, "2.5 MB")]
        [InlineData(Chart.DataTypes.Bytes, 999.0, "999 B")]
        [InlineData(Chart.DataTypes.BitRate, 2000.0, "2 kbps")]
        [InlineData(Chart.DataTypes.Packets, 4.5, "4.5 packets")]
        [InlineData(Chart.DataTypes.PacketsRate, 0.0, "0 pps")]
        public void BytesRenderer_ScalesByThousandsAndAddsUnit(Chart.DataTypes type, double value, string expected)
        {
            Assert.Equal(expected, new Chart.BytesRenderer(type).RenderLabel(value));
        }

        /// <summary>
        /// The fraction is multiplied by 100, so 0.5 gives 50%, and a very small result comes out
        /// in exponent form, 0.0000001 giving 1e-05.
        /// </summary>
        [Theory]
        [InlineData(0.5, "50%")]
        [InlineData(0.0000001, "1e-05%")]
        public void PercentageRender_ShowsFractionAsPercent(double value, string expected)
        {
            Assert.Equal(expected, new Chart.PercentageRender().RenderLabel(value));
        }

        /// <summary>
        /// The format shows no minutes, so 3:30 is written out as 3:30 AM while 3:00 stays 3 AM.
        /// </summary>
        [Theory]
        [InlineData("M/d/yy h tt", 3, 30, "3/4/20 3:30 AM")]
        [InlineData("M/d/yy h tt", 3, 0, "3/4/20 3 AM")]
        public void DateTimeRenderer_PutsBackMinutesOffTheHour(string format, int hour, int minute, string expected)
        {
            Assert.Equal(expected, new Chart.DateTimeRenderer(format).RenderLabel(new DateTime(2020, 3, 4, hour, minute, 0)));
        }

        /// <summary>
        /// A year of four or three y letters becomes two, and a two-letter year is left alone.
        /// </summary>
        [Theory]
        [InlineData("M/d/yyyy", "M/d/yy")]
        [InlineData("yyy-MM-dd", "yy-MM-dd")]
        [InlineData("dd.MM.yy", "dd.MM.yy")]
        public void FormatYear_ShortensTheYear(string format, string expected)
        {
            Assert.Equal(expected, Chart.FormatYear(format));
        }

        /// <summary>
        /// Minutes are dropped only when the format has an AM/PM marker; a 24-hour format keeps
        /// them.
        /// </summary>
        [Theory]
        [InlineData("M/d/yy h:mm tt", "M/d/yy h tt")]
        [InlineData("HH:mm", "HH:mm")]
        public void FormatMinutes_DropsMinutesOnlyWithAmPm(string format, string expected)
        {
            Assert.Equal(expected, Chart.FormatMinutes(format));
        }

        [Fact]
        public void LegendColor_WrapsAroundThePalette()
        {
            // An index past the end wraps by the palette length, so Length + 1 gives entry 1.
            Assert.Equal(Chart.ChartColors[1], Chart.LegendColor(Chart.ChartColors.Length + 1));
        }

        /// <summary>
        /// Adjacent rows are merged in pairs, summing byte counts and averaging rates. With values
        /// 1, 2, 3 and so on, the first pair gives 1 + 2 = 3 for Bytes and (1 + 2) / 2 = 1.5 for a
        /// rate; 30 rows give 15, and 31 also give 15, so the odd last row adds no row of its own.
        /// </summary>
        [Theory]
        [InlineData(Chart.DataTypes.Bytes, 30, 15, 3.0)]
        [InlineData(Chart.DataTypes.BitsPerSecond, 31, 15, 1.5)]
        public void ReduceAxeX_MergesPairsSummingCountsAndAveragingRates(Chart.DataTypes type, int rows, int expectedRows, double expectedFirst)
        {
            var data = new DataTable();
            data.Columns.Add("Time", typeof(DateTime));
            data.Columns.Add("Value", typeof(double));
            for (int i = 0; i < rows; i++)
            {
                data.Rows.Add(new DateTime(2020, 1, 1).AddMinutes(i), (double)(i + 1));
            }

            DataTable result = new Chart { DataType = type }.ReduceAxeX(data);

            Assert.Equal(expectedRows, result.Rows.Count);
            Assert.Equal(expectedFirst, (double)result.Rows[0]["Value"]);
            // The merged row takes the time of the second row in its pair, one minute after the
            // first.
            Assert.Equal(new DateTime(2020, 1, 1).AddMinutes(1), (DateTime)result.Rows[0]["Time"]);
        }

        [Theory]
        [InlineData(Chart.ChartTypes.StackAreaChart)]
        [InlineData(Chart.ChartTypes.TransferredData)]
        public void Load_WithoutDataSource_DoesNotThrow(Chart.ChartTypes type)
        {
            Assert.Null(Record.Exception(() => new Chart { ChartType = type }.Load()));
        }

        [Fact]
        public void ReduceAxeX_KeepsShortSeriesAsTheyAre()
        {
            var data = new DataTable();
            data.Columns.Add("Value", typeof(double));
            data.Rows.Add(1.0);
            // Assert.Same checks that the very same table comes back, not a copy, when one row
            // leaves nothing to reduce.
            Assert.Same(data, new Chart().ReduceAxeX(data));
        }
    
        [Fact]
        public void SecondRender_PurgesTheFirstImageFromSession()
        {
            var context = new HttpContext(new SimpleWorkerRequest("/", Path.GetTempPath(), "page.aspx", "", new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            try
            {
                var data = new DataTable();
                data.Columns.Add("Name", typeof(string));
                data.Columns.Add("Bytes", typeof(double));
                data.Rows.Add("HTTP", 10.0);
                // Lists the session keys containing NTACHART, the keys the chart images are stored
                // under.
                Func<string[]> images = () => context.Session.Keys.Cast<string>().Where(key => key.Contains("NTACHART")).ToArray();

                new PageChart(data);
                string[] first = images();
                new PageChart(data);

                Assert.NotEmpty(first);
                Assert.NotEmpty(images());
                // After the second render the first chart's keys are gone and new ones exist, so a
                // render removes earlier images from session.
                Assert.Empty(images().Intersect(first));
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    }
}
