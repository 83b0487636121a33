/*
 * Process-wide, lazily created cache of one-time discovery job results, keyed by job ID. One lock
 * object guards both creation of the instance and dictionary access in the lookup, add, remove and
 * cleanup methods.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Discovery
{
	public class DiscoveryResultCache
	{
		private static readonly Log log = new Log();

		private static volatile DiscoveryResultCache instance;

		private static readonly object syncRoot = new object();

		private Dictionary<Guid, DiscoveryResultItem> results;

		public static DiscoveryResultCache Instance
		{
			get
			{
				// The volatile read lets the common path skip the lock. The second null check
				// inside the lock stops two threads from each creating an instance.
				if (instance != null)
				{
					return instance;
				}
				lock (syncRoot)
				{
					if (instance == null)
					{
						instance = new DiscoveryResultCache();
					}
				}
				return instance;
			}
		}

		private DiscoveryResultCache()
		{
			Reset();
		}

		internal void Reset()
		{
			results = new Dictionary<Guid, DiscoveryResultItem>();
		}

		public bool TryGetResultItem(Guid jobId, out DiscoveryResultItem resultItem)
		{
			if (jobId == Guid.Empty)
			{
				throw new ArgumentException("jobId is empty");
			}
			lock (syncRoot)
			{
				if (!results.ContainsKey(jobId))
				{
					resultItem = null;
					return false;
				}
				resultItem = results[jobId];
				return true;
			}
		}

		public bool AddOrReplaceResult(DiscoveryResultItem resultItem)
		{
			if (resultItem == null)
			{
				throw new ArgumentNullException("resultItem");
			}
			bool arg = false;
			lock (syncRoot)
			{
				// Returns true when an existing result for the same job was replaced, and false
				// when the item is new.
				if (results.ContainsKey(resultItem.JobId))
				{
					arg = true;
				}
				results[resultItem.JobId] = resultItem;
				return arg;
			}
		}

		public bool RemoveResult(Guid jobId)
		{
			lock (syncRoot)
			{
				if (results.ContainsKey(jobId))
				{
					results.Remove(jobId);
					return true;
				}
				return false;
			}
		}

		public void CrearOldResults(TimeSpan maximalAge)
		{
			List<Guid> oldKeys = new List<Guid>();
			lock (syncRoot)
			{
				// Keys are collected first and removed after the loop, because removing from a
				// Dictionary while enumerating its keys throws. Only ages strictly greater than
				// maximalAge are dropped.
				foreach (Guid key in results.Keys)
				{
					if (results[key].Age > maximalAge)
					{
						oldKeys.Add(key);
					}
				}
				oldKeys.ForEach(delegate(Guid id)
				{
					results.Remove(id);
				});
			}
			// Logging happens after the lock is released, which keeps the lock held for a short
			// time.
			if (oldKeys.Count > 0)
			{
				oldKeys.ForEach(delegate(Guid id)
				{
					log.WarnFormat("One time job result with ID {0} was removed because storage permition expired.", id);
				});
			}
		}
	}
}
