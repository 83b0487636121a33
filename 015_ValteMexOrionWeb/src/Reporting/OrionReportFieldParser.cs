using System;

namespace ValteMex.Orion.Web.Reporting
{
    /// <summary>
    /// How a raw field value is turned into display text.
    /// </summary>
    public enum OrionReportFieldParser
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Parse to bytes - eg "none" - do not parse, "0" - 0 B, "1024" - 1KB, etc..
        /// </summary>
        Bytes,

        /// <summary>
        /// Bandwidth - divides bits by speed - eg "none" - do not parse, "100/10000" - 1% etc..
        /// </summary>
        Bandwidth,

        /// <summary>
        /// Numeric
        /// </summary>
        Numeric,

        /// <summary>
        /// Status
        /// </summary>
        Status,

        /// <summary>
        /// Date only
        /// </summary>
        Date,

        /// <summary>
        /// Time only
        /// </summary>
        Time,

        /// <summary>
        /// Date and time
        /// </summary>
        DateTime,

        /// <summary>
        /// Statusicon
        /// </summary>
        Icon,

        /// <summary>
        /// ResponseTime (ms)
        /// </summary>
        ResponseTime,

        /// <summary>
        /// Yes/No
        /// </summary>
        YesNo,

        /// <summary>
        /// MAC Address to 0x format
        /// </summary>
        MACAddress,

        /// <summary>
        /// Parser for GROUP BY on months
        /// </summary>
        Month,

        /// <summary>
        /// Parser for GROUP BY on years
        /// </summary>
        Year,
        
        /// <summary>
        /// Parser for Day of week
        /// </summary>
        DOW
    };
}
