/*
 * Contract for reading one named gauge's value and thresholds.
 */
namespace ValteMex.Orion.Web.NpmAdapters
{
    public interface INpmGaugeAndChartDataAdapter
    {
        /// <summary>
        /// The value, both thresholds, the format string and the reverse flag come back through ref
        /// parameters, next to the bool result.
        /// </summary>
        bool GetGaugeDataByName(string gaugeName, string netObjectPrefix, int netObjectId, ref double value, 
                                ref float warningThreshold, ref float errorThreshold, string startDate, string endDate, 
                                string customPollerId, ref string valueFormatString, ref bool reverseThreshold);
    }
}
