using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace ValteMex.Orion.Web.Charting.v2
{
    /// <summary>
    /// Aggregation methods used when sampling data points
    /// </summary>
    public class SampleMethod
    {
        /// <summary>
        /// Calculates the average of an array of data points
        /// </summary>
        /// <param name="values">The source array of datapoints</param>
        /// <returns>The calculated average</returns>
        public static Double Average(IEnumerable<DataPoint> values)
        {
            // Average, Min and Max throw InvalidOperationException on an empty sequence, but Total
            // returns 0.
            return values.Average(x => x.Value);
        }

        /// <summary>
        /// Calculates the total of an array of data points
        /// </summary>
        /// <param name="values">The source array of datapoints</param>
        /// <returns>The calculated total</returns>
        public static Double Total(IEnumerable<DataPoint> values)
        {
            return values.Sum(x => x.Value);
        }

        /// <summary>
        /// Calculates the min value of an array of data points
        /// </summary>
        /// <param name="values">The source array of datapoints</param>
        /// <returns>The calculated min</returns>
        public static Double Min(IEnumerable<DataPoint> values)
        {
            return values.Min(x => x.Value);
        }

        /// <summary>
        /// Calculates the max value of an array of data points
        /// </summary>
        /// <param name="values">The source array of datapoints</param>
        /// <returns>The calculated max</returns>
        public static Double Max(IEnumerable<DataPoint> values)
        {
            return values.Max(x => x.Value);
        }
    }
}
