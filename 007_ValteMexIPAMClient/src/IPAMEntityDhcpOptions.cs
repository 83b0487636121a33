using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Client.BusinessLayerProxy;
using ValteMex.IPAM.Contract.Service;

namespace ValteMex.IPAM.Client
{
	public class IPAMEntityDhcpOptions : ProxyEntity<IIpamBusinessLayerProxyClient>
	{
		#region public interface

		#region constructor

		internal IPAMEntityDhcpOptions(IpamClientProxy proxy) : base(proxy)
		{
		}
		#endregion //constructor

		/// <summary>
		/// Gets the specified DHCP Option by ID.
		/// </summary>
		/// <param name="optionId">The ID of the option to get.</param>
		/// <returns>The option, if present; null otherwise.</returns>
		public DhcpOptions Get(int? optionId)
		{
			// A null ID returns null without a server call.
			if (optionId == null)
				return null;

			// The business layer proxy must also implement IIpamDhcpOptionsProxy, or this cast
			// throws.
			return ((IIpamDhcpOptionsProxy)BizLayer).Get(optionId.Value);
		}

		
		#endregion // public interface
	}
}
