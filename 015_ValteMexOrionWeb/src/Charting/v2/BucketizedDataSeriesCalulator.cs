/*
 * Reduces a time-ordered DataSeries to one point per date bucket, with each point stamped at the
 * start time of its bucket. Calculate walks the source and the bucket boundaries together, using
 * one source index that only moves forward. This means both the source points and the bucket dates
 * must be in ascending order, or points land in the wrong bucket. Null points are dropped before
 * aggregation. A bucket left with no values becomes a null point.
 */
namespace ValteMex.Orion.Web.Charting.v2
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class BucketizedDataSeriesCalulator
    {
        public DataSeries Calculate(DataSeries source, IEnumerable<DateTime> dateBuckets, Func<IEnumerable<DataPoint>, double> aggregationMethod)
        {
            var buckets = dateBuckets.ToList();

            if (buckets.Count == 0)
                throw new ArgumentException("dataBuckets enumeration must contain at least one date");

            // Max date to make enumeration easier
            buckets.Add(DateTime.MaxValue);

            DataSeries result = new DataSeries();
            result.Data.Capacity = buckets.Count;

            // index telling us which source record has data in current bucket
            int sourceIndex = 0;
            long bucketStart = DataPoint.ToUnixTime(buckets.First());

            foreach (var bucketStop in buckets.Skip(1))
            {
                long bucketStopUnixTime = DataPoint.ToUnixTime(bucketStop);
                var bucketData = new List<DataPoint>();
                // There is no lower bound, so source points earlier than the first date are swept
                // into the first bucket. Null points still advance the index.
                for (; (sourceIndex < source.Data.Count) && source.Data[sourceIndex].UnixTime < bucketStopUnixTime; sourceIndex++)
                {
                    var point = source.Data[sourceIndex];
                    if (!point.IsNullPoint)
                    {
                        bucketData.Add(point);
                    }
                }

                if (bucketData.Count == 0)
                {
                    result.AddPoint(DataPoint.CreateNullPoint(bucketStart));
                }
                else
                {
                    // The aggregation only ever receives a non-empty list of non-null points.
                    double avgValue = aggregationMethod(bucketData);
                    var newPoint = DataPoint.CreatePoint(bucketStart, avgValue);
                    result.AddPoint(newPoint);
                }

                // Each bucket's stop becomes the next bucket's start, so the buckets never overlap
                // or leave gaps.
                bucketStart = bucketStopUnixTime;
            }

            return result;
        }
    }
}
