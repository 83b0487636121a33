using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// This is an interface that declares that a WebUserControl can be used 
    /// as a stand-alone Resource. 
    /// </summary>
    public interface IResource
    {
        /// <summary>
        /// Resource's title. It is shown in Resource wrapper title on the page.
        /// It is saved to database - ResourceConfiguration table
        /// </summary>
        string Title { get; }

        /// <summary>
        /// IEnumerable collection of required interfaces.
        /// </summary>
        IEnumerable<Type> RequiredInterfaces { get; }
    }
}
