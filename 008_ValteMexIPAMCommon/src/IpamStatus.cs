namespace ValteMex.IPAM.Common
{
    /// <summary>
    /// Status of an entity
    /// </summary>
    public enum IpamStatus
    {
        /// <summary>
        /// There is no status data for the entity
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// The entity is operational and healthy
        /// </summary>
        Up = 1,
        /// <summary>
        /// The entity is not currently operational
        /// </summary>
        Down = 2,
        /// <summary>
        /// The entity is operational but may be encountering problems
        /// </summary>
        Warning = 3,
        /// <summary>
        /// The status of the entity could not be determined
        /// </summary>
        Unreachable = 12,
        /// <summary>
        /// There are problems with the entity and it may not be operational
        /// </summary>
        Critical = 14,
        /// <summary>
        /// The entity is no longer performing status checks
        /// </summary>
        Disabled = 27
    }
}
