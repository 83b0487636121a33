/*
 * Runs a list of SNMP queries against one device, using settings read from the job's XML
 * configuration, and writes the collected values as XML into the host's result storage. Execute
 * gets the job description service from the host, then ExecuteInternal builds one session request
 * from the settings and credentials and sends each request to ProcessRequest,
 * ProcessSubtreeRequest or ProcessLabelRequest. Each of those builds a new request from the
 * session, queries through the static SNMPManager, and fills a SnmpResult. For SNMPv3, the
 * session's handle is replaced from every successful response before the next query. Cancel sets a
 * flag that is checked before each query; a timeout ends the request loop early.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;
using ValteMex.Logging;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Streaming;
using ValteMex.JobEngine.Serialization;
using ValteMex.Orion.Core.Common.Models.JobHistory;
using ValteMex.Orion.Core.Common.Serialization;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common;
using ValteMex.Net.SNMP;

namespace ValteMex.Orion.Core.Jobs2
{
	public class JobCancelledException : Exception
	{
		public JobCancelledException() { }
	}

	/// <summary>
	/// Holds one returned varbind; the Process methods store the value text with NUL characters
	/// removed and the hex form as given.
	/// </summary>
	public class SnmpOID
	{
		private string oid;
		private object _value;
		private object _hexValue;

		public SnmpOID() { }

		public SnmpOID( string oid, object value, object hexValue )
		{
			this.oid = oid;
			this._value = value;
			this._hexValue = hexValue;
		}

		public string OID { get { return oid; } set { oid = value; } }
		public object Value { get { return _value; } set { _value = value; } }
		public object HexValue { get { return _hexValue; } set { _hexValue = value; } }
	}

	public class SnmpOIDs : List<SnmpOID>
	{
		public SnmpOIDs() { }
	}

	/// <summary>
	/// Result for one SnmpRequest. OIDs gets the values and Labels gets the label walk; both start
	/// as empty lists, so callers add to them without null checks.
	/// </summary>
	public class SnmpResult
	{
		private SnmpResultType resultType;
		private Guid requestID;
		private string errorMessage;
		public SnmpResultType ResultType { get { return resultType; } set { resultType = value; } }

		public SnmpOIDs OIDs { get { return oids; } set { oids = value; } }
		public SnmpOIDs Labels { get { return labels; } set { labels = value; } }
		public Guid RequestID { get { return requestID; } set { requestID = value; } }
		public string ErrorMessage { get { return errorMessage; } set { errorMessage = value; } }
		public string RequestOID { get; set; }
		public string PropertyName { get; set; }

		private SnmpOIDs oids = new SnmpOIDs();
		private SnmpOIDs labels = new SnmpOIDs();
	}

	public abstract class JobResults
	{
		protected JobResults() { }
	}

	/// <summary>
	/// Results stays null until ExecuteInternal assigns a list; RetrieveTime is stamped only after
	/// all queries finish.
	/// </summary>
	public class SnmpJobResults : JobResults
	{
		private List<SnmpResult> results;
		private DateTime retrieveTime;

		public List<SnmpResult> Results { get { return results; } set { results = value; } }
		public DateTime RetrieveTime { get { return retrieveTime; } set { retrieveTime = value; } }
	}

	public class SnmpJobA : IJob2
	{
		private static readonly Log log = new Log();
		private static SNMPManager snmpManager;

		private IJobDescriptionService mJobDescriptionService;
		private SNMPRequest session;
		private bool isCancelled;

		/// <summary>
		/// Creates the shared manager and registers the unhandled-exception logger once per
		/// AppDomain; the second null check inside the lock stops two threads that both passed the
		/// first check from creating it twice.
		/// </summary>
		static void Init()
		{
			if (snmpManager == null) { // the first check is done without a lock for preformance issues
				lock (typeof (SnmpJobA)) {
					if (snmpManager == null) {
						AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
						snmpManager = new SNMPManager();
					}
				}
			}
		}

		/// <summary>
		/// Builds the description that the host uses to start this job: the assembly-qualified type
		/// name lets the host load SnmpJobA, and the settings become the XML that ExecuteInternal
		/// deserializes back into SnmpJobDescription.
		/// </summary>
		public static JobDescription CreateJobDescription( SnmpJobDescription settings )
		{
			var jobDescription = new JobDescription();

			jobDescription.TypeName = typeof (SnmpJobA).AssemblyQualifiedName;
			jobDescription.JobDetailConfiguration = Serializer.ToXmlString(settings);

			return jobDescription;
		}

		#region IJob Members

		/// <summary>
		/// Only sets a flag; a query already in flight runs to completion, and the job stops at the
		/// next CheckCancellation, before the next query.
		/// </summary>
		public void Cancel()
		{
			isCancelled = true;
		}

		private void CheckCancellation()
		{
			if (isCancelled)
				throw new JobCancelledException();
		}

		/// <summary>
		/// Init must run before ExecuteInternal, because every Process method queries through the
		/// static snmpManager.
		/// </summary>
		public void Execute( IJobExecutionHost host )
		{
			using (log.Block()) {
				if (host == null)
					throw new ArgumentNullException("host");

				Init();

				mJobDescriptionService = host.GetHostService<IJobDescriptionService>();

				if (mJobDescriptionService == null)
					throw new System.InvalidOperationException("Unable to retrieve Job Description Service");

				var jobResults = ExecuteInternal();
				jobResults.RetrieveTime = DateTime.Now;

				log.DebugFormat("Returning {0} results.", jobResults.Results.Count);
				// A serialization failure here is only logged, so the debug dump of results cannot
				// abort the job; the storage write below has no such guard.
				try {
					log.DebugFormat("Results: {0}", Serializer.ToXmlString(jobResults));
				} catch (Exception ex) {
					log.Error("Serialization error: ", ex);
				}

				IJobResultStorage storage = host.GetHostService<IJobResultStorage>();

				using (Stream stream = storage.CreateStream("NPM.Job.resultInfo")) {
					XmlSerializer xmlSerializer = new XmlSerializer(typeof (SnmpJobResults));
					xmlSerializer.Serialize(stream, jobResults);
				}
			}
		}

		public void Execute( IJobResultStorage output )
		{
			throw new System.NotSupportedException();
		}

		#endregion

		/// <summary>
		/// Returns one SnmpResult per request, in request order, added before the request runs so
		/// that failed requests still appear. After a Timeout result the loop stops, so later
		/// requests get no result entry.
		/// </summary>
		private SnmpJobResults ExecuteInternal()
		{
			using (log.Block()) {
				var jobDescription = Serializer.FromXmlString<SnmpJobDescription>(mJobDescriptionService.JobDescription.JobDetailConfiguration);
				var jobResults = new SnmpJobResults();
				jobResults.Results = new List<SnmpResult>();

				session = CreateRequest(jobDescription);

				foreach (SnmpRequest request in jobDescription.Requests) {
					SnmpResult result = new SnmpResult();
					result.RequestID = request.RequestID;
					result.RequestOID = request.OID;
					result.PropertyName = request.PropertyName;
					jobResults.Results.Add(result);

					try {
						// Transform requests only collect labels and are marked Success up front,
						// because ProcessLabelRequest never changes ResultType. The label walk
						// uses GetBulk; if it finds nothing, a GetNext walk under the request's
						// own OID fills Labels instead.
						if (request.IsTransform) {
							result.ResultType = SnmpResultType.Success;

							if (!string.IsNullOrEmpty(request.OIDLabel)) {
								ProcessLabelRequest(jobDescription, request.OIDLabel, request.OIDLabel, true, result);

								if (result.Labels.Count == 0) {
									result.ErrorMessage = string.Empty;
									ProcessLabelRequest(jobDescription, request.OID, request.OID, false, result);
								}
							}
						}
						else {
							switch (request.RequestType) {
								case SnmpRequestType.Get:
									ProcessRequest(jobDescription, request, SNMPQueryType.Get, result);
									break;
								case SnmpRequestType.GetNext:
									ProcessRequest(jobDescription, request, SNMPQueryType.GetNext, result);
									break;
								case SnmpRequestType.GetSubtree:
									// SNMPv1 has no GetBulk, so v1 walks use GetNext from the
									// start.
									bool useGetBulk = jobDescription.SNMPVersion != Common.Models.SNMPVersion.SNMP1;

									ProcessSubtreeRequest(jobDescription, request.OID, request.OID, useGetBulk, result);

									// A failed bulk walk is retried once with GetNext after
									// clearing partial values. A Timeout has ResultType Timeout,
									// not Error, so it is not retried.
									if (result.ResultType == SnmpResultType.Error) {
										if (useGetBulk) {
											useGetBulk = false;

											result.OIDs.Clear();
											result.ErrorMessage = string.Empty;
											ProcessSubtreeRequest(jobDescription, request.OID, request.OID, useGetBulk, result);
										}
									}

									// Labels are fetched only for a successful walk, and with
									// whichever query type the walk used last.
									if (result.ResultType == SnmpResultType.Success) {
										if (!string.IsNullOrEmpty(request.OIDLabel)) {
											ProcessLabelRequest(jobDescription, request.OIDLabel, request.OIDLabel, useGetBulk, result);
										}
									}
									break;
								default:
									throw new ArgumentOutOfRangeException("request.QueryType");
							}
						}
					} catch (JobCancelledException) {
						throw;
					} catch (Exception ex) {
						result.ResultType = SnmpResultType.Error;
						result.ErrorMessage = ex.ToString();
					}

					if (result.ResultType == SnmpResultType.Timeout) {
						break;
					}
				}

				return jobResults;
			}
		}

		private Assembly CurrentDomain_AssemblyResolve( object sender, ResolveEventArgs args )
		{
			log.ErrorFormat("AssemblyResolve: {0}", args.Name);

			return null;
		}

		/// <summary>
		/// Registered once by Init for the whole AppDomain. A cancellation that escapes is logged
		/// as a warning; all other exceptions are logged as errors.
		/// </summary>
		private static void CurrentDomain_UnhandledException( object sender, UnhandledExceptionEventArgs e )
		{
			Exception ex = (Exception)e.ExceptionObject;

			if (ex is JobCancelledException) {
				log.Warn("Job was cancelled, possibly due to timeout");
				return;
			}
			
			log.Error("Unhandled exception: ", ex);
		}

		/// <summary>
		/// Sends one Get or GetNext and reads only the first returned varbind. A reply whose value
		/// and hex value are both empty counts as an error, and so does a returned OID outside the
		/// queried one.
		/// </summary>
		private void ProcessRequest( SnmpJobDescription jobDescription, SnmpRequest request, SNMPQueryType queryType, SnmpResult result )
		{
			CheckCancellation();

			SNMPRequest snmpRequest = SetupRequest(session);
			snmpRequest.QueryType = queryType;
			snmpRequest.OIDs.Add(request.OID);
			SNMPResponse snmpResponse = snmpManager.Query(snmpRequest, false);

			if (snmpResponse.ErrorNumber == 0) {
				UpdateRequest(session, snmpResponse);

				if (string.IsNullOrEmpty(snmpResponse.OIDs[0].Value) &&
					string.IsNullOrEmpty(snmpResponse.OIDs[0].HexValue)) {
					result.ResultType = SnmpResultType.Error;
					result.ErrorMessage = "A value was not returned.";
					return;
				}

				if (AreRelatedOids(request.OID, snmpResponse.OIDs[0].OID)) {
					result.ResultType = SnmpResultType.Success;
					// Value is null-checked before the NUL characters are stripped; the result is
					// stored under the queried OID, not the returned one.
					result.OIDs.Add(new SnmpOID(request.OID, snmpResponse.OIDs[0].Value == null ? null : snmpResponse.OIDs[0].Value.Replace("\0", string.Empty), snmpResponse.OIDs[0].HexValue));
				}
				else {
					result.ResultType = SnmpResultType.Error;
					result.ErrorMessage = "The OID is not supported.";
				}
			}
			else {
				result.ResultType = SnmpResultType.Error;
				result.ErrorMessage = string.Format("{0}: {1}", snmpResponse.ErrorNumber, snmpResponse.ErrorDescription);

				// A timeout is recognised only by the error description text, compared after
				// trimming and ignoring case; the "number: description" message is kept either
				// way.
				if (snmpResponse.ErrorDescription.Trim().Equals("Timeout", StringComparison.InvariantCultureIgnoreCase)) {
					result.ResultType = SnmpResultType.Timeout;
				}
			}
		}

		/// <summary>
		/// Walks a subtree recursively: each batch is appended to result.OIDs, and the next query
		/// starts from the last OID added, so the recursion depth grows with the number of batches.
		/// Example: with root 1.3.6.1.2.1.2.2.1.2, the OID 1.3.6.1.2.1.2.2.1.2.5 is added, and
		/// 1.3.6.1.2.1.2.2.1.3.1 ends the walk.
		/// </summary>
		private void ProcessSubtreeRequest( SnmpJobDescription jobDescription, string rootOID, string lastOID, bool useGetBulk, SnmpResult result )
		{
			CheckCancellation();

			log.DebugFormat("GetBulk starting at {0}", lastOID);

			SNMPRequest request = SetupRequest(session);

			if (useGetBulk) {
				request.QueryType = SNMPQueryType.GetBulk;
			}
			else {
				request.QueryType = SNMPQueryType.GetNext;
			}

			request.OIDs.Add(lastOID);
			SNMPResponse response = snmpManager.Query(request, false);

			if (response.ErrorNumber == 0) {
				UpdateRequest(session, response);
				result.ResultType = SnmpResultType.Success;

				// An empty reply ends the walk; it counts as Error only if no value was collected
				// in an earlier batch.
				if (response.OIDs.Count == 0) {
					log.Debug("No values to process in the response.");

					if (result.OIDs.Count == 0)
						result.ResultType = SnmpResultType.Error;

					return;
				}

				foreach (COID oid in response.OIDs) {
					// Adding "." to the root stops the walk from taking sibling branches such as
					// root 1.2 matching 1.20. The check against lastOID ends the walk if the agent
					// returns the same OID again instead of moving forward.
					if (oid.OID.StartsWith(rootOID + ".") && (lastOID != oid.OID)) {
						lastOID = oid.OID;
						log.DebugFormat("{0} = {1}", oid.OID, oid.Value);
						result.OIDs.Add(new SnmpOID(oid.OID, oid.Value.Replace("\0", string.Empty), oid.HexValue));
					}
					else {
						log.DebugFormat("{0} does not fall under {1} - enumeration is complete.", oid.OID, rootOID);
						return;
					}
				}

				ProcessSubtreeRequest(jobDescription, rootOID, lastOID, useGetBulk, result);
			}
			else {
				result.ResultType = SnmpResultType.Error;
				result.ErrorMessage = string.Format("{0}: {1}", response.ErrorNumber, response.ErrorDescription);

				if (response.ErrorDescription.Trim().Equals("Timeout", StringComparison.InvariantCultureIgnoreCase)) {
					result.ResultType = SnmpResultType.Timeout;
				}
			}
		}

		/// <summary>
		/// Same walk as ProcessSubtreeRequest, but results go into Labels. Errors are only logged
		/// and ResultType is left untouched, so a failed label walk never changes a request's
		/// outcome.
		/// </summary>
		private void ProcessLabelRequest( SnmpJobDescription jobDescription, string rootOID, string lastOID, bool useGetBulk, SnmpResult result )
		{
			CheckCancellation();

			log.DebugFormat("GetBulk for labels starting at {0}", lastOID);

			SNMPRequest request = SetupRequest(session);

			if (useGetBulk) {
				request.QueryType = SNMPQueryType.GetBulk;
			}
			else {
				request.QueryType = SNMPQueryType.GetNext;
			}

			request.OIDs.Add(lastOID);
			SNMPResponse response = snmpManager.Query(request, false);

			if (response.ErrorNumber == 0) {
				UpdateRequest(session, response);

				if (response.OIDs.Count == 0) {
					log.Debug("No values to process in the response.");
					return;
				}

				foreach (COID oid in response.OIDs) {
					if (oid.OID.StartsWith(rootOID + ".") && (lastOID != oid.OID)) {
						lastOID = oid.OID;
						log.DebugFormat("{0} = {1}", oid.OID, oid.Value);
						result.Labels.Add(new SnmpOID(oid.OID, oid.Value.Replace("\0", string.Empty), oid.HexValue));
					}
					else {
						log.DebugFormat("{0} does not fall under {1} - label enumeration is complete.", oid.OID, rootOID);
						return;
					}
				}

				ProcessLabelRequest(jobDescription, rootOID, lastOID, useGetBulk, result);
			}
			else {
				log.WarnFormat("Error retrieving labels. {0}: {1}", response.ErrorNumber, response.ErrorDescription);
			}
		}

		/// <summary>
		/// Compares the dot-separated parts one by one, so the returned OID must equal the query or
		/// extend it. Example: query 1.3.6.1.2.1.1.1 and returned 1.3.6.1.2.1.1.1.0 split into 8
		/// and 9 parts; the first 8 match, so the result is true. A returned 1.3.6.1.2.1.1.10 fails
		/// at the last part, because "1" and "10" differ.
		/// </summary>
		private bool AreRelatedOids( string queryOid, string returnedOid )
		{
			if (queryOid.CompareTo(returnedOid) == 0)
				return true;

			string[] qoid = queryOid.Split('.');
			string[] roid = returnedOid.Split('.');

			if (qoid.Length > roid.Length)
				return false;

			for (int i = 0; i < qoid.Length; i++) {
				if (qoid[i].CompareTo(roid[i]) != 0)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Builds the template that every query is created from, so address, port, version, timeout
		/// and credentials are set once per job. SNMPTimeout is taken as seconds, so 5 gives a 5
		/// second timeout.
		/// </summary>
		private SNMPRequest CreateRequest( SnmpJobDescription jobDescription )
		{
			SNMPRequest snmpRequest = new SNMPRequest();

			snmpRequest.IPAddress = jobDescription.IPAddress;
			snmpRequest.SNMPVersion = SNMPUtility.MapSnmpVersion( jobDescription.SNMPVersion );
			snmpRequest.TargetPort = (int) jobDescription.SNMPPort;
			snmpRequest.Timeout = TimeSpan.FromSeconds(jobDescription.SNMPTimeout);
			// Sets how many rows each GetBulk asks for, which sets how many values each recursion
			// step of a walk can add.
			snmpRequest.MaxReps = 10;

			var credentialInfo = SerializationHelper<SnmpCredentialsV2>.FromXml(mJobDescriptionService.JobDescription.Credential.Data);

			// SNMPv3 uses user-based credentials: each IsPwd flag decides whether the stored
			// secret goes into the password field or the key field. Other versions use only the
			// community string.
			if (jobDescription.SNMPVersion == Core.Common.Models.SNMPVersion.SNMP3) {
				snmpRequest.SessionHandle.Username = credentialInfo.SNMPv3UserName;
				snmpRequest.SessionHandle.PrivacyType = SNMPUtility.MapPrivacyType(credentialInfo.SNMPv3PrivacyType);
				snmpRequest.SessionHandle.ContextName = credentialInfo.SnmpV3Context;

				if (credentialInfo.SNMPV3PrivKeyIsPwd)
					snmpRequest.SessionHandle.PrivacyPassword = credentialInfo.SNMPv3PrivacyPassword;
				else
					snmpRequest.SessionHandle.PrivacyKey = credentialInfo.SNMPv3PrivacyPassword;

				snmpRequest.SessionHandle.AuthType = SNMPUtility.MapAuthType(credentialInfo.SNMPv3AuthType);

				if (credentialInfo.SNMPV3AuthKeyIsPwd)
					snmpRequest.SessionHandle.AuthPassword = credentialInfo.SNMPv3AuthPassword;
				else
					snmpRequest.SessionHandle.AuthKey = credentialInfo.SNMPv3AuthPassword;
			}
			else {
				snmpRequest.Community = credentialInfo.CommunityString;
			}

			return snmpRequest;
		}

		/// <summary>
		/// For SNMPv3, replaces the session's handle with one built from the response, so requests
		/// made later from the session carry the state the agent returned. Other versions keep
		/// their handle unchanged.
		/// </summary>
		private void UpdateRequest( SNMPRequest request, SNMPResponse response )
		{
			if (request != null && response != null && request.SNMPVersion == 3) {
				request.SessionHandle = new CV3SessionHandle(response.SessionHandle);
			}
		}

		/// <summary>
		/// Gives each query its own request built from the session, so changing QueryType or OIDs
		/// on it leaves the template unchanged.
		/// </summary>
		private SNMPRequest SetupRequest( SNMPRequest session )
		{
			if (session == null)
				return null;

			return new SNMPRequest(session);
		}
	}

	/// <summary>
	/// One query from the job settings. RequestType picks Get, GetNext or a subtree walk; OIDLabel,
	/// when set, names a second subtree walked for labels.
	/// </summary>
	public class SnmpRequest
	{
		private string oid;
		private string oidLabel;
		private bool isTransform;
		private SnmpRequestType requestType;
		private Guid requestID;

		public string OID { get { return oid; } set { oid = value; } }
		public string OIDLabel { get { return oidLabel; } set { oidLabel = value; } }
		public SnmpRequestType RequestType { get { return requestType; } set { requestType = value; } }
		public Guid RequestID { get { return requestID; } set { requestID = value; } }
		public bool IsTransform { get { return isTransform; } set { isTransform = value; } }
		public string PropertyName { get; set; }
	}

	/// <summary>
	/// Settings deserialized from the job's XML configuration; SNMPPort and SNMPTimeout (in
	/// seconds) are copied into the session request by CreateRequest.
	/// </summary>
	public class SnmpJobDescription
	{
		private string ipAddress;
		private uint port;
		private int snmpTimeout;
		private SNMPVersion snmpVersion;
		private List<SnmpRequest> requests;

		public string IPAddress { get { return ipAddress; } set { ipAddress = value; } }
		public uint SNMPPort { get { return port; } set { port = value; } }
		public int SNMPTimeout { get { return snmpTimeout; } set { snmpTimeout = value; } }
		public SNMPVersion SNMPVersion { get { return snmpVersion; } set { snmpVersion = value; } }
		public List<SnmpRequest> Requests { get { return requests; } set { requests = value; } }
	}
}
