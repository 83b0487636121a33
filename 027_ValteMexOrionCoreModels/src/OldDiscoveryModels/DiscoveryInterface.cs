/*
 * Record for one interface found by discovery, with read-only identity and status fields and a
 * settable selection flag. The main constructor derives InterfaceCaption from the description,
 * name and alias through GetInterfaceCaption. The copy constructor carries every field over,
 * including the type description and the selection flag, which the main constructor leaves unset.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.OldDiscoveryModels
{
    [Serializable]
    public class DiscoveryInterface
    {
        [DataMember]
        public int InterfaceID { get; private set; }

        [DataMember]
        public int InterfaceType { get; private set; }

        [DataMember]
        public string InterfaceTypeDescription { get; set; }

        [DataMember]
        public string InterfaceDescription { get; private set; }

        [DataMember]
        public string InterfaceCaption { get; private set; }

        [DataMember]
        public string OperatingStatus { get; private set; }

        [DataMember]
        public DiscoveryInterfaceStatus InterfaceStatus { get; private set; }

        [DataMember]
        public string IfxName { get; private set; }

        [DataMember]
        public string PhysicalAddress { get; private set; }

        [DataMember]
        public bool IsSelected { get; set; }
        private DiscoveryInterface()
        {
        }

        /// <summary>
        /// The alias is used only to build the caption and is not stored; InterfaceTypeDescription
        /// stays null and IsSelected stays false.
        /// </summary>
        public DiscoveryInterface(int interfaceID, int interfaceType, string interfaceDescription, string interfaceStatus, DiscoveryInterfaceStatus discoveryInterfaceStatus, string ifxName, string physicalAddress, string ifAlias)
        {
            this.InterfaceID = interfaceID;
            this.InterfaceType = interfaceType;
            this.InterfaceDescription = interfaceDescription;
            this.OperatingStatus = interfaceStatus;
            this.InterfaceStatus = discoveryInterfaceStatus;
            this.IfxName = ifxName;
            this.PhysicalAddress = physicalAddress;
            this.InterfaceCaption = DiscoveryInterface.GetInterfaceCaption(interfaceDescription, ifxName, ifAlias);
        }

        public DiscoveryInterface(DiscoveryInterface intf)
        {
            this.InterfaceID = intf.InterfaceID;
            this.InterfaceType = intf.InterfaceType;
            this.InterfaceTypeDescription = intf.InterfaceTypeDescription;
            this.InterfaceDescription = intf.InterfaceDescription;
            this.InterfaceCaption = intf.InterfaceCaption;
            this.OperatingStatus = intf.OperatingStatus;
            this.InterfaceStatus = intf.InterfaceStatus;
            this.IfxName = intf.IfxName;
            this.PhysicalAddress = intf.PhysicalAddress;
            this.IsSelected = intf.IsSelected;
        }

        /// <summary>
        /// Chooses between two caption styles depending on whether the name looks like a
        /// slash-separated port number.
        /// </summary>
        public static string GetInterfaceCaption(string ifDescription, string ifName, string ifAlias)
        {
            string tbxIfCaption = "?";
            bool tbnr = false;

            // tbnr becomes true only when the name contains a slash and every character is a digit
            // or a slash, such as "1/0/24"; "Gi1/0/24" fails because of its letters.
            if (!string.IsNullOrEmpty(ifName))
            {
                if (ifName.Contains("/"))
                {
                    tbnr = true;
                }

                if (tbnr)
                {
                    for (int i = 0; i < ifName.Length; i++)
                    {
                        if (!char.IsNumber(ifName[i]) && ifName[i] != '/')
                        {
                            tbnr = false;
                            break;
                        }
                    }
                }
            }

            if (tbnr)
            {
                // Example: the name "1/0/24" with the alias "uplink" gives "Port 1/0/24 · uplink";
                // without an alias, the description takes its place.
                tbxIfCaption = string.Format("Port {0} · {1}", ifName, string.IsNullOrEmpty(ifAlias) ? ifDescription : ifAlias);
            }
            else
            {
                // Otherwise the description comes first, followed by " · " and the alias when
                // there is one.
                tbxIfCaption = ifDescription;
                if (!string.IsNullOrEmpty(ifAlias))
                {
                    tbxIfCaption = tbxIfCaption + " · " + ifAlias;
                }
                else if (!string.IsNullOrEmpty(ifName))
                {
                    // With no alias but a name, the name is appended after " - " unless it only
                    // restates the description; an empty description is replaced by the name.
                    if (!string.IsNullOrEmpty(tbxIfCaption))
                    {
                        // The restatement test is exact equality, or the description without
                        // spaces matching the name without hyphens, both upper-cased. "Ethernet 1"
                        // and "ethernet-1" both become "ETHERNET1", so nothing is appended, while
                        // "eth0" and "lo" give "eth0 - lo".
                        if ((tbxIfCaption != ifName) && (tbxIfCaption.Replace(@" ", @"").Trim().ToUpper() != ifName.Replace(@"-", @"").Trim().ToUpper()))
                        {
                            tbxIfCaption = tbxIfCaption + " - " + ifName;
                        }
                    }
                    else
                    {
                        tbxIfCaption = ifName;
                    }
                }
            }
            return tbxIfCaption;
        }
    }
}
