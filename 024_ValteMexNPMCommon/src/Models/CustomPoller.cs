using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// A user-defined SNMP poller (an OID with how to poll and show it).
    /// </summary>
    [Serializable]
    [DataContract(Name = "CustomPoller", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class CustomPoller
    {
        [DataMember] public Guid CustomPollerID { get; set; }
        [DataMember] public string UniqueName { get; set; }
        [DataMember] public CustomPollerType PollerType { get; set; }

        /// <summary>The unit of the polled value, e.g. "packets".</summary>
        [DataMember] public string Unit { get; set; }

        /// <summary>The time unit a rate is shown per: "Second", "Minute", "Hour" or "Day".</summary>
        [DataMember] public string TimeUnit { get; set; }

        /// <summary>How many time units a rate is shown per (e.g. 5 for "per 5 minutes").</summary>
        [DataMember] public int TimeUnitQuantity { get; set; }

        /// <summary>
        /// The factor that turns a per-second rate into a rate per the poller's time units, e.g. 300 for
        /// "per 5 minutes".
        /// </summary>
        public double TimeMultiplier()
        {
            return TimeUnitSeconds() * Math.Max(1, TimeUnitQuantity);
        }

        public string UnitAbbv()
        {
            return UnitAbbv(false);
        }

        /// <summary>The short unit, with "/" and the short time unit when withTime is set, e.g. "packets/5 min".</summary>
        public string UnitAbbv(bool withTime)
        {
            if (!withTime)
                return Unit;
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}{2}", Unit, TimeUnitQuantity > 1 ? TimeUnitQuantity + " " : string.Empty, TimeUnitAbbv());
        }

        public string GetUnit()
        {
            return GetUnit(false);
        }

        /// <summary>The unit in words, with "per" and the time unit when withTime is set, e.g. "packets per 5 Minutes".</summary>
        public string GetUnit(bool withTime)
        {
            if (!withTime)
                return Unit;
            string timeUnit = string.IsNullOrEmpty(TimeUnit) ? "Second" : TimeUnit;
            return TimeUnitQuantity > 1
                ? string.Format(CultureInfo.InvariantCulture, "{0} per {1} {2}s", Unit, TimeUnitQuantity, timeUnit)
                : string.Format(CultureInfo.InvariantCulture, "{0} per {1}", Unit, timeUnit);
        }

        private double TimeUnitSeconds()
        {
            switch ((TimeUnit ?? string.Empty).ToLowerInvariant())
            {
                case "minute": return 60;
                case "hour": return 3600;
                case "day": return 86400;
                default: return 1;
            }
        }

        private string TimeUnitAbbv()
        {
            switch ((TimeUnit ?? string.Empty).ToLowerInvariant())
            {
                case "minute": return "min";
                case "hour": return "h";
                case "day": return "d";
                default: return "s";
            }
        }
    }
}
