/*
 * Node overview styles, each with a readable label in its Description attribute.
 */
using System.ComponentModel;

namespace ValteMex.Orion.Web.DAL
{
    public enum NodeOverviewStyle
    {
        /// <summary>
        /// The members have no explicit numbers, so ResponseTime is zero and the rest count up to
        /// NodeStatus at seven.
        /// </summary>
        [Description("Response Time")]
        ResponseTime,
        [Description("Average Response Time")]
        AvgResponseTime,
        [Description("Maximum Response Time")]
        MaxResponseTime,
        [Description("CPU Load")]
        CPULoad,
        [Description("Percent of Memory Used")]
        PercentMemoryUsed,
        [Description("Percent Packet Loss")]
        PercentLoss,
        [Description("Machine Type")]
        MachineType,
        [Description("Node Status")]
        NodeStatus
    }
}
