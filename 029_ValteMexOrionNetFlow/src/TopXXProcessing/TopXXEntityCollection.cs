/*
 * Aggregates NetFlow detail rows into per-node, per-interface entities keyed by a
 * converter-supplied aggregation key and a time bucket, and later returns the top entities for
 * flushing. AddData buckets rows by their receive and transmit interfaces, sums bytes and packets
 * into direction-specific counters, and keeps the busiest entries per interface. It then stores or
 * merges them into the node's buffered list under a lock. ExtractTopXXEntities picks the top
 * entries per interface by one of two algorithms and then either clears the buffer or ages it out,
 * under the same lock. The parameterless overloads read TopToAdd, FlushingMinuteInterval,
 * AggingMinuteInterval and FlushingAlgorithm, so these setters must be called before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.AutoFlushing;
using ValteMex.Orion.NetFlow.Interfaces;

namespace ValteMex.Orion.NetFlow.TopXXProcessing
{
    /// <summary>
    /// Buffers entities per node; T is the struct aggregation key, which every grouping below
    /// compares using its default equality.
    /// </summary>
    internal class TopXXEntityCollection<T> : ITopXXEntityCollection where T:struct
	{
	    private static readonly Log Log = new Log();
	    /// <summary>
	    /// Maps a node ID to that node's buffered entities; both a fresh batch and a merge group by
	    /// interface, key and start time, so each list holds one entity per such triple.
	    /// </summary>
	    private readonly Dictionary<int, List<TopXXTypedEntity<T>>> _entities = new Dictionary<int, List<TopXXTypedEntity<T>>>();
	    /// <summary>
	    /// Guards _entities in AddData and ExtractTopXXEntities.
	    /// </summary>
	    private readonly object _syncObject = new object();
	    private readonly ITopXXAggregationKeyConverter<T> _aggregationKeyConverter;
	    private readonly bool _hasAlternatingKey;
	    private string[] _aggregationKeyNames;
	    private string _tableName;
	    private string _aggregatorName;

	    public TopXXEntityCollection(ITopXXAggregationKeyConverter<T> aggregationKeyConverter)
	    {
	        _aggregationKeyConverter = aggregationKeyConverter;
	        // Read once from the converter here; later changes on the converter are not picked up,
	        // unlike TopToFlush, which is read on each call.
	        _hasAlternatingKey = aggregationKeyConverter.HasAlternatingKey;
	        _aggregationKeyNames = aggregationKeyConverter.AggregationKeyNames;
	        _tableName = aggregationKeyConverter.TableName;
	        _aggregatorName = aggregationKeyConverter.AggregatorName;
	    }
        
	    public void AddData(int nodeId, IEnumerable<NetFlowDetailRow> data)
	    {
	        // Passes TopToAdd; if it was never set it is 0, Take(0) yields nothing, and the call
	        // adds no new entries.
	        AddData(nodeId, data, TopToAdd);
	    }
        public void AddData(int nodeId, IEnumerable<NetFlowDetailRow> data, int topCount)
		{
            // beginTime is set only when debug logging is on, because only the timing logs read
            // it.
            DateTime beginTime = DateTime.MinValue;
            if(Log.IsDebugEnabled)
		    {
		        beginTime = DateTime.Now;
		        Log.DebugFormat("{0}.AddData - start extracting from entities", AggregatorName);
		    }

           // Receive side: each accountable row with a nonzero InterfaceIDRx is bucketed by
           // interface, key and interval, where FlushingMinuteInterval sets the bucket width, and
           // its bytes and packets are summed as long into the InTx counters. All other counters
           // are zero so that every query here has the same anonymous type, which the later Concat
           // calls and reassignments need.
           var rxRecords =
                from g in (from d in data
                           where d.InterfaceIDRx != 0 && _aggregationKeyConverter.IsFlowAccountable(d) // consider only rows, where direction matches
                           select new { d.InterfaceIDRx, AggregationKey = _aggregationKeyConverter.GetAggregationKey(d), Interval = TopXXUtils.GetIntervalFromDate(d.StartTime, FlushingMinuteInterval), d.TotalBytes, d.TotalPackets }
                          )
                group g by new { g.InterfaceIDRx, g.AggregationKey, g.Interval } into g
                select new
                {
                    InterfaceID = g.Key.InterfaceIDRx, 
                    g.Key.AggregationKey,
                    g.Key.Interval,
                    TotalInTxBytes = (long)g.Sum(d=>(long)d.TotalBytes),
                    TotalInRxBytes = (long)0,
                    TotalOutTxBytes = (long)0,
                    TotalOutRxBytes = (long)0,
                    TotalInTxPackets = (long)g.Sum(d=>(long)d.TotalPackets),
                    TotalInRxPackets=(long)0,
                    TotalOutTxPackets =(long)0,
                    TotalOutRxPackets = (long)0,

                }; // grouping data from NetFlowDetailRow on InterfaceIDRx for rx and doing aggregation

           // With an alternating key, each receive row is also counted under
           // GetAlternateAggregationKey, into the InRx counters instead of InTx.
           if (_hasAlternatingKey)
           {
               var rxRecordsReversed =
                  from g in (from d in data
                             where d.InterfaceIDRx != 0 && _aggregationKeyConverter.IsFlowAccountable(d) // consider only rows, where direction matches
                             select new { d.InterfaceIDRx, AggregationKey = _aggregationKeyConverter.GetAlternateAggregationKey(d), Interval = TopXXUtils.GetIntervalFromDate(d.StartTime, FlushingMinuteInterval), d.TotalBytes, d.TotalPackets }
                            )
                  group g by new { g.InterfaceIDRx, g.AggregationKey, g.Interval } into g
                  select new
                  {
                      InterfaceID = g.Key.InterfaceIDRx,
                      g.Key.AggregationKey,
                      g.Key.Interval,
                      TotalInTxBytes = (long)0,
                      TotalInRxBytes = (long)g.Sum(d => (long)d.TotalBytes),
                      TotalOutTxBytes = (long)0,
                      TotalOutRxBytes = (long)0,
                      TotalInTxPackets = (long)0,
                      TotalInRxPackets = (long)g.Sum(d => (long)d.TotalPackets),
                      TotalOutTxPackets = (long)0,
                      TotalOutRxPackets = (long)0,

                  }; // grouping data from NetFlowDetailRow on InterfaceIDRx for rx and doing aggregation

               // Regroups so a key reached both ways ends up in one record. For example, a
               // 100-byte row whose key and alternate key are both A gives one record with InTx
               // 100 and InRx 100. If its alternate key is B, it gives two records: A with InTx
               // 100 and B with InRx 100.
               rxRecords =
                  from g in rxRecords.Concat(rxRecordsReversed)
                  group g by new { g.InterfaceID, g.AggregationKey, g.Interval } into g
                  select new
                  {
                      g.Key.InterfaceID,
                      g.Key.AggregationKey,
                      g.Key.Interval,
                      TotalInTxBytes = (long)g.Sum(d => d.TotalInTxBytes),
                      TotalInRxBytes = (long)g.Sum(d => d.TotalInRxBytes),
                      TotalOutTxBytes = (long)0,
                      TotalOutRxBytes = (long)0,

                      TotalInTxPackets = (long)g.Sum(d => d.TotalInTxPackets),
                      TotalInRxPackets = (long)g.Sum(d => d.TotalInRxPackets),
                      TotalOutTxPackets = (long)0,
                      TotalOutRxPackets = (long)0,
                  };
           }

           // Transmit side mirrors the receive side on InterfaceIDTx, filling the Out counters. A
           // row with both interface IDs nonzero counts once under each interface, as In on one
           // and Out on the other.
           var txRecords =
				from g in (from d in data
						   where d.InterfaceIDTx != 0 && _aggregationKeyConverter.IsFlowAccountable(d) // rows with one InterfaceIDTx can be in the data feed to NetflowProcessing from mulitple rows if exporter is configured to export flows for mulitiple faces (even for flows that have ingress or egress interface in fact). Aggregate data from NetflowDetailRow to be with unique Direction+Protocol+ports for each InterfaceIDTx, so they can be inserted into db for processing on. See FB 254191.
						   select new { d.InterfaceIDTx, AggregationKey = _aggregationKeyConverter.GetAggregationKey(d), Interval = TopXXUtils.GetIntervalFromDate(d.StartTime, FlushingMinuteInterval), d.TotalBytes, d.TotalPackets }
						  ) 
				group g by new{ g.InterfaceIDTx, g.AggregationKey, g.Interval } into g
				select new 
				{ 
                    InterfaceID = g.Key.InterfaceIDTx, 
                    g.Key.AggregationKey,
                    g.Key.Interval,
                    TotalInTxBytes = (long)0,
                    TotalInRxBytes = (long)0,
                    TotalOutTxBytes = (long)g.Sum(d=>(long)d.TotalBytes),
                    TotalOutRxBytes = (long)0,
                    TotalInTxPackets = (long)0,
                    TotalInRxPackets = (long)0,
                    TotalOutTxPackets = (long)g.Sum(d=>(long)d.TotalPackets),
                    TotalOutRxPackets=(long)0
				}; // grouping data from NetFlowDetailRow on InterfaceIDTx for tx and doing aggregation

           // Alternate-key pass for transmit rows, summed into OutRx instead of OutTx.
           if (_hasAlternatingKey)
           {
               var txRecordsReversed =
                  from g in (from d in data
                             where d.InterfaceIDTx != 0 && _aggregationKeyConverter.IsFlowAccountable(d) // rows with one InterfaceIDTx can be in the data feed to NetflowProcessing from mulitple rows if exporter is configured to export flows for mulitiple faces (even for flows that have ingress or egress interface in fact). Aggregate data from NetflowDetailRow to be with unique Direction+Protocol+ports for each InterfaceIDTx, so they can be inserted into db for processing on. See FB 254191.
                             select new { d.InterfaceIDTx, AggregationKey = _aggregationKeyConverter.GetAlternateAggregationKey(d), Interval = TopXXUtils.GetIntervalFromDate(d.StartTime, FlushingMinuteInterval), d.TotalBytes, d.TotalPackets }
                            )
                  group g by new { g.InterfaceIDTx, g.AggregationKey, g.Interval } into g
                  select new
                  {
                      InterfaceID = g.Key.InterfaceIDTx,
                      g.Key.AggregationKey,
                      g.Key.Interval,
                      TotalInTxBytes = (long)0,
                      TotalInRxBytes = (long)0,
                      TotalOutTxBytes = (long)0,
                      TotalOutRxBytes = (long)g.Sum(d => (long)d.TotalBytes),
                      TotalInTxPackets = (long)0,
                      TotalInRxPackets = (long)0,
                      TotalOutTxPackets = (long)0,
                      TotalOutRxPackets = (long)g.Sum(d => (long)d.TotalPackets)
                  }; // grouping data from NetflowDetailRow on InterfaceIDTx for tx and doing aggregation

               // Same regrouping as for the receive side, so each transmit key and interval yields
               // one record.
               txRecords =
                  from g in txRecords.Concat(txRecordsReversed)
                  group g by new { g.InterfaceID, g.AggregationKey, g.Interval } into g
                  select new
                  {
                      g.Key.InterfaceID,
                      g.Key.AggregationKey,
                      g.Key.Interval,
                      TotalInTxBytes = (long)0,
                      TotalInRxBytes = (long)0,
                      TotalOutTxBytes = (long)g.Sum(d => d.TotalOutTxBytes),
                      TotalOutRxBytes = (long)g.Sum(d => d.TotalOutRxBytes),
                      TotalInTxPackets = (long)0,
                      TotalInRxPackets = (long)0,

                      TotalOutTxPackets = (long)g.Sum(d => d.TotalOutTxPackets),
                      TotalOutRxPackets = (long)g.Sum(d => d.TotalOutRxPackets),
                  };
           }

           // The deferred queries run only here, and data is enumerated once per sub-query, up to
           // four times. Rx and tx records for the same interface, key and interval combine into
           // one entity. Per interface, entities are ordered by TotalPackets and only topCount
           // survive, counted across all intervals in the batch rather than per interval. For
           // example, packets 50, 30 and 10 with topCount 2 keep 50 and 30. The result is then
           // ordered by InterfaceID.
           var list = (from m in rxRecords.Concat(txRecords)
						group m by m.InterfaceID into g 
						from s in (from i in g
                                   group i by new { i.AggregationKey, i.Interval } into k 
							       select CreateEntity(_hasAlternatingKey, g.Key, k.Key.AggregationKey, TopXXUtils.GetDateFromInterval(k.Key.Interval, FlushingMinuteInterval), k.Sum(d=>d.TotalInTxBytes), k.Sum(d=>d.TotalInRxBytes), k.Sum(d=>d.TotalOutTxBytes), k.Sum(d=>d.TotalOutRxBytes), k.Sum(d=>d.TotalInTxPackets), k.Sum(d=>d.TotalInRxPackets), k.Sum(d=>d.TotalOutTxPackets), k.Sum(d=>d.TotalOutRxPackets))
                                   into e
                                   orderby e.TotalPackets descending
                                   select e
                           ).Take(topCount)
						select s).OrderBy(g=>g.InterfaceID).ToList();
	        if (Log.IsDebugEnabled)
	        {
                DateTime endTime = DateTime.Now;
                Log.DebugFormat("{0}.AddData - finished extracted {1} entities [took {2}ms]", AggregatorName, list.Count, (endTime - beginTime).TotalMilliseconds);
		        // Reset so the second timing log measures only the lock and merge.
		        beginTime = DateTime.Now;
	        }
		    lock (_syncObject)
		    {
		        // The first batch for a node is copied into a new list; later batches are merged
		        // with the existing list by MergeTopXX, and the node's list reference is replaced.
		        _entities[nodeId] = (_entities.ContainsKey(nodeId)) ? MergeTopXX(nodeId, list) : new List<TopXXTypedEntity<T>>(list);
		    }
            if (Log.IsDebugEnabled)
		    {
		        var endTime = DateTime.Now;
                Log.DebugFormat("{0}.AddData - finished, now node contains {1} endpoints [took {2}ms]", AggregatorName, _entities[nodeId].Count, (endTime - beginTime).TotalMilliseconds);
		    }
		}

        public IEnumerable<ITopXXEntity> ExtractTopXXEntities()
	    {
	        // Uses the converter's TopEntitiesToFlush together with the configured aging interval
	        // and algorithm.
	        return ExtractTopXXEntities(TopToFlush, AggingMinuteInterval, FlushingAlgorithm);
	    }

	    public IEnumerable<ITopXXEntity> ExtractTopXXEntities(int topToFlush, int aggingMinuteInterval, FlushingAlgorithm flushingAlgorithm)
	    {
            IEnumerable<ITopXXEntity> res;
            // One timestamp serves as the reference for both selection and aging, and as the start
            // of the timing log; it is taken before waiting on the lock.
            DateTime endTime = DateTime.Now;
		    lock (_syncObject)
		    {
		        switch (flushingAlgorithm)
		        {
		            case FlushingAlgorithm.EachIntervalSeparately:
		            {
		                // EachIntervalSeparately takes the entities from every node that pass
		                // TimeCondition and groups them by InterfaceID alone, so equal IDs from
		                // different nodes share a group. It keeps the topToFlush largest by
		                // TotalBytes in each group.
		                res = (from v in _entities.SelectMany(s => s.Value.Where(w=>TopXXUtils.TimeCondition(FlushingMinuteInterval,flushingAlgorithm,w.StartTime, endTime)))
                              group v by v.InterfaceID into g 
                              from s in (from o in
                                        (from k in g orderby k.TotalBytes descending select k).Take(topToFlush)
                                         select o)
                              select (ITopXXEntity)s).ToList();
		                break;
		            }
		            case FlushingAlgorithm.LastIntervalFromBuffer:
		            {
                        // LastIntervalFromBuffer ranks each interface and key by the TotalBytes
                        // summed over the whole buffer, whatever the time, then joins that rank
                        // onto the entities passing TimeCondition. For example, key A with three
                        // buffered entries of 100 bytes (rank 300) outranks key B with one entry
                        // of 250, even when A's current entry is the smaller one.
                        var r = from tops in (from k in _entities.SelectMany(s => s.Value)
                                              group k by k.InterfaceID into g 
                                              from t in (from k2 in g
                                                         group k2 by k2.AggregationKey into g2 
                                                         select new { InterfaceID = g.Key, AggregationKey = g2.Key, rank = g2.Sum(o => o.TotalBytes) })
                                              select t)
                         join endp in _entities.SelectMany(s => s.Value).Where(w => TopXXUtils.TimeCondition(FlushingMinuteInterval, flushingAlgorithm,w.StartTime, endTime))
                             on new{ tops.InterfaceID, tops.AggregationKey } equals new { endp.InterfaceID, endp.AggregationKey }
                             select new { tops.rank, endp };

                        // Per interface, orders by the buffer-wide rank, breaks ties by the
                        // entry's own bytes, and keeps topToFlush.
                        res = (from s in r
                               group s by s.endp.InterfaceID into g
                               from k in (from k2 in g orderby k2.rank descending, k2.endp.TotalBytes descending 
                                          select k2).Take(topToFlush)
                               select (ITopXXEntity)k.endp).ToList();
                        break;
                    }
                    default:
		                // Any other algorithm value throws here, before the buffer is changed.
		                throw new ArgumentException("flushingAlgorithm");
		        }

		        if (flushingAlgorithm == FlushingAlgorithm.EachIntervalSeparately)
		        {
		            // Empties the whole buffer, node keys included.
		            _entities.Clear();
		        }
		        else {
		            foreach (var e in _entities)
		            {
		                var lst = e.Value;
		                // Drops entries older than aggingMinuteInterval minutes; the int cast
		                // truncates the age. With a limit of 60, an age of 60.9 minutes counts as
		                // 60 and stays, while 61.2 counts as 61 and is removed. Node keys stay
		                // even if their lists become empty.
		                lst.RemoveAll(w => (int)(endTime - w.StartTime).TotalMinutes > aggingMinuteInterval);
		            }
		        }
			}
			if(Log.IsDebugEnabled)
    			Log.DebugFormat("{0} - Finished Extracting Top [{2}] entities, [{3}] entities remained in collection. [Extracting took {1}ms]", AggregatorName, (DateTime.Now-endTime).TotalMilliseconds, res.Count(), _entities.SelectMany(s => s.Value).Count());
	        return res;
	    }

	   public object[] ConvertAggregationKeyToDBColumns(object aggregationKey)
	    {
            // Delegates to the converter, which maps a key to its database column values.
            return _aggregationKeyConverter.GetDatabaseAggregationKey(aggregationKey);
        }

        /// <summary>
        /// Setters are public but getters are private, so these values are configured from outside
        /// and read only inside this class.
        /// </summary>
        public int TopToAdd { private get; set; }
        public int AggingMinuteInterval { private get; set; }
        /// <summary>
        /// Width of the time bucket used by AddData; it is also passed to TimeCondition during
        /// extraction.
        /// </summary>
        public int FlushingMinuteInterval { private get; set; }
        public FlushingAlgorithm FlushingAlgorithm { private get; set; }


        public string[] AggregationKeyNames
        {
            get { return _aggregationKeyNames; }
        }

        private int TopToFlush 
        {
            // Read from the converter on every call rather than cached.
            get { return _aggregationKeyConverter.TopEntitiesToFlush; }
        }
        
        public string TableName
        {
            get { return _tableName; }
        }

        public DateTime LatestDbStatsUpdate { get; set; }

        public string AggregatorName
        {
            get { return _aggregatorName; }
        }

        public bool HasAlternatingAggregatingKey
        {
            get { return _hasAlternatingKey; }
        }

	    public IEnumerator<ITopXXEntity> GetEnumerator()
		{
		    // Lazily yields every buffered entity across all nodes, reading the live lists.
		    foreach (var entity in _entities.SelectMany(v => v.Value))
		        yield return entity;
		}
        
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		/// <summary>
		/// Builds one entity from summed counters. Both branches set identical fields; only the
		/// concrete type depends on whether the key alternates.
		/// </summary>
		private static TopXXTypedEntity<T> CreateEntity(bool hasAlternatingKey, int interfaceId, T aggregationKey, DateTime startDate, long totalInTxBytes, long totalInRxBytes, long totalOutTxBytes, long totalOutRxBytes, long totalInTxPackets, long totalInRxPackets, long totalOutTxPackets, long totalOutRxPackets)
		{
		    TopXXTypedEntity<T> res;
		    if (hasAlternatingKey)
		    {
		        // With an alternating key the bidirectional type is created; otherwise the plain
		        // TopXXEntity is created.
		        res = new TopXXBydirectionalEntity<T>
		        {
		            InterfaceID = interfaceId,
		            AggregationKey = aggregationKey,
		            StartTime = startDate,

		            TotalInTxBytes = totalInTxBytes,
		            TotalInRxBytes = totalInRxBytes,
		            TotalOutTxBytes = totalOutTxBytes,
		            TotalOutRxBytes = totalOutRxBytes,
		            TotalInTxPackets = totalInTxPackets,
		            TotalInRxPackets = totalInRxPackets,
		            TotalOutTxPackets = totalOutTxPackets,
		            TotalOutRxPackets = totalOutRxPackets,
		        };
		    }
		    else
		    {
		        res = new TopXXEntity<T>
		        {
		            InterfaceID = interfaceId,
		            AggregationKey = aggregationKey,
		            StartTime = startDate,

		            TotalInTxBytes = totalInTxBytes,
		            TotalInRxBytes = totalInRxBytes,
		            TotalOutTxBytes = totalOutTxBytes,
		            TotalOutRxBytes = totalOutRxBytes,
		            TotalInTxPackets = totalInTxPackets,
		            TotalInRxPackets = totalInRxPackets,
		            TotalOutTxPackets = totalOutTxPackets,
		            TotalOutRxPackets = totalOutRxPackets,
		        };
		    }
		    return res;
		}

	    /// <summary>
	    /// Called from AddData inside the lock. The old and new entries are regrouped by interface,
	    /// key and start time, and their counters are summed. Because StartTime is part of the key,
	    /// Max simply returns that time. The merged list is not trimmed back to topCount, so a node
	    /// can buffer more entries than a single AddData call keeps.
	    /// </summary>
	    private List<TopXXTypedEntity<T>> MergeTopXX(int nodeID, List<TopXXTypedEntity<T>> entitiesToMerge)
	    {
	        var entities = _entities[nodeID];
            var mergedList= (from s in entities.Concat(entitiesToMerge)
                             group s by new { s.InterfaceID, s.AggregationKey, s.StartTime } into s
                             select CreateEntity(_hasAlternatingKey, s.Key.InterfaceID, s.Key.AggregationKey,
                                                s.Max(a=>a.StartTime),
                                                s.Sum(a => a.TotalInTxBytes),
                                                s.Sum(a => a.TotalInRxBytes),
                                                s.Sum(a => a.TotalOutTxBytes),
                                                s.Sum(a => a.TotalOutRxBytes),
                                                s.Sum(a => a.TotalInTxPackets),
                                                s.Sum(a => a.TotalInRxPackets),
                                                s.Sum(a => a.TotalOutTxPackets),
                                                s.Sum(a => a.TotalOutRxPackets))).ToList();
                return mergedList;
        }

    }
}
