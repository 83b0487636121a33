/*
 * Draws LinearChart and TotalRateChart straight from a ChartInfo, subsets and a DataSet, without
 * the generator or a database. The tests then count pixels of each subset's colour in the PNG.
 * Small subclasses expose the protected UltraChart so that it can be rendered. The shared
 * collection stops these tests from drawing at the same time as the other chart tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using ValteMex.Orion.Web.Charting;
using ValteMex.Orion.Web.DAL;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    [Collection("Chart drawing")]
    public class LegacyChartTests
    {
        private sealed class DrawnLinearChart : LinearChart
        {
            public DrawnLinearChart(ChartInfo info) : base(info)
            {
            }

            public Bitmap Draw()
            {
                return LegacyChartTests.Draw(_chart);
            }
        }

        private sealed class DrawnTotalRateChart : TotalRateChart
        {
            public DrawnTotalRateChart(ChartInfo info) : base(info)
            {
            }

            public Bitmap Draw()
            {
                return LegacyChartTests.Draw(_chart);
            }
        }

        /// <summary>
        /// The stream is not disposed, because a Bitmap read from a stream needs that stream open
        /// for as long as the bitmap lives.
        /// </summary>
        private static Bitmap Draw(global::Infragistics.WebUI.UltraWebChart.UltraChart chart)
        {
            MemoryStream png = new MemoryStream();
            chart.SaveTo(png, ImageFormat.Png);
            png.Position = 0;
            return new Bitmap(png);
        }

        private static ChartInfo Info()
        {
            // Settings are read through the per-request cache, so no database is needed.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(TextWriter.Null));
            // The context is set only around the ChartInfo constructor and cleared straight after.
            HttpContext.Current.Items["setting_Web-ChartPercentile"] = new OrionSetting("Web-ChartPercentile", "", "", "", 0, 100, 95, 95);
            ChartInfo info = new ChartInfo { Title = "Load", Width = 400, Height = 300 };
            HttpContext.Current = null;
            return info;
        }

        private static Subset Subset(string field, Color color)
        {
            // The range ChartInfo.LoadData would have found in the data.
            Subset subset = new Subset { Name = field, Color = color, RangeMin = 0, RangeMax = 80 };
            subset.SetField(field, false);
            return subset;
        }

        /// <summary>
        /// Twelve hourly rows. Total cycles through 10, 30, 50, 70, inside the subsets' 0–80 range,
        /// and Rate climbs from 5 to 16.
        /// </summary>
        private static DataSet Data()
        {
            DataTable table = new DataTable("History");
            table.Columns.Add("DateTime", typeof(DateTime));
            table.Columns.Add("Total", typeof(double));
            table.Columns.Add("Rate", typeof(double));
            for (int i = 0; i < 12; i++)
                table.Rows.Add(new DateTime(2020, 1, 1).AddHours(i), 10.0 + (i % 4) * 20, 5.0 + i);
            DataSet data = new DataSet();
            data.Tables.Add(table);
            return data;
        }

        /// <summary>
        /// Counts exact ARGB matches only, so blended edge pixels are not included.
        /// </summary>
        private static int Count(Bitmap image, Color color)
        {
            int count = 0;
            for (int x = 0; x < image.Width; x++)
                for (int y = 0; y < image.Height; y++)
                    if (image.GetPixel(x, y).ToArgb() == color.ToArgb())
                        count++;
            return count;
        }

        /// <summary>
        /// A line needs at least 300 red pixels, while filled bars need at least 10000.
        /// </summary>
        [Theory]
        [InlineData(EPlotStyle.LINE, 300)]
        [InlineData(EPlotStyle.BAR, 10000)]
        public void LinearChartDrawsTheSubsetInItsColour(EPlotStyle style, int minRedPixels)
        {
            DrawnLinearChart chart = new DrawnLinearChart(Info()) { PlotStyle = style, ChartSubsets = new List<Subset> { Subset("Total", Color.Red) } };
            chart.DataBind(Data());
            using (Bitmap image = chart.Draw())
            {
                Assert.Equal(new Size(400, 300), image.Size);
                Assert.True(Count(image, Color.Red) >= minRedPixels);
            }
        }

        [Fact]
        public void TotalRateChartDrawsTotalsAsBarsAndRatesAsLine()
        {
            DrawnTotalRateChart chart = new DrawnTotalRateChart(Info())
            {
                ChartSubsets = new List<Subset> { Subset("Total", Color.Red), Subset("Rate", Color.Blue) }
            };
            chart.DataBind(Data());
            using (Bitmap image = chart.Draw())
            {
                // Totals are drawn in the chart's DataBarColor rather than the subset's red, so
                // the colour is read from the chart.
                Assert.True(Count(image, chart.DataBarColor) >= 10000);
                // The rate subset keeps its own blue and is drawn as a line.
                Assert.True(Count(image, Color.Blue) >= 300);
            }
        }
    }
}
