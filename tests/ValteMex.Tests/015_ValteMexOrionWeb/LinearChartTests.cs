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
    public class LinearChartTests
    {
        private sealed class DrawnChart : LinearChart
        {
            public DrawnChart(ChartInfo info) : base(info)
            {
            }

            public Bitmap Draw()
            {
                MemoryStream png = new MemoryStream();
                _chart.SaveTo(png, ImageFormat.Png);
                png.Position = 0;
                return new Bitmap(png);
            }
        }

        private static DrawnChart BoundChart(EPlotStyle style)
        {
            // Settings are read through the per-request cache, so no database is needed.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(TextWriter.Null));
            HttpContext.Current.Items["setting_Web-ChartPercentile"] = new OrionSetting("Web-ChartPercentile", "", "", "", 0, 100, 95, 95);
            ChartInfo info = new ChartInfo { Title = "Load", Width = 400, Height = 300 };
            HttpContext.Current = null;
            Subset subset = new Subset { Name = "Avg", Color = Color.Red };
            subset.SetField("Value", false);

            DataTable table = new DataTable("History");
            table.Columns.Add("DateTime", typeof(DateTime));
            table.Columns.Add("Value", typeof(double));
            for (int i = 0; i < 12; i++)
                table.Rows.Add(new DateTime(2020, 1, 1).AddHours(i), 10.0 + (i % 4) * 20);
            DataSet data = new DataSet();
            data.Tables.Add(table);

            DrawnChart chart = new DrawnChart(info) { PlotStyle = style, ChartSubsets = new List<Subset> { subset } };
            chart.DataBind(data);
            return chart;
        }

        [Theory]
        [InlineData(EPlotStyle.LINE, 300)]
        [InlineData(EPlotStyle.BAR, 10000)]
        public void DataBindDrawsTheSubsetInItsColour(EPlotStyle style, int minRedPixels)
        {
            using (Bitmap image = BoundChart(style).Draw())
            {
                image.Save("/tmp/chart_" + style + ".png");
                int red = 0;
                for (int x = 0; x < image.Width; x++)
                    for (int y = 0; y < image.Height; y++)
                        if (image.GetPixel(x, y).ToArgb() == Color.Red.ToArgb())
                            red++;
                Assert.Equal(new Size(400, 300), image.Size);
                Assert.True(red >= minRedPixels, red + " red pixels");
            }
        }
    }
}
