/*
 * Gives hosted resources the page's Container. It uses an explicitly set value first, else the
 * inherited NetObject cast to Container, else one loaded from the request.
 */
using System.Web.UI.WebControls;
using System.Web.UI;
using ValteMex.Orion.Web.UI;
using ValteMex.Orion.Web.Containers;

namespace ValteMex.Orion.Web.Containers
{
	public class ContainerResourceHost : ResourceHostControl, IContainerProvider, INetObjectProvider
	{
		private Container _container;

		public Container Container
		{
			get
			{
				if (_container == null && NetObject != null)
				{
					// This cast result is not stored in _container. It throws InvalidCastException
					// when the request's object is not a Container.
					return (Container)NetObject;
				}

				if (_container == null)
					LoadFromRequest();
				return _container;
			}
			set { _container = value; }
		}

		public override void LoadFromRequest()
		{
			_container = (Container)GetNetObjectFromRequest();
		}
	}
}
