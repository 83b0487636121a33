namespace ValteMex.NPM.Pollers.Technology
{
    /// <summary>
    /// The device's SNMP system group, as the technology inventory needs it.
    /// </summary>
    public class TechnologySnmpInventorySettings
    {
        public TechnologySnmpInventorySettings(string sysObjectId, string sysName, string sysDescription)
        {
            SysObjectId = sysObjectId;
            SysName = sysName;
            SysDescription = sysDescription;
        }

        public string SysObjectId { get; private set; }

        public string SysName { get; private set; }

        public string SysDescription { get; private set; }
    }
}
