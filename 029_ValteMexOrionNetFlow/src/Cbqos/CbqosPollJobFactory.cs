using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using ValteMex.JobEngine;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Jobs2;
using ValteMex.Orion.NetFlow.SNMP;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    using Node = ValteMex.Orion.Core.Common.Models.Node;
    class CbqosPollJobFactory : ICbqosPollJobFactory
    {
        #region Private fields

        /// <summary>
        /// Seeded from the clock's ticks, truncated to int; only used to spread start times, not
        /// for security.
        /// </summary>
        private static readonly Random random = new Random((int)DateTime.Now.Ticks);
        static Log log = new Log();

        private readonly ISnmpJobResultsListener _jobResultListener;
        private readonly SnmpCbqosRequests _cbqosRequests;
        private readonly INpmNodeProvider _npmNodeProvider;

        #endregion

        #region Constructors

        public CbqosPollJobFactory(ISnmpJobResultsListener jobResultsListener, SnmpCbqosRequests requests,  INpmNodeProvider npmNodeProvider)
        {
            _jobResultListener = jobResultsListener;
            _cbqosRequests = requests;
            _npmNodeProvider = npmNodeProvider;
        }

        #endregion


        #region ICbqosPollJobFactory implementation


        /// <summary>
        /// Creates Job to pass all requests
        /// </summary>
        /// <param name="nodeId">Id of node to pass request to</param>
        /// <param name="publicKey">Public key of node to encrypt SNMP credentials</param>
        /// <param name="pollInterval">How often should the poll be performed.</param>
        /// <param name="npmNode">Corresponding NPM node</param>
        /// <returns>Job to invoke with JobEngine</returns>
        public ScheduledJob CreatePollJob(int nodeId, RSA publicKey, TimeSpan pollInterval, out Node npmNode)
        {
            log.InfoFormat("Create poll job for node: {0} with poll interval: {1}", nodeId, pollInterval);
            // An explicit interval bypasses the global setting, and unlike the settings-based
            // overload no random initial wait is set.
            var job = CreatePollJob(nodeId, publicKey, pollInterval, _cbqosRequests.AllRequests.ToList(), out npmNode);
            return job;
        }


        /// <summary>
        /// Creates Job to pass all requests. Poll interval is used as is from global settings
        /// </summary>
        /// <param name="nodeId">Id of node to pass request to</param>
        /// <param name="publicKey">Public key of node to encrypt SNMP credentials</param>
        /// <param name="npmNode">Corresponding NPM node</param>
        /// <returns>Job to invoke with JobEngine</returns>
        public ScheduledJob CreatePollJob(int nodeId, RSA publicKey, out Node npmNode)
        {
            log.InfoFormat("Create poll job for node: {0}", nodeId);
            var job = CreatePollJob(nodeId, publicKey, _cbqosRequests.AllRequests.ToList(), out npmNode);
            return job;
        }


        /// <summary>
        /// Creates Job for availability check
        /// </summary>
        /// <param name="nodeId">Id of node to pass request to</param>
        /// <param name="publicKey">Public key of node to encrypt SNMP credentials</param>
        /// <param name="npmNode">Corresponding NPM node</param>
        /// <returns>Job to invoke with JobEngine</returns>
        public ScheduledJob CreateAvailablityPollJob(int nodeId, RSA publicKey, out Node npmNode)
        {
            log.InfoFormat("Create availablity poll job for node: {0}", nodeId);

            // The availability check sends only the config index request, so it stays light
            // compared with a full poll.
            var job = CreatePollJob(nodeId, publicKey, new List<SnmpRequest> { _cbqosRequests.ConfigIndexRequest }, out npmNode);
            return job;
        }

        #endregion

        #region Private methods
        
        /// <summary>
        /// Creates Job to pass given requests
        /// </summary>
        /// <param name="nodeId">Id of node to pass request to</param>
        /// <param name="publicKey">Public key of node to encrypt SNMP credentials</param>
        /// <param name="requests">List of requests to pass</param>
        /// <param name="npmNode">Corresponding NPM node</param>
        /// <returns>Job to invoke with JobEngine</returns>
        private ScheduledJob CreatePollJob(
            int nodeId, 
            RSA publicKey, 
            List<SnmpRequest> requests, 
            out Node npmNode)
        {
            if (publicKey == null)
                throw new ArgumentNullException("publicKey");

            log.InfoFormat("Create poll job for node: {0} with {1} requests", nodeId, requests.Count);

            // Interval comes from global settings in seconds and is shared by the poll period and
            // the random delay range.
            int secondsPollingInterval = Settings.CBQoSNTAPollInterval;
            var job = CreatePollJob(nodeId, publicKey, TimeSpan.FromSeconds(secondsPollingInterval), requests, out npmNode);
            // Next's upper bound is exclusive: with 300 s the delay is 0 to 299 s, so jobs created
            // together do not all poll at the same instant. A setting of 0 gives a delay of 0, and
            // a negative one throws.
            var randomWaitSeconds = random.Next(0, secondsPollingInterval);
            job.InitialWait = TimeSpan.FromSeconds(randomWaitSeconds);
            return job;
        }

        /// <summary>
        /// Creates Job to pass given requests with specified poll interval
        /// </summary>
        /// <param name="nodeId">Id of node to pass request to</param>
        /// <param name="publicKey">Public key of node to encrypt SNMP credentials</param>
        /// <param name="pollInterval">How often should the poll be performed.</param>
        /// <param name="requests">List of requests to pass</param>
        /// <param name="npmNode">Corresponding NPM node</param>
        /// <returns>Job to invoke with JobEngine</returns>
        private ScheduledJob CreatePollJob(
            int nodeId,
            RSA publicKey,
            TimeSpan pollInterval, 
            List<SnmpRequest> requests,
            out Node npmNode)
        {
            log.InfoFormat("Create poll job for node: {0} with poll interval: {1} and {2} requests", nodeId, pollInterval, requests.Count);

            if (publicKey == null)
                throw new ArgumentNullException("publicKey");

            // npmNode is assigned before any job is built, so callers get the node even though it
            // is an out parameter.
            npmNode = _npmNodeProvider.GetNode(nodeId);

            // The job runs on the engine the node belongs to, resolved from the node's EngineID.
            string engineName = _npmNodeProvider.GetLegacyEngineName(npmNode.EngineID);

            var jobDescription = SnmpJobHelper.CreateSnmpJob(
                requests,
                npmNode,
                engineName, 
                publicKey);

            // Results are sent to the listener's endpoint; the last argument is passed as an empty
            // string.
            var job = new ScheduledJob(
               jobDescription,
               pollInterval,
               _jobResultListener.GetEndpointAddress(),
               string.Empty);

            log.InfoFormat("Job created for engine: {0} and notification address: {1}", job.Job.LegacyEngine, job.NotificationAddress);
            return job;
        }

        #endregion
    }
}
