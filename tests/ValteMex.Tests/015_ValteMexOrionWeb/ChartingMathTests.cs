/*
 * Checks the charting arithmetic on small inputs worked by hand. Period names and explicit ranges
 * are parsed into a span, a sample name and a custom flag. Interval strings are converted to
 * minutes. A trend line is drawn over linear points, min and max sampling is combined per bucket,
 * series with gaps are summed, and the V8 average subset handles empty cells.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using ValteMex.Orion.Web.Charting;
using ValteMex.Orion.Web.Charting.v2;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class ChartingMathTests
    {
        /// <summary>
        /// Names match after trimming and regardless of case. An explicit range is written
        /// begin~end and, like "past 6 hours", is reported as custom.
        /// </summary>
        [Theory]
        [InlineData("Last Hour", 60, "10M", false)]
        [InlineData("  last 15 minutes ", 15, "3M", false)]
        [InlineData("past 6 hours", 360, "10M", true)]
        [InlineData("2020-05-01 10:00~2020-05-02 10:00", 1440, "60M", true)]
        public void PeriodParseGivesRangeSampleAndCustomFlag(string name, int minutes, string sample, bool custom)
        {
            DateTime begin = DateTime.MinValue, end = DateTime.MinValue;
            int sampleSize = 0;
            string sampleName = null;
            bool isCustom = false;
            Periods.Parse(ref name, ref begin, ref end, ref sampleSize, ref sampleName, ref isCustom, CultureInfo.InvariantCulture);
            // Precision 0 compares the span rounded to whole minutes, so a one-day range gives
            // 1440.
            Assert.Equal(minutes, (end - begin).TotalMinutes, 0);
            Assert.Equal(sample, sampleName);
            Assert.Equal(custom, isCustom);
        }

        /// <summary>
        /// The unit letter sets the factor: 12H gives 12 × 60 = 720 and 1D gives 1440. A bare
        /// number with no unit gives 0.
        /// </summary>
        [Theory]
        [InlineData("10M", 10)]
        [InlineData("12H", 720)]
        [InlineData("1D", 1440)]
        [InlineData("15", 0)]
        public void IntervalConvertsToMinutes(string interval, int minutes)
        {
            Assert.Equal(minutes, Periods.ConvertIntervalToMinutes(interval));
        }

        [Fact]
        public void TrendLineOfLinearDataFollowsIt()
        {
            DateTime start = new DateTime(2020, 1, 1, 10, 0, 0);
            var points = Enumerable.Range(0, 4).Select(i => new DatePoint(start.AddMinutes(10 * i), 2 * 10 * i + 1)).ToList();
            IList<DatePoint> trend = Trender.GetTrendLine(points, 10, 10, 0);
            // Input values 20i + 1 at ten-minute steps are 1, 21, 41, 61. The trend has one more
            // point than the input, carrying the line ten minutes further to 81.
            Assert.Equal(5, trend.Count);
            for (int i = 0; i < trend.Count; i++)
            {
                Assert.Equal(start.AddMinutes(10 * i), trend[i].Date);
                Assert.Equal(2 * 10 * i + 1, trend[i].Value, 6);
            }
        }

        [Fact]
        public void SampledMinAndMaxCombineIntoMinMaxPointsPerBucket()
        {
            DateTime start = new DateTime(2020, 1, 1, 10, 0, 0, DateTimeKind.Utc);
            var source = new DataSeries { Label = "CPU" };
            foreach (int minute in new[] { 0, 10, 20, 30, 40 })
                source.AddPoint(DataPoint.CreatePoint(start.AddMinutes(minute), minute));
            // A 90-minute range cut into 30-minute buckets gives three buckets. Minutes 0, 10, 20
            // give min 0 and max 20. Minutes 30, 40 give min 30 and max 40. The empty third bucket
            // becomes a null point.
            var range = new DateRange { StartDate = start, EndDate = start.AddMinutes(90) };

            DataSeries minMax = DataSeries.CombineMinMaxSeries(source.CreateSampledSeries(range, 30, SampleMethod.Min),
                source.CreateSampledSeries(range, 30, SampleMethod.Max), "minmax");

            Assert.Equal("minmax", minMax.TagName);
            Assert.Equal(new[] { 0.0, 20.0 }, new[] { minMax.Data[0].Min, minMax.Data[0].Max });
            Assert.Equal(new[] { 30.0, 40.0 }, new[] { minMax.Data[1].Min, minMax.Data[1].Max });
            Assert.True(minMax.Data[2].IsNullPoint);
        }

        [Fact]
        public void SumSeriesKeepsDateOrderWhereOnlyALaterSourceFillsABucket()
        {
            const double hour = 3600000, start = 1577836800000;
            var first = new DataSeries();
            first.AddPoint(DataPoint.CreatePoint(start, 1));
            first.AddPoint(DataPoint.CreateNullPoint(start + hour));
            first.AddPoint(DataPoint.CreatePoint(start + 2 * hour, 3));
            var second = new DataSeries();
            foreach (int i in new[] { 0, 1, 2 })
                second.AddPoint(DataPoint.CreatePoint(start + i * hour, 10 * (i + 1)));

            // At the middle time the first series is null, so that bucket holds only the second
            // series' 20. The other times add 1 + 10 and 3 + 30.
            DataSeries sum = DataSeries.CreateSumSeries(new[] { first, second });

            Assert.Equal(new[] { start, start + hour, start + 2 * hour }, sum.Dates);
            Assert.Equal(new[] { 11.0, 20.0, 33.0 }, sum.Data.Select(p => p.Value));
        }

        [Fact]
        public void V8AverageSubsetSkipsEmptyCells()
        {
            var table = new DataTable();
            table.Columns.Add("Total", typeof(double));
            table.Rows.Add(1.0);
            table.Rows.Add(DBNull.Value);
            table.Rows.Add(3.0);
            var subset = new Subset { SubsetType = "V8AVG" };
            subset.SetField("Total", false);
            // The order used here is: choose the field, start a period, then feed the rows.
            subset.NewPeriod();

            foreach (DataRow row in table.Rows)
                subset.LoadFromDataReader(row);

            // The DBNull row is skipped rather than counted as 0: (1 + 3) / 2 = 2, not 4 / 3.
            Assert.Equal(2.0, subset.Value);
        }
    }
}
