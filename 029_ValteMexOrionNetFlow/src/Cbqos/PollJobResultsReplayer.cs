/*
 * Replays previously saved SNMP job results as if they had just come in from the job engine.
 * StartListening starts a worker thread. That thread takes the serializer's file list and
 * deserializes each file in turn. For each one it stamps the results with the current time, raises
 * SnmpJobResultsReceived, and then waits the configured interval before moving to the next file.
 * StopListening signals the shared ManualResetEvent, which cuts that wait short, then joins the
 * thread and clears it so listening can start again; Dispose does the same.
 */
namespace ValteMex.Orion.NetFlow.Cbqos
{
    using ValteMex.Logging;
    using ValteMex.Orion.Core.Jobs2;
    using ValteMex.Netflow.Common;
    using System;
    using System.Collections.Concurrent;
    using System.Threading;

    /// <summary>
    /// The job results replayer.
    /// </summary>
    class PollJobResultsReplayer : ISnmpJobResultsListener
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Shared between the caller's thread and the worker: set by StopListening, waited on by
        /// Run between files.
        /// </summary>
        private readonly ManualResetEvent _stopEvent;
        private readonly ISnmpJobResultsFileSerializer _resultsSerializer;
        private Thread _workerThread;
        private readonly TimeSpan _waitInterval;

        public PollJobResultsReplayer(ISnmpJobResultsFileSerializer resultsSerializer, TimeSpan waitInterval)
        {
            _resultsSerializer = resultsSerializer;
            _stopEvent = new ManualResetEvent(false);
            _waitInterval = waitInterval;
        }

        #region ISnmpJobResultsListener Members

        public void StartListening()
        {
            // A second start throws while a thread is recorded. This holds even after Run has
            // worked through every file, until StopListening clears the field.
            if (_workerThread != null)
                throw new InvalidOperationException("Replay is already running.");

            // The event stays set after a previous stop, so without this reset the next Run would
            // return right after its first file.
            _stopEvent.Reset();
            _workerThread = new Thread(Run);
            LocaleHelper.UseUICultureFromConfiguration(_workerThread);
            _workerThread.Start();
        }

        public void StopListening()
        {
            if (_workerThread != null)
            {
                _stopEvent.Set();
                _workerThread.Join();
                _workerThread = null;
            }
        }

        public string GetEndpointAddress()
        {
            return String.Empty;
        }

        public event Action<Guid, DateTime, SnmpJobResults> SnmpJobResultsReceived;
        /// <summary>
        /// Cancel and failure notifications are never raised here: subscribing throws
        /// NotSupportedException and unsubscribing does nothing.
        /// </summary>
        public event Action<Guid, DateTime> SnmpJobCanceled
        {
            add { throw new NotSupportedException(); }
            remove { }
        }

        public event Action<Guid, DateTime, string> SnmpJobFailed
        {
            add { throw new NotSupportedException(); }
            remove { }
        }

        public void Dispose()
        {
            StopListening();
        }

        #endregion

        private void Run()
        {
            string[] inputFiles = _resultsSerializer.GetFileList();

            foreach (string file in inputFiles)
            {
                SnmpJobResults results = null;
                Guid jobId = Guid.Empty;

                if (_resultsSerializer.Deserialize(file, out results, out jobId))
                {
                    // The stored retrieve time is replaced with the local time of the replay, so
                    // consumers see the results as fresh.
                    results.RetrieveTime = DateTime.Now;
                    if (SnmpJobResultsReceived != null)
                        SnmpJobResultsReceived(jobId, DateTime.Now, results);
                }
                else
                {
                    Log.WarnFormat("Could not deserialize results from file \"{0}\"", file);
                }

                // A wait also follows the last file. If no stop comes during it, the loop ends and
                // the thread exits on its own while _workerThread still holds it.
                if (_stopEvent.WaitOne(_waitInterval, false)) //exit loop when stop is signaled or interval passed (replay new available result file)
                {
                    return;
                }
            }
        }
    }
}
