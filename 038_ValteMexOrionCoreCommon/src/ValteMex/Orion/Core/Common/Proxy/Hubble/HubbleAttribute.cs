using System;

namespace ValteMex.Orion.Core.Common.Proxy.Hubble
{
    /// <summary>
    /// Marks a service contract whose calls are timed by the call profiler.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class HubbleAttribute : Attribute
    {
    }
}
