/*
 * Submits one-time jobs to the job scheduler, routes each job's result, failure or cancelation to
 * the caller's callbacks, and lets the caller wait until the jobs have reported. Each job gets a
 * HandlerStub subscribed to the static events of JobInvokerEventsService for its results type, and
 * each stub ignores events for other job IDs. The eventHandlers map from job ID to an unsubscribe
 * action decides who finishes a job: whichever of a callback or RemoveJob removes the entry first
 * unsubscribes the stub and lowers the pending count. WaitForResults blocks on pendingJobCount and
 * rethrows an exception returned by a handler.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using ValteMex.JobEngine;
using ValteMex.Logging;
using System.Threading;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
	public class JobInvoker : IDisposable
	{
		private static readonly Log log = new Log("JobEngine.Invoker");

		static JobInvoker()
		{			
			// Default limit for the parameterless WaitForResults; it can be changed through
			// DefaultWaitTimeout.
			DefaultWaitTimeout = TimeSpan.FromMinutes(6);
		}

        public void InvokeJob<TKey, TJobResults>(TKey key, 
                                            JobDescription jobDescription, 
                                            string streamName, 
                                            Func<TKey, TJobResults, Exception> resultsHandler)
        {
            // With no failure or cancelation handler, those outcomes are only logged.
            InvokeJob(key, jobDescription, streamName, resultsHandler, null, null);
        }

		public Guid InvokeJob<TKey, TJobResults>(TKey key,
											JobDescription jobDescription,
											string streamName,
											Func<TKey, TJobResults, Exception> resultsHandler,
											Func<TKey, string, Exception> failureHandler,
											Func<TKey, Exception> cancelationHandler)
		{
			if (jobDescription == null) throw new ArgumentNullException("jobDescription");

			using (var jobScheduler = ServiceLocator.GetService<IJobSchedulerFactory>().CreateProxy())
			{
				var job = new ScheduledJob
				{
					Job                 = jobDescription,
					NotificationAddress = JobInvokerEventsService<TJobResults>.EndpointAddress,
					State               = string.Empty
				};

				// handler stub with the results callback and its copies for failure and cancelation callbacks
				// and job id of the following job with a handful of helper methods
				var handlerStub = new HandlerStub<TKey, TJobResults>(this, key, streamName, resultsHandler, failureHandler, cancelationHandler);
				// Holding the stub's lock until its job ID is assigned makes a callback that
				// arrives right after AddJob wait, then compare against the real ID instead of the
				// default Guid.
				lock (handlerStub.SyncRoot)
				{
					lock (eventHandlers)
					{
						// Subscribing before AddJob means a listener already exists when any event
						// for this job is raised.
						JobInvokerEventsService<TJobResults>.ResultsReceived += handlerStub.JobInvokerEventsService_ResultsReceived;
						JobInvokerEventsService<TJobResults>.FailureReceived += handlerStub.JobInvokerEventsService_FailureReceived;
						JobInvokerEventsService<TJobResults>.CancelationReceived += handlerStub.JobInvokerEventsService_CancelationReceived;

						Guid jobId = jobScheduler.AddJob(job);
						handlerStub.AssignJobId(jobId);

						// The stored action is how RemoveJob and Dispose later unsubscribe this
						// stub.
						this.eventHandlers.Add(jobId, delegate { UnregisterEventHandlers<TKey, TJobResults>(handlerStub); });

						IncreasePendingJobCount();
						return jobId;
					}
				}
			}
		}

		public bool RemoveJob(Guid jobId)
		{
			lock (eventHandlers)
			{
				Action unregisterEventHandlers;
				// False when the job is unknown or was already finished by a callback.
				if (!eventHandlers.TryGetValue(jobId, out unregisterEventHandlers))
				{
					return false;
				}

				if (!eventHandlers.Remove(jobId))
				{
					return false;
				}

				try
				{
					using (var jobScheduler = ServiceLocator.GetService<IJobSchedulerFactory>().CreateProxy())
					{
						jobScheduler.RemoveJob(jobId);
					}
				}
				catch (Exception ex)
				{
					log.Warn("Invoked job removal failed.", ex);
				}
				finally
				{
					// Runs even if the scheduler call failed, so the stub is still unsubscribed
					// and the pending count still drops by one.
					unregisterEventHandlers();
					DecreasePendingJobCount(null);
				}

				return true;
			}
		}

		/// <summary>
		/// Number of invoked jobs for which results have not been processed yet.
		/// </summary>
        public int PendingJobCount
        {
            get
            {
                // Read under the same lock that the count is changed under.
                bool lockTaken = false;
                int pendingJobCountCopy;
                try
                {
                    Monitor.Enter(pendingJobSyncRoot, ref lockTaken);
                    pendingJobCountCopy = this.pendingJobCount;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(pendingJobSyncRoot);
                }

                return pendingJobCountCopy;
            }
        }

		public int WaitForResults() 
		{
			return WaitForResults(DefaultWaitTimeout);
		}

		/// <summary>
		/// Waits once, up to the timeout, for the pending count to reach zero or for a handler to
		/// return an exception, and returns the count left; a non-zero result means jobs were still
		/// pending when the timeout ran out.
		/// </summary>
		public int WaitForResults(TimeSpan timeout) 
		{
			bool lockTaken = false;
			int pendingJobCountCopy;

			try
			{
				Monitor.Enter(pendingJobSyncRoot, ref lockTaken);

				// pendingException is never reset, so once a handler has returned one, this call
				// and each later call rethrow it.
				if (pendingException != null) 
				{
					throw pendingException; //rethrow results processing exception
				}

				if (pendingJobCount > 0) 
				{
					// Wait releases the lock while blocked, which lets DecreasePendingJobCount
					// take it and pulse.
					Monitor.Wait(pendingJobSyncRoot, timeout);

					if (pendingException != null) 
					{
						throw pendingException; //rethrow results processing exception
					}
				}

				pendingJobCountCopy = pendingJobCount;
			}
			finally
			{
				if (lockTaken) Monitor.Exit(pendingJobSyncRoot);
			}

			return pendingJobCountCopy;
		}

		public void Dispose()
        {
			// One proxy is created on first use, shared by all removals, and disposed in finally.
			IJobSchedulerProxy jobScheduler = null;

            try
            {
                lock (eventHandlers)
                {
                    foreach (var pair in eventHandlers)
                    {
                        // Each job is unsubscribed and removed on its own; a failure is logged and
                        // the loop goes on with the next job.
                        try
                        {
                            pair.Value();
                        }
                        catch (Exception ex)
                        {
                            log.Warn("Invoked job listeners unregistration failed.", ex);
                        }

                        try
                        {
                            if (jobScheduler == null)
                            {
                                jobScheduler = ServiceLocator.GetService<IJobSchedulerFactory>().CreateProxy();                                
                            }

                            jobScheduler.RemoveJob(pair.Key);
                        }
                        catch (Exception ex)
                        {
                            log.Warn("Invoked job removal failed.", ex);
                        }
                    }
                }
            }
            finally
            {
                if (jobScheduler != null)
                {
                    jobScheduler.Dispose();
                }
            }
        }

		/// <summary>
		/// Holds one job's key, stream name and callbacks. Its three event methods follow one
		/// pattern: filter by job ID, claim the job by removing its map entry, then run the
		/// callback outside the locks and report the outcome to the owner.
		/// </summary>
		private class HandlerStub<TKey, TJobResults>
		{
			public HandlerStub(JobInvoker owner, TKey key, string streamName, Func<TKey, TJobResults, Exception> resultsHandler, Func<TKey, string, Exception> failureHandler, Func<TKey, Exception> cancelationHandler)
			{
				this.owner = owner;
				this.key = key;
				this.streamName = streamName;
				this.resultsHandler = resultsHandler;
				this.failureHandler = failureHandler;
				this.cancelationHandler = cancelationHandler;
			}

			public object SyncRoot
			{
				get
				{
					return _syncRoot;
				}
			}

			public void AssignJobId(Guid jobId)
			{
				this.jobId = jobId;
			}

			public void JobInvokerEventsService_ResultsReceived(Guid jobId, Func<string, TJobResults> jobResultProvider)
			{
				lock (SyncRoot)
				{
					// Every stub for this results type receives every job's events, so events for
					// other jobs are dropped here.
					if (jobId != this.jobId) return;

					lock (owner.eventHandlers)
					{
						// A missing entry means RemoveJob or another callback already finished
						// this job.
						if (!owner.eventHandlers.Remove(jobId))
						{
							return;
						}

						owner.UnregisterEventHandlers<TKey, TJobResults>(this);
					}
				}

				Exception exception;
				try
				{
					// Results are fetched from the provider with this stub's stream name; an
					// exception the handler returns is kept for WaitForResults, while one it
					// throws is logged and treated as no error.
					if (resultsHandler != null)
					{
						exception = resultsHandler(key, jobResultProvider(streamName));
					}
					else
					{
						log.InfoFormat("Job results received but not handled. [ResultsType={0}]", typeof(TJobResults));
						exception = null;
					}											
				}
				catch (Exception ex)
				{
					log.Error("Unhandled exception in a job results handler.", ex);
					exception = null;
				}

				// Reached on every path past the claim, so the pending count drops once for this
				// job.
				owner.DecreasePendingJobCount(exception);
			}

			public void JobInvokerEventsService_FailureReceived(Guid jobId, string errorMessage)
			{
				lock (SyncRoot)
				{
					if (jobId != this.jobId) return;

					lock (owner.eventHandlers)
					{
						if (!owner.eventHandlers.Remove(jobId))
						{
							return;
						}

						owner.UnregisterEventHandlers<TKey, TJobResults>(this);
					}
				}

				Exception exception;
				try
				{
					if (failureHandler != null)
					{
						// Same rules as for results: a returned exception reaches WaitForResults,
						// and a thrown one is only logged.
						exception = failureHandler(key, errorMessage);
					}
					else
					{
						log.InfoFormat("Job failure received but not handled. [ResultsType={0},ErrorMessage={1}]", typeof(TJobResults), errorMessage);
						exception = null;
					}					
				}
				catch (Exception ex)
				{
					log.Error("Unhandled exception in a job failure handler.", ex);
					exception = null;
				}

				owner.DecreasePendingJobCount(exception);
			}

			public void JobInvokerEventsService_CancelationReceived(Guid jobId)
			{
				lock (SyncRoot)
				{
					if (jobId != this.jobId) return;

					lock (owner.eventHandlers)
					{
						if (!owner.eventHandlers.Remove(jobId))
						{
							return;
						}
						owner.UnregisterEventHandlers<TKey, TJobResults>(this);
					}
				}

				Exception exception;
				try
				{
					if (cancelationHandler != null)
					{
						// Cancelation follows the same rules, with only the key passed.
						exception = cancelationHandler(key);
					}
					else
					{
						log.InfoFormat("Job cancelation received but not handled. [ResultsType={0}]", typeof(TJobResults));
						exception = null;
					}					
				}
				catch (Exception ex)
				{
					log.Error("Unhandled exception in a job cancelation handler.", ex);
					exception = null;
				}

				owner.DecreasePendingJobCount(exception);
			}

			private readonly JobInvoker owner;
			private readonly TKey key;
			private readonly string streamName;
			private readonly Func<TKey, TJobResults, Exception> resultsHandler;
			private readonly Func<TKey, string, Exception> failureHandler;
			private readonly Func<TKey, Exception> cancelationHandler;
			private Guid jobId;
			private readonly object _syncRoot = new object();
		}

		/// <summary>
		/// Uses the same stub instance that was subscribed, since delegate removal matches on
		/// target and method.
		/// </summary>
		private void UnregisterEventHandlers<TKey, TJobResults>(HandlerStub<TKey, TJobResults> handlerStub)
		{
			JobInvokerEventsService<TJobResults>.ResultsReceived -= handlerStub.JobInvokerEventsService_ResultsReceived;
			JobInvokerEventsService<TJobResults>.FailureReceived -= handlerStub.JobInvokerEventsService_FailureReceived;
			JobInvokerEventsService<TJobResults>.CancelationReceived -= handlerStub.JobInvokerEventsService_CancelationReceived;
		}

        private void IncreasePendingJobCount()
        {
            bool lockTaken = false;
            int incrementedPendingJobCount;
            try
            {
                Monitor.Enter(pendingJobSyncRoot, ref lockTaken);

                // A non-positive result means the count was at int.MaxValue and wrapped, so the
                // new job is refused with an exception.
                incrementedPendingJobCount = pendingJobCount + 1;
                if (incrementedPendingJobCount > 0)
                {
                    pendingJobCount = incrementedPendingJobCount; //safe to set
                }
                else
                {
                    log.Error("Too many one-time jobs per invoker.");
                    throw new InvalidOperationException("Too many one-time jobs per invoker.");
                }

                if (pendingJobCount == 0)
                {
                    Monitor.PulseAll(pendingJobSyncRoot);
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(pendingJobSyncRoot);
            }
        }

		private void DecreasePendingJobCount(Exception exception)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(pendingJobSyncRoot, ref lockTaken);

                // The count never goes below zero; a decrement with nothing pending is only
                // logged.
                if (pendingJobCount > 0)
                {
                    --pendingJobCount;
                }
                else
                {                    
                    log.Warn("Job count out of sync.");
                }
				
                // An exception wakes waiters at once even with jobs still pending, so
                // WaitForResults can rethrow it early.
                if (exception != null)
				{
					pendingException = exception;
				    Monitor.PulseAll(pendingJobSyncRoot);
				}
                else
                {
				    if (pendingJobCount == 0)
				    {   
				        Monitor.PulseAll(pendingJobSyncRoot);
				    }
                }
			} 
			finally
			{
				if (lockTaken) Monitor.Exit(pendingJobSyncRoot);
			}
		}

        public static TimeSpan DefaultWaitTimeout { get; set; }

		/// <summary>
		/// Maps a job ID to the action that unsubscribes its stub; it is also the lock used to
		/// claim jobs.
		/// </summary>
		private readonly Dictionary<Guid, Action> eventHandlers = new Dictionary<Guid, Action>();

		private int pendingJobCount;
		private readonly object pendingJobSyncRoot = new object();
		/// <summary>
		/// Set from a handler's returned exception, and replaced by any later one.
		/// </summary>
		private Exception pendingException;
	}
}
