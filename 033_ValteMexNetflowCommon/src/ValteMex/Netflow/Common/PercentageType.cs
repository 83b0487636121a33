namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// What the percentages of Top results are taken of (global setting "PercentagesType").
    /// </summary>
    public enum PercentageType
    {
        /// <summary>The traffic of the listed top items under the user's filter.</summary>
        TopAndUserFilter,

        /// <summary>All traffic under the user's filter, top items and the rest.</summary>
        AllVisitorsTopAndUserFilter
    }
}
