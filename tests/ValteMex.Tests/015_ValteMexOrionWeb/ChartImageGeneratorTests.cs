/*
 * Checks the path from a chart name to a drawn image. A chart definition XML written beside the
 * program, plus a plugin mapping, send the name GivenLoad to GivenDataChartInfo, whose LoadData
 * passes fixed hourly rows to the chart's own reformatting. ChartImageGenerator.GenerateChart then
 * builds the chart from request-style parameters while a fake HttpContext holds the percentile
 * setting. The XML, the plugin registration and the context must all be in place before
 * GenerateChart runs, and the file and context are removed afterwards.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Web;
using System.Xml;
using Infragistics.WebUI.UltraWebChart;
using ValteMex.NPM.Common.Models;
using ValteMex.Orion.Web.Charting;
using ValteMex.Orion.Web.DAL;
using ValteMex.Orion.Web.NpmAdapters;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    // Drawing text through libgdiplus/fontconfig from two threads at once aborts Mono: chart tests run one at a time.
    [Collection("Chart drawing")]
    public class ChartImageGeneratorTests
    {
        // The NPM module's custom poller adapter: this chart has no custom poller.
        public sealed class NoCustomPollers : INpmCustomPollerAdapter
        {
            public CustomPoller GetCustomPoller(Guid pollerId) { return null; }
            public CustomPollerAssignment GetCustomPollerAssignment(CustomPoller customPoller, string netObjectId) { return null; }
            public DataSet LoadCustomPollerData(ChartInfo chartInfo) { return null; }
            public DataSet GetPollerDataForTrend(ChartInfo chartInfo, Subset subset) { return null; }
            public string GetLabelAndRowIdString(CustomPollerAssignment pollerAssignment, string rowId) { return null; }
            public CustomPollerAssignment GetCustomPollerAssignmentForNetObject(string netObjectId, Guid customPollerId) { return null; }
            public void Dispose() { }
        }

        // A bar chart whose rows are given here instead of read by its SQL; they go through the chart's own bucketing.
        public sealed class GivenDataChartInfo : NPMBarChartInfo
        {
            /// <summary>
            /// Replaces the SQL read with twelve rows at half past each hour from midnight, so each
            /// row falls inside one 60-minute sample of the requested period.
            /// </summary>
            public override DataSet LoadData(bool chartDataPage)
            {
                DataTable table = new DataTable();
                table.Columns.Add("DateTime", typeof(DateTime));
                table.Columns.Add("Total", typeof(double));
                for (int i = 0; i < 12; i++)
                    table.Rows.Add(new DateTime(2020, 1, 1).AddMinutes(60 * i + 30), 10.0 + (i % 4) * 20);
                DataSet data = new DataSet();
                data.Tables.Add(table);
                return ReformatDataSet(data, false, chartDataPage);
            }
        }

        [Fact]
        public void NamedChartIsBuiltFromItsXmlAndDrawnFromItsData()
        {
            // Chart definitions are read from the install folder (here the program's own folder).
            string charts = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GivenData.NetPerfMon.Charts");
            // Defines GivenLoad with one AVG subset on the Total column. The test later counts
            // Color.Red pixels, so this colour value must render as pure red. The ampersand is
            // escaped for XML.
            File.WriteAllText(charts,
                "<Charts><GivenLoad><ID>GivenLoad</ID><Name>Load</Name><Title>Load</Title><Subsets><S1><Name>Total</Name>"
                + "<Field>Total</Field><Color>&amp;H0000FF</Color><SubsetType>AVG</SubsetType></S1></Subsets></GivenLoad></Charts>");
            var plugins = new XmlDocument();
            plugins.LoadXml("<configuration><chartInfoPlugins><chartInfoType chartName='GivenLoad' chartInfoType='"
                + typeof(GivenDataChartInfo).AssemblyQualifiedName + "' /></chartInfoPlugins></configuration>");
            // Registering the mapping makes the factory create GivenDataChartInfo for GivenLoad,
            // so it has to come before GenerateChart.
            ChartInfoFactoryPluginManager.InitializeModule("Test", plugins);

            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(TextWriter.Null));
            HttpContext.Current.Items["setting_Web-ChartPercentile"] = new OrionSetting("Web-ChartPercentile", "", "", "", 0, 100, 0, 0);
            ChartBase chart;
            try
            {
                // A 12-hour period with 60M samples asks for one bucket per hour, which matches
                // the twelve given rows.
                chart = ChartImageGenerator.GenerateChart(new NameValueCollection
                {
                    { "ChartName", "GivenLoad" }, { "Width", "400" }, { "Height", "300" }, { "FontSize", "1" },
                    { "Period", "2020-01-01 00:00~2020-01-01 12:00" }, { "SampleSize", "60M" }, { "ShowTrend", "false" },
                    { "Title", "Load" }, { "SubTitle", "-" }, { "SubTitle2", "-" }
                });
            }
            finally
            {
                // Done in finally so that a failing generation leaves no context or chart file
                // behind for later tests.
                HttpContext.Current = null;
                File.Delete(charts);
            }

            Assert.IsType<LinearChart>(chart);
            // The drawn UltraChart is held in ChartBase's non-public _chart field, which is read
            // here by reflection.
            var ultraChart = (UltraChart)typeof(ChartBase).GetField("_chart", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chart);
            var png = new MemoryStream();
            ultraChart.SaveTo(png, ImageFormat.Png);
            // SaveTo leaves the stream at its end, so it is rewound before Bitmap reads it.
            png.Position = 0;
            using (var image = new Bitmap(png))
            {
                int red = 0;
                for (int x = 0; x < image.Width; x++)
                    for (int y = 0; y < image.Height; y++)
                        if (image.GetPixel(x, y).ToArgb() == Color.Red.ToArgb())
                            red++;
                Assert.Equal(new Size(400, 300), image.Size);
                // Only exact ARGB matches count, so blended edge pixels are left out. The failure
                // message reports how many were found.
                Assert.True(red >= 300, red + " red pixels");
            }
        }
    }
}
