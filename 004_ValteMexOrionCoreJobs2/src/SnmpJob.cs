/*
 * Runs a batch of SNMP queries against one node as a job-engine job and writes the collected
 * values back as XML. CreateJobDescription serializes an SnmpJobDescription into a JobDescription.
 * When the engine calls Execute, the job reads that XML back through the host's
 * IJobDescriptionService, builds a session template from it and the stored credential, and hands
 * each request to a Get/GetNext, subtree-walk or label-walk helper. Each helper copies the
 * template, queries the shared static SNMPManager and fills one SnmpResult per request. Execute
 * must run first, because both the description and the credential come from the service it
 * fetches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Xml.Serialization;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Serialization;
using ValteMex.JobEngine.Streaming;
using ValteMex.Logging;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Jobs2
{
    public class SnmpJob : IJob2, IJob
    {
        private static readonly Log log = new Log();
        
        /// <summary>
        /// We only need one instance of the SNMPManager
        /// </summary>
        private static SNMPManager snmpManager;
        /// <summary>
        /// Set by Execute from the host; ExecuteInternal and CreateRequest both read the job
        /// description and credential through it, so neither can run before Execute.
        /// </summary>
        private IJobDescriptionService mJobDescriptionService;
        /// <summary>
        /// Template built once per run by CreateRequest; every query works on a copy made by
        /// SetupRequest, and UpdateRequest writes the SNMPv3 session handle back into it after each
        /// good response.
        /// </summary>
        private SNMPRequest session;
        /// <summary>
        /// Set by Cancel and read by CheckCancellation before each query; it is never reset, so a
        /// cancelled instance stays cancelled.
        /// </summary>
        private bool isCancelled;

        /// <summary>
        /// Initializes the snmp manager.
        /// </summary>
        private static void Init()
        {
            // The outer test skips the lock once the manager exists; the inner one stops two
            // first-time callers from both creating it. The unhandled-exception handler is
            // attached in the same step, so it is added once per AppDomain no matter how many jobs
            // run.
            if (snmpManager == null)
                lock (typeof(SnmpJob))
                {
                    if (snmpManager == null)
                    {
                        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                        snmpManager = new SNMPManager();
                    }
                }
        }
        
        /// <summary>
        /// Create a JobDescription.
        /// </summary>
        /// <param name="settings">The SNMP polling settings</param>
        /// <returns></returns>
        public static JobDescription CreateJobDescription(SnmpJobDescription settings)
        {
            JobDescription desc = new JobDescription();
            desc.TypeName = typeof(SnmpJob).AssemblyQualifiedName;
            // ExecuteInternal parses JobDetailConfiguration back into an SnmpJobDescription, so
            // this XML form is what links the two.
            desc.JobDetailConfiguration = Serializer.ToXmlString(settings);
            return desc;
        }

        /// <summary>
        /// Called to cancel a running job.
        /// </summary>
        public void Cancel()
        {
            // Only raises the flag; a query already in progress is not interrupted, and the next
            // CheckCancellation call throws JobCancelledException.
            this.isCancelled = true;
        }

        /// <summary>
        /// Called internally to see if cancellation has been requested.
        /// </summary>
        private void CheckCancellation()
        {
            if (isCancelled) throw new JobCancelledException();
        }

        /// <summary>
        /// Called by the job engine to perform the job.
        /// </summary>
        /// <param name="host">The job host (service) that is running this job.</param>
        public void Execute(IJobExecutionHost host)
        {
            using(log.Block())
            {
                if (host == null) throw new ArgumentNullException("host");

                // Creates the shared SNMPManager on the first run in this AppDomain; later calls
                // return at once.
                Init();

                this.mJobDescriptionService = host.GetHostService<IJobDescriptionService>();

                if(this.mJobDescriptionService == null)
                    throw new InvalidOperationException("Unable to retrieve Job Description Service");

                // Per-request failures are recorded inside the results, so only setup failures
                // (description, credentials, cancellation) escape from here.
                SnmpJobResults jobResult = ExecuteInternal();
                // One timestamp for the whole run, taken after every request has finished; each
                // SnmpOID also carries its own creation time.
                jobResult.RetrieveTime = DateTime.Now;
                
                log.DebugFormat("Returning {0} results.", jobResult.Results.Count);

                // This serialization only feeds the debug log; if it fails, the failure is logged
                // and the results are still written below.
                try
                {
                    log.DebugFormat("Results: {0}", Serializer.ToXmlString(jobResult));
                }
                catch (Exception ex)
                {
                    log.Error("Serialization error: ", ex);
                }

                IJobResultStorage output = host.GetHostService<IJobResultStorage>();
                
                // The results go out as XML of SnmpJobResults under the stream name
                // NPM.Job.resultInfo; the stream is disposed when the block ends.
                using (Stream jobResultStream = output.CreateStream("NPM.Job.resultInfo"))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SnmpJobResults));
                    serializer.Serialize(jobResultStream, jobResult);
                }
            }
        }

        /// <summary>
        /// Executes the job.
        /// </summary>
        /// <param name="output">An object that can be used to stream the results</param>
        public void Execute(IJobResultStorage output)
        {
            // All the work goes through the IJobExecutionHost overload; this one always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Called by the Execute method to perform the actual work of executing the job.
        /// </summary>
        /// <returns></returns>
        private SnmpJobResults ExecuteInternal()
        {
            using(log.Block())
            {
                SnmpJobDescription jobDescription = Serializer.FromXmlString<SnmpJobDescription>(this.mJobDescriptionService.JobDescription.JobDetailConfiguration);

                SnmpJobResults jobResult = new SnmpJobResults();
                jobResult.Results = new List<SnmpResult>();

                // The template must exist before the loop, because every helper copies it through
                // SetupRequest.
                session = CreateRequest(jobDescription);

                // process each request separately, in order to account for causes where some oids are not supported
                foreach (SnmpRequest request in jobDescription.Requests)
                {
                    // The result is added to the list before the query runs, so every request
                    // yields exactly one entry, in request order, even when it fails.
                    SnmpResult result = new SnmpResult();
                    result.RequestID = request.RequestID;
                    result.RequestOID = request.OID;
                    result.PropertyName = request.PropertyName;
                    jobResult.Results.Add(result);

                    try
                    {
                        // Transform requests poll no value. They only collect labels from OIDLabel
                        // and stay Success even when no label is found, since ProcessLabelRequest
                        // logs its errors instead of setting them on the result.
                        if (request.IsTransform)
                        {
                            result.ResultType = SnmpResultType.Success;
                            if (!string.IsNullOrEmpty(request.OIDLabel))
                            {
                                // GetBulk is not part of SNMPv1, so version 1 walks with GetNext.
                                bool useGetBulk = jobDescription.SNMPVersion != SNMPVersion.SNMP1;
                                ProcessLabelRequest(jobDescription, request.OIDLabel, request.OIDLabel, useGetBulk, result);
                                // An empty label list after a GetBulk walk is retried once with
                                // GetNext; a GetNext walk that found nothing is not retried.
                                if(result.Labels.Count == 0)
                                {
                                    if(useGetBulk)
                                    {
                                        result.ErrorMessage = string.Empty;
                                        ProcessLabelRequest(jobDescription, request.OIDLabel, request.OIDLabel, false, result);
                                    }
                                }
                            }
                        }
                        else
                        {
                            switch (request.RequestType)
                            {
                                case SnmpRequestType.Get:

                                    ProcessRequest(jobDescription, request, SNMPQueryType.Get, result);

                                    break;
                                case SnmpRequestType.GetNext:

                                    ProcessRequest(jobDescription, request, SNMPQueryType.GetNext, result);

                                    break;
                                case SnmpRequestType.GetSubtree:

                                    {
                                        bool useGetBulk = jobDescription.SNMPVersion != SNMPVersion.SNMP1;

                                        ProcessSubtreeRequest(jobDescription, request.OID, request.OID, useGetBulk, result);
                                        // A first pass under GetBulk that does not end in Success
                                        // is repeated from the root with GetNext. Partial values
                                        // are cleared first so rows from the two passes are not
                                        // mixed. useGetBulk stays false afterwards, so the label
                                        // walk below uses the same query type.
                                        if(result.ResultType != SnmpResultType.Success)
                                        {
                                            // retry after switching the getbulk flag
                                            if(useGetBulk)
                                            {
                                                useGetBulk = false;
                                                result.OIDs.Clear();
                                                result.ErrorMessage = string.Empty;
                                                ProcessSubtreeRequest(jobDescription, request.OID, request.OID, useGetBulk, result);
                                            }
                                        }

                                        // also get column labels if available
                                        if(result.ResultType == SnmpResultType.Success && !string.IsNullOrEmpty(request.OIDLabel))
                                            ProcessLabelRequest(jobDescription, request.OIDLabel, request.OIDLabel, useGetBulk, result);
                                    }

                                    break;
                                default:
                                    // Thrown inside the try, so an unknown request type becomes an
                                    // Error result for that request and does not fail the job.
                                    throw new ArgumentOutOfRangeException("request.QueryType");
                            }
                        }

                    }
                    catch(JobCancelledException)
                    {
                        // Cancellation is rethrown so it aborts the whole job instead of being
                        // recorded as one request's error.
                        throw;
                    }
                    catch(Exception ex)
                    {
                        result.ResultType = SnmpResultType.Error;
                        // ex.ToString() stores the exception type, message and stack trace, not
                        // just the message.
                        result.ErrorMessage = ex.ToString();
                    }
                }
                return jobResult;
            }
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            log.ErrorFormat("AssemblyResolve: {0}", args.Name);
            return null;
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = (Exception) e.ExceptionObject;

            // Cancellation exceptions that reach this handler are logged as a warning and
            // everything else as an error; the handler only logs.
            if (ex is JobCancelledException)
            {
                log.Warn("Job was cancelled, possibly due to timeout");
                return;
            }

            log.Error("Unhandled exception: ", ex);
        }
        
        private void ProcessRequest(SnmpJobDescription jobDescription, SnmpRequest request, SNMPQueryType queryType, SnmpResult result)
        {
            // Every query checks the cancellation flag first, so Cancel takes effect at the next
            // query boundary.
            CheckCancellation();

            SNMPRequest req = SetupRequest(this.session);

            req.QueryType = queryType;
            // The request carries a single OID, so the first entry of the response is the answer
            // to it.
            req.OIDs.Add(request.OID);

            SNMPResponse resp = snmpManager.Query(req, false);

            // A non-zero ErrorNumber means the query reported an error; its number and description
            // become the error message.
            if(resp.ErrorNumber == 0)
            {
                UpdateRequest(this.session, resp);

                // verify that there was a response
                if(string.IsNullOrEmpty(resp.OIDs[0].Value) && string.IsNullOrEmpty(resp.OIDs[0].HexValue))
                {
                    result.ResultType = SnmpResultType.Error;
                    result.ErrorMessage = "A value was not returned.";
                    return;
                }

                // for get-next, verify that the response is a sibling of (or part of the same hierarchy as) the requested oid
                if(AreRelatedOids(request.OID, resp.OIDs[0].OID))
                {
                    result.ResultType = SnmpResultType.Success;
                    // The value is stored under the requested OID, not the returned one, and NUL
                    // characters are stripped from the text form.
                    result.OIDs.Add(new SnmpOID(request.OID, resp.OIDs[0].Value == null ? null : resp.OIDs[0].Value.Replace("\0", string.Empty), resp.OIDs[0].HexValue));
                    return;
                }

                result.ResultType = SnmpResultType.Error;
                result.ErrorMessage = "The OID is not supported.";
            }
            else
            {
                result.ResultType = SnmpResultType.Error;
                result.ErrorMessage = string.Format("{0}: {1}", resp.ErrorNumber, resp.ErrorDescription);
            }
        }

        /// <summary>
        /// Walks the subtree under rootOID one batch at a time and appends each row to result.OIDs;
        /// lastOID is where the next batch starts. When every row in a batch stays inside the
        /// subtree, the method calls itself for the next batch, so the recursion depth grows with
        /// the number of batches.
        /// </summary>
        private void ProcessSubtreeRequest(SnmpJobDescription jobDescription, string rootOID, string lastOID, bool useGetBulk, SnmpResult result)
        {
            CheckCancellation();

            log.DebugFormat("GetBulk starting at {0}", lastOID);
            SNMPRequest req = SetupRequest(this.session);
            if(useGetBulk)
                req.QueryType = SNMPQueryType.GetBulk;
            else
                req.QueryType = SNMPQueryType.GetNext;
            req.OIDs.Add(lastOID);

            SNMPResponse resp = snmpManager.Query(req, false);
            
            if(resp.ErrorNumber == 0)
            {
                UpdateRequest(this.session, resp);

                // Set to Success as soon as a batch comes back without error. An empty batch turns
                // it into Error only if no row was collected in an earlier batch.
                result.ResultType = SnmpResultType.Success;

                // verify that there was a response
                if(resp.OIDs.Count == 0)
                {
                    log.Debug("No values to process in the response.");
                    if (result.OIDs.Count == 0) result.ResultType = SnmpResultType.Error;
                    return;
                }

                foreach(COID oid in resp.OIDs)
                {
                    // filter out base trees
                    if(oid.OID.StartsWith(rootOID + ".") && lastOID != oid.OID)
                    {
                        lastOID = oid.OID;
                        log.DebugFormat("{0} = {1}", oid.OID, oid.Value);
                        result.OIDs.Add(new SnmpOID(oid.OID, oid.Value.Replace("\0", string.Empty), oid.HexValue));
                    }
                    else
                    {
                        log.DebugFormat("{0} does not fall under {1} - enumeration is complete.", oid.OID, rootOID);
                        return;
                    }
                }
                // try again, getting the next batch
                ProcessSubtreeRequest(jobDescription, rootOID, lastOID, useGetBulk, result);
            }
            else
            {
                result.ResultType = SnmpResultType.Error;
                result.ErrorMessage = string.Format("{0}: {1}", resp.ErrorNumber, resp.ErrorDescription);
            }
        }

        /// <summary>
        /// Same walk as ProcessSubtreeRequest, but rows go to result.Labels and errors are only
        /// logged, so a failed or empty label walk never changes ResultType or ErrorMessage.
        /// </summary>
        private void ProcessLabelRequest(SnmpJobDescription jobDescription, string rootOID, string lastOID, bool useGetBulk, SnmpResult result)
        {
            CheckCancellation();

            log.DebugFormat("GetBulk for labels starting at {0}", lastOID);
            SNMPRequest req = SetupRequest(this.session);
            if(useGetBulk)
                req.QueryType = SNMPQueryType.GetBulk;
            else
                req.QueryType = SNMPQueryType.GetNext;
            req.OIDs.Add(lastOID);

            SNMPResponse resp = snmpManager.Query(req, false);
            
            if(resp.ErrorNumber == 0)
            {
                UpdateRequest(this.session, resp);

                // verify that there was a response
                if(resp.OIDs.Count == 0)
                {
                    log.Debug("No values to process in the response.");
                    return;
                }

                foreach(COID oid in resp.OIDs)
                {
                    // filter out base trees
                    if(oid.OID.StartsWith(rootOID + ".") && lastOID != oid.OID)
                    {
                        lastOID = oid.OID;
                        log.DebugFormat("{0} = {1}", oid.OID, oid.Value);
                        result.Labels.Add(new SnmpOID(oid.OID, oid.Value.Replace("\0", string.Empty), oid.HexValue));
                    }
                    else
                    {
                        log.DebugFormat("{0} does not fall under {1} - label enumeration is complete.", oid.OID, rootOID);
                        return;
                    }
                }
                // try again, getting the next batch
                ProcessLabelRequest(jobDescription, rootOID, lastOID, useGetBulk, result);
            }
            else
            {
                log.WarnFormat("Error retrieving labels. {0}: {1}", resp.ErrorNumber, resp.ErrorDescription);
            }
        }

        /// <summary>
        /// Compares dot-separated components, so 1.3.6.1.2.1.1.3 matches 1.3.6.1.2.1.1.3.0 but not
        /// 1.3.6.1.2.1.1.30. A returned OID with fewer components than the query is never related.
        /// </summary>
        private bool AreRelatedOids(string queryOid, string returnedOid)
        {
            //NPM-1752 - verify the entire OID, not just the leaf node
            if(queryOid.CompareTo(returnedOid) == 0)
                return true;

            string[] query = queryOid.Split('.');
            string[] oid = returnedOid.Split('.');

            if(query.Length > oid.Length)
                return false;

            for (int i = 0; i < query.Length; i++)
            {
                if (query[i].CompareTo(oid[i]) != 0)
                    return false;
            }
            return true;
        }

        private SNMPRequest CreateRequest( SnmpJobDescription jobDescription )
        {
            // The unsigned port is cast to int, and SNMPTimeout is read as a number of seconds.
            var request = new SNMPRequest
                              {
                IPAddress = jobDescription.IPAddress,
                SNMPVersion = SNMPUtility.MapSnmpVersion( jobDescription.SNMPVersion ),
                TargetPort = (int)jobDescription.SNMPPort,
                Timeout = TimeSpan.FromSeconds( jobDescription.SNMPTimeout ),
                MaxReps = 10
            };

            //retrieve credential
            var c = SerializationHelper<SnmpCredentialsV2>.FromXml(this.mJobDescriptionService.JobDescription.Credential.Data);

            // Version 3 takes the user name, context and privacy and auth settings from the
            // credential; every other version uses only the community string.
            if( jobDescription.SNMPVersion == SNMPVersion.SNMP3 )
            {
                request.SessionHandle.Username = c.SNMPv3UserName;
                request.SessionHandle.PrivacyType = SNMPUtility.MapPrivacyType( c.SNMPv3PrivacyType );
                request.SessionHandle.ContextName = c.SnmpV3Context;

                // The KeyIsPwd flags decide whether the same stored secret is set as a password or
                // as a key.
                if( c.SNMPV3PrivKeyIsPwd )
                {
                    request.SessionHandle.PrivacyPassword = c.SNMPv3PrivacyPassword;
                }
                else
                {
                    request.SessionHandle.PrivacyKey = c.SNMPv3PrivacyPassword;
                }

                request.SessionHandle.AuthType = SNMPUtility.MapAuthType( c.SNMPv3AuthType );

                if( c.SNMPV3AuthKeyIsPwd )
                {
                    request.SessionHandle.AuthPassword = c.SNMPv3AuthPassword;
                }
                else
                {
                    request.SessionHandle.AuthKey = c.SNMPv3AuthPassword;
                }
            }
            else
            {
                request.Community = c.CommunityString;
            }

            return request;
        }

        private void UpdateRequest(SNMPRequest request, SNMPResponse response)
        {
            // Applies only to version 3. The session template adopts the handle from the last
            // successful response, so the next copied request carries it; null arguments are
            // ignored.
            if (request != null && response != null && request.SNMPVersion == 3)
            {
                request.SessionHandle = new CV3SessionHandle(response.SessionHandle);
            }
        }

        private SNMPRequest SetupRequest(SNMPRequest session)
        {
            if (session == null) return null;

            // Each query sets its type and OIDs on a new SNMPRequest built from the template, not
            // on the template itself.
            return new SNMPRequest(session);
        }
    }
}
