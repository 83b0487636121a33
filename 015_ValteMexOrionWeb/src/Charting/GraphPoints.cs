/*
 * Holds a series as a list of dates and a list of values; as struct fields, both lists start null.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace ValteMex.Orion.Web.Charting
{
    public struct GraphPoints
    {
        public List<DateTime> dates;
        public List<double> values;
    }
}
