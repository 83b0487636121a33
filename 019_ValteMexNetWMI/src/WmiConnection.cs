/*
 * Wraps a ManagementScope together with a flag that says whether this instance owns the
 * connection. Instances made from a scope own it, while copies share the same scope object but do
 * not. On the first dispose, only an owner whose scope is still connected lowers the active
 * connection counter, matching the increment made after a successful connect.
 */
using System;
using System.Management;
using ValteMex.Common;

namespace ValteMex.Net.WMI
{
    public class WmiConnection : DisposableBase
    {
        public ManagementScope Scope { get; private set; }
        public bool ConnectionExclusivelyOwned { get; set; }

        public WmiConnection(WmiConnection connection)
        {
            Scope = connection.Scope;
            ConnectionExclusivelyOwned = false;
        }

        internal WmiConnection(ManagementScope scope)
        {
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            Scope = scope;
            ConnectionExclusivelyOwned = true;
        }

        public WmiConnection GetShallowCopy()
        {
            return new WmiConnection(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (!Disposed)
            {
                if (ConnectionExclusivelyOwned && Scope != null && Scope.IsConnected)
                {
                    WmiPerfCounters.Instance.DecrementActiveConnectionCount();
                }

                base.Dispose(disposing);
            }
        }
    }
}
