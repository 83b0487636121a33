using System.Collections.Generic;

namespace ValteMex.Common.Snmp
{
    public static class VolumeTypeHelper
    {
        private static readonly VolumeType[] _removableTypes = { VolumeType.RemovableDisk, VolumeType.FloppyDisk, VolumeType.CompactDisk };

        /// <summary>
        /// A readable name of the storage type, as shown beside a volume.
        /// </summary>
        public static string GetVolumeTypeDescription(VolumeType volumeType)
        {
            switch (volumeType)
            {
                case VolumeType.Other: return "Other";
                case VolumeType.RAM: return "RAM";
                case VolumeType.VirtualMemory: return "Virtual Memory";
                case VolumeType.FixedDisk: return "Fixed Disk";
                case VolumeType.RemovableDisk: return "Removable Disk";
                case VolumeType.FloppyDisk: return "Floppy Disk";
                case VolumeType.CompactDisk: return "Compact Disk";
                case VolumeType.RAMDisk: return "RAM Disk";
                case VolumeType.FlashMemory: return "Flash Memory";
                case VolumeType.NetworkDisk: return "Network Disk";
                default: return "Unknown";
            }
        }

        /// <summary>
        /// Types whose media come and go (removable, floppy and compact disks).
        /// </summary>
        public static IEnumerable<VolumeType> GetRemovableTypes()
        {
            return _removableTypes;
        }
    }
}
