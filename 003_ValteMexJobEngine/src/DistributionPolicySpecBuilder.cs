using System;
using System.Xml;

namespace ValteMex.JobEngine
{
	/// <summary>
	/// Builds the XML specification of a job distribution policy.
	/// </summary>
	public sealed class DistributionPolicySpecBuilder
	{
        /// <summary>
        /// The document holds exactly one root, created in the constructor. Every Add call appends
        /// a child to it in call order, and nothing is ever removed or deduplicated.
        /// </summary>
        private XmlElement root;
		private XmlDocument document = new XmlDocument();

		/// <summary>
        /// Creates instance of DistributionPolicySpecBuilder type with the 
		/// given policy id and given jobs namespace.
		/// </summary>
		/// <param name="id">Id of the policy</param>
		/// <param name="jobNamespace">Namespace of jobs to which this policy can be applied</param>
		public DistributionPolicySpecBuilder(string id, string jobNamespace)
		{
			if(id == null)
			{
				throw new ArgumentNullException("id");
			}
			if(id.Length == 0)
			{
				throw new ArgumentException("id");
			}
			if(jobNamespace == null)
			{
				throw new ArgumentNullException("jobNamespace");
			}
			if(jobNamespace.Length == 0)
			{
				throw new ArgumentException("jobNamespace");
			}
	
			root = document.CreateElement("distributionPolicy");
			document.AppendChild(root);
			root.SetAttribute("jobNamespace", jobNamespace);
			root.SetAttribute("id", id);
		}

        /// <summary>
        /// Adds static routing rule with given target engine pool name and set of addresses
        /// </summary>
        /// <param name="targetEnginePoolName">Name of target engine pool</param>
        /// <param name="addresses">Array of host address types</param>
        public void AddStaticRoutingRule(string targetEnginePoolName, HostAddress[] addresses)
        {
            if(targetEnginePoolName == null)
            {
                throw new ArgumentNullException("targetEnginePoolName");
            }
            if(targetEnginePoolName.Length == 0)
            {
                throw new ArgumentException("engine pool name is empty", "targetEnginePoolName");
            }
            if(addresses == null)
            {
                throw new ArgumentNullException("addresses");
            }
            if(addresses.Length ==0)
            {
                throw new ArgumentException("array of address is empty", "addresses");
            }

            // This element is appended before the addresses are checked. An unknown AddressType
            // throws after this element and any earlier addresses were added, and they stay in the
            // document.
            XmlElement node = document.CreateElement("staticAssignment");
            root.AppendChild(node);
            node.SetAttribute("targetEnginePool", targetEnginePoolName);

            string tagName;
            XmlElement address;
            // Addresses become child elements in array order, and duplicates are written as given.
            foreach(HostAddress hostAddress in addresses)
            {
                switch(hostAddress.AddressType)
                {
                    case AddressType.DnsHostName:
                    {
                        tagName = "dnsHost";
                        break;
                    }
                    case AddressType.DnsFullyQualified:
                    {
                        tagName = "dnsFqdn";
                        break;
                    }
                    case AddressType.NetBiosComputerName:
                    {
                        tagName = "netbios";
                        break;
                    }
                    case AddressType.IPV4:
                    {
                        tagName = "ipv4";
                        break;
                    }
                    case AddressType.IPV6:
                    {
                        tagName = "ipv6";
                        break;
                    }
                    default:
                    {
                        throw new ArgumentException("Invalid address type");
                    }
                }

                // Each address is an element named by its type, such as ipv4 for IPV4, with the
                // address as its text.
                address = document.CreateElement(tagName);
                node.AppendChild(address);
                address.AppendChild(document.CreateTextNode(hostAddress.Address));
            }
        }

        /// <summary>
        /// Adds default rule with given target engine pool name
        /// </summary>
        /// <param name="targetEnginePoolName">Name of target engine pool</param>
        public void AddDefaultRule(string targetEnginePoolName)
        {
            if(targetEnginePoolName == null)
            {
                throw new ArgumentNullException("targetEnginePoolName");
            }
            if(targetEnginePoolName.Length == 0)
            {
                throw new ArgumentException("engine pool name is empty", "targetEnginePoolName");
            }

            // Several default rules may be added; each call appends another element.
            XmlElement node= document.CreateElement("default");
            root.AppendChild(node);
            node.SetAttribute("targetEnginePool", targetEnginePoolName);
        }

        /// <summary>
        /// Adds legacy routing rule
        /// </summary>
        public void AddLegacyEngineRule()
        {
            // This element has no attributes, so its presence alone is the rule. Repeated calls
            // add repeated elements.
            XmlElement node = document.CreateElement("legacyJobEngine");
            root.AppendChild(node);
        }

		/// <summary>
		/// Gets last built distribution policy
		/// </summary>
		public XmlElement RootElement
		{
			// Returns the live element, not a copy, so later Add calls keep changing what callers
			// already hold.
			get
			{
				return root;
			}
		}
	}
}
