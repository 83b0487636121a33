/*
 * Builds the aggregation key for top-conversation statistics. The two IP sort values of a flow are
 * packed into one long, larger value first, so traffic in either direction between the same pair
 * lands on the same key. GetDatabaseAggregationKey unpacks such a key into the two column values,
 * in the order given by AggregationKeyNames.
 */
using System;
using ValteMex.Orion.NetFlow.AutoFlushing;
using ValteMex.Orion.NetFlow.Interfaces;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow.TopXXProcessing
{
    internal class TopConversationKeyConverter : ITopXXAggregationKeyConverter<long>
    {
        private static readonly string[] _aggregationKeys = new[] { "IPSort1", "IPSort2" };

        #region ITopXXAggregationKeyConverter<long> Members

        public long GetAggregationKey(NetFlowDetailRow flow)
        {
            long key;
            int source = flow.SourceIPSort;
            int destination = flow.DestIPSort;

            // The comparison is on signed ints. For example, source 5 and destination 3 give (5 <<
            // 32) + 3. The mask keeps a negative low value from borrowing from the high half, so
            // -1 is stored as 0xffffffff.
            if (source > destination)
            {
                key = ((long)source << 32) + ((long)destination & 0xffffffff);
            }
            else
            {
                key = ((long)destination << 32) + ((long)source & 0xffffffff);
            }

            return key;
        }

        public long GetAlternateAggregationKey(NetFlowDetailRow flow)
        {
            //This should never be called, as HasAlternatingKey should prevent it.  
            //But to be safe, we'll throw an exception.
            throw new NotSupportedException("TopXXConversations has no alternating key");
        }

        public object[] GetDatabaseAggregationKey(object aggregationKey)
        {
            object[] aggregationKeyValues = new object[2];

            if (aggregationKey is long)
            {
                long topKeyValue = (long)aggregationKey;
                // The arithmetic shift restores the signed high value; subtracting it leaves the
                // low 32 bits, which the int cast turns back into the original signed value, e.g.
                // (5 << 32) + 0xffffffff gives 5 and -1.
                long ipSort1 = topKeyValue >> 32;
                long ipSort2 = topKeyValue - (ipSort1 << 32);

                aggregationKeyValues[0] = IPAddressConvertor.IPAddressIntToLong((int)ipSort1);
                aggregationKeyValues[1] = IPAddressConvertor.IPAddressIntToLong((int)ipSort2);
            }
            else
            {
                throw new ArgumentException(string.Format("Paramter should be of type long, instead passed parameter [{0}] was of type [{1}]", aggregationKey, aggregationKey.GetType()), "aggregationKey");
            }

            return aggregationKeyValues;
        }

        /// <summary>
        /// Every flow counts toward this aggregation.
        /// </summary>
        public bool IsFlowAccountable(NetFlowDetailRow flow)
        {
            return true;
        }

        public bool HasAlternatingKey
        {
            get { return false; }
        }

        public string[] AggregationKeyNames
        {
            get { return _aggregationKeys; }
        }

        public string TableName
        {
            get { return "NetFlowTopXXConversations"; }
        }

        public string AggregatorName
        {
            get { return "TopXXConversations"; }
        }

        public int TopEntitiesToFlush
        {
            get { return Settings.TopXXAggregationTopConversationsToFlush ; }
        }

        #endregion
    }
}
