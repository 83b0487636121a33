using System;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using ValteMex.JobEngine;
using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public abstract partial class EventsService<TJobResults> : IJobSchedulerEvents
    {        
        private static readonly Log log = new Log("JobEngine.Events");

        /// <summary>
        /// Gets the address of WCF endpoint used to recieve events.
        /// </summary>
        /// <returns>Address or empty string if not specified in configuration.</returns>
        public virtual string GetEndpointAddress()
        {
            return GetEndpointAddress("Default", string.Empty);
        }

        /// <summary>
        /// Gets the address of WCF endpoint used to recieve events.
        /// </summary>
        /// <param name="endpointName">Service endpointName. For backward compatibility, this may be left null, "Default" or "".</param>
        /// <returns>Address or empty string if not specified in configuration.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="endpointName"/> is null.</exception>
        public virtual string GetEndpointAddress(string endpointName)
        {
            return GetEndpointAddress(endpointName, string.Empty);
        }
        
        /// <summary>
        /// Gets the address of WCF endpoint used to recieve events.
        /// </summary>
        /// <param name="endpointName">Service endpointName. For backward compatibility, this may be left null, "Default" or "".</param>
        /// <param name="defaultEndpointAddress">Address to use by default if there is no configuration found. Can be empty, but not null.</param>
        /// <returns>Address or empty string if not specified in configuration.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="endpointName"/> or <paramref name="defaultEndpointAddress"/> is null.</exception>
        public virtual string GetEndpointAddress(string endpointName, string defaultEndpointAddress)
        {
            return GetEndpointAddress(endpointName, defaultEndpointAddress, ServiceConfigurationName);
        }

        /// <summary>
        /// Gets the address of WCF endpoint used to recieve events.
        /// </summary>
        /// <param name="endpointName">Service endpointName. For backward compatibility, this may be left null, "Default" or "".</param>
        /// <param name="defaultEndpointAddress">Address to use by default if there is no configuration found. Can be empty, but not null.</param>
        /// <param name="serviceName">Service name as defined in configuration file.</param>
        /// <returns>Address or empty string if not specified in configuration.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="endpointName"/>, <paramref name="defaultEndpointAddress"/> or <paramref name="serviceName"/> is null.</exception>
        public virtual string GetEndpointAddress(string endpointName, string defaultEndpointAddress, string serviceName)
        {
            // Null is rejected here even though the summary calls null a backward-compatible
            // value, so callers must pass "Default" or an empty string instead.
            if (endpointName == null)
            {
                throw new ArgumentNullException("endpointName");
            }

            if (defaultEndpointAddress == null)
            {
                throw new ArgumentNullException("defaultEndpointAddress");
            }

            if (serviceName == null)
            {
                throw new ArgumentNullException("serviceName");
            }

            // The configuration is re-read from the executable's config file on every call;
            // nothing is cached.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            ServiceModelSectionGroup grp = ServiceModelSectionGroup.GetSectionGroup(config);

            // If the service or the named endpoint is not configured, the caller's default comes
            // back unchanged, which is an empty string for the shorter overloads.
            if (grp.Services.Services.ContainsKey(serviceName))
            {
                ServiceElement svc = grp.Services.Services[serviceName];

                foreach (ServiceEndpointElement endpoint in svc.Endpoints)
                {
                    // Endpoint names are compared exactly and case-sensitively, and the first
                    // match wins.
                    if (endpoint.Name == endpointName)
                    {
                        return endpoint.Address.AbsoluteUri;
                    }
                }
            }

            return defaultEndpointAddress;
        }

        protected virtual string ServiceConfigurationName
        {
            get
            {
                // GetType() gives the runtime subclass, so a derived service's own ServiceBehavior
                // ConfigurationName takes precedence.
                Type serviceType = GetType();
                var behaviorAttributes = serviceType.GetCustomAttributes(typeof(ServiceBehaviorAttribute), true);
                if (behaviorAttributes.Length > 0)
                {
                    string configurationName = ((ServiceBehaviorAttribute)behaviorAttributes[0]).ConfigurationName;
                    
                    // A ServiceBehavior without a ConfigurationName falls back to the full type
                    // name, which is WCF's default service configuration name.
                    if (configurationName != null)
                    {
                        return configurationName;
                    }
                }

                return serviceType.FullName;
            }
        }

        protected virtual void OnJobFailed(Guid scheduledJobId, DateTime lastExecution, string errorMessage)
        {
            log.WarnFormat("Received error output for job {0} [{1}]", scheduledJobId, errorMessage);
        }

        protected virtual void OnJobCanceled(Guid scheduledJobId, DateTime lastExecution)
        {
            log.WarnFormat("Job {0} has been canceled", scheduledJobId);
        }

        protected virtual void OnJobResults(Guid scheduledJobId, DateTime lastExecution, JobResult jobResult)
        {
            // Returns null when the result is neither streamed nor carries inline output, which
            // leads to the warning below rather than a call to the typed overload.
            TJobResults results = GetJobResults(scheduledJobId, jobResult, JobResultStreamName);

            if (results != null)
            {                
                OnJobResults(scheduledJobId, lastExecution, results);
            }            
            else
            {
                log.WarnFormat("Received null result output for job {0}", scheduledJobId);
            }
        }

        protected virtual void OnPartialJobResults(Guid scheduledJobId, TJobResults jobResults)
        {            
        }

        public virtual void OnJobFinished(FinishedJobInfo[] jobFinishedInfo)
        {
            using (log.Block())
            {
                // Each job is handled in its own try block, so one bad result is logged and does
                // not stop the rest of the batch.
                foreach (FinishedJobInfo jobInfo in jobFinishedInfo)
                {
                    try
                    {
                        JobResult jobResult = jobInfo.Result;
                        switch (jobResult.State)
                        {
                            case JobState.Finished:                                
                                OnJobResults(jobInfo.ScheduledJobId, jobInfo.LastExecution, jobResult);                                
                                break;

                            case JobState.Canceled:
                                OnJobCanceled(jobInfo.ScheduledJobId, jobInfo.LastExecution);
                                break;
                            
                            // Failed and any unrecognised state are both reported as failures.
                            case JobState.Failed:
                            default:
                                OnJobFailed(jobInfo.ScheduledJobId, jobInfo.LastExecution, jobResult.Error);                                
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error when processing job results", ex);
                    }
                }
            }
        }

        public virtual void OnJobProgress(JobProgress[] jobProgress)
        {
            using (log.Block())
            {
                foreach (JobProgress job in jobProgress)
                {
                    try
                    {
                        // A progress entry that fails to deserialize is logged and skipped; the
                        // remaining entries are still processed.
                        TJobResults results = Serializer.Deserialize<TJobResults>(job.Progress);
                        OnPartialJobResults(job.JobId, results);
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error occurred when handling job progress", ex);
                    }
                }
            }
        }

        protected TJobResults GetJobResults(Guid jobId, JobResult jobResult, string resultStreamName)
        {
            // Streamed results live on the job engine and must be fetched through a proxy for the
            // engine that ran the job.
            if (jobResult.IsResultStreamed)
            {
                using (IJobSchedulerProxy proxy = CreateJobSchedulerProxy(jobId))
                {
                    try
                    {
                        using (Stream stream = proxy.GetJobResultStream(jobResult.JobId, resultStreamName))
                        {
                            return DeserializeResults(stream);
                        }
                    }
                    finally
                    {
                        // The stored result is deleted even when reading or deserializing fails,
                        // so a streamed result can be read at most once.
                        proxy.DeleteJobResult(jobResult.JobId);
                    }
                }
            }

            // Non-streamed results arrive inline as a byte array.
            if (jobResult.Output != null)
            {
                using (Stream outputStream = new MemoryStream(jobResult.Output))
                {
                    return DeserializeResults(outputStream);
                }
            }

            return default(TJobResults);
        }

        protected virtual TJobResults DeserializeResults(Stream resultStream)
        {
            return Serializer.Deserialize<TJobResults>(resultStream);
        }

        /// <summary>
        /// Chooses the local factory proxy or a remote proxy according to where the job was
        /// scheduled.
        /// </summary>
        private IJobSchedulerProxy CreateJobSchedulerProxy(Guid jobId)
        {
            bool local;
            string host;

            if (JobSchedulerHostProvider.TryGetJobSchedulerHost(jobId, out local, out host))
            {
                if (local)
                {
                    log.DebugFormat("Received streamed result from local Job Engine. Job GUID='{0}'.", jobId);

                    var serviceProvider = ServiceLocator.GetService<IJobSchedulerFactory>();
                    return serviceProvider.CreateProxy();
                }
                else
                {
                    log.DebugFormat("Received streamed result from remote Job Engine. Job GUID='{0}', Remote host: {1}.", jobId, host);

                    IJobSchedulerProxy proxy = new RemoteJobSchedulerProxyV2(host);
                    return proxy;
                }
            }

            // An unknown job GUID falls back to the local engine instead of failing.
            log.WarnFormat("Received streamed result with unknown Job GUID='{0}'. Trying to read the stream from local Job Engine.", jobId);

            var factory = ServiceLocator.GetService<IJobSchedulerFactory>();
            return factory.CreateProxy();
        }
    }
}
