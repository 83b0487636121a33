namespace ValteMex.Netflow.Web.Reporting
{
    /// <summary>
    /// A report being read in the background for a resource.
    /// </summary>
    public interface IAsyncNTAResult
    {
        bool IsCompleted { get; }
        bool IsCancelled { get; }
        /// <summary>Whether the report arrives in parts (then Result holds what has arrived so far).</summary>
        bool IsProgressive { get; }
        int PercentageComplete { get; }
        int IntervalsCount { get; }
        /// <summary>The report once completed; null before.</summary>
        ReportingDS Result { get; }
        /// <summary>The failure of the query, if it failed.</summary>
        System.Exception Error { get; }
        void Cancel(string reason);
    }
}
