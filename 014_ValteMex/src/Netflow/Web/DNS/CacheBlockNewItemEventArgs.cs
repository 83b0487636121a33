/*
 * Two event-argument types that add no data beyond EventArgs itself.
 */
namespace ValteMex.Netflow.Web.DNS {
    using ValteMex.Netflow.Common;
    using System;


    public class CacheBlockDropBlockEventArgs : EventArgs {
        
    }

    public class CacheBlockNewItemEventArgs : EventArgs {
        
    }
}
