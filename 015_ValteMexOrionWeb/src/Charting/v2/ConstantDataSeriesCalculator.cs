/*
 * Builds a DataSeries with one point per Unix-time date, in input order, each point carrying the
 * same constant value; an empty date sequence gives an empty series.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Web.Charting.v2
{
    internal class ConstantDataSeriesCalculator
    {
        public DataSeries Calculate(IEnumerable<double> seriesDatesInUnixTime, double constantValue)
        {
            var series = new DataSeries();

            foreach (double date in seriesDatesInUnixTime)
            {
                double unixTime = date;
                series.AddPoint(DataPoint.CreatePoint(unixTime, constantValue));
            }

            return series;
        }
    }
}
