/*
 * Checks how TreeMapChartAppearance picks a colour for a value from its colour intervals, and that
 * with no interval it gives Color.Empty.
 */
using System.Drawing;
using Infragistics.UltraChart.Resources.Appearance;
using Xunit;

namespace ValteMex.Tests.Infragistics
{
    public class TreeMapColorTests
    {
        /// <summary>
        /// Each case is traced against the intervals set below. 50 is halfway from black to white,
        /// 127.5 per channel, expected as 128. 220 is halfway from red to blue. -10, 150 and 250
        /// lie outside both intervals, and 150, as far from 100 as from 200, is expected to take
        /// white.
        /// </summary>
        [Theory]
        [InlineData(50, 128, 128, 128)]
        [InlineData(0, 0, 0, 0)]
        [InlineData(100, 255, 255, 255)]
        [InlineData(150, 255, 255, 255)]
        [InlineData(250, 0, 0, 255)]
        [InlineData(-10, 0, 0, 0)]
        [InlineData(220, 128, 0, 128)]
        public void ValuesTakeTheColourInterpolatedInTheirIntervalOrTheNearestOne(double value, int r, int g, int b)
        {
            TreeMapChartAppearance treeMap = new TreeMapChartAppearance();
            treeMap.AddColorInterval(0, Color.Black, 100, Color.White);
            treeMap.AddColorInterval(200, Color.Red, 240, Color.Blue);
            Color color = treeMap.GetColorForValue(value);
            Assert.Equal(new[] { r, g, b }, new int[] { color.R, color.G, color.B });
        }

        [Fact]
        public void WithoutIntervalsThereIsNoColour()
        {
            Assert.Equal(Color.Empty, new TreeMapChartAppearance().GetColorForValue(5));
        }
    }
}
