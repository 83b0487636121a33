namespace ValteMex.Common.Snmp
{
    /// <summary>
    /// Storage types of the HOST-RESOURCES-MIB hrStorageTypes branch (1.3.6.1.2.1.25.2.1.N); the value is N.
    /// </summary>
    public enum VolumeType
    {
        Unknown = 0,
        Other = 1,
        RAM = 2,
        VirtualMemory = 3,
        FixedDisk = 4,
        RemovableDisk = 5,
        FloppyDisk = 6,
        CompactDisk = 7,
        RAMDisk = 8,
        FlashMemory = 9,
        NetworkDisk = 10
    }
}
