/*
 * Supplies the per-column values for writing NetFlowDetailRow objects: Columns names fourteen
 * columns, and GetValue returns the row's value for the column at the same index, so the two must
 * be kept in step.
 */
using System;
using ValteMex.Orion.NetFlow.AutoFlushing;

namespace ValteMex.Orion.NetFlow.PropertyAccessors
{
    /// <summary>
    /// Columns of a NetFlowDetail_{node}_{interval} table, in table order (the bulk copy maps them by
    /// position): the flow key as <see cref="NetFlowDetailRow"/> compares it, then the application and the totals.
    /// </summary>
    internal class NetFlowDetailRowPropertyAccessor : PropertyAccessorBase<NetFlowDetailRow>
    {
        /// <summary>
        /// Adding, removing or reordering a name here needs the matching case in GetValue moved
        /// too; for example, index 11 is ApplicationID and must return ApplicationId.
        /// </summary>
        private static readonly string[] DetailColumns =
        {
            "StartTime", "SourceIPSort", "SourcePort", "DestIPSort", "DestPort", "ToS", "InterfaceIDRx", "InterfaceIDTx",
            "Protocol", "SourceAS", "DestAS", "ApplicationID", "TotalPackets", "TotalBytes"
        };

        /// <summary>
        /// One shared instance; the accessor holds no per-row state, only the static column list.
        /// </summary>
        public static readonly NetFlowDetailRowPropertyAccessor Default = new NetFlowDetailRowPropertyAccessor();

        public override string[] Columns
        {
            get { return DetailColumns; }
        }

        public override object GetValue(NetFlowDetailRow obj, int index)
        {
            switch (index)
            {
                case 0: return obj.StartTime;
                case 1: return obj.SourceIPSort;
                case 2: return obj.SourcePort;
                case 3: return obj.DestIPSort;
                case 4: return obj.DestPort;
                case 5: return obj.ToS;
                case 6: return obj.InterfaceIDRx;
                case 7: return obj.InterfaceIDTx;
                case 8: return obj.Protocol;
                case 9: return obj.SourceAS;
                case 10: return obj.DestAS;
                case 11: return obj.ApplicationId;
                case 12: return obj.TotalPackets;
                case 13: return obj.TotalBytes;
            }
            // Any index outside 0..13, such as 14 or -1, falls through the switch to here.
            throw new ArgumentOutOfRangeException("index");
        }
    }
}
