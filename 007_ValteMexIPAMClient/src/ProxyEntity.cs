/*
 * Base for the client entity classes: it keeps the IpamClientProxy given at construction and
 * exposes its BizLayerProxy cast to the interface type TProxyEntity.
 */
namespace ValteMex.IPAM.Client
{
	public class ProxyEntity<TProxyEntity>
	{
		#region fields

		private IpamClientProxy _proxy;

		#endregion //fields

		#region constructor

		public ProxyEntity(IpamClientProxy proxy)
		{
			Proxy = proxy;
		}

		#endregion //constructor

		#region properties

		protected IpamClientProxy Proxy
		{
			get { return _proxy; }
			private set { _proxy = value; }
		}

		protected TProxyEntity BizLayer
		{
			get { return (TProxyEntity)(object)Proxy.BizLayerProxy; }
		}

		#endregion //properties
	}
}
