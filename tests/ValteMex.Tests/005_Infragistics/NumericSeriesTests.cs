/*
 * Checks how time series and plain numeric series bind DataTable rows into points, and how blank
 * and non-numeric values come out.
 */
using System;
using System.Data;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources.Appearance;
using Xunit;

namespace ValteMex.Tests.Infragistics
{
    public class NumericSeriesTests
    {
        private static DataTable Table()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Time", typeof(string));
            table.Columns.Add("Value", typeof(object));
            table.Columns.Add("Name", typeof(string));
            // Three kinds of value: a number, DBNull, and text that is not a number.
            table.Rows.Add("2020-01-01 10:00", 1.5, "a");
            table.Rows.Add("2020-01-01 11:00", DBNull.Value, "b");
            table.Rows.Add("2020-01-01 12:00", "n/a", "c");
            return table;
        }

        [Fact]
        public void TimeSeriesBindsOnePointPerRowAndReplacesOnlyBoundPoints()
        {
            NumericTimeSeries series = new NumericTimeSeries();
            // A point added by hand, not data-bound, which binding must keep.
            series.Points.Add(new NumericTimeDataPoint(new DateTime(2019, 1, 1), 9, "manual", false));
            series.DataBind(Table(), "Time", "Value", "Name");
            // Binding a second time replaces the three points of the first bind, so the count is 1
            // + 3, not 1 + 6, and the manual point stays first.
            series.DataBind(Table(), "Time", "Value", "Name");

            Assert.Equal(4, series.Points.Count);
            Assert.Equal("manual", series.Points[0].Label);
            NumericTimeDataPoint first = series.Points[1];
            Assert.Equal(new DateTime(2020, 1, 1, 10, 0, 0), first.TimeValue);
            Assert.Equal(1.5, first.NumericValue);
            Assert.True(first.DataBound);
            // DBNull gives an empty point, while the text n/a gives a point that is not empty and
            // is worth 0.
            Assert.True(series.Points[2].Empty);
            Assert.False(series.Points[3].Empty);
            Assert.Equal(0, series.Points[3].NumericValue);
        }

        [Fact]
        public void TimeSeriesWithoutAValidTimeColumnFails()
        {
            DataTable table = Table();
            // A single row with a blank time makes the whole bind throw FormatException.
            table.Rows.Add("", 2.0, "d");
            Assert.Throws<FormatException>(() => new NumericTimeSeries().DataBind(table, "Time", "Value"));
        }

        [Fact]
        public void NumericSeriesBindsValuesAndLabels()
        {
            NumericSeries series = new NumericSeries();
            series.DataBind(Table(), "Value", "Name");
            Assert.Equal(new[] { "a", "b", "c" }, new[] { series.Points[0].Label, series.Points[1].Label, series.Points[2].Label });
            Assert.Equal(1.5, series.Points[0].Value);
            // In a plain numeric series too, DBNull gives an empty point.
            Assert.True(series.Points[1].Empty);
        }
    }
}
