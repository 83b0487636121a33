/*
 * Checks how NodeWorkflowHelper turns discovered resources into icon paths, volumes and
 * interfaces; each theory row or assertion pins one branch of the kind and state checks.
 */
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Web;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class NodeWorkflowHelperTests
    {
        /// <summary>
        /// The interface rows differ only in ifOperStatus and pick the Up, Down or Unknown icon.
        /// Volumes pick by SubType, with Other for an empty one. Interface groups match a trimmed,
        /// case-insensitive name or get an empty path, and memory reuses the RAM volume icon.
        /// </summary>
        [Theory]
        [InlineData(ResourceType.Interface, 5, null, null, "/Orion/images/StatusIcons/Small-Up.gif")]
        [InlineData(ResourceType.Interface, 7, null, null, "/Orion/images/StatusIcons/Small-Down.gif")]
        [InlineData(ResourceType.Interface, 3, null, null, "/Orion/images/StatusIcons/Small-Unknown.gif")]
        [InlineData(ResourceType.Volume, 0, null, "RAM", "/NetPerfMon/images/Volumes/RAM.gif")]
        [InlineData(ResourceType.Volume, 0, null, "", "/NetPerfMon/images/Volumes/Other.gif")]
        [InlineData(ResourceType.InterfaceGroup, 0, " interface traffic statistics ", null, "/Orion/Nodes/images/statusicons/Interfaces/InterfaceTrafficCharts.png")]
        [InlineData(ResourceType.InterfaceGroup, 0, "Other group", null, "")]
        [InlineData(ResourceType.Memory, 0, null, null, "/NetPerfMon/images/Volumes/RAM.gif")]
        public void IconFollowsResourceKindAndState(ResourceType type, int operStatus, string name, string subType, string expected)
        {
            // ResourceInterface serves every row because it carries ifOperStatus as well as the
            // fields a volume or group uses.
            var resource = new ResourceInterface { ResourceType = type, ifOperStatus = operStatus, Name = name, SubType = subType };
            Assert.Equal(expected, NodeWorkflowHelper.GetIconForResource(resource, false));
        }

        [Fact]
        public void ResourcesBecomeVolumesAndInterfacesOfTheirKindOnly()
        {
            // The four intervals differ so that each StatCollection value shows which one was
            // copied: 15 for a volume, 9 for an interface.
            var jei = new JobEngineInfo { VolumePollInterval = 120, VolumeStatPollInterval = 15, InterfaceStatPollInterval = 9, RediscoveryInterval = 30 };
            // The name C:\ Serial Number 1234 becomes the caption C:\1234 once the serial-number
            // text is cut. SubType plus .gif gives the icon, and Data gives the index.
            var volume = NodeWorkflowHelper.GetVolumeFromResource(new Resource { ResourceType = ResourceType.Volume, Name = "C:\\ Serial Number 1234", SubType = "Fixed Disk", Data = 4 }, jei);
            Assert.Equal("C:\\1234", volume.Caption);
            Assert.Equal("Fixed Disk.gif", volume.VolumeTypeIcon);
            Assert.Equal(4, volume.VolumeIndex);
            Assert.Equal(15, volume.StatCollection);

            // An ifSpeed that does not parse yields speed 0 rather than an exception, and the
            // interface name is taken from ifDescr, not Name.
            var nic = NodeWorkflowHelper.GetInterfaceFromResource(new ResourceInterface { ResourceType = ResourceType.Interface, Name = "eth0", Data = 2, ifMTU = 1500, ifSpeed = "not a number", ifDescr = "Ethernet" }, jei);
            Assert.Equal(1500, nic.InterfaceMTU);
            Assert.Equal(0, nic.InterfaceSpeed);
            Assert.Equal("Ethernet", nic.InterfaceName);
            Assert.Equal((short)9, nic.StatCollection);

            // A resource of the other kind gives null, and so does a plain Resource of kind
            // Interface, which lacks the interface fields.
            Assert.Null(NodeWorkflowHelper.GetVolumeFromResource(new Resource { ResourceType = ResourceType.Interface }, jei));
            Assert.Null(NodeWorkflowHelper.GetInterfaceFromResource(new Resource { ResourceType = ResourceType.Interface }, jei));
        }
    }
}
