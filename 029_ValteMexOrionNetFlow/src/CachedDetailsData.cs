using System;
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.AutoFlushing;
using System.Collections.Generic;


namespace ValteMex.Orion.NetFlow
{
	/// <summary>
	/// Details data cache.
	/// </summary>
	internal class CachedDetailsData
	{
		/// <summary>
		/// NodeID.
		/// </summary>
		private readonly int _nodeID;
		/// <summary>
		/// Interval (in minutes).
		/// </summary>
		private readonly int _interval;
		/// <summary>
		/// SyncRoot.
		/// </summary>
		private readonly object _sync;
		/// <summary>
		/// Data.
		/// </summary>
		private Dictionary<NetFlowDetailRow, NetFlowDetailRow> _data;

		/// <summary>
		/// Client object states: NodeID -> Interval -> client count
		/// </summary>
		private static Dictionary<Int32, Dictionary<Int32, Int32>> _objectStates = new Dictionary<int, Dictionary<Int32, Int32>>();

		/// <summary>
		/// Raised around a flush so listeners can act before and after the data is written.
		/// </summary>
		public event EventHandler<EventArgs> BeginFlushEvent;
		public event EventHandler<EventArgs> FinishFlushEvent;

		/// <summary>
		/// Client object count
		/// -1: no client; 0: released; 1: client
		/// </summary>
		private Int32 _objectState = -1;

		/// <summary>
		/// notify cache that client is created
		/// </summary>
		private void ObjectCreated()
		{
			// The static table is shared by all instances; every read and write of it happens
			// under this lock.
			lock (_objectStates)
			{
				Dictionary<Int32, int> intervals;
				//create object list
				if (!_objectStates.TryGetValue(NodeID, out intervals))
				{
					intervals = new Dictionary<Int32, int>();
					_objectStates[NodeID] = intervals;
				}
				//add object for this NodeID and Interval
				if (!intervals.ContainsKey(Interval))
				{
					intervals.Add(Interval, 1);
				}
				else
				{
					intervals[Interval] += 1;
				}
				// Marks this instance as counted so ObjectReleased and the finalizer decrement it
				// only once.
				_objectState = 1;
			}
		}

		/// <summary>
		/// notify cache that client is released
		/// </summary>
		public static void ObjectReleased(CachedDetailsData item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			//not a living object
			if (item._objectState == -1)
			{
				return;
			}

			lock (_objectStates)
			{
				// State is checked and changed under the lock, so one item is decremented only once.
				if (item._objectState == 1)
				{
					item._objectState = 0;
				}
				else
				{
					return;
				}

				Dictionary<Int32, int> intervals;
				//has living object for this node
				if (_objectStates.TryGetValue(item.NodeID, out intervals) && intervals.ContainsKey(item.Interval))
				{
					//no more object for this interval, remove interval
					if (intervals[item.Interval] == 1)
					{
						intervals.Remove(item.Interval);
					}
					else
					{
						intervals[item.Interval] -= 1;
					}
				}
			}
		}

		/// <summary>
		/// Find the oldest live interval
		/// </summary>
		/// <returns>Minutes</returns>
		public static int GetOldestLiveInterval(int nodeid)
		{
			// -1 means no live interval for the node; otherwise the smallest interval in minutes,
			// e.g. {5, 1, 15} gives 1.
			Int32 oldestInterval = -1;

			lock (_objectStates)
			{
				Dictionary<Int32, int> intervals;
				if (_objectStates.TryGetValue(nodeid, out intervals))
				{
					foreach (KeyValuePair<Int32, int> pair in intervals)
					{
						if (oldestInterval == -1 || pair.Key < oldestInterval)
						{
							oldestInterval = pair.Key;
						}
					}
				}
			}
			return oldestInterval;
		}

		/// <summary>
		/// Gets SyncRoot. Readonly property.
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return _sync;
			}
		}

		/// <summary>
		/// Gets NodeID. Readonly property.
		/// </summary>
		public int NodeID
		{
			get
			{
				return _nodeID;
			}
		}

		/// <summary>
		/// Gets Interval. Readonly property.
		/// </summary>
		public int Interval
		{
			get
			{
				return _interval;
			}
		}

		private static readonly Int32 FlowSize = ReceiverApp.FlowCacheInitialSize;

		/// <summary>
		/// Initializes a new instance of the CachedDetailsData class.
		/// </summary>
		/// <param name="nodeID">NodeID.</param>
		/// <param name="interval">Traffic aggregation interval.</param>
		/// <param name="sync">SyncRoot.</param>
		public CachedDetailsData(int nodeID, int interval, object sync)
		{
			this._nodeID = nodeID;
			this._interval = interval;
			this._sync = sync;
			// Pre-sized to avoid rehashing as flows arrive.
			this._data = new Dictionary<NetFlowDetailRow, NetFlowDetailRow>(FlowSize);

			ObjectCreated();
		}

		/// <summary>
		/// Safety net for instances never released explicitly; runs on the finalizer thread and
		/// takes the static lock.
		/// </summary>
		~CachedDetailsData()
		{
			//if this object is necessary but does not notice the cache before collecting
			if (_objectState == 1)
			{
				ObjectReleased(this);
			}
		}

		/// <summary>
		/// Gets DetailsData. Readonly property.
		/// </summary>
		public IDictionary<NetFlowDetailRow, NetFlowDetailRow> DetailsData
		{
			get
			{
				return _data;
			}
		}

		/// <summary>
		/// Add a record to data row.
		/// </summary>
		/// <param name="newRow">A new row to add</param>
		/// <returns>Row count</returns>
		public int Add(NetFlowDetailRow newRow)
		{
			NetFlowDetailRow existing;
			// Duplicate flows, by the row's own equality, are merged by summing packets and bytes
			// instead of adding a second row.
			if (_data.TryGetValue(newRow, out existing))
			{
				existing.TotalPackets += newRow.TotalPackets;
				existing.TotalBytes += newRow.TotalBytes;
			}
			else
			{
				_data.Add(newRow, newRow);
			}
			return _data.Count;
		}

		/// <summary>
		/// Clear all rows.
		/// </summary>
		public void Clear()
		{
			_data.Clear();
			// After Clear the instance is unusable; Add and DetailsData would then see null.
			_data = null;
		}

		/// <summary>
		/// Fire BeginFlushEvent.
		/// </summary>
		public void FireBeginFlush()
		{
			if (BeginFlushEvent != null)
			{
				BeginFlushEvent(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Fire FinishFlushEvent.
		/// </summary>
		public void FireFinishFlush()
		{
			if (FinishFlushEvent != null)
			{
				FinishFlushEvent(this, EventArgs.Empty);
			}
		}
	}
}
