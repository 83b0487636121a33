/*
 * Draws a chart that shows only a centered, localized message for a chart error code, in place of
 * a chart that could not be produced. The constructor stores the code and sets up the inherited
 * chart as an invisible line chart with one zero-valued row. Binding that data leads to the
 * scene-graph fill handler, which resizes the chart and adds the message text. The image is set to
 * PNG in session deployment, served through the configured image pipe page.
 */
using System.Data;
using System.Drawing;
using System.Web.UI;
using System.Drawing.Imaging;
using Infragistics.UltraChart.Shared.Styles;
using ValteMex.Orion.Core.Strings;

/// <summary>
/// Default error messages created for use in Orion Chart.
/// This generally helps catch cases where the chart generation fails.. 
/// then an error image is returned for the same
/// </summary>
namespace ValteMex.Orion.Web.Charting
{
    public class ChartErrorMessage : ChartBase
    {
        private ChartErrorCode _errorCode;

        #region Constructors

        public ChartErrorMessage(ChartErrorCode errorCode)
        {
            _errorCode = errorCode;
            GreateErrorChart();
        }

        #endregion
        /// <summary>
        /// Hides everything drawable: no border, hidden axes and a zero-thickness line. The one-row
        /// table with a single 0 gives DataBind a data source, so the chart renders a blank surface
        /// for the text to sit on.
        /// </summary>
        void GreateErrorChart()
        {
            _chart.Border.Thickness = 0;
            _chart.DeploymentScenario.Scenario = Infragistics.UltraChart.Shared.Styles.ImageDeploymentScenario.Session;
            _chart.DeploymentScenario.ImageType = ImageFormat.Png;
            _chart.ImagePipePageName = "/Orion/Controls/ChartImagePipe.aspx";

            _chart.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.LineChart;
            _chart.Axis.X.Visible = false;
            _chart.Axis.Y.Visible = false;
            _chart.LineChart.Thickness = 0;
            
            DataTable dt = new DataTable();
            dt.Columns.Add("Value", typeof(double));

            DataRow dr = dt.NewRow();
            dr["Value"] = 0;
            dt.Rows.Add(dr);
            _chart.Data.DataSource = dt;

            _chart.DataBind();
        }
        /// <summary>
        /// Despite the method name, the returned value is a localized message string that is drawn
        /// as text. Any code not listed falls back to the same string as NO_DATA.
        /// </summary>
        string GetErrorImagePath()
        {
            switch (_errorCode)
            {
                case ChartErrorCode.NEW_POLLER:
                    return Resources.LIBCODE_TM0_1;
                case ChartErrorCode.NO_ASSIGNMENT:
                    return Resources.LIBCODE_TM0_2;
                case ChartErrorCode.NO_CHART_SELECTED:
                    return Resources.LIBCODE_TM0_3;
                case ChartErrorCode.NO_CUSTOM_POLLER:
                    return Resources.LIBCODE_TM0_4;
                case ChartErrorCode.NO_DATA:
                    return Resources.LIBCODE_TM0_5;
                case ChartErrorCode.NO_NETWORK_OBJECT:
                    return Resources.LIBCODE_TM0_6;
                case ChartErrorCode.NOT_ENOUGH_SAMPLES:
                    return Resources.LIBCODE_TM0_7;
                case ChartErrorCode.TOO_MANY_SAMPLES:
                    return Resources.LIBCODE_TM0_8;
                default:
                    return Resources.LIBCODE_TM0_5;
            }
        }

        #region Event Handlers

        /// <summary>
        /// Sets the size to 400x60 and adds one text primitive at the top left. It uses the title
        /// font in black, centered both ways, and spans the chart width and the 60-pixel height, so
        /// the message sits in the middle.
        /// </summary>
        protected override void _chart_FillSceneGraph(object sender,
            Infragistics.UltraChart.Shared.Events.FillSceneGraphEventArgs e)
        {
            _chart.Width = 400;
            _chart.Height = 60;
            string errorPath = GetErrorImagePath();

            Infragistics.UltraChart.Core.Primitives.Text pr;
            pr = new Infragistics.UltraChart.Core.Primitives.Text();
            pr.labelStyle = new Infragistics.UltraChart.Shared.Styles.LabelStyle(this.TitleFont, Color.Black, true, true, false,
                System.Drawing.StringAlignment.Center, System.Drawing.StringAlignment.Center, TextOrientation.Horizontal);
            pr.bounds = new System.Drawing.Rectangle(0, 0, this.ChartWidth, 60);

            pr.SetTextString(errorPath);
            e.SceneGraph.Add(pr);
        }
        #endregion // Event Handlers

    }
}
