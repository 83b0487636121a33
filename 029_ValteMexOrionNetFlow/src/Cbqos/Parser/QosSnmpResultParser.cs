/*
 * Turns the raw SNMP results of one CBQoS poll into a QosResult that holds the class map, policy
 * map and service policy definitions, a tree of policy map and class map instances, and byte
 * counters grouped by policy root. BuildResult runs the steps in order: it checks the results,
 * wraps them in an SnmpResultGroup, and parses the three definition dictionaries. It then builds
 * the instance tree from those dictionaries and reads the counters through that tree. Each parser
 * pairs rows of several SNMP tables by position, so any table set with unequal row counts makes
 * its parser return null. BuildResult then returns null too, as it does for any invalid counter
 * row. The requests object given to the constructor supplies the request list and the config index
 * request that decides support.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using ValteMex.Logging;
using ValteMex.Orion.NetFlow.Cbqos;
using ValteMex.Orion.NetFlow.SNMP;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.CBQoS.Parser
{
	internal class QosSnmpResultParser
	{
        private static Log log = new Log();

        /// <summary>
        /// Used twice: AllRequests maps results to their requests in BuildResult, and
        /// ConfigIndexRequest.RequestID picks out the support indicator in IsCbqosSupported.
        /// </summary>
        private readonly SnmpCbqosRequests requests;

        /// <summary>
        /// One row of the objects table, kept only for policy map and class map types. ConfigIndex
        /// is a key into the policy map or class map definition dictionary. ParentObjectsIndex
        /// links to the ObjectsIndex of the parent within the same PolicyIndex.
        /// </summary>
        private class QosObjectInfo
        {
            public uint PolicyIndex { get; private set; }

            public uint ObjectsIndex { get; private set; }

            public uint ConfigIndex { get; private set; }

            public QosObjectsType ObjectsType { get; private set; }

            public uint ParentObjectsIndex { get; private set; }

            
            public QosObjectInfo(uint policyIndex, uint objectsIndex, uint configIndex, QosObjectsType objectsType, uint parentObjectsIndex)
            {
                PolicyIndex = policyIndex;
                ObjectsIndex = objectsIndex;
                ConfigIndex = configIndex;
                ObjectsType = objectsType;
                ParentObjectsIndex = parentObjectsIndex;
            }
        }



        public QosSnmpResultParser(SnmpCbqosRequests requests)
        {
            this.requests = requests;
        }

        /// <summary>
        /// Throws ArgumentNullException for null jobResults. Returns null for empty or unsupported
        /// results, for inconsistent tables and for any invalid counter row. Parse failures,
        /// unknown config indexes and undefined traffic directions surface as exceptions from the
        /// helper methods and are not caught here.
        /// </summary>
        public QosResult BuildResult(int nodeId, SnmpJobResults jobResults)
        {
            if (jobResults == null)
                throw new ArgumentNullException("jobResults");

            if (jobResults.Results == null || jobResults.Results.Count == 0)
            {
                log.DebugFormat("Received empty CBQoS result for NodeID={0}.", nodeId);
                return null;
            }

            if (!IsCbqosSupported(jobResults))
            {
                log.DebugFormat("Device indicated CBQoS is not supported, NodeID={0}.", nodeId);
                return null;
            }

	        log.DebugFormat("Building CBQoS results, for SNMP poll from NodeID {0}. Result count: {1}, timestamp: {2}.", nodeId, jobResults.Results.Count, jobResults.RetrieveTime);

            // Every parser below looks up its tables in this group by request OID.
            var snmpResults = new SnmpResultGroup(this.requests.AllRequests, jobResults);

			var classMapDefinitions = ParseClassMapDefinitions(snmpResults);
			var policyMapDefinitions = ParsePolicyMapDefinitions(snmpResults);
			var policyRoots = ParsePolicyRoots(snmpResults);

            // All three dictionaries are needed; an empty dictionary is still valid, and only null
            // (mismatched row counts) stops the build.
            if (classMapDefinitions == null || policyMapDefinitions == null || policyRoots == null)
                return null;

			// The PolicyRoot objects passed here are the same references later placed in the
			// configuration. The instance tree that ParseQosObjects attaches to them therefore
			// becomes part of the result.
			var qosObjects = ParseQosObjects(snmpResults, policyRoots.Values.ToArray(), policyMapDefinitions, classMapDefinitions);

            if (qosObjects == null)
                return null;

			int invalidCounterCnt;
			var counters = ParseClassMapInstanceCounter(snmpResults, qosObjects, policyRoots, out invalidCounterCnt);

            // Checked before the null check because a single failing row discards the whole poll.
            // When the counter tables are inconsistent the count stays 0, so the null check below
            // handles that case.
            if (invalidCounterCnt > 0)
            {
                log.ErrorFormat("CBQoS result from NodeID {0} is invalid, counters for {1} class maps have "
                    + "Post-Policy or Drop Bytes value greater than Pre-Policy Bytes. Dropping whole result.", 
                    nodeId, invalidCounterCnt);

                return null;
            }

            if (counters == null)
                return null;
						
			// The dictionaries are keyed by device index, but the configuration takes only their
			// values.
			var configuration = new QosConfiguration(classMapDefinitions.Values.ToArray(), policyMapDefinitions.Values.ToArray(), policyRoots.Values.ToArray());
            var result =  new QosResult(jobResults.RetrieveTime, nodeId, configuration, counters);

            // qosObjects.Count covers both policy map and class map instances, so it can differ
            // from the counter count.
            log.InfoFormat("Succesfully parsed CBQoS SNMP result. NodeID: {3}, Timestamp: {4}. "
                + "Class maps: {0}, Policy maps: {1}, Service policies: {2}, Class & Policy objects: {5}, "
                + "Counters: {6}.",
                result.Configuration.ClassMaps.Count(), result.Configuration.PolicyMaps.Count(), 
                result.Configuration.PolicyRoots.Count(), nodeId, jobResults.RetrieveTime, 
                qosObjects.Count, result.AllCounters.Count());
            
			return result;
		}
	    
        /// <summary>
        /// Builds a result for the given time with empty configuration lists and no counters. It
        /// never reads SNMP data or the requests object.
        /// </summary>
        public QosResult CreateEmtpyResult(int nodeId, DateTime timeStamp)
	    {
            var emptyClassMaps = new List<ClassMapInfo>();
        	var emptyPolicyMaps = new List<PolicyMapInfo>();
        	var emptyPolicyRoots = new List<PolicyRoot>();
            var emptyConfiguration = new QosConfiguration(emptyClassMaps, emptyPolicyMaps, emptyPolicyRoots);

            var emptyCounters = new Dictionary<PolicyRoot, IEnumerable<ClassMapCounters>>();

            return new QosResult(timeStamp, nodeId, emptyConfiguration, emptyCounters);
	    }

        /// <summary>
        /// Returns false for null results or a null Results list, as well as when the indicator
        /// check below fails.
        /// </summary>
        public bool IsCbqosSupported(SnmpJobResults results)
        {
            if(results != null && results.Results != null)
            {
                // Find returns the first result whose RequestID matches, or null when the config
                // index request has no result.
                SnmpResult cbqosIndicator = results.Results.Find(
                    result => result.RequestID == this.requests.ConfigIndexRequest.RequestID);

                // Support is judged only by the config index request: it must come back as a success
                // whose first OID has a value.
                return cbqosIndicator != null
                    && cbqosIndicator.ResultType == SnmpResultType.Success
                    && cbqosIndicator.OIDs.Count > 0
                    && cbqosIndicator.OIDs[0].Value != null;
            }
            
            return false;
        }
        
        /// <summary>
        /// Treats a poll with exactly one result as an availability job. Both results and its
        /// Results list must be non-null.
        /// </summary>
        public bool IsAvailabilityJob(SnmpJobResults results)
        {
            return results.Results.Count == 1;
        }



		/// <summary>
		/// Reads three tables and pairs them row by row: names give the index suffix and name,
		/// descriptions give the text, and infos give the packet format. Example: 3 name rows with
		/// only 2 description rows logs an error and returns null. No rows gives an empty
		/// dictionary. A repeated index makes Dictionary.Add throw.
		/// </summary>
		private Dictionary<uint, ClassMapInfo> ParseClassMapDefinitions(SnmpResultGroup results)
		{
            log.Verbose("Parsing class maps definitions from SNMP result.");

			const string namesRequestOid = "1.3.6.1.4.1.9.9.166.1.7.1.1.1";
			const string descriptionsRequestOid = "1.3.6.1.4.1.9.9.166.1.7.1.1.2";
			const string infoRequestOid = "1.3.6.1.4.1.9.9.166.1.7.1.1.3";

			var classMapNames = new SnmpResultTable(namesRequestOid, results.GetResultByRequestOid(namesRequestOid));
			var classMapDescriptions = new SnmpResultTable(descriptionsRequestOid, results.GetResultByRequestOid(descriptionsRequestOid));
			var classMapInfos = new SnmpResultTable(infoRequestOid, results.GetResultByRequestOid(infoRequestOid));

			// The name table sets the expected row count for the other two tables.
			var numResults = classMapNames.Rows.Count;
			if (classMapDescriptions.Rows.Count != numResults || classMapInfos.Rows.Count != numResults)
			{
				log.ErrorFormat("Invalid CBQoS result. Inconsistent class map results counts "
					+ "(Names={0}, Descriptions={1}, Infos={2}).", numResults, classMapDescriptions.Rows.Count,
					classMapInfos.Rows.Count);
                return null;
			}

			var parsedClassMaps = new Dictionary<uint, ClassMapInfo>(numResults);
			for (int i = 0; i < numResults; i++)
			{
				// The first OID suffix of the name row is the class map index, which later matches
				// ConfigIndex of class map objects.
				var index = uint.Parse(classMapNames.Rows[i].SuffValue1);
				var name = classMapNames.Rows[i].Value;
				var description = classMapDescriptions.Rows[i].Value;
				// The info value must parse as a short, or a FormatException or OverflowException
				// ends the whole build.
				var packetFormat = short.Parse(classMapInfos.Rows[i].Value);

				var newObj = new ClassMapInfo(index, name, description, packetFormat);
				parsedClassMaps.Add(index, newObj);
			}

            log.Verbose("Parsing class maps definitions from SNMP result finished.");

			return parsedClassMaps;
		}

		/// <summary>
		/// Works like ParseClassMapDefinitions with two tables. The name row suffix becomes the
		/// index that ConfigIndex of policy map objects refers to.
		/// </summary>
		private Dictionary<uint, PolicyMapInfo> ParsePolicyMapDefinitions(SnmpResultGroup results)
		{
            log.Verbose("Parsing policy maps definitions from SNMP result.");

			const string namesRequestOid = "1.3.6.1.4.1.9.9.166.1.6.1.1.1";
			const string descriptionsRequestOid = "1.3.6.1.4.1.9.9.166.1.6.1.1.2";

			var policyMapNames = new SnmpResultTable(namesRequestOid, results.GetResultByRequestOid(namesRequestOid));
			var policyMapDescriptions = new SnmpResultTable(descriptionsRequestOid, results.GetResultByRequestOid(descriptionsRequestOid));

			if (policyMapNames.Rows.Count != policyMapDescriptions.Rows.Count)
			{
				log.ErrorFormat("Invalid CBQoS result. Inconsistent policy map results counts "
					+ "(Names={0}, Descriptions={1}).", policyMapNames.Rows.Count, policyMapDescriptions.Rows.Count);
                return null;
			}

			var parsedPolicyMaps = new Dictionary<uint, PolicyMapInfo>(policyMapNames.Rows.Count);
			for (int i = 0; i < policyMapNames.Rows.Count; i++)
			{
				var index = uint.Parse(policyMapNames.Rows[i].SuffValue1);
				var name = policyMapNames.Rows[i].Value;
				var description = policyMapDescriptions.Rows[i].Value;

				var newObj = new PolicyMapInfo(index, name, description);
				parsedPolicyMaps.Add(index, newObj);
			}

            log.Verbose("Parsing policy maps definitions from SNMP result finished.");

			return parsedPolicyMaps;
		}

        /// <summary>
        /// Builds one PolicyRoot per row, keyed by the policy index suffix, from a traffic
        /// direction table and an interface index table paired by position.
        /// ParseClassMapInstanceCounter later uses this dictionary to group counters by root.
        /// </summary>
        private Dictionary<uint, PolicyRoot> ParsePolicyRoots(SnmpResultGroup results)
		{
            log.Verbose("Parsing service policy roots SNMP result.");

			const string trafficDirectionRequestOid = "1.3.6.1.4.1.9.9.166.1.1.1.1.3";
			const string interfaceIndexRequestOid = "1.3.6.1.4.1.9.9.166.1.1.1.1.4";

			var trafficDirections = new SnmpResultTable(trafficDirectionRequestOid, results.GetResultByRequestOid(trafficDirectionRequestOid));
			var interfaceIndices = new SnmpResultTable(interfaceIndexRequestOid, results.GetResultByRequestOid(interfaceIndexRequestOid));

            if (trafficDirections.Rows.Count != interfaceIndices.Rows.Count)
            {
                log.Error("Invalid CBQoS result. Inconsistent service policy results counts.");
                return null;
            }

			var parsedPolicyRoots = new Dictionary<uint, PolicyRoot>(trafficDirections.Rows.Count);
			for (int i = 0; i < trafficDirections.Rows.Count; i++)
			{
				var index = uint.Parse(trafficDirections.Rows[i].SuffValue1);
				var trafficDirection = byte.Parse(trafficDirections.Rows[i].Value);
				var interfaceIndex = int.Parse(interfaceIndices.Rows[i].Value);

                // A direction byte that is not a defined QosTrafficDirection value throws instead
                // of returning null. An exception therefore escapes BuildResult rather than
                // producing a null result.
                if (!Enum.IsDefined(typeof(QosTrafficDirection), trafficDirection))
                    throw new InvalidOperationException(string.Format("Invalid QoS traffic direction value ({0}).", trafficDirection));

                var direction = (QosTrafficDirection)trafficDirection;

				var newObj = new PolicyRoot(index, interfaceIndex, direction);
				parsedPolicyRoots.Add(index, newObj);
			}

            log.Verbose("Parsing service policy roots SNMP result finished.");

			return parsedPolicyRoots;
		}

		/// <summary>
		/// Builds the instance tree level by level. The policy roots form the first level. For each
		/// parent it takes the first policy map object with the same policy index whose
		/// ParentObjectsIndex equals the parent's ObjectsIndex. It then attaches all class map
		/// objects whose parent is that policy map instance. Those class map instances become the
		/// parents of the next level, which allows nested policies. Returns every built instance in
		/// a flat list, in level order.
		/// </summary>
		private List<QosObject> ParseQosObjects(SnmpResultGroup results, IEnumerable<PolicyRoot> policyRoots, 
            Dictionary<uint, PolicyMapInfo> policyMaps, Dictionary<uint, ClassMapInfo> classMaps)
		{
            log.Verbose("Parsing CBQoS objects from SNMP result.");

			const string qosObjectConfigIndexRequestOid = "1.3.6.1.4.1.9.9.166.1.5.1.1.2";
			const string qosObjectTypeRequestOid = "1.3.6.1.4.1.9.9.166.1.5.1.1.3";
			const string qosParentObjectsIndexRequestOid = "1.3.6.1.4.1.9.9.166.1.5.1.1.4";

			var configIndexResult = new SnmpResultTable(qosObjectConfigIndexRequestOid, results.GetResultByRequestOid(qosObjectConfigIndexRequestOid));
			var objectTypeResult = new SnmpResultTable(qosObjectTypeRequestOid, results.GetResultByRequestOid(qosObjectTypeRequestOid));
			var parentObjectsIndexResult = new SnmpResultTable(qosParentObjectsIndexRequestOid, results.GetResultByRequestOid(qosParentObjectsIndexRequestOid));

			// The config index table sets the expected row count for the type and parent tables.
			int numberOfResults = configIndexResult.Rows.Count;

            if (numberOfResults != objectTypeResult.Rows.Count 
                || numberOfResults != parentObjectsIndexResult.Rows.Count)
            {
                log.Error("Invalid CBQoS result, inconsistent CBQoS objects result counts.");
                return null;
            }

            var returnValue = new List<QosObject>();

			var actualQosObjects = new List<QosObjectInfo>(numberOfResults);
			for (int i = 0; i < numberOfResults; i++)
			{
                // Both suffixes come from the config index row only; the type and parent rows are
                // trusted to be in the same order.
                var policyIndex = uint.Parse(configIndexResult.Rows[i].SuffValue1, CultureInfo.InvariantCulture);
                var objectsIndex = uint.Parse(configIndexResult.Rows[i].SuffValue2, CultureInfo.InvariantCulture);
                var configIndex = uint.Parse(configIndexResult.Rows[i].Value, CultureInfo.InvariantCulture);

                var objectType = byte.Parse(objectTypeResult.Rows[i].Value, CultureInfo.InvariantCulture);
                var parentObjectsIndex = uint.Parse(parentObjectsIndexResult.Rows[i].Value, CultureInfo.InvariantCulture);

                // Objects of any other type are dropped here and never reach the tree.
                if (objectType == (byte)QosObjectsType.PolicyMap || objectType == (byte)QosObjectsType.ClassMap)
                    actualQosObjects.Add(new QosObjectInfo(policyIndex, objectsIndex, configIndex, 
                                                           (QosObjectsType)objectType, parentObjectsIndex));
			}

            // Build hierarchy tree from flat list according to parent identifications and 
            // replace configuration index with actual configuration objects
            var buildingTree = new List<IPolicyMapInstanceParent>();
            // The roots are the starting parents, so a top policy map object must name a root's
            // ObjectsIndex as its parent.
            buildingTree.AddRange(policyRoots);
            
            while (actualQosObjects.Count > 0)
            {
                // what if no policy map instance is added - this would cause infinite loop -> flag!
                bool anyPolicyMapFound = false; 

                // remove actual parents from true bulding tree and add their children
                var actualParents = buildingTree.ToArray();
                // The current level is copied before clearing, so buildingTree collects only the
                // children found in this pass.
                buildingTree.Clear();

                foreach (var policyParent in actualParents)
                {
                    // The policy index always comes from the root, so nested class maps are
                    // searched within their root's policy index.
                    var policyIndex = policyParent.GetPolicyRoot().PolicyIndex;

                    // find policy map instances
                    var rootPolicyMapInstanceInfo = actualQosObjects.FirstOrDefault(obj => obj.ObjectsType == QosObjectsType.PolicyMap 
                        && obj.PolicyIndex == policyIndex && obj.ParentObjectsIndex == policyParent.ObjectsIndex);

                    // A parent with no matching policy map object is a leaf and simply does not
                    // carry into the next level.
                    if (rootPolicyMapInstanceInfo != null)
                    {
                        anyPolicyMapFound = true;

                        // The policy map definition is looked up by ConfigIndex; an unknown index
                        // throws KeyNotFoundException.
                        var rootPolicyMapInstance = new PolicyMapInstanceInfo(policyParent.GetPolicyRoot(), 
                            rootPolicyMapInstanceInfo.ObjectsIndex, policyMaps[rootPolicyMapInstanceInfo.ConfigIndex]);

                        // find class map instances
                        var childClassMapInstanceInfos = actualQosObjects.Where(obj => obj.ObjectsType == QosObjectsType.ClassMap 
                            && obj.PolicyIndex == policyIndex && obj.ParentObjectsIndex == rootPolicyMapInstanceInfo.ObjectsIndex).ToArray();

                        // Each class map definition is also looked up by ConfigIndex and throws on
                        // an unknown index. Every child instance references the same root as its
                        // parent.
                        var childClassMapInstances = childClassMapInstanceInfos.Select(obj => new ClassMapInstanceInfo(policyParent.GetPolicyRoot(),
                                                                           obj.ObjectsIndex, classMaps[obj.ConfigIndex])).ToArray();

                        // build actual tree (with children as class map instances)
                        rootPolicyMapInstance.AddClassMapInstances(childClassMapInstances);                        
                        policyParent.AttachPolicyMapInstance(rootPolicyMapInstance);

                        // prepare true building tree for next cycle
                        buildingTree.AddRange(childClassMapInstances);

                        // we can remove actual info objects from the original list
                        actualQosObjects.Remove(rootPolicyMapInstanceInfo);
                        // Matched objects are removed so later passes cannot attach them again.
                        // The list also shrinks toward the exit condition.
                        foreach (var actualClassMap in childClassMapInstanceInfos)
                        {
                            actualQosObjects.Remove(actualClassMap);
                        }

                        // add objects that will be used when constructing result
                        returnValue.Add(rootPolicyMapInstance);
                        returnValue.AddRange(childClassMapInstances);
                    }
                }

                // Stops when a whole level found no policy map or nothing is left. Objects that
                // never matched a parent stay in the list and are silently left out of the result.
                // Example: a class map whose parent index names no built instance remains, and the
                // next pass finds nothing and exits.
                if (!anyPolicyMapFound || actualQosObjects.Count == 0)
                    break;
            }

            log.Verbose("Parsing CBQoS objects from SNMP result finished.");

            return returnValue;
		}

		/// <summary>
		/// Reads pre-policy, post-policy and drop byte tables paired by position, keyed by the
		/// policy and objects index suffixes of the pre-policy rows. A row is kept only when it
		/// passes ValidatePrePostDropBytes and matches a class map instance from the tree. Kept
		/// rows are grouped under their PolicyRoot. invalidCounterCnt counts rows rejected by
		/// validation.
		/// </summary>
		private Dictionary<PolicyRoot, IEnumerable<ClassMapCounters>> ParseClassMapInstanceCounter(
            SnmpResultGroup results, List<QosObject> qosObjects, 
            Dictionary<uint, PolicyRoot> policyRoots, out int invalidCounterCnt)
		{
            log.Verbose("Parsing CBQoS counters from SNMP result.");

            const string prePolicyCounterRequestOid = "1.3.6.1.4.1.9.9.166.1.15.1.1.6";
			const string postPolicyCounterRequestOid = "1.3.6.1.4.1.9.9.166.1.15.1.1.10";
			const string dropsCounterRequestOid = "1.3.6.1.4.1.9.9.166.1.15.1.1.17";

			var preCounters = new SnmpResultTable(prePolicyCounterRequestOid, results.GetResultByRequestOid(prePolicyCounterRequestOid));
			var postCounters = new SnmpResultTable(postPolicyCounterRequestOid, results.GetResultByRequestOid(postPolicyCounterRequestOid));
			var dropsCounters = new SnmpResultTable(dropsCounterRequestOid, results.GetResultByRequestOid(dropsCounterRequestOid));

			var numberOfResults = preCounters.Rows.Count;
			if (numberOfResults != postCounters.Rows.Count || numberOfResults != dropsCounters.Rows.Count)
			{
                log.ErrorFormat("Invalid CBQoS result, inconsistent counters table row countes. PrePolicy row count: {0}, PostPolicy row count: {1}, Drops row count: {2}.", numberOfResults, postCounters.Rows.Count, dropsCounters.Rows.Count);

                // The out parameter must be set on this early return; BuildResult then relies on
                // the null return, not on the count.
                invalidCounterCnt = 0;
                return null;
			}

            // Prepare lookup dictionary
            var classMapInstances = qosObjects.OfType<ClassMapInstanceInfo>();
            // The lookup maps policy index to objects index to class map instance. ToDictionary
            // throws if two instances share an objects index within one policy.
            var cmiPolicyGroups = classMapInstances.GroupBy(classMap => classMap.PolicyIndex);

            var cmiLookup = cmiPolicyGroups.Select(policyGroup => new
                { PolicyIndex = policyGroup.Key,
                  ClassMaps = policyGroup.ToDictionary(classMap => classMap.ObjectsIndex, classMap => classMap) }
            ).ToDictionary(groups => groups.PolicyIndex, groups => groups.ClassMaps);

            // Build actual counter results
            var tempCounterResults = new Dictionary<PolicyRoot, List<ClassMapCounters>>();
		    // Assigned only after the row count check, because the early return sets its own
		    // value.
		    invalidCounterCnt = 0;

			for (int i = 0; i < numberOfResults; i++)
			{
                var policyIndex = uint.Parse(preCounters.Rows[i].SuffValue1, CultureInfo.InvariantCulture);
                var objectsIndex = uint.Parse(preCounters.Rows[i].SuffValue2, CultureInfo.InvariantCulture);

                // Counters are parsed as 64-bit values, so byte totals above UInt32.MaxValue are
                // kept.
                var preBytes = ulong.Parse(preCounters.Rows[i].Value, CultureInfo.InvariantCulture);
                var postBytes = ulong.Parse(postCounters.Rows[i].Value, CultureInfo.InvariantCulture);
                var dropBytes = ulong.Parse(dropsCounters.Rows[i].Value, CultureInfo.InvariantCulture);

                // Invalid rows are skipped here but counted, and BuildResult drops the whole
                // result when the count is nonzero.
                if(!this.ValidatePrePostDropBytes(preBytes, postBytes, dropBytes, policyIndex, objectsIndex))
                {
                    invalidCounterCnt++;
                    continue;
                }

			    Dictionary<uint, ClassMapInstanceInfo> classMaps;
			    ClassMapInstanceInfo actualClassMap;
                // Rows for objects that are not class map instances in the built tree, such as
                // policy map objects, end up here and are skipped.
                if (!cmiLookup.TryGetValue(policyIndex, out classMaps) ||
                    !classMaps.TryGetValue(objectsIndex, out actualClassMap))
                {
                    log.VerboseFormat("Class map not found for class map instance " 
                        + "with [PolicyIndex.ObjectsIndex]: [{0}.{1}], skipping counter.",
                        policyIndex, objectsIndex);
                    continue;
                }

                var counters = new ClassMapCounters(actualClassMap, preBytes, postBytes, dropBytes);
                // The root is looked up by the row's policy index; the dictionary indexer throws
                // if no root has that index.
                var root = policyRoots[policyIndex];

                List<ClassMapCounters> rootCounters = null;
			    if (tempCounterResults.ContainsKey(root))
                    rootCounters = tempCounterResults[root];

                else
                {
                    rootCounters = new List<ClassMapCounters>();
                    tempCounterResults[root] = rootCounters;
                }
                
                rootCounters.Add(counters);
			}

            // Each list is exposed as IEnumerable to fit the return type without copying its
            // contents.
            var prepCounterCollection = tempCounterResults.Select(kvp => new { kvp.Key, Value = kvp.Value.AsEnumerable() });

            log.Verbose("Parsing CBQoS counters from SNMP result finished.");

            return prepCounterCollection.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
		}

        /// <summary>
        /// Rejects a row only when pre-policy bytes are zero and post-policy or drop bytes exceed
        /// UInt32.MaxValue. Examples: pre 0 and post 5000000000 returns false. Pre 0 and post 100
        /// returns true. Pre 10 and post 5000000000 returns true, because a nonzero pre value is
        /// never compared.
        /// </summary>
        private bool ValidatePrePostDropBytes(ulong prePolicyBytes, ulong postPolicyBytes, ulong dropBytes, uint policyIndex, uint objectsIndex)
        {
            if (prePolicyBytes == 0)
            {
                // Pre policy bytes are zero, while post policy or drop bytes are too high.
                // Just ignore this counter, because it is logically wrong.
                if (postPolicyBytes > UInt32.MaxValue || dropBytes > UInt32.MaxValue)
                {
                    log.DebugFormat("Invalid counters result for class map {3}.{4}, PostPolicy or Drop is greater than PrePolicy. Pre={0}, Post={1}, Drops={2}.",
                                prePolicyBytes, postPolicyBytes, dropBytes, policyIndex, objectsIndex);

                    return false;
                }
            }

            return true;
        }
	}
}
