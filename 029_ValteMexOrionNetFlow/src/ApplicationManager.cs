using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow
{
    internal class ApplicationManager : IApplicationManager
    {
        private static Log _log = new Log();

        private IApplicationsDAL _appDAL;
        private IIPAddressGroupCollection _groupsCollection;
        /// <summary>
        /// Starting at MinValue makes the first Refresh always call Load. Until then, the
        /// collections are null.
        /// </summary>
        private DateTime _lastAppDalUpdated = DateTime.MinValue; //Forces the DAL to get loaded below

        private ApplicationPortsCollection _appPorts;
        private ApplicationGroupsCollection _appGroups;
        private ApplicationIDmappingCollection _applicationIDs;

        //We should only grab a Reader Lock and Writer Lock when we're reading/writing the the _AppPorts and _AppGroups 
        //The only time we should do that is in the TryFindApplication and Load methods, so as long as we're careful in those 2 methods
        //            we shouldn't have any synchronization issues.
        private System.Threading.ReaderWriterLock _lock = new System.Threading.ReaderWriterLock();


        /// <summary>
        /// Keyed by the XOR of two colliding map IDs, so each unordered pair is logged and raised
        /// as an event only once per instance. Different pairs with the same XOR share a key, so
        /// one of them is never reported. This is a plain dictionary, so it is locked on itself
        /// whenever it is read or written, since only the reader lock is held there.
        /// </summary>
        private readonly Dictionary<int, bool> _reportedCollisions;

        public ApplicationManager(IApplicationsDAL appDAL, IIPAddressGroupCollection groups)
        {
            if (appDAL == null)
                throw new ArgumentNullException("appDAL");

            if (groups == null)
                throw new ArgumentNullException("groups");

            this._appDAL = appDAL;
            this._groupsCollection = groups;
            this._reportedCollisions = new Dictionary<int, bool>();
        }

        public bool TryFindApplication(IFlowPDU flow, ConditionDirection direction, out int appMapTo, out int priority)
        {
            if (flow == null)
            {
                throw new ArgumentNullException("flow");
            }

            // Waits at most one second. On timeout, ReaderWriterLock throws ApplicationException,
            // and the finally block then tries to release a lock this thread never acquired.
            this._lock.AcquireReaderLock(1000);
            try
            {
                int port;

                if (direction == ConditionDirection.Source)
                {
                    port = flow.SourcePort;
                }
                else if (direction == ConditionDirection.Destination)
                {
                    port = flow.DestinationPort;
                }
                else
                {
                    throw new NotImplementedException(string.Format("Unknown condition direction: {0}", direction));
                }

                List<ApplicationPort> ports = null;

                bool tcp = (flow.IPProtocolType == 6);
                bool udp = (flow.IPProtocolType == 17);
                if (_appPorts != null && _appPorts.TryGetValue(port, out ports))
                {
                    // Keeps entries whose direction flags include the requested direction and
                    // whose protocol flag agrees. For a flow that is neither TCP nor UDP, both
                    // bools are false, so any port entry with TCP or UDP false still matches.
                    IEnumerable<int> ids = ports.Where(p => (p.Direction & direction) > 0
                                                            && (tcp == p.TCP || udp == p.UDP)
                        )
                        .Select(p => p.MapTo)
                        .Distinct();

                    return this.FindApplication(ids, port, flow, direction, out appMapTo, out priority);
                }

                priority = -1;
                appMapTo = -1;
                return false;
            }
            finally
            {   
                this._lock.ReleaseReaderLock();
            }
        }

        public void Refresh()
        {
            // The timestamp is read before Load runs but stored only after it succeeds, so if Load
            // throws, the next Refresh tries again.
            DateTime lastDataUpdated = this._appDAL.LastDataUpdated;
            if (this._lastAppDalUpdated < lastDataUpdated)
            {
                this.Load();

                this._lastAppDalUpdated = lastDataUpdated;
            }
        }
        public int GetApplicationID(ApplicationDefinition applicationDefinition)
        {
            int appId;
            // Reads _applicationIDs without the lock, and throws NullReferenceException if called
            // before the first Load.
            if (!_applicationIDs.TryGetValue(applicationDefinition, out appId))
            {
                appId = ApplicationsInfoBag.UnmonitoredApplicationID;
            }
            return appId;
        }

        private void Load()
        {
            ApplicationsInfoBag infoBag = _appDAL.GetApplicationPortsCollection(true);
            ApplicationPortsCollection appPorts = infoBag.ApplicationPorts;
            ApplicationIDmappingCollection appIds = infoBag.ApplicationIDmapping;
            ApplicationGroupsCollection appGroups = this._appDAL.GetApplicationGroupsCollection(true);


            // The DAL reads and the group refresh run before the writer lock is taken, so readers
            // are blocked only while the three references are swapped together.
            _groupsCollection.Refresh();

            this._lock.AcquireWriterLock(2000);
            try
            {
                this._appPorts = appPorts;
                this._appGroups = appGroups;
                this._applicationIDs = appIds;
            }
            finally
            {   
                this._lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Picks the map ID whose address groups all match and that has the most groups, with a
        /// count of 1 or more as the priority. Map IDs with no groups are used only while no
        /// grouped match exists, at priority 0.
        /// </summary>
        private bool FindApplication(IEnumerable<int> mapIDs, int port, IFlowPDU flow, ConditionDirection direction, out int mapTo, out int priority)
        {
            priority = -1;
            int? id = null;
            //Loop through all the possible application IDs to see if the flow matches one of them
            foreach (int mapID in mapIDs)
            {
                List<ApplicationGroup> candidateGroups;
                if (_appGroups.TryGetValue(mapID, out candidateGroups))
                {
                    NetflowIPAddress source = NetflowIPAddress.FromInt((int)flow.SourceIPAddressToUInt);
                    NetflowIPAddress dest = NetflowIPAddress.FromInt((int)flow.DestinationIPAddressToUInt);

                    bool sourceMatch = true; // preconditions for additivity
                    bool destinationMatch = true;

                    foreach (ApplicationGroup candidateGroup in candidateGroups)
                    {
                        IPAddressGroup currentGroup;
                        if (!_groupsCollection.TryGetGroupByID(candidateGroup.GroupID, out currentGroup))
                        {
                            _log.ErrorFormat("Can't find IPAddressGroup with ID=[{0}]", candidateGroup.GroupID);
                            continue;
                        }

                        // A Both group overwrites both flags, so a later Both group can reset an
                        // earlier Source or Destination result. The break below stops this from
                        // happening after a failure.
                        if (candidateGroup.Direction == ConditionDirection.Both)
                        {
                            bool matchBoth = currentGroup.Contains(source) && currentGroup.Contains(dest);
                            destinationMatch = matchBoth;
                            sourceMatch = matchBoth;
                        }
                        else if (candidateGroup.Direction == ConditionDirection.Source)
                        {
                            sourceMatch = currentGroup.Contains(source);
                        }
                        else if (candidateGroup.Direction == ConditionDirection.Destination)
                        {
                            destinationMatch = currentGroup.Contains(dest);
                        }
                        else
                            _log.ErrorFormat("Unknown direction {0}", candidateGroup.Direction);

                        // Both conditions have to be true and no further ones need to be considered.
                        // This "attitude" enforces correct behavior when comparing applications with
                        // equal number of scope filters, the match is found. 
                        if (!sourceMatch || !destinationMatch)
                            break;
                    }

                    if (sourceMatch)
                    {
                        // Strict less-than means that among grouped matches with equal counts, the
                        // first one in mapIDs order wins.
                        if (destinationMatch && priority < candidateGroups.Count)
                        {
                            //if we found a match, check to see if it's an increased predicision of what we already know
                            priority = candidateGroups.Count;
                            id = mapID;
                        }
                    }




                }
                else if (priority < 1)
                {
                    //WE DON'T have any groups, but we might have a match on a single application ID		
                    if (id.HasValue)
                    { //We already found one

                        //We have a collision on a single port application.  We will use whichever wins the lotto, but we will log that there's a collision

                        int ID = id.Value ^ mapID; //xor the two together to use as the dictionary key so we only log 1 message per pair.  Any pair with the same id's will have that ID as the Key					
                        bool firstReport;
                        lock (_reportedCollisions)
                        {
                            firstReport = !_reportedCollisions.ContainsKey(ID);
                            if (firstReport)
                                _reportedCollisions.Add(ID, true);
                        }
                        if (firstReport)
                        {
                            _log.ErrorFormat("Single port application collision {0} x {1}", id.Value, mapID);

                            EventsDAL.InsertApplicationCollisionEvent(id.Value, mapID, port);
                        }
                    }
                    priority = 0;
                    id = mapID;
                }
            }

            if (id.HasValue)
            {
                mapTo = id.Value;
                return true;
            }

            //We didn't find anything that matched our port
            mapTo = -1;
            return false;
        }
    }
}
