using System.Collections.Generic;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Provides a collection of generic data intended to be serialized to web.config
    /// </summary>
    public interface IPropertyProvider
    {
        /// <summary>
        /// Gets a collection of generic properties
        /// </summary>
        IDictionary<string, object> Properties { get; }
    }
}
