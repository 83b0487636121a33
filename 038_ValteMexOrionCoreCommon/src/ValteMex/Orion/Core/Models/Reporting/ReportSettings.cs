using System;

namespace ValteMex.Orion.Core.Models.Reporting
{
    /// <summary>
    /// The period and net object a report runs for.
    /// </summary>
    [Serializable]
    public class ReportSettings
    {
        public string Period { get; set; }
        public DateTime PeriodBegin { get; set; }
        public DateTime PeriodEnd { get; set; }
        public int NetObjectID { get; set; }
    }
}
