using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Resources;
using System.Drawing.Design;


namespace Infragistics.WebUI.UltraWebChart
{
}
