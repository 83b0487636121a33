using System;

namespace ValteMex.Orion.Web.Charting
{
    // ReSharper disable InconsistentNaming
    public enum ChartAggregation
    {
        NoSum =0,
        OnlySum =1,
        AlsoSum =2,
        OnlyAvg =3,
        AlsoAvg =4
    }

    // ReSharper restore InconsistentNaming

    // ReSharper disable InconsistentNaming
    public enum ChartAxisType
    {
        Default = 0,
        Percent = 1,
        Bytes = 2,
        ResponseTime = 3
    }

    // ReSharper restore InconsistentNaming

    public enum ChartErrorCode
    {
        NO_CHART_SELECTED = 0,
        NO_ASSIGNMENT = 1,
        NO_NETWORK_OBJECT = 2,  // Something wrong with the parameters.  Did someone mess with the query string?
        NO_CUSTOM_POLLER = 3,
        NO_DATA = 4,
        NOT_ENOUGH_SAMPLES = 5,
        NEW_POLLER = 6,
        TOO_MANY_SAMPLES = 7
    }

    // ReSharper disable InconsistentNaming
    public static class Constants
    {
        /// <summary>
        /// Unknown status in noderegistry
        /// </summary>
        public const int STAT_UNKNOWN = -126000;
        
        /// <summary>
        /// NoResponse status in noderegistry
        /// </summary>
        public const int STAT_NORESPONSE = -126001;
    }

    // ReSharper restore InconsistentNaming

    // ReSharper disable InconsistentNaming
    /// <summary>
    /// Enum describing the type of Network Object the chart is covering.
    /// </summary>
    public enum EChartType
    {
        Node = 0,
        Interface = 1,
        Summary = 2
    }

    /// <summary>
    /// Enum of valid time span options to show.
    /// </summary>
    public enum EChartIntervalType
    {
        EVERY_6_YEARS = 0,
        EVERY_4_YEARS = 1,
        EVERY_2_YEARS = 2,
        EVERY_YEAR = 3,
        EVERY_6_MONTHS = 4,
        EVERY_3_MONTHS = 5,
        EVERY_MONTH = 6,
        EVERY_12_DAYS = 7,
        EVERY_6_DAYS = 8,
        EVERY_3_DAYS = 9,
        EVERY_DAY = 10,
        EVERY_12_HOURS = 11,
        EVERY_6_HOURS = 12,
        EVERY_3_HOURS = 13,
        EVERY_HOUR = 14,
        EVERY_30_MINUTES = 15,
        EVERY_15_MINUTES = 16,
        EVERY_10_MINUTES = 17,
        EVERY_5_MINUTES = 18,
        EVERY_MINUTE = 19
    }

    // ReSharper restore InconsistentNaming

    // ReSharper disable InconsistentNaming
    /// <summary>
    /// Enum describing the font size used in the chart
    /// </summary>
    public enum EFontSize
    {
        LARGE = 0,
        MEDIUM = 1,
        SMALL = 2
    }
    // ReSharper restore InconsistentNaming

    // ReSharper disable InconsistentNaming
    public enum ELineType
    {
        THIN_SOLID = 0,
        DASH = 1,
        DOT = 2,
        DASH_DOT = 3,
        DASH_DOTDOT = 4,
        MEDIUM_SOLID = 5,
        /// <summary>
        /// The values 7 and 8 are not used; values from 9 on must stay as they are.
        /// </summary>
        THICK_SOLID = 6,
        MEDIUM_THIN_SOLID = 9,
        MEDIUM_THICK_SOLID = 10,
        EXTRA_THICK_SOLID = 11,
        EXTRA_THIN_SOLID = 12
    }

    /// <summary>
    /// Enum describing which manual scale is used.
    /// </summary>
    public enum EManualScaleControl
    {
        NONE = 0,
        MIN = 1,
        MAX = 2,
        MINMAX = 3
    }

    // ReSharper restore InconsistentNaming
}
