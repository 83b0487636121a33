using System;

namespace ValteMex.Orion.Core.Common.Proxy.I18N
{
    /// <summary>
    /// Marks a service contract whose calls carry the caller's culture.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class I18NAttribute : Attribute
    {
    }
}
