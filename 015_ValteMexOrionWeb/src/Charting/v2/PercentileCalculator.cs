using Infragistics.UltraChart.Data.Series;
using System;
using System.Linq;
using logOT = ValteMex.Logging.Log;

namespace ValteMex.Orion.Web.Charting.v2
{
    class PercentileCalculator
    {
        /// <summary>
        /// Nearest-rank percentile: rank = ceil(n*p/100); e.g. 10 values at 90 gives rank 9, the
        /// 9th smallest.
        /// </summary>
        public double Calculate(DataSeries source, int percentage)
        {
            if (source.Data.Count == 0)
            {
                throw new ArgumentException("Source Data Series can not be empty");
            }
            if (percentage > 100 || percentage < 0)
            {
                throw new ArgumentOutOfRangeException("Percentage value must be between 0 and 100.  Actual value: " + percentage);
            }

            int rankOrderN = (int)(Math.Ceiling(source.Data.Count * (percentage / 100.0))); //index of percentile value in sorted values
            
            var percentileValue =
                    source.Data.OrderBy(x => x.Value)     //order values in the series
                    .Skip(rankOrderN - 1)                 //skip the rank order (as it is 1-based and Skip is 0-based)
                    .First().Value;                       //get the resulting value

            return percentileValue;
        }
    }
}
