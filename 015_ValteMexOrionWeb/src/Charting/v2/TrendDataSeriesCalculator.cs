using System;
using System.Linq;
using System.Collections.Generic;
using ValteMex.Logging;

namespace ValteMex.Orion.Web.Charting.v2
{
    /// <summary>
    /// Responsible for applying trend calculation algorithm on a data series
    /// </summary>
    class TrendDataSeriesCalculator
    {
        /// <summary>
        /// Creates a trend line from a given source series.
        /// </summary>
        /// <param name="source">source series</param>
        /// <param name="sampleSizeInMinutes">sample size</param>
        /// <returns>a data series representing a trend</returns>
        public DataSeries Calculate(DataSeries source, int sampleSizeInMinutes)
        {
            var result = new DataSeries
                             {
                                 TagName = "Trend"
                             };

            if (source.Data.Count == 0)
            {
                return result;
            }
          
            // Both bounds come from the first and last points, so the series is assumed to be in
            // time order.
            var startDate = DataPoint.FromUnixTime(source.Data.First().UnixTime);
            var endDate = DataPoint.FromUnixTime(source.Data.Last().UnixTime);

            var points = source.Data.ConvertAll(x => x.AsDatePoint());
            // Both offsets are measured from the same list's ends, so each is normally 0 minutes,
            // and they are passed to Trender in the order end, start.
            int start = (int)(points.First().Date - startDate).TotalMinutes;
            int end = (int)(endDate - points.Last().Date).TotalMinutes;

            IList<DatePoint> trendpoints = Trender.GetTrendLine(points, sampleSizeInMinutes, end, start);

            foreach (var item in trendpoints)
            {
                // The trend dates are marked UTC before conversion, so CreatePoint reads them as
                // UTC and not as local time.
                var rightnow = DateTime.SpecifyKind(item.Date, DateTimeKind.Utc);
                result.AddPoint(DataPoint.CreatePoint(rightnow, item.Value));
            }

            return result;
        }

        private static readonly Log _log = new Log();
    }
}
