/*
 * Forwards each IJobScheduler operation over a WCF channel through one retrying Execute helper. A
 * subclass supplies the ChannelFactory; the channel is created lazily and shared by all calls
 * until a failure or Dispose discards it. Execute makes up to three attempts one second apart,
 * aborting the channel after each timeout or communication error so the next attempt builds a new
 * one. A job-not-found fault is rethrown at once, and exhausted retries end in a
 * JobSchedulerProxyException.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Xml;
using ValteMex.JobEngine;
using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    public abstract class JobSchedulerProxyBase : IJobSchedulerProxy
    {
        /// <summary>
        /// A call that keeps failing makes three attempts and sleeps twice, about two seconds of
        /// waiting beyond the attempts themselves.
        /// </summary>
        private const int RetryCount = 3;
        private const int RetryIntervalMs = 1000;

        private static readonly Log log = new Log("JobEngine.Scheduler");
        /// <summary>
        /// Created by Instantiate and reused by every call; reset to null by Close or after an
        /// attempt that times out or fails to communicate.
        /// </summary>
        private IJobScheduler schedulerChannel;

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the disposing path closes the channel; a call with false does nothing in this
        /// class.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                Close();
        }

        #endregion

        /// <summary>
        /// Supplied by the subclass; Instantiate calls CreateChannel on it each time the cached
        /// channel is null.
        /// </summary>
        protected abstract ChannelFactory<IJobScheduler> JobFactory { get; }

        public void AddExecutionEngine(Uri executionEngineUri, bool enabled)
        {
            Execute(scheduler => scheduler.AddExecutionEngine(executionEngineUri, enabled));
        }

        public Guid AddJob(ScheduledJob jobConfiguration)
        {
            return Execute(scheduler => scheduler.AddJob(jobConfiguration));
        }

        public void AddPolicy(XmlElement policy)
        {
            Execute(scheduler => scheduler.AddPolicy(policy));
        }

        public void CancelJob(Guid jobId)
        {
            Execute(scheduler => scheduler.CancelJob(jobId));
        }

        public void Clear(string productNamespace)
        {
            Execute(scheduler => scheduler.Clear(productNamespace));
        }

        public void DeleteJobResult(Guid jobId)
        {
            Execute(scheduler => scheduler.DeleteJobResult(jobId));
        }

        public System.Collections.Generic.IList<ExecutionEngineInfo> EnumerateExecutionEngines()
        {
            return Execute(scheduler => scheduler.EnumerateExecutionEngines());
        }

        public System.Collections.Generic.IList<XmlElement> EnumeratePolicies()
        {
            return Execute(scheduler => scheduler.EnumeratePolicies());
        }

        public ScheduledJobInfo[] EnumerateScheduledJobs()
        {
            return Execute(scheduler => scheduler.EnumerateScheduledJobs());
        }

        public bool ExecutionEngineExists(Uri executionEngineUri)
        {
            return Execute(scheduler => scheduler.ExecutionEngineExists(executionEngineUri));
        }

        public Stream GetJobResultStream(Guid jobId, string streamName)
        {
            return Execute(scheduler => scheduler.GetJobResultStream(jobId, streamName));
        }

        public string GetPublicKey()
        {
            return Execute(scheduler => scheduler.GetPublicKey());
        }

        public bool PolicyExists(string policyId)
        {
            return Execute(scheduler => scheduler.PolicyExists(policyId));
        }

        public void RemoveExecutionEngine(Uri executionEngineUri)
        {
            Execute(scheduler => scheduler.RemoveExecutionEngine(executionEngineUri));
        }

        public void RemoveJob(Guid jobId)
        {
            Execute(scheduler => scheduler.RemoveJob(jobId));
        }

        public void RemoveJobs(Guid[] jobIds)
        {
            Execute(scheduler => scheduler.RemoveJobs(jobIds));
        }

        public void RemovePolicy(string policyId)
        {
            Execute(scheduler => scheduler.RemovePolicy(policyId));
        }

        public void ResumeExecutionEngine(Uri executionEngineUri)
        {
            Execute(scheduler => scheduler.ResumeExecutionEngine(executionEngineUri));
        }

        public void SuspendExecutionEngine(Uri executionEngineUri)
        {
            Execute(scheduler => scheduler.SuspendExecutionEngine(executionEngineUri));
        }
        
        public void UpdateJob(Guid jobId, ScheduledJob job, bool executeImmediately)
        {
            Execute(scheduler => scheduler.UpdateJob(jobId, job, executeImmediately));
        }

        public void UpdatePolicy(XmlElement policy)
        {
            Execute(scheduler => scheduler.UpdatePolicy(policy));
        }

        private void Instantiate()
        {
            if (schedulerChannel == null)
                schedulerChannel = JobFactory.CreateChannel();
        }

        /// <summary>
        /// Tries a graceful WCF close; if that throws, Abort releases the channel and the exception
        /// reaches the caller of Dispose.
        /// </summary>
        private void Close()
        {
            if (schedulerChannel != null)
            {
                var schedulerChannelObject = (ICommunicationObject) schedulerChannel;
                try
                {
                    schedulerChannelObject.Close();
                }
                catch
                {
                    schedulerChannelObject.Abort();
                    throw;
                }

                schedulerChannel = null;
            }
        }

        /// <summary>
        /// Retries only on TimeoutException and CommunicationException; any other exception escapes
        /// on the first attempt without the channel being aborted.
        /// </summary>
        private T Execute<T>(Func<IJobScheduler, T> function)
        {
            if (function == null)
                throw new ArgumentNullException("function");

            Exception exception = null;
            for (int retry = 1; retry <= RetryCount; retry++)
            {
                if (retry > 1)
                    Thread.Sleep(RetryIntervalMs);

                try
                {
                    // Instantiate only builds a channel when none exists; a channel that failed is
                    // aborted below, so the next attempt gets a new channel
                    // object.
                    Instantiate();
                    return function(schedulerChannel);
                }
                catch (FaultException<JobNotFoundFault> notFoundFaultException)
                {
                    // FaultException<T> derives from CommunicationException, so this clause must
                    // come first; a missing job is an answer from the service, and retrying would
                    // not change it. Other faults fall into the CommunicationException branch and
                    // are retried.
                    log.DebugFormat("Job Id ({0}) not found. {1}", notFoundFaultException.Detail.JobId, notFoundFaultException.Message);
                    throw;
                }
                catch (TimeoutException timeout)
                {
                    exception = timeout;
                }
                catch (CommunicationException cexc)
                {
                    exception = cexc;
                }

                // Never null here: the try either returns or one of the two recording catches ran.
                log.DebugFormat("Try #{0}: {1}", retry, exception.Message);

                // Abort rather than Close, because Close on a faulted WCF channel throws.
                if (schedulerChannel != null)
                {
                    ((ICommunicationObject) schedulerChannel).Abort();
                    schedulerChannel = null;
                }
            }

            // Reached only after all three attempts failed; the last exception's message is
            // appended after the retry count.
            var messageBuilder = new StringBuilder(256);
            messageBuilder.AppendFormat("Could not reach JobScheduler service in {0} retries.", RetryCount);

            if (exception != null)
            {
                messageBuilder.Append(' ');
                messageBuilder.Append(exception.Message);
            }

            throw new JobSchedulerProxyException(messageBuilder.ToString());
        }

        /// <summary>
        /// Wraps void operations in a function returning null so they share the same retry and
        /// abort logic; the null result is discarded.
        /// </summary>
        private void Execute(Action<IJobScheduler> statements)
        {
            if (statements == null)
                throw new ArgumentNullException("statements");

            Execute(scheduler =>
                        {
                            statements(scheduler);
                            return (object) null;
                        });
        }
    }
}
