/*
 * Holds one chart series as a list of DataPoints with a tag, a label and a net object id, and
 * builds derived series from it. Separate calculators produce the sampled, percentile and trend
 * series, and the percentile and trend series get localized labels formatted from the source
 * label. Two static helpers combine series: one sums several series on the first source's dates,
 * the other pairs a min and a max series point by point. Dates and HasData are left out of script
 * serialization.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Resources;
using System.Web.Script.Serialization;

using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.Charting.v2
{
    public class DataSeries
    {

        /// <summary>
        /// Starts with an empty list so AddPoint and HasData work on a new series.
        /// </summary>
        public DataSeries()
        {
            Data = new List<DataPoint>();
        }

        public string TagName { get; set; }

        public string Label { get; set; }

        public string NetObjectId { get; set; }

        public List<DataPoint> Data { get; set; }

        [ScriptIgnore]
        public IEnumerable<double> Dates
        {
            // Yields each point's UnixTime in the order of Data.
            get
            {
                return Data.Select(x => x.UnixTime);
            }
        }

        [ScriptIgnore]
        public Boolean HasData
        {
            get { return Data.Count > 0; }
        }

        /// <summary>
        /// Adds a data point to a series
        /// </summary>
        /// <param name="point">the point to add</param>
        public void AddPoint(DataPoint point)
        {
            Data.Add(point);
        }

        /// <summary>
        /// Creates a sampled series
        /// </summary>
        /// <param name="dateRange">the sample range</param>
        /// <param name="sampleSizeInMinutes">the sample size</param>
        /// <param name="aggregationMethod">the aggregation method</param>
        /// <returns>series that has been sampled</returns>
        public DataSeries CreateSampledSeries(DateRange dateRange, int sampleSizeInMinutes, 
            Func<IEnumerable<DataPoint>, double> aggregationMethod)
        {
            // Splits the date range into dates spaced sampleSizeInMinutes apart, and the
            // calculator aggregates the source points for each date with aggregationMethod. Tag,
            // net object id and label are then copied onto the result so it still identifies the
            // source.
            var bucketCalculator = new BucketizedDataSeriesCalulator();
            var dates = new DateTimeBucketizer().Dates(dateRange.StartDate, dateRange.EndDate,
                                                       sampleSizeInMinutes).ToArray();

            var sampled = bucketCalculator.Calculate(this, dates, aggregationMethod);
            sampled.TagName = this.TagName;
            sampled.NetObjectId = this.NetObjectId;
            sampled.Label = this.Label;
            return sampled;
        }

        /// <summary>
        /// Creates a percentile series
        /// </summary>
        /// <param name="dates">the sampled dates to use</param>
        /// <returns>a percentile series</returns>
        public DataSeries CreatePercentileSeries(IEnumerable<double> dates)
        {
            var percentileCalculator = new PercentileCalculator();
            // The setting is truncated to an int for the calculation but shown in full in the
            // label; for example, 95.5 is computed as the 95th percentile and labelled 95.5.
            double percentile = ValteMex.Orion.Web.DAL.SettingsDAL.GetSetting("Web-ChartPercentile").SettingValue;
            double percentileValue = percentileCalculator.Calculate(this, (int)percentile);

            // A flat line at the percentile value over the given dates.
            var percentileSeries = new ConstantDataSeriesCalculator().Calculate(dates, percentileValue);
            percentileSeries.TagName = "Percentile";

            string labelWithPercentile = Resources.Charts_YK0_75;
            string fallbackLabel = Resources.Charts_YK0_76;
            // Either format string receives the percentile as argument 0 and the source label as
            // argument 1; the fallback is used when the source has no label.
            string baseLabel = this.Label != null ? labelWithPercentile : fallbackLabel;
            percentileSeries.Label = string.Format(baseLabel, percentile, this.Label);

            return percentileSeries;
        }

        /// <summary>
        /// Creates a trend series
        /// </summary>
        /// <param name="dateRange">the range to sample</param>
        /// <param name="sampleSize">the sample</param>
        /// <returns>a trend series</returns>
        public DataSeries CreateTrendSeries(DateRange dateRange, int sampleSize)
        {
            var trendCalculator = new TrendDataSeriesCalculator();
            // The raw trend is resampled onto the requested range by averaging, so its points fall
            // on the same dates as the sampled series.
            var trend = trendCalculator.Calculate(this, sampleSize);
            var sampledTrend = trend.CreateSampledSeries(dateRange, sampleSize, SampleMethod.Average);

            sampledTrend.TagName = "Trend";

            string fallbackLabel = Resources.Charts_YK0_78;
            string trendLabel = Resources.Charts_YK0_77;
            string label = this.Label != null ? trendLabel : fallbackLabel;
            sampledTrend.Label = string.Format(label, this.Label ?? string.Empty);

            return sampledTrend;
        }

        /// <summary>
        /// An empty input returns an empty "Sum" series. The first source's dates form the grid,
        /// each source is averaged onto it, and non-null values are added per timestamp. For
        /// example, 3 and 4 at the same time give 7; if one of them is a null point, only the other
        /// counts, and a time where every source is null gets no point.
        /// </summary>
        public static DataSeries CreateSumSeries(IEnumerable<DataSeries> sources)
        {
            var result = new DataSeries { TagName = "Sum" };
            var listofSources = sources.ToArray();

            if (listofSources.Length == 0)
            {
                return result;
            }

            var bucketCalculator = new BucketizedDataSeriesCalulator();
            var dates = listofSources[0].Dates.Select(x => DataPoint.FromUnixTime(x)).ToArray();
            var normalizedSources = new List<DataSeries>();
            
            foreach (var source in listofSources)
            {
                normalizedSources.Add(bucketCalculator.Calculate(source, dates, SampleMethod.Average));
            }

            var results = new Dictionary<double, double>();
            foreach (var item in normalizedSources)
            {
                foreach (var point in item.Data)
                {
                    if (point.IsNullPoint)
                    {
                        continue;
                    }

                    var id = point.UnixTime;
                    var value = point.Value;
                    double tmp;
                    // When the timestamp is new, TryGetValue leaves tmp at 0, so the first value
                    // starts the running sum.
                    results.TryGetValue(id, out tmp);
                    results[id] = tmp + value;
                }
            }

            // Points come out sorted by date, since Dictionary does not guarantee any order.
            foreach (var item in results.OrderBy(x => x.Key))
            {
                result.AddPoint(DataPoint.CreatePoint(item.Key, item.Value));
            }

            return result;
        }

        /// <summary>
        /// Pairs the points of a min and a max series sampled on the same dates into min/max
        /// points; a date where either is null gets a null point.
        /// </summary>
        public static DataSeries CombineMinMaxSeries(DataSeries minSeries, DataSeries maxSeries, string tagName)
        {
            var result = new DataSeries { TagName = tagName, Label = minSeries.Label, NetObjectId = minSeries.NetObjectId };
            // Points are paired by index, not by time, up to the shorter series; any extra points
            // in the longer series are dropped. Each result point takes the min point's timestamp.
            int count = Math.Min(minSeries.Data.Count, maxSeries.Data.Count);
            for (int i = 0; i < count; i++)
            {
                DataPoint min = minSeries.Data[i];
                DataPoint max = maxSeries.Data[i];
                result.AddPoint(min.IsNullPoint || max.IsNullPoint
                    ? DataPoint.CreateNullPoint(min.UnixTime)
                    : DataPoint.CreateMinMaxPoint(min.UnixTime, min.Value, max.Value));
            }
            return result;
        }

    }
}
