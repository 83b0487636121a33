/*
 * Checks WebDeploymentScenario.UpdateCircularFilenames, which turns an ImageURL holding #SEQNUM(n)
 * into the next name in a cycle of n numbered files in a folder and fills the two resolved file
 * paths from that name; a template without the marker is expected to come through unchanged.
 */
using System;
using System.IO;
using Infragistics.WebUI.UltraWebChart;
using Xunit;

namespace ValteMex.Tests.Infragistics
{
    public class WebDeploymentScenarioTests
    {
        /// <summary>
        /// With #SEQNUM(100) and Chart_7 newest, the next name is Chart_8; with #SEQNUM(8) the
        /// numbers run 0 to 7, so after 7 comes 0; an empty folder starts at 0.
        /// </summary>
        [Theory]
        [InlineData("ChartImages/Chart_#SEQNUM(100).png", 7, "ChartImages/Chart_8.png")]
        [InlineData("ChartImages/Chart_#SEQNUM(8).png", 7, "ChartImages/Chart_0.png")]
        [InlineData("ChartImages/Chart_#SEQNUM(100).png", -1, "ChartImages/Chart_0.png")]
        [InlineData("Chart.png", 7, "Chart.png")]
        public void NextNameFollowsTheNewestFileOfTheCycle(string template, int newest, string expected)
        {
            string folder = Path.Combine(Path.GetTempPath(), "seqnum-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                if (newest >= 0)
                {
                    // Chart_27 has a higher number but a write time an hour older, so this checks
                    // that the newest file, not the largest number, sets the next name.
                    File.WriteAllText(Path.Combine(folder, "Chart_" + (newest + 20) + ".png"), "");
                    File.SetLastWriteTime(Path.Combine(folder, "Chart_" + (newest + 20) + ".png"), DateTime.Now.AddHours(-1));
                    File.WriteAllText(Path.Combine(folder, "Chart_" + newest + ".png"), "");
                }
                WebDeploymentScenario scenario = new WebDeploymentScenario();
                scenario.ImageURL = template;
                scenario.UpdateCircularFilenames(folder);
                Assert.Equal(expected, scenario.ImageURLResolved1);
                // Both paths are expected to be joined with a backslash, and the second one
                // prefixes the file name with Base_.
                Assert.Equal(folder + "\\" + Path.GetFileName(expected), scenario.FilePathResolved1);
                Assert.Equal(folder + "\\Base_" + Path.GetFileName(expected), scenario.FilePathResolved2);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
