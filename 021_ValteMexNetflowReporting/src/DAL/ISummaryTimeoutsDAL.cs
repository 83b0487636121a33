using System;

namespace ValteMex.Netflow.Reporting.DAL
{
    /// <summary>
    /// How far back each summary level of the flow data reaches.
    /// </summary>
    public interface ISummaryTimeoutsDAL
    {
        DateTime NetflowSummary1LowerTimeBound(DateTime now);

        DateTime NetflowSummary2LowerTimeBound(DateTime now);

        DateTime NetflowSummary3LowerTimeBound(DateTime now);
    }
}
