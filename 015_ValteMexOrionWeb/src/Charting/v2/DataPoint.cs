using System;
using System.Collections.Generic;
using ValteMex.Orion.Web.Charting.v2;

namespace ValteMex.Orion.Web.Charting.v2
{
    /// <summary>
    /// DataPoint class represents a single datapoint in data. List of doubles is used to 
    /// make this class simple and extensible for future enhancements (future chart types).
    /// </summary>
	public class DataPoint : List<double>
	{
	    private static readonly double _localOffset;
	    private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        static DataPoint()
        {
            var now = DateTime.UtcNow;
            _localOffset = (now.ToLocalTime() - now).TotalMilliseconds;
        }
		
		protected DataPoint(params double[] values)
            : base(values)
		{
		}

        /// <summary>
        /// Creates new normal data point with given value.
        /// </summary>
        /// <param name="datetime"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DataPoint CreatePoint(DateTime datetime, double value)
        {
            var point = new DataPoint(ToUnixTime(datetime), value);
            return point;
        }
        /// <summary>
        /// Creates new normal data point with given values.
        /// </summary>
        /// <param name="unixTimeStamp"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DataPoint CreatePoint(double unixTimeStamp, double value)
        {
            // The timestamp is stored as given, so it must already be in the shifted form that
            // ToUnixTime produces.
            var point = new DataPoint(unixTimeStamp, value);
            return point;
        }
        /// <summary>
        /// Creates new 'null' data point. This should be used to 
        /// split data series into separate line segments.
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        public static DataPoint CreateNullPoint(DateTime datetime)
        {
            var point = new DataPoint(ToUnixTime(datetime));
            return point;
        }

        /// <summary>
        /// Creates new 'null' data point. This should be used to 
        /// split data series into separate line segments.
        /// </summary>
        /// <param name="unixTimeStamp"></param>
        /// <returns></returns>
        public static DataPoint CreateNullPoint(double unixTimeStamp)
        {
            var point = new DataPoint(unixTimeStamp);
            return point;
        }

        /// <summary>
        /// Creates a data point with min and max values.
        /// </summary>
        /// <param name="datetime">The value of X-axis.</param>
        /// <param name="min">Min Y-value.</param>
        /// <param name="max">Max Y-value.</param>
        /// <returns></returns>
        public static DataPoint CreateMinMaxPoint(DateTime datetime, double min, double max)
        {
            // The layout is [x, max, max, min, min]. Max and Value read index 1 and Min reads
            // index 3, so this order must match those getters.
            var point = new DataPoint(ToUnixTime(datetime), max, max, min, min);
            return point;
        }

        /// <summary>
        /// Creates a data point with min and max values.
        /// </summary>
        /// <param name="unixTimeStamp">The value of X-axis.</param>
        /// <param name="min">Min Y-value.</param>
        /// <param name="max">Max Y-value.</param>
        /// <returns></returns>
        public static DataPoint CreateMinMaxPoint(double unixTimeStamp, double min, double max)
        {
            var point = new DataPoint(unixTimeStamp, max, max, min, min);
            return point;
        }

	    /// <summary>
	    /// Milliseconds since the epoch plus the local UTC offset at dt, so the number encodes
	    /// local wall-clock time as if it were UTC. Example: at UTC+2, 12:00 local is 10:00 UTC
	    /// plus 7,200,000 ms, which is the value for 12:00. The cast drops fractional milliseconds.
	    /// </summary>
	    internal static long ToUnixTime(DateTime dt)
        {
            return (long)((dt.ToUniversalTime() - _epoch).TotalMilliseconds + TimeZoneInfo.Local.GetUtcOffset(dt).TotalMilliseconds);
        }

        /// <summary>
        /// Inverse of ToUnixTime. The first lookup reads the offset at the shifted value taken as a
        /// UTC instant, giving an approximate real instant. The second lookup reads the offset in
        /// force at that guess, which only differs near a daylight-saving change. The result has
        /// DateTimeKind.Utc.
        /// </summary>
        internal static DateTime FromUnixTime(double unixTime)
        {
            var wall = _epoch.AddMilliseconds(unixTime);
            var guess = wall.AddTicks(-TimeZoneInfo.Local.GetUtcOffset(wall).Ticks);
            return wall.AddTicks(-TimeZoneInfo.Local.GetUtcOffset(guess).Ticks);
        }

        /// <summary>
        /// Returns new <see cref="DatePoint"/> instance created based on this instance.
        /// </summary>
        /// <returns></returns>
        public DatePoint AsDatePoint()
        {
            // On a null point (one element), this[1] throws ArgumentOutOfRangeException.
            return new DatePoint(
                FromUnixTime(this[0]),
                this[1]);
        }

        public double UnixTime { get { return this[0]; } }

		/// <summary>
		/// Gets the y-value of this data point.
        /// Equivalent of Max.
		/// </summary>
		public double Value { get { return this[1]; } }

        /// <summary>
        /// Gets the y-max value of this data point.
        /// </summary>
        public double Max  { get { return this[1]; } }

        /// <summary>
        /// Gets the y-min value of this data point.
        /// </summary>
        public double Min { get { return this[3]; } }

        /// <summary>
        /// null indicates an empty value for a point. 
        /// Any point beyond the first value is excluded 
        /// from the graph, thus defining a data series.
        /// </summary>
        public bool IsNullPoint { get { return Count == 1; } }
	}
}
