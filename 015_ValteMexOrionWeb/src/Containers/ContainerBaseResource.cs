/*
 * Base for resource controls that need a container: it declares IContainerProvider as a required
 * interface and fetches the container from that provider on first access, caching it in the field
 * so later reads skip the provider.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web.Containers
{
    public abstract class ContainerBaseResource : Orion.Web.UI.BaseResourceControl
    {
        private Container _container;
        protected virtual Container Container
        {
            get
            {
                if (_container == null)
                    _container = GetInterfaceInstance<IContainerProvider>().Container;
                return _container;
            }
        }

        public override IEnumerable<Type> RequiredInterfaces
        {
            get
            {
                return new[]
                           {
                               typeof (IContainerProvider)
                           };
            }
        }
    }
}
