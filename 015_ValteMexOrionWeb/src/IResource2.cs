using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Web
{
    ///<summary>
    /// This interface is extension to IResource
    /// This is used for runtime configuration of the resource.
    ///</summary>
    public interface IResource2 : IResource
    {
        /// <summary>
        /// IEnumerable collection of supported interfaces.
        /// </summary>
        IEnumerable<Type> SupportedInterfaces { get; }
    }
}
