/*
 * Implements INpmGaugeAndChartDataAdapter by reporting that no gauge data exists.
 */
namespace ValteMex.Orion.Web.NpmAdapters
{
    internal class DummyNpmGaugeAndChartDataAdapter : INpmGaugeAndChartDataAdapter
    {
        public bool GetGaugeDataByName(string gaugeName, string netObjectPrefix, int netObjectId, ref double value, ref float warningThreshold,
                                       ref float errorThreshold, string startDate, string endDate, string customPollerId, ref string valueFormatString, ref bool reverseThreshold)
        {
            // Always returns false and leaves every ref argument exactly as the caller passed it.
            return false;
        }
    }
}
