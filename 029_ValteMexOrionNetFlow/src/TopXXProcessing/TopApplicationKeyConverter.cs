/*
 * Defines how flows are grouped by application id for the top applications aggregation, which is
 * written to NetflowTopXXApplications under the ApplicationID column. There is no alternate key,
 * so HasAlternatingKey is false and GetAlternateAggregationKey throws NotSupportedException. A
 * flow counts only when its source or destination port is nonzero. The flush size comes from
 * settings.
 */
using System;
using ValteMex.Orion.NetFlow.AutoFlushing;
using ValteMex.Orion.NetFlow.Interfaces;


namespace ValteMex.Orion.NetFlow.TopXXProcessing
{
    internal class TopApplicationKeyConverter: ITopXXAggregationKeyConverter<int>
    {
        static readonly string[] _aggregationKeys = new string[] { "ApplicationID" };

        public int GetAggregationKey(NetFlowDetailRow flow)
        {
            return flow.ApplicationId;
        }

        public int GetAlternateAggregationKey(NetFlowDetailRow flow)
        {
            throw new NotSupportedException("TopXXApplications has no alternating key");
        }

        /// <summary>
        /// The key must be a boxed int; unboxing any other boxed type throws InvalidCastException.
        /// </summary>
        public object[] GetDatabaseAggregationKey(object aggregationKey)
        {
            return new object[] { (int)aggregationKey };
        }

        public bool IsFlowAccountable(NetFlowDetailRow flow)
        {
            return flow.SourcePort != 0 || flow.DestPort != 0;
        }

        public bool HasAlternatingKey
        {
            get { return false; }
        }

        public String[] AggregationKeyNames
        { 
            get { return _aggregationKeys; } 
        }

        public String TableName
        { 
            get { return "NetflowTopXXApplications"; } 
        }

        public String AggregatorName
        { 
            get { return "TopXXApplications"; } 
        }

        public int TopEntitiesToFlush
        { 
            get { return Settings.TopXXAggregationTopApplicationsToFlush; } 
        }
    }
}
