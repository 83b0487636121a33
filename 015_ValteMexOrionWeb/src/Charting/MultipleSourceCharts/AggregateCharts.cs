/*
 * Chart-info classes that load chart data for several objects from the charting DAL and decide
 * whether a chart resource is hidden. Each LoadData override saves StartTime and calls
 * AdjustStartTime to pull the window back by the largest polling interval. It then fetches data,
 * reformats it with ReformatDataSet and restores the saved StartTime. The CPU multi-load variant
 * asks the core business layer for per-node CPU index counts. It uses them both to hide the chart
 * when no node has more than one index and to turn the TopXX parameter into a WHERE condition that
 * caps the total number of CPU indexes charted.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;

using ValteMex.Orion.Core.Common;
using Helpers = ValteMex.Orion.Web.Helpers;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web.Charting.MultipleSourceCharts
{
    /// <summary>
    /// Summary description for AggregateCharts.
    /// </summary>
    ///

    public abstract class AggregateChartInfo : MultiSourceChartInfo
    {
        #region Constructors

        protected AggregateChartInfo() { }

        #endregion

    }

    /// <summary>
    /// Chart over several objects of one element type; it is hidden whenever ElementList is null or
    /// empty.
    /// </summary>
    public class ObjectAggregateChartInfo : AggregateChartInfo
    {
        public override System.Data.DataSet LoadData(bool chartData)
        {
            DateTime realStartTime = StartTime;
            // AdjustStartTime moves StartTime earlier and records how many leading rows
            // ReformatDataSet must trim, so the DAL call below receives this object with the
            // widened start.
            AdjustStartTime();
            DataSet result = ReformatDataSet(OrionChartingDAL.MultiObjectChartData(this), true, false);
            // StartTime is restored only after ReformatDataSet, because the reformat sample grid
            // must use the widened start while later callers see the requested one.
            StartTime = realStartTime;
            return result;
        }

        public override bool HideResource(string objectId)
        {
            return (String.IsNullOrEmpty(this.ElementList));
        }
    }

	/// <summary>
	/// CPU multi-load chart, where the TopXX limit counts CPU indexes across nodes rather than
	/// whole nodes.
	/// </summary>
	public class CpuMultiLoadAggrChartInfo : ObjectAggregateChartInfo
	{
		ValteMex.Logging.Log _log = new ValteMex.Logging.Log();

        /// <summary>
        /// Given to the business layer proxy as its error callback; errors are written to this
        /// instance's log.
        /// </summary>
        protected void BusinessLayerExceptionHandler(Exception ex)
        {
            _log.Error(ex);
        }

		public override DataSet LoadData(bool chartData)
		{
			DateTime realStartTime = StartTime;
			AdjustStartTime();
			DataSet result = ReformatDataSet(OrionChartingDAL.NodeCpuMultiLoadChartData(this), true, false);
			StartTime = realStartTime;
			return result;
		}

		public override bool HideResource(string objectId)
		{
            // With no selected elements there is nothing to chart, so the resource is hidden
            // without a business-layer call.
            if (String.IsNullOrEmpty(this.ElementList))
                return true;

            DataTable check;
            using (CoreBusinessLayerProxy businessLayer = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
            {
                // ElementList is split on commas into node ids; each returned row carries a node's
                // CPU index count in its Cnt column.
                check = businessLayer.GetNodesCpuIndexCounts(this.ElementList.Split(',').ToList());
            }

            if (check != null)
            {
                bool show = false;
                foreach (DataRow row in check.Rows)
                {
                    // The chart is shown if at least one node has more than one CPU index; counts
                    // 1,1,2 show it, counts 1,1 hide it.
                    show = show || (int.Parse(row["Cnt"].ToString()) > 1);
                }

                return !show;
            }

		    // When the count query returns no table, the resource stays visible.
		    return false;
		}


        /// <summary>
        /// Runs the base first so ElementList is already filled from SelectedEntities when
        /// FormatTopXXCondition reads it, then puts the TopXX condition in front of any existing
        /// Where, joined with AND.
        /// </summary>
        protected override bool CustomLoadResourceProperties(NameValueCollection parameters)
        {
            bool rv = base.CustomLoadResourceProperties(parameters);
                        
            if (String.IsNullOrEmpty(this.Where))
                this.Where = FormatTopXXCondition(parameters["TopXX"]);
            else
                this.Where = String.Format("({0} AND {1})", FormatTopXXCondition(parameters["TopXX"]), this.Where);

            return rv;
        }

        /// <summary>
        /// Formates case where condtion string based on TopXX parameter value if it has a meaning for this type of chart
        /// </summary>
        /// <param name="top">TopXX string</param>
        /// <returns>WHERE condition string for this chart type</returns>
        private string FormatTopXXCondition(string top)
        {
            // The TopXX cap applies only when TopXX parses as an integer and elements are
            // selected; otherwise control falls through to the plain node-id list at the end.
            int topInt;
			if(!String.IsNullOrEmpty(top) && !String.IsNullOrEmpty(this.ElementList) && int.TryParse(top, out topInt))
			{
                List<string> ids = new List<string>();
                string lastAdded = String.Empty;
                int alreadyAdded = 0;

                DataTable ixByNode;
                using (CoreBusinessLayerProxy businessLayer = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
                {
                    ixByNode = businessLayer.GetNodesCpuIndexCounts(this.ElementList.Split(',').ToList());
                    
                    if ((ixByNode != null) && (ixByNode.Rows.Count > 0))
                    {
                        foreach (DataRow row in ixByNode.Rows)
                        {
                            string node_id = row["Id"].ToString();
                            int curNodeCntIxs = (int)row["Cnt"];

                            // Whole nodes are taken in row order while their index counts fit the
                            // cap; with cap 5 and counts A=2, B=2, C=3, A and B fill 4 and C does
                            // not fit.
                            if ((curNodeCntIxs + alreadyAdded) <= topInt)
                            {
                                ids.Add(node_id);
                                alreadyAdded += curNodeCntIxs;
                            }
                            else
                            {
                                if ((topInt - alreadyAdded) > 0)
                                {
                                    // The first node that does not fit whole keeps only CPU
                                    // indexes numbered below the remaining budget (in the example,
                                    // index 0 of C), prefixed with OR when whole nodes come before
                                    // it.
                                    lastAdded = String.Format(" {0} (n.NodeID={1} AND n.CPUMultiLoadHistory.CPUIndex < {2})", ids.Count > 0 ? "OR" : String.Empty, node_id, topInt - alreadyAdded);
                                }
                                // The loop stops at the first node that does not fit, so later
                                // nodes are dropped even if they are smaller.
                                break;
                            }
                        }

                        // With no whole nodes the condition is only the partial clause, so a TopXX
                        // of 0 yields an empty string; when every node fits, the partial clause is
                        // empty.
                        string retVal = String.Format((ids.Count > 0) ? "n.NodeID in ({0}) {1}" : "{1}", String.Join(",", ids.ToArray()), lastAdded);
                        return retVal;
                    }
                }
            }

            // Fallback when TopXX is absent or not a number, or the count query returns no rows:
            // restrict to all selected nodes.
            if (String.IsNullOrEmpty(ElementList))
                return String.Empty;
            else
                return String.Format("n.NodeID in ({0})", ElementList);
        }
	}
}
