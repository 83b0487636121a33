/*
 * Keeps one shared business-layer proxy behind a lock. The getter returns it only while its state
 * is Opened; otherwise it clears the cache and returns null, leaving the caller to create and set
 * a new proxy.
 */
using ValteMex.Netflow.Contracts;

namespace ValteMex.Netflow.Web
{
    // Utility class for caching business layer connection.
    internal class BusinessLayerCache
    {
        private static NTABusinessLayerProxy _cachedProxy = null;
        private static readonly object _thisLock = new object();

        public static NTABusinessLayerProxy Channel
        {
            get
            {
                NTABusinessLayerProxy proxy;
                lock (_thisLock)
                {
                    if (_cachedProxy == null) return null;
                    proxy = _cachedProxy;
                    if (proxy.State == System.ServiceModel.CommunicationState.Opened)
                    {
                        return proxy;
                    }
                    _cachedProxy = null;
                }

                // The stale proxy is closed after the lock is released, so other threads are not
                // held up while it closes; a Faulted proxy is not closed.
                if (proxy.State != System.ServiceModel.CommunicationState.Faulted)
                {
                    proxy.Close();
                }
                return null;
            }
            set
            {
                lock (_thisLock) _cachedProxy = value;
            }
        }
    }
}
