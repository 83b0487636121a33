/*
 * Property bag for a chart data request: net object ids, sample size in minutes, days of data,
 * start and end times, trend line, 95th percentile and sum flags, a partial-data cookie and a
 * settings map.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Web.DAL;
using ValteMex.Orion.Web.Charting.v2;

namespace ValteMex.Orion.Web.Charting.v2
{
    public class ChartDataRequest
    {
        public string[] NetObjectIds 
		{ get; set; }
        public int SampleSizeInMinutes 
		{ get; set; }
        public int DaysOfDataToLoad
		{ get; set; }
        public DateTime StartTime 
		{ get; set; }
        public DateTime EndTime 
		{ get; set; }
        public bool CalculateTrendLine 
		{ get; set; }
        public bool Calculate95thPercentile 
		{ get; set; }
        public bool CalculateSum 
		{ get; set; }
        public string PartialDataCookie 
		{ get; set; }
        public Dictionary<string, object> AllSettings 
		{ get; set; }
    }
}
