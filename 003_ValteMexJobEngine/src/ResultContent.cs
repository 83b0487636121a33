using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// Declared as Flags, yet PartialResult = 3 has the same bits as FinalResult | Progress, so a
    /// flag test for either also matches PartialResult.
    /// </summary>
    [Flags, DataContract(Name = "ResultContent", Namespace = "http://schemas.valtemex.com/2009/03/jobengine")]
    public enum ResultContent
    {
        /// <summary>
        /// No relevant entry point result content.
        /// </summary>
        [EnumMember(Value = "Heartbeat")]
        Heartbeat = 0,

        /// <summary>
        /// Final result.
        /// </summary>
        [EnumMember(Value = "FinalResult")]
        FinalResult = 1,

        /// <summary>
        /// Job execution progress.
        /// </summary>
        [EnumMember(Value = "Progress")]
        Progress = 2,

        /// <summary>
        /// Partial streamed result.
        /// </summary>        
        [EnumMember(Value = "PartialResult")]
        PartialResult = 3,
    }
}
