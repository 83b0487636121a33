/*
 * Produces evenly spaced time stamps for chart buckets. It starts at the start time truncated to
 * the whole minute and steps by the sample size until the end time, which is excluded. For
 * example, start 10:07:45, end 10:20 and a 5-minute sample give 10:07, 10:12 and 10:17.
 */
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Server;

namespace ValteMex.Orion.Web.Charting.v2
{
    internal class DateTimeBucketizer
    {
        public IEnumerable<DateTime> Dates(DateTime startDate, DateTime endDate, int sampleSizeInMinutes)
	    {
        	if (endDate <= startDate)
	            throw new ArgumentException("startDate must be before endDate");

            if (sampleSizeInMinutes < 1)
                throw new ArgumentOutOfRangeException("sampleSizeInMinutes", "sampleSizeInMinutes must be 1 or greater");

	        // Integer division drops seconds and sub-second ticks, and Kind is carried over so
	        // local or UTC meaning is kept.
	        var rounded = new DateTime(startDate.Ticks / TimeSpan.TicksPerMinute * TimeSpan.TicksPerMinute, startDate.Kind);

	        var items = new List<DateTime>();
	        for (var i = rounded; i < endDate; i = i.AddMinutes(sampleSizeInMinutes))
                items.Add(i);

	        return items;
	    }
    }
}
