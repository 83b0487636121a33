namespace ValteMex.NPM.Pollers.Snmp
{
    /// <summary>
    /// What an interfaces inventory needs to know of the device.
    /// </summary>
    public class InterfacesInventorySettings
    {
        public InterfacesInventorySettings(string sysObjectId) : this(sysObjectId, false)
        {
        }

        /// <param name="sysObjectId">The device's sysObjectID.</param>
        /// <param name="interfacesOnly">True to list the interfaces without finding their pollers.</param>
        public InterfacesInventorySettings(string sysObjectId, bool interfacesOnly)
        {
            SysObjectId = sysObjectId;
            InterfacesOnly = interfacesOnly;
        }

        public string SysObjectId { get; private set; }

        public bool InterfacesOnly { get; private set; }
    }
}
