/*
 * A date paired with a numeric value, both set only by the public constructor and read-only
 * outside the class.
 */
using System;

namespace ValteMex.Orion.Web.Charting
{
    public class DatePoint
    {
        public DateTime Date { get; private set; }
        public double Value { get; private set; }

        private DatePoint()
        {
        }

        public DatePoint(DateTime date, double valueOfFunction)
        {
            Date = date;
            Value = valueOfFunction;
        }
    }
}
