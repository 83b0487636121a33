/*
 * Numbers the options a discovery profile can carry: protocol and collection switches up to 23,
 * and change notification kinds from 24 to 41.
 */
namespace ValteMex.Orion.Core.Discovery.DataAccess
{
	public enum DiscoveryProfileOption
	{
		/// <summary>
		/// Every member has an explicit value, so reordering them leaves their numbers unchanged;
		/// None is zero and is what an unset field of this enum holds.
		/// </summary>
		None = 0,
		Ping = 1,
		Responder = 2,
		Retrospect = 3,
		SIP = 4,
		Snmp = 5,
		Snmpv2c = 6,
		Snmpv3 = 7,
		Timbuktu = 8,
		NetBIOS = 9,
		ActiveDirectory = 10,
		SearchPrivateNets = 11,
		SearchOneXNets = 12,
		UsePortIndex = 13,
		UseSyncDNS = 14,
		UseVLANIndexing = 15,
		MapSwitchPorts = 16,
		EncryptSNMPOutput = 17,
		CollectStatistics = 18,
		WriteSNMPIf= 19,
		CollectIPv6Addr = 20,
		UseSeedRouter = 21,
		CollectStorage = 22,
        CollectVMWare = 23,

        // notifications
        AddSubnetChange = 24,
        NameChange = 25,
        DiscoveryStringChange = 26,
        DiscoveryFlagChange = 27,
        IPAddressChange = 28,
        SwitchMorphChange = 29,
        AddNodeChange = 30,
        IconChange = 31,
        EthernetAddrChange = 32,
        ResponderKeyChange = 33,
        FQDNChange = 34,
        SwitchChange = 35,
        SwitchPortChange = 36,
        SwitchToSwitchChange = 37,
        InterfaceChange = 38,
        NewEthernetAddrChange = 39,
        StorageChange = 40,
        VMWareChange = 41
	}
}
