/*
 * Disposable adapter that looks up custom pollers and their net object assignments, and loads
 * their data into DataSets for charts and trends.
 */
using System;
using System.Data;
using ValteMex.NPM.Common.Models;
using ValteMex.Orion.Web.Charting;

namespace ValteMex.Orion.Web.NpmAdapters
{
    public interface INpmCustomPollerAdapter : IDisposable
    {
        CustomPoller GetCustomPoller(Guid pollerId);
        CustomPollerAssignment GetCustomPollerAssignment(CustomPoller customPoller, string netObjectId);
        DataSet LoadCustomPollerData(ChartInfo chartInfo);
        DataSet GetPollerDataForTrend(ChartInfo chartInfo, Subset subset);
        string GetLabelAndRowIdString(CustomPollerAssignment pollerAssignment, string rowId);
        /// <summary>
        /// Takes the net object ID first and a poller Guid, unlike GetCustomPollerAssignment, which
        /// takes a loaded poller.
        /// </summary>
        CustomPollerAssignment GetCustomPollerAssignmentForNetObject(string netObjectId, Guid customPollerId);
    }
}
