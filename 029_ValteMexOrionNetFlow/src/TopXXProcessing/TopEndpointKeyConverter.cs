/*
 * Defines how flows are grouped by endpoint address for the top endpoints aggregation, which is
 * written to NetFlowTopXXEndpoints under the IPSort column. Every flow counts. Each flow is keyed
 * by its source address, with its destination address as the alternate key. The database key
 * widens the int address form to a long through IPAddressConvertor.
 */
using System;
using ValteMex.Netflow.Common;
using ValteMex.Orion.NetFlow.AutoFlushing;
using ValteMex.Orion.NetFlow.Interfaces;


namespace ValteMex.Orion.NetFlow.TopXXProcessing
{
    public class TopEndpointKeyConverter: ITopXXAggregationKeyConverter<int>
    {
        static readonly string[] _aggregationKeys = new string[] { "IPSort" };

        public int GetAggregationKey(NetFlowDetailRow flow)
        {
            return flow.SourceIPSort;
        }

        public int GetAlternateAggregationKey(NetFlowDetailRow flow)
        {
            return flow.DestIPSort;
        }

        public object[] GetDatabaseAggregationKey(object aggregationKey)
        {
            // The key must be a boxed int, as GetAggregationKey produces; unboxing any other type
            // throws.
            return new object[]{ IPAddressConvertor.IPAddressIntToLong((int)aggregationKey) };
        }

        public bool IsFlowAccountable(NetFlowDetailRow flow)
        {
            return true;
        }

        public bool HasAlternatingKey
        {
            get { return true; }
        }

        public String[] AggregationKeyNames
        { 
            get { return _aggregationKeys; } 
        }

        public String TableName
        { 
            get { return "NetFlowTopXXEndpoints"; } 
        }

        public String AggregatorName
        { 
            get { return "TopXXEndpoints"; } 
        }

        public int TopEntitiesToFlush
        { 
            get { return Settings.TopXXAggregationTopEndpointsToFlush; } 
        }
    }
}
