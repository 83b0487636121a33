/*
 * Collects per-request timing data: a stopwatch started on construction, a request ID, and a list
 * of SQL, SWQL and business-layer calls with their durations. The instance is stored in and
 * fetched from HttpContext.Items and appended to under a private lock. It is turned into JSON that
 * reports total time, query count and the query list, and the list is shrunk if serialization
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Script.Serialization;
using ValteMex.Orion.Web.Helpers;
using ValteMex.Logging;

namespace ValteMex.Orion.Web.Hubble
{
	public class HubbleData
	{
		// This is the cache key that will identify all requests in HttpContext.Current.Items (each page request gets it's own HC.Current).
		// To load, employ the static 'LoadFromContext'
		// To save, call the instance method 'SaveToContext'.
		private const string _cacheKey = "HubbleData";
		private const int MaxQueryCount = 100;

		private static readonly Log _log = new Log();
		/// <summary>
		/// Shared by the Add methods and ToJson, so no entry is added while serialization or
		/// trimming runs.
		/// </summary>
		private readonly object _lock;

		public HubbleData()
		{
			RequestId = Guid.NewGuid();
			RequestTimer = System.Diagnostics.Stopwatch.StartNew();
			SqlQueries = new List<QueryMetaData>();
			_lock = new object();
		}

		public System.Diagnostics.Stopwatch RequestTimer { get; set; }
		public List<QueryMetaData> SqlQueries { get; set; }
		public Guid RequestId { get; private set; }

		/// <summary>
		/// Returns null when there is no context, no entry under the key, or an entry of another
		/// type.
		/// </summary>
		public static HubbleData LoadFromContext(HttpContext context)
		{
			if (context == null) { return null; }
			var hubbleDataHolder = context.Items[_cacheKey] as HubbleData;

			return hubbleDataHolder;
		}

		public void SaveToContext(HttpContext context)
		{
			context.Items[_cacheKey] = this;
		}

		public void Stop()
		{
			RequestTimer.Stop();
		}

		public string ToJson()
		{
			lock (_lock)
			{
				var hubbleData = new Dictionary<string, object>();
				// TotalTime reads the stopwatch now, so without a prior Stop it is the time up to
				// this call. SqlQueryCount is fixed here, so after 250 entries are trimmed to 100
				// it still reports 250.
				hubbleData["TotalTime"] = RequestTimer.ElapsedMilliseconds;
				hubbleData["SqlQueryCount"] = SqlQueries.Count;
				hubbleData["SqlQueries"] = SqlQueries;

				var json = TrySerialize(hubbleData);

				if (json != null)
					return json;

				// Remove StackTrace to reduce size/complexity
				_log.WarnFormat("Unable to serialize hubble data.  Removing StackTraces and trying again.");
				// This blanks the stack traces on the stored entries themselves, so they stay lost
				// for later calls.
				SqlQueries.ForEach(md => md.StackTrace = string.Empty);

				json = TrySerialize(hubbleData);

				if (json != null)
					return json;

				// Limit to first X
				_log.WarnFormat("Unable to serialize hubble data.  Removing all but the first {0} queries and trying again.", MaxQueryCount);
				// Only entries past MaxQueryCount are dropped: 250 entries keep the first 100,
				// while 80 entries are left as they are.
				if (SqlQueries.Count > MaxQueryCount)
					SqlQueries.RemoveRange(MaxQueryCount, SqlQueries.Count - MaxQueryCount);

				json = TrySerialize(hubbleData);

				if (json != null)
					return json;

				_log.WarnFormat("Still unable to serialize hubble data.  Giving up at this point and returning empty JSON.");
				return "{}";
			}
		}

		private static string TrySerialize(Dictionary<string, object> data)
		{
			// Only InvalidOperationException, which JavaScriptSerializer raises for example when
			// output exceeds MaxJsonLength, turns into null; other exceptions propagate.
			try
			{
				return new JavaScriptSerializer().Serialize(data);
			}
			catch (InvalidOperationException)
			{
				return null;
			}
		}

		public void AddSqlQuery(string sql, string sqlParams, TimeSpan queryTime, string origin, string stackTrace)
		{
			// QueryTime is milliseconds as a double: 15,000 ticks become 1.5.
			var queryMetaData = new QueryMetaData
			{
				Sql = sql,
				SqlParams = sqlParams,
				QueryType = "SQL",
				QueryTime = queryTime.Ticks / (double)TimeSpan.TicksPerMillisecond,
				Origin = origin,
				StackTrace = stackTrace
			};

			lock (_lock)
			{
				SqlQueries.Add(queryMetaData);
			}
		}

		public void AddSwqlQuery(string swql, string sqlParams, TimeSpan queryTime, string origin, string stackTrace)
		{
			var queryMetaData = new QueryMetaData
			{
				Sql = swql,
				SqlParams = sqlParams,
				QueryType = "SWQL",
				QueryTime = queryTime.Ticks / (double)TimeSpan.TicksPerMillisecond,
				Origin = origin,
				StackTrace = stackTrace
			};

			lock (_lock)
			{
				SqlQueries.Add(queryMetaData);
			}
		}

		public void AddBusinessLayerCall(string operationName, TimeSpan elapsedTime, string origin)
		{
			// Skips the innermost 10 frames and includes file and line data where symbols allow.
			var stackTrace = new System.Diagnostics.StackTrace(skipFrames: 10, fNeedFileInfo: true);

			// Build query meta data
			var queryMetaData = new QueryMetaData
			{
				Sql = operationName,
				SqlParams = string.Empty,
				QueryType = "BL",
				QueryTime = elapsedTime.Ticks / (double)TimeSpan.TicksPerMillisecond,
				Origin = origin,
				StackTrace = stackTrace.ToString()
			};

			lock (_lock)
			{
				SqlQueries.Add(queryMetaData);
			}
		}
	}
}
