/*
 * This is the availability item shown under each discovered interface, and it starts out selected
 * or not based on that interface.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models.Discovery
{
    /// <summary>
    /// Whether the interface's availability is collected (<see cref="DiscoveredInterface.CollectAvailability"/>).
    /// </summary>
    [Serializable]
    [DataContract(Name = "DAP", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class DiscoveredAvailabilityPoller : DiscoveredInterfaceChild
    {
        public DiscoveredAvailabilityPoller(DiscoveredInterface parent) : base(parent)
        {
            // This overrides the selection copied by the base constructor, so an interface with
            // CollectAvailability false starts with this item unticked even when the interface
            // itself is ticked.
            IsSelected = parent.IsSelected && parent.CollectAvailability;
        }

        public override string DisplayName
        {
            get { return "Availability"; }
        }
    }
}
