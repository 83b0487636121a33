/*
 * Progress snapshot for one discovery job: status and phase, hop position, element counts,
 * per-protocol packet counters and per-type tallies of discovered objects. TotalPrimary and
 * Primary turn these into a progress scale in which each element costs ten units per hop, split
 * three for detection, six for inventory and one for processing, so Primary divided by
 * TotalPrimary gives the completed fraction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using ValteMex.Orion.Core.Models.Enums;

namespace ValteMex.Orion.Core.Models.Discovery
{
    [Serializable]
    [DataContract(Name = "OrionDiscoveryJobProgressInfo", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class OrionDiscoveryJobProgressInfo
    {
        /// <summary>
        /// Stays null until DiscoveredNetObjects is first read, which creates it.
        /// </summary>
        [DataMember]
        private Dictionary<string, int> discoveredNetObjects;

        [DataMember]
        public int? ProfileID { get; set; }

        [DataMember]
        public DiscoveryComplexStatus Status { get; set; }

        [DataMember]
        public int TotalHopCount { get; set; }

        [DataMember]
        public int HopNumber { get; set; }

        public int TotalPrimary
        {
            get
            {
                // Example: 20 elements and a TotalHopCount of 1 give (1 + 1) * 20 * 10 = 400
                // units.
                return (this.TotalHopCount + 1) * this.TotalElementCount *10;
            }
        }

        public int Primary
        {
            get
            {
                int primary = 0;
                // Detection counts only the processed elements; inventory adds the whole detection
                // share; processing adds both earlier shares. Example with 20 elements, 5 of them
                // processed, in inventory: 5 * 6 + 20 * 3 = 90, or 290 when HopNumber is 1. Any
                // other phase, such as Unknown, contributes 0.
                switch (this.Status.Phase)
                {
                    case DiscoveryPhase.Detection:
                        primary = Convert.ToInt32(this.ProcessedElementCount * this.detectionLength);
                        break;
                    case DiscoveryPhase.Inventory:
                        primary = Convert.ToInt32(this.ProcessedElementCount * this.inventoryLength + this.TotalElementCount * this.detectionLength);
                        break;
                    case DiscoveryPhase.Processing:
                        primary = Convert.ToInt32(this.ProcessedElementCount * this.processingLength + this.TotalElementCount * (this.detectionLength + this.inventoryLength));
                        break;
                }
                // Adds ten units per element for each completed hop, matching the share
                // that TotalPrimary reserves for each hop.
                return primary + this.HopNumber * this.TotalElementCount * 10;
            }
        }

        [DataMember]
        public int TotalElementCount { get; set; }

        [DataMember]
        public int ProcessedElementCount { get; set; }

        [DataMember]
        public int ProcessingElementCount { get; set; }

        [DataMember]
        public bool CanceledByUser { get; set; }

        [DataMember]
        public int ICMPPacketsSent { get; set; }

        [DataMember]
        public int ICMPPacketsReceived { get; set; }

        [DataMember]
        public int SNMPPacketsSent { get; set; }

        [DataMember]
        public int SNMPPacketsReceived { get; set; }

        [DataMember]
        public int WMIPacketsSent { get; set; }

        [DataMember]
        public int WMIPacketsReceived { get; set; }

        [DataMember]
        public bool Starting { get; set; }

        /// <summary>
        /// Creates the dictionary on first read, so callers and IncreaseDiscoveredObjectsCount
        /// never get null.
        /// </summary>
        public Dictionary<string, int> DiscoveredNetObjects
        {
            get
            {
                if (this.discoveredNetObjects == null)
                {
                    this.discoveredNetObjects = new Dictionary<string, int>();
                }
                return this.discoveredNetObjects;
            }
        }

        /// <summary>
        /// The three weights add up to ten, which matches the factor in TotalPrimary; because they
        /// are data members, they are also written out and read back with the object.
        /// </summary>
        [DataMember]
        private readonly int detectionLength = 3;
        [DataMember]
        private readonly int inventoryLength = 6;
        [DataMember]
        private readonly int processingLength = 1;

        [DataMember]
        public string EndPointName { get; set; }

        public OrionDiscoveryJobProgressInfo()
        {
            this.Starting = false;
            // The two-argument status constructor sets the phase to Unknown, so Primary starts
            // from the hop share alone.
            this.Status = new DiscoveryComplexStatus(DiscoveryStatus.Unknown, string.Empty);
            this.ProfileID = null;
            this.TotalElementCount = 0;
            this.ProcessedElementCount = 0;
            this.ProcessingElementCount = 0;
            this.EndPointName = string.Empty;
        }

        /// <summary>
        /// Adds to the tally for a name, or starts the tally at the given amount when the name is
        /// absent; for example, adding 3 and then 2 under the same name leaves 5. A null or empty
        /// name throws InvalidOperationException.
        /// </summary>
        public void IncreaseDiscoveredObjectsCount(string objectName, int increaseCount)
        {
            if (string.IsNullOrEmpty(objectName))
            {
                throw new InvalidOperationException("Unable to update count for null empty net object");
            }

            if (this.DiscoveredNetObjects.ContainsKey(objectName))
            {
                this.DiscoveredNetObjects[objectName] += increaseCount;
            }
            else
            {
                this.DiscoveredNetObjects[objectName] = increaseCount;
            }
        }
    }
}
