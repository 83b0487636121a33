/*
 * Starts the report read on a thread-pool thread from the constructor. Pollers watch IsCompleted
 * and then take Result or Error; progress is only ever 0 or 100, over one interval.
 */
using System;
using System.Threading;
using ValteMex.Logging;

namespace ValteMex.Netflow.Web.Reporting
{
    /// <summary>
    /// Reads a report on a pool thread; a cancelled read still runs to its end, but its report is dropped.
    /// </summary>
    internal class AsyncNTAResult : IAsyncNTAResultCoreCharts
    {
        private static readonly Log _log = new Log();
        private volatile bool _completed;
        private volatile bool _cancelled;

        public AsyncNTAResult(Func<ReportingDS> read)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    ReportingDS result = read();
                    // This is checked only after the read returns, so a Cancel during the read
                    // leaves Result null, yet the object still completes.
                    if (!_cancelled)
                    {
                        Result = result;
                    }
                }
                catch (Exception e)
                {
                    _log.Debug("Background report failed.", e);
                    Error = e;
                }
                // Set last, after Result or Error. As a volatile write, it lets a poller that sees
                // IsCompleted true also see those values. A failure sets Error even when the read
                // was cancelled.
                _completed = true;
            });
        }

        public bool IsCompleted { get { return _completed; } }
        public bool IsCancelled { get { return _cancelled; } }
        public bool IsProgressive { get { return false; } }
        public int PercentageComplete { get { return _completed ? 100 : 0; } }
        public int IntervalsCount { get { return 1; } }
        public ReportingDS Result { get; private set; }
        public Exception Error { get; private set; }

        public void Cancel(string reason)
        {
            _log.DebugFormat("Report cancelled: {0}", reason);
            _cancelled = true;
        }
    }
}
