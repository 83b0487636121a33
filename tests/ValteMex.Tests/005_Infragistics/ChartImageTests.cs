/*
 * Checks that UltraChart draws bound data to an image, and that SecureImagePipe serves a chart
 * image stored in the session only for the key in the chart's rendered URL. The pipe test renders
 * the chart in one fake HTTP request and pulls the query out of the HTML. It then replays that
 * query in a second request sharing the same session and reads the image bytes the pipe writes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.WebUI.UltraWebChart;
using Xunit;

namespace ValteMex.Tests.Infragistics
{
    /// <summary>
    /// Tests in the same named collection run one at a time, which matters because this class sets
    /// the static HttpContext.Current.
    /// </summary>
    [Collection("Chart drawing")]
    public class ChartImageTests
    {
        /// <summary>A request whose response bytes are kept.</summary>
        private sealed class CapturingRequest : SimpleWorkerRequest
        {
            public readonly MemoryStream Body = new MemoryStream();

            /// <summary>
            /// A request for pipe.aspx under the temp folder; text output goes to a writer that is
            /// thrown away, while binary output is captured below.
            /// </summary>
            public CapturingRequest(string query) : base("/", Path.GetTempPath(), "pipe.aspx", query, new StringWriter())
            {
            }

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                Body.Write(data, 0, length);
            }
        }

        private static UltraChart BoundChart()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Mon", typeof(double));
            table.Columns.Add("Tue", typeof(double));
            // One row, In, with values 10 and 30, drawn as red columns because the palette holds
            // only red.
            table.Rows.Add("In", 10.0, 30.0);
            UltraChart chart = new UltraChart();
            chart.ChartType = ChartType.ColumnChart;
            chart.ColorModel.CustomPalette = new[] { Color.Red };
            chart.DataSource = table;
            chart.DataBind();
            return chart;
        }

        private static int CountRed(Bitmap image)
        {
            int red = 0;
            for (int x = 0; x < image.Width; x++)
                for (int y = 0; y < image.Height; y++)
                    if (image.GetPixel(x, y).ToArgb() == Color.Red.ToArgb())
                        red++;
            return red;
        }

        [Fact]
        public void SaveToDrawsTheBoundDataAsPng()
        {
            MemoryStream png = new MemoryStream();
            BoundChart().SaveTo(png, ImageFormat.Png);
            png.Position = 0;
            using (Bitmap image = new Bitmap(png))
            {
                // No size is set on the chart, yet the image must come out 400 by 300.
                Assert.Equal(new Size(400, 300), image.Size);
                Assert.True(CountRed(image) > 2000);
            }
        }

        [Theory]
        [InlineData(true, 400)]
        [InlineData(false, 100)]
        public void PipeServesTheRenderedImageOnlyForItsKey(bool rightKey, int expectedWidth)
        {
            HttpContext page = new HttpContext(new CapturingRequest(""));
            // The page gets an in-process session, where the Session deployment scenario keeps the
            // rendered image.
            SessionStateUtility.AddHttpSessionStateToContext(page, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = page;
            UltraChart chart = BoundChart();
            chart.ID = "c1";
            chart.ClientIDMode = ClientIDMode.Static;
            chart.DeploymentScenario.Scenario = ImageDeploymentScenario.Session;
            chart.ImagePipePageName = "pipe.aspx";
            StringWriter html = new StringWriter();
            chart.RenderControl(new HtmlTextWriter(html));
            // The query is the text between pipe.aspx? and the closing quote of the image URL in
            // the rendered HTML.
            string query = html.ToString().Split(new[] { "pipe.aspx?" }, StringSplitOptions.None)[1].Split('"')[0];
            if (!rightKey)
                query += "0";

            CapturingRequest request = new CapturingRequest(query);
            HttpContext pipeContext = new HttpContext(request);
            // The pipe request shares the page's session, so the pipe can find the stored image.
            SessionStateUtility.AddHttpSessionStateToContext(pipeContext, SessionStateUtility.GetHttpSessionStateFromContext(page));
            HttpContext.Current = pipeContext;
            try
            {
                // Any HttpException from the pipe is ignored, and only the bytes sent are checked.
                // HttpContext.Current is cleared afterwards so later tests start without it.
                new SecureImagePipe().RenderControl(new HtmlTextWriter(new StringWriter()));
            }
            catch (HttpException)
            {
            }
            finally
            {
                HttpContext.Current = null;
            }
            request.Body.Position = 0;
            // The right key yields the 400-pixel chart; a wrong key still yields an image, but one
            // only 100 pixels wide.
            using (Bitmap served = new Bitmap(request.Body))
                Assert.Equal(expectedWidth, served.Width);
        }
    }
}
